/*
 * Touching freezes the object by stopping its animation and swapping in the freeze material;
 * re-enabling restores the animation and the material captured in Awake.
 */
using UnityEngine;

public class TargetObject : TouchableObject {
	private SkinnedMeshRenderer _renderer;
	private MovingObstacle _moving;
	private Material orginalMaterial;
	public Material freezeMaterial;
	// Use this for initialization
	void Awake(){
		_renderer = GetComponentInChildren<SkinnedMeshRenderer> ();
		_moving = transform.parent.GetComponent<MovingObstacle> ();
		// Captured before any touch, so OnEnable can undo the freeze.
		orginalMaterial = _renderer.material;
	}
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public override void Touched(){
		base.Touched();
		animation.enabled = false;
		_renderer.material = freezeMaterial;
	}


	void OnEnable(){
		if(!animation.enabled){
			animation.enabled = true;
		}
		_renderer.material = orginalMaterial;
	}
}
