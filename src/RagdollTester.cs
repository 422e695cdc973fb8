/*
 * On each left click, casts a ray from the mouse up to 100 units against layer 25 only, and
 * damages a hit Enemy by 10, passing Force.
 */
using UnityEngine;

public class RagdollTester : MonoBehaviour {
	[HideInInspector]public float Force = 10;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetMouseButtonDown(0)){
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if(Physics.Raycast(ray,out hit,100,(1<<25))){
				if(hit.collider.tag=="Enemy"){
					// GetComponent looks only on the hit collider's own object, so Enemy-tagged
					// colliders need EnemyBaseController there.
					EnemyBaseController enemy = hit.collider.GetComponent<EnemyBaseController>();
					enemy.SetDamage(10,Force,Vector3.zero,Vector3.zero,true);
				}
			}
		}
	
	}
}
