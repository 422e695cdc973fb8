/*
 * Keeps three lists of objects currently inside the left, middle and right shooting sensors,
 * filled by sensor events subscribed in Awake. TryShoot takes the earliest-entered target in the
 * requested direction, attaches the lightning point to it, hides its parent object and counts the
 * kill. OnDetecorEnd turns that count into points and clears it.
 */
using System.Collections.Generic;
using UnityEngine;

public class TargetDetector : SingletonBehaviour<TargetDetector> {
	public GameObject Lighning;
	public GameObject LightningPoint;
	public ParticleSystem ExplosionParticle;
	private GameObject CurrentTarget;
	public ShootingSensor LeftSensor;
	public ShootingSensor MiddleSensor;
	public ShootingSensor RightSensor;
	/// <summary>
	/// Each list keeps entry order, so index 0 is the object that entered its sensor earliest among
	/// those still inside.
	/// </summary>
	private List<GameObject> LeftTargets;
	private List<GameObject> ForwardTargets;
	private List<GameObject> RightTargets;
	public float ShootDistance;
	/// <summary>
	/// Kills since the last OnDetecorEnd.
	/// </summary>
	private int Destroyed = 0;

	public enum ESootDirection{
		Forward = 0,
		Left,
		Right
	}

	void Awake()
	{
		LeftTargets = new List<GameObject> ();
		ForwardTargets = new List<GameObject> ();
		RightTargets = new List<GameObject> ();
		LeftSensor.TriggerEnterEvent += OnLeftSensorEnter;
		MiddleSensor.TriggerEnterEvent += OnMiddleSensorEnter;
		RightSensor.TriggerEnterEvent += OnRightSensorEnter;
		LeftSensor.TriggerExitEvent += OnLeftSensorExit;
		MiddleSensor.TriggerExitEvent += OnMiddleSensorExit;
		RightSensor.TriggerExitEvent += OnRightSensorExit;

	}

	void Update()
	{


	}

	void OnLeftSensorEnter(Collider other)
	{
		LeftTargets.Add (other.gameObject);
	}

	void OnMiddleSensorEnter(Collider other)
	{
		ForwardTargets.Add (other.gameObject);
	}

	void OnRightSensorEnter(Collider other)
	{
		RightTargets.Add (other.gameObject);
	}

	void OnLeftSensorExit(Collider other)
	{
		LeftTargets.Remove (other.gameObject);
	}

	void OnMiddleSensorExit(Collider other)
	{
		ForwardTargets.Remove(other.gameObject);
	}

	void OnRightSensorExit(Collider other)
	{
		RightTargets.Remove(other.gameObject);
	}

	/// <summary>
	/// Removes the object from all three lists at once; List.Remove leaves unchanged any list that
	/// does not hold it.
	/// </summary>
	public void RemoveTarget(GameObject target)
	{
		LeftTargets.Remove (target);
		ForwardTargets.Remove(target);
		RightTargets.Remove(target);

	}

	/// <summary>
	/// Scheduled by TryShoot to end the lightning and explosion effects 0.25 seconds after the last
	/// shot.
	/// </summary>
	void DeactivateLaser()
	{
		Lighning.SetActive (false);
		ExplosionParticle.Stop ();
	}

	public bool IsLeftTarget{
		get{ return true;}
	}

	public bool IsRightTarget{
		get{ return true;}
	}

	public bool IsFrontTarget{
		get{ return true;}
	}

	public bool TryShoot(ESootDirection direction)
	
	{
		switch (direction) {
		case ESootDirection.Left:
			if (LeftTargets.Count > 0)
			{
				Lighning.SetActive(true);
				CurrentTarget = LeftTargets[0];

				// Parenting makes the lightning end point follow the target.
				LightningPoint.transform.parent = LeftTargets[0].gameObject.transform;
				LightningPoint.transform.position = LeftTargets[0].gameObject.transform.position;
				LeftTargets.Remove(CurrentTarget);
			}
			break;
		case ESootDirection.Forward:
			if (ForwardTargets.Count > 0)
			{
				Lighning.SetActive(true);
				CurrentTarget = ForwardTargets[0];


				LightningPoint.transform.parent = ForwardTargets[0].gameObject.transform;
				LightningPoint.transform.position = ForwardTargets[0].gameObject.transform.position;
				ForwardTargets.Remove(CurrentTarget);
			}
			break;
		case ESootDirection.Right:
			if (RightTargets.Count > 0)
			{
				Lighning.SetActive(true);
				CurrentTarget = RightTargets[0];


				LightningPoint.transform.parent = RightTargets[0].gameObject.transform;
				LightningPoint.transform.position = RightTargets[0].gameObject.transform.position;
				RightTargets.Remove(CurrentTarget);
			}
			break;

		}
		// CurrentTarget is cleared after every shot, so this passes only when the chosen list was
		// non-empty in this call.
		if (CurrentTarget != null) {
						
			ExplosionParticle.Play();
						// Cancelling first means rapid shots push the laser shutoff back rather
						// than stacking timers.
						CancelInvoke ("DeactivateLaser");
						Invoke ("DeactivateLaser", 0.25f);
						// Hides the target's parent, so each sensed collider must sit under a
						// parent object.
						CurrentTarget.transform.parent.gameObject.SetActive (false);
						CurrentTarget = null;
			Destroyed ++;
			return true;
				}
		return false;
	}

	public void OnDetecorEnd()
	{
		// Example: 3 kills show +300 points and add 300 to the score.
		NGuiHud.Instance.WriteInfo ("Total Mines Destroyed: " + Destroyed + "\n\n+" + Destroyed * 100 + " Points");
		NGuiHud.UpdateScore(Destroyed * 100);
		Destroyed = 0;
	}
}
