/*
 * A pooled thrown axe from the ThrowAxe cache that shows the character's chosen weapon model. A
 * collision damages an Enemy-rooted object, then turns the axe into a falling, non-colliding prop;
 * ReleaseMe undoes those physics changes and returns it to the cache.
 */
using UnityEngine;

public class ThrowingAxeController : MonoBehaviour {
	private ObjectCache cashe;
	public ParticleSystem AxeHitParticle;
	public int Power = 1;
	public Transform Weapons;
	public int chosenWeapon = -1;

	void Awake(){
		cashe = ObjectManager.Instance.FindCashe("ThrowAxe");
		// Hides every model first so that only the chosen index is visible.
		foreach(Transform child in Weapons)
		{
			child.gameObject.SetActive(false);
		}
		chosenWeapon = CharacterManager.Instance.ChosenWeapon;
		Weapons.GetChild(chosenWeapon).gameObject.SetActive(true);
	}

	public void OnCollisionEnter(Collision other){
		if(other.transform.root.tag=="Enemy"){
			EnemyBaseController enemy = other.transform.root.GetComponent<EnemyBaseController>();
			enemy.SetDamage(Power,2*Power,PlayerMove.Instance.rigidbody.velocity,Vector3.zero,true);
			Audio.Instance.AxeHitAudio.time = 0;
			// Power 1 plays the normal hit sound; any other value plays the power hit.
			if(Power == 1) Audio.Instance.AxeHitAudio.Play();
			else Audio.Instance.AxePowerHitAudio.Play();
		}

		rigidbody.useGravity = true;
		rigidbody.drag = 0.5f;
		rigidbody.angularDrag = 0.2f;
		// Disabling the collider stops a second hit from the same throw.
		collider.enabled = false;
		AxeHitParticle.transform.parent = null;
		AxeHitParticle.transform.position = other.contacts[0].point;
		AxeHitParticle.Play ();
	}

	public void SetLifeTime(float time){
		Invoke("ReleaseMe",time);
		// A reused axe swaps models if the chosen weapon changed since it was last shown.
		if(chosenWeapon != CharacterManager.Instance.ChosenWeapon)
		{
			Weapons.GetChild(chosenWeapon).gameObject.SetActive(false);
			chosenWeapon = CharacterManager.Instance.ChosenWeapon;
			Weapons.GetChild(chosenWeapon).gameObject.SetActive(true);
		}
	}

	public void ReleaseMe(){
		rigidbody.useGravity = false;
		rigidbody.drag = 0;
		rigidbody.angularDrag = 0;
		collider.enabled = true;
		CancelInvoke ("ReleaseMe");
		cashe.ReleaseElement (gameObject);
		AxeHitParticle.transform.parent = transform;
	
	}
}
