/*
 * Any trigger contact hides the bullet and restarts the owning tower's animation; hitting the
 * collider named Player also plays an explosion.
 */
using UnityEngine;

public class BulletController : MonoBehaviour {
	public TowerController parent;
	public ParticleSystem explosion;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter(Collider other){
		Debug.Log ("animation restart");
		parent.RestartAnimation();

		if(other.name=="Player"){
			// The explosion keeps its own height but takes the bullet's x and sits 0.2 further
			// along z.
			explosion.transform.localPosition = new Vector3(transform.localPosition.x,explosion.transform.localPosition.y,transform.localPosition.z+0.2f );
			explosion.Play();
		}
	}
}
