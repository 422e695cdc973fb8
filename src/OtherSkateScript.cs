/*
 * Turns an animated skater into a ragdoll that is knocked away when the object named "Player"
 * enters its trigger. It pays 25 coins per hit and snaps the root back after resetTime seconds.
 */
using UnityEngine;

[AddComponentMenu ("Scripts/Player/Skate Animation")]
public class OtherSkateScript : MonoBehaviour {

	public Rigidbody rootRigidbody = null;
	public float collForce = 1000.0f;
	public float resetTime = 3.0f;
	Vector3 orginalPosition = Vector3.zero;
	private bool IsInit = true;

	void Start () {
		// Only the root's local position is recorded and restored. Other pieces keep whatever pose
		// physics left them in.
		orginalPosition = rootRigidbody.transform.localPosition;
		Rigidbody[] rigids = gameObject.GetComponentsInChildren<Rigidbody>();
		foreach(Rigidbody rbody in rigids)
			rbody.Sleep();
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.name != "Player")
			return;
		
		NGuiHud.AddCoin(25);
		Vector3 dir = (transform.position - other.transform.position).normalized;
		Physics.gravity = Vector3.zero;
		
		Collider[] Colliders = gameObject.GetComponentsInChildren<Collider>();
		collider.enabled = false;
		// Only colliders on the "Ragdoll" layer stay enabled, so the pieces collide while the
		// outer trigger and the other colliders are off.
		foreach(Collider coll in Colliders)
		{
			if(coll.gameObject.layer == LayerMask.NameToLayer("Ragdoll"))
				coll.enabled = true;
			else
				coll.enabled = false;
		}
		
		// Global gravity ends up as 10 units along this object's local down.
		Physics.gravity = transform.up * -10;
		
		Rigidbody[] Pieces = gameObject.GetComponentsInChildren<Rigidbody>();

		foreach(Rigidbody body in Pieces)
		{
			body.WakeUp();
			body.velocity = Vector3.zero;
			body.angularVelocity = Vector3.zero;
		}
		
		this.gameObject.animation.enabled = false;
		Vector3 playerVelocity = PlayerMove.Instance.rigidbody.velocity;
		// The impulse scales with player speed. For velocity (0,0,10) and collForce 1000, that is
		// (0,0,10000) plus 15000 along local up.
		rootRigidbody.AddForce(playerVelocity*collForce + playerVelocity.magnitude/2 * 3 * transform.up * collForce, ForceMode.Impulse);

		Invoke("Reset",resetTime);
	}

	void OnDisable()
	{	
		IsInit = false;
		Reset();
	}

	void Reset()
	{
		Rigidbody[] Pieces = gameObject.GetComponentsInChildren<Rigidbody>();
		rootRigidbody.transform.localPosition = orginalPosition;
		foreach(Rigidbody body in Pieces)
			body.Sleep();
		// Re-enabling animation hands control back from physics. Ragdoll colliders are left as
		// they were.
		this.gameObject.animation.enabled = true;
		collider.enabled = true;
	}
}
