/*
 * A pooled grenade from the Grenade cache that detonates on its first collision and damages
 * Enemy-rooted objects it touches, scaled by distance; ReleaseMe resets it for reuse.
 */
using UnityEngine;

public class ThrowingGrenadeController : MonoBehaviour {
	private ObjectCache cashe;
	public int Power = 1;
	public ParticleSystem GrenadeExplosionParticle;
	public Renderer _grenadeRenderer;
	private bool _detonated;
	// Use this for initialization

	void Awake(){
		cashe = ObjectManager.Instance.FindCashe("Grenade");
	}

	public void OnCollisionEnter(Collision other){
		if(!_detonated)
		{
			GrenadeExplosionParticle.transform.parent = null;
			GrenadeExplosionParticle.transform.position = transform.position;
			GrenadeExplosionParticle.transform.rotation = Quaternion.identity;
			GrenadeExplosionParticle.Play ();
			_detonated = true;
			rigidbody.velocity = Vector3.zero;
			rigidbody.useGravity = false;
			Audio.Instance.GrenadeExplosionAudio.Stop();
			Audio.Instance.GrenadeExplosionAudio.Play();
			(collider as SphereCollider).radius = 3;
			Invoke("ResetRadius",0.25f);
		}
		if(other.transform.root.tag=="Enemy"){
			float dist = (transform.position - other.contacts[0].point).magnitude;
			// Example: a contact 1 unit away gives distrel 0.5, so Power 1 yields 2 + 2 = 4;
			// beyond 2 units distrel turns negative.
			float distrel = 1 - dist / 2;
			EnemyBaseController enemy = other.transform.root.GetComponent<EnemyBaseController>();
			enemy.SetDamage(Power,2*Power+distrel * 4,PlayerMove.Instance.rigidbody.velocity,Vector3.zero,true);
		}
	 }

	void ResetRadius(){
		(collider as SphereCollider).radius = 0;
	}

	public void SetLifeTime(float time){
		Invoke("ReleaseMe",time);
	}

	public void ReleaseMe(){
		_detonated = false;
		rigidbody.useGravity = true;
		CancelInvoke("ResetRadius");
		(collider as SphereCollider).radius = 0.2f;
		CancelInvoke ("ReleaseMe");
		cashe.ReleaseElement (gameObject);
		GrenadeExplosionParticle.transform.parent = transform;
	}
}
