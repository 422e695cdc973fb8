/*
 * Runs the UFO minigame. While active, it glides toward a target position and, every
 * LocationChangeTime seconds, picks a new depth and spawns a target from its own pool under the
 * prefab's parent. Targets report hits and misses back into Destroyed and Missed, and OnUfoEnd
 * converts these into points and hides everything.
 */
using UnityEngine;

public class UfoController : SingletonBehaviour<UfoController>
{
	public GameObject UfoTargetPrefab;
	public float MaxDistance = -20;
	public float MinDistance = -10;
	public float Speed = 5;
	public float SpawnTime = 1;
	public float LocationChangeTime = 2;
	public int Destroyed = 0;
	public int Missed = 0;
	
	private Vector3 _targetPosition = Vector3.zero;
	private float _locationChangeTimer = 0;
	private Vector3 velocity = Vector3.zero;
	private ObjectCache UfoTargets;
	
	void Awake()
	{
		UfoTargets = new ObjectCache(UfoTargetPrefab,5,null,false);
	}
	
	void Start()
	{
		_locationChangeTimer = LocationChangeTime;
		Missed = Destroyed = 0;
	}
	
	
	void Update()
	{
		// The timer is refilled on each expiry; a LocationChangeTime of zero or less stops
		// spawning after the first target.
		if(_locationChangeTimer > 0)
		{
			_locationChangeTimer -= Time.deltaTime;
			if(_locationChangeTimer <= 0)
			{
				// Example: with the defaults the divisor is 10, so a draw of 37 gives 7 and a
				// target depth of -13.
				float randomdistance = WorldManager.Random.Next() % (MinDistance - MaxDistance);
				float targetzdistance = MaxDistance + randomdistance;
				_targetPosition.z = targetzdistance;
				_locationChangeTimer = LocationChangeTime;
				
				GameObject ufo = UfoTargets.GetElement();
				ufo.transform.parent = UfoTargetPrefab.transform.parent;
				ufo.transform.localPosition = UfoTargetPrefab.transform.localPosition;
				ufo.transform.localRotation = UfoTargetPrefab.transform.localRotation;
				ufo.SetActive(true);
				ufo.GetComponent<UfoTargetController>().OnStart(targetzdistance);
				ufo.GetComponent<UfoTargetController>()._ufoManager = this;
			}
			
			
		}
		transform.localPosition = Vector3.SmoothDamp(transform.localPosition,_targetPosition,ref velocity, 0.4f);
		
		
	}
	
	public void ReleaseElement(GameObject target)
	{
		target.SetActive(false);
		target.transform.parent = null;
		UfoTargets.ReleaseElement(target);
	}
	
	public void OnUfoEnd()
	{
		// Returns early when already inactive, so a repeated call does not score again.
		if(!gameObject.activeSelf) return;
		gameObject.SetActive(false);
		Vector3 startPos = transform.localPosition;
		startPos.y = 1.5f;
		transform.localPosition = startPos;
		UfoTargets.ReleaseAll();
		int total = Missed + Destroyed;
		// Example: 3 destroyed out of 4 gives 750 points; with no targets the ratio is skipped and
		// points are 0.
		int points = total > 0 ? (int)(((float)Destroyed / total) * 1000) : 0;
		NGuiHud.Instance.WriteInfo ("Score " + Destroyed + "/" + (Missed + Destroyed) + "\n\n+" + points + " Points");
		NGuiHud.UpdateScore(points);
		Missed = Destroyed = 0;
	}
	
	public void StartUfo()
	{
		gameObject.SetActive(true);
		// The target keeps the current height, so after the jump to y 8 the SmoothDamp in Update
		// brings the object back down.
		_targetPosition = transform.localPosition;
		Vector3 localPosition = transform.localPosition;
		localPosition.y = 8;
		transform.localPosition = localPosition;
	}
}
