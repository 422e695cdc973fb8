/*
 * A pooled rock taken from the Rock cache: SetLifeTime schedules its return, and each ground
 * contact leaves a dust particle at the impact point.
 */
using UnityEngine;

public class RockController : MonoBehaviour {
	private ObjectCache cashe;
	public ParticleSystem groundparticle;
	// Use this for initialization

	void Awake(){
		cashe = ObjectManager.Instance.FindCashe("Rock");
	}

	public void SetLifeTime(float time){
		Invoke("ReleaseMe",time);
	}

	public void ReleaseMe(){
		// Cancelling first means an early ReleaseMe call does not leave a timed release pending
		// for the same rock.
		CancelInvoke ("ReleaseMe");
		cashe.ReleaseElement (gameObject);
		groundparticle.transform.parent = transform;
	}

	public void OnCollisionEnter(Collision other){
		// Detached so the effect stays at the contact point while the rock moves on; ReleaseMe
		// reattaches it.
		groundparticle.transform.parent = null;
		groundparticle.transform.position = other.contacts [0].point;
		// Faces the effect along the player's heading, tipped 90 degrees about the player's right
		// axis.
		groundparticle.transform.rotation = PlayerMove.Instance.transform.rotation*Quaternion.AngleAxis(90,PlayerMove.Instance.transform.right);
		groundparticle.Play ();
	}
}
