using UnityEngine;

// Turns what the player's body parts (PartCollision triggers) touch into the flags and events PlayerMove reads.
// Track pieces are told apart by tag: Obstacle, ManHole, DangerZone (named ...Left0..2 / ...Right0..2), Cross, ExitTrigger, SplineBlock.
// Side parts are named Left and Right; any other part meeting an Obstacle is a crash that costs a heart.
public class CharacterCollision : SingletonBehaviour<CharacterCollision>
{
	public delegate void CollisionEvent();
	public event CollisionEvent CrossEnterEvent;
	public event CollisionEvent ExitTrigerEnterEvent;
	public event CollisionEvent ExitTrigerExitEvent;

	public bool IsCollisionEnabled = true;
	public bool IsOffTrack;
	public bool RightTurn;
	public int DangerZoneLevel;
	public bool SideCollisionEnabled;
	public bool isSideHit;
	public bool isChangeLineCollision;
	public bool IsSplineBlocked;
	public bool IsBlocked;
	public bool IsManHoleCollision;

	private float _obstacleTime;

	void FixedUpdate()
	{
		// a side hit belongs to the lane change it stopped
		if (!SideCollisionEnabled)
			isSideHit = false;
	}

	public void OnPartCollisionEnter(string partName, Collider other)
	{
		if (!IsCollisionEnabled || CharacterManager.Instance.IsDead)
			return;

		switch (other.tag)
		{
		case "Obstacle":
			// the parts that meet the same obstacle just after count once
			if (Time.time < _obstacleTime)
				return;
			if (partName == "Left" || partName == "Right")
			{
				if (!SideCollisionEnabled)
					return;
				isSideHit = true;
			}
			else
			{
				IsBlocked = !CharacterManager.Instance.UpdateLife(true);
			}
			_obstacleTime = Time.time + 0.5f;
			break;
		case "ManHole":
			IsManHoleCollision = true;
			CharacterManager.Instance.OnDeath();
			break;
		case "DangerZone":
			IsOffTrack = true;
			RightTurn = other.name.Contains("Right");
			DangerZoneLevel = other.name[other.name.Length - 1] - '0';
			break;
		case "Cross":
			CrossEnterEvent();
			break;
		case "ExitTrigger":
			ExitTrigerEnterEvent();
			break;
		case "SplineBlock":
			IsSplineBlocked = true;
			break;
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (other.tag == "ExitTrigger")
			ExitTrigerExitEvent();
		else if (other.tag == "SplineBlock")
			IsSplineBlocked = false;
	}

	public void CleanCollisions()
	{
		isSideHit = false;
		isChangeLineCollision = false;
		IsManHoleCollision = false;
		_obstacleTime = 0;
	}
}
