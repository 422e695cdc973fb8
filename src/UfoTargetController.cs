/*
 * One UFO target. OnStart plays its start animation, places it at half the given depth in a random
 * column, and PlayIdle then sets it drifting toward z 0. A touch counts as destroyed; reaching the
 * target counts as missed and calls CharacterManager.UpdateLife. Either way, it plays its death
 * effect and returns to the manager's pool a second later.
 */
using UnityEngine;

public class UfoTargetController : MonoBehaviour {
	public Animation _Animation;
	public float MaxDistance = -20;
	public float MinDistance = -10;
	public float maxX = 1;
	public float minX = -1;
	public float Speed = 5;
	public float SpawnTime = 1;
	public float LocationChangeTime = 2;
	public UfoController _ufoManager;
	public bool Debug_Start = false;
	public bool IsMoving = false;
	 
	private Vector3 _targetPosition = Vector3.zero;
	private float _locationChangeTimer = 0;
	private Vector3 velocity = Vector3.zero;
	public ParticleSystem DieEffect;
	public GameObject Mesh;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Inspector toggle that runs OnStart with depth 10 once.
		if(Debug_Start)
		{
			OnStart(10);
			Debug_Start = false;
		}

		if(IsMoving)
		{
			transform.localPosition = Vector3.SmoothDamp(transform.localPosition,_targetPosition,ref velocity, 1.0f);

			if((_targetPosition - transform.localPosition).magnitude < 0.1f)
			{
				Destroy();
				CharacterManager.Instance.UpdateLife(true);
				CharacterManager.Instance.HitParticles.Play();
				_ufoManager.Missed++;
			}
		}
	}

	public void OnStart(float distance)
	{
		DieEffect.Stop();
		collider.enabled = true;
		_Animation.Play("start");
		// Switches to idle at 90% of the start clip's playing time, for example 1.8 seconds for a
		// 2-second clip at speed 1.
		float timetoStop = _Animation["start"].length / _Animation["start"].speed * 0.9f;
		Invoke("PlayIdle",timetoStop);
		Vector3 tmpTargetPosition = new Vector3(0,2,distance*0.5f);
		_targetPosition = tmpTargetPosition;
		// With the default bounds of -1 and 1, range is 3, so a draw of 5 gives x = -1 + 2 = 1.
		int range = (int)(maxX-minX)+1;
		_targetPosition.x = minX + (WorldManager.Random.Next() % range);
		_targetPosition.z = 0;
		tmpTargetPosition.x = _targetPosition.x;
		transform.localPosition = tmpTargetPosition;
		Mesh.SetActive(true);
	}

	void PlayIdle()
	{
		_Animation.CrossFade("idle_shoot");
		IsMoving = true;
	}

	void OnDisable(){
		IsMoving = false;
	}

	public void Touched()
	{
		_ufoManager.Destroyed++;
		Destroy();
	}

	void Destroy()
	{
		IsMoving = false;
		DieEffect.Play();
		Mesh.SetActive(false);
		// Disabling the collider keeps a dying target from being touched again.
		collider.enabled = false;
		Invoke("DestroyUfo",1.0f);
	}

	void DestroyUfo()
	{
		CancelInvoke("DestroyUfo");
		DieEffect.Stop();
		_ufoManager.ReleaseElement(gameObject);
	}
}
