/*
 * Holds one row of collectables that are its children and shows or hides them together. Init runs
 * once from Awake and caches the children's Collectable components and an optional wave
 * controller. Show staggers their idle animations, the power-up overload swaps one random child
 * for a power-up, and disabling the group hides every child.
 */
using UnityEngine;

public class CollectableGroup : MonoBehaviour {
	public enum GroupPosition
	{
		Enter,
		Exit,
		Middle
	}
	public int LineId;
	public int Size;
	public Collectable[] collectable;
	public GroupPosition trackPosition = GroupPosition.Middle;
	public bool IsInit;

	public bool OpponentSpawnPoint;
	private bool AutomaticWaveEnabled;
	private CollectableWaveController Wave;


	void Init()
	{
		if(!IsInit)
		{
			Wave = GetComponent<CollectableWaveController>();
			if(Wave != null)
			{
				AutomaticWaveEnabled = true;
				Wave.Init();
			}
			// Children are read only once, because of the IsInit guard.
			Size = transform.GetChildCount();
			collectable = new Collectable[transform.childCount];
			for(int i=0; i<transform.childCount; i++)
			{
				collectable[i] = transform.GetChild(i).GetComponent<Collectable>();
			}
			IsInit = true;
		}
	}


	void Awake()
	{
		Init();
	}

	public void Show ()
	{
		if(AutomaticWaveEnabled)
		{
			Wave.UpdatePositions();
		}
		float waveShift = 0;
		// Each collectable starts its idle clip 20% of the first clip's length later than the one
		// before, wrapping to 0 once past the length; a 1-second clip gives 0, 0.2, 0.4, 0.6, 0.8
		// and so on. The group needs at least one child.
		waveShift = collectable[0].idleAnimation.length*0.2f;
		float startTime = 0;
		foreach( var collect in collectable )
		{
			collect.idleAnimation.time = startTime;
			startTime += waveShift;
			if(startTime > collectable[0].idleAnimation.length)
				startTime = 0;
			collect.gameObject.SetActive(true);
		}
	}

	public void Show (CollectableManager.PowerUpType powerUp)
	{
		//select power up position randomly
		int i = -1;
		// Next(0, Length) picks an index; the loop counts it down and acts on the child where it
		// reaches zero, hiding that coin and keeping its position.
		i = WorldManager.Random.Next(0,collectable.Length);
		GameObject select = null;
		foreach( var collect in collectable )
		{
			if(i==0){
				//place powerUp instead of collectable
				Vector3 pos = collect.transform.position;
				collect.gameObject.SetActive(false);
				if(powerUp == CollectableManager.PowerUpType.BonusLevel){
					GameObject bonus = WorldManager.Instance.PowerUpManager.PrefabPowerUpBonus;
					if(!bonus.activeInHierarchy)
						select = bonus;
				}
				else if(powerUp == CollectableManager.PowerUpType.Life)
				{
					
					select = WorldManager.Instance.PowerUpManager.PrefabPowerUpLife;
				}
				else if(powerUp == CollectableManager.PowerUpType.CollectAll)
				{
					select = WorldManager.Instance.PowerUpManager.PrefabCollectAll;
				}
				else if(powerUp == CollectableManager.PowerUpType.DoublePoints)
				{
					select = WorldManager.Instance.PowerUpManager.PrefabDoublePoints;
				}
				else if(powerUp == CollectableManager.PowerUpType.DailyChallenge)
				{
					select = DailyChallenge.Instance.GetCollectable();
				}
				else if(powerUp == CollectableManager.PowerUpType.MysteryBox)
				{
					GameObject box = WorldManager.Instance.PowerUpManager.PrefabMysteryBox;
					if(!box.activeInHierarchy)
						select = box;
				}
				else if(powerUp == CollectableManager.PowerUpType.Tower)
				{
					select = Instantiate(WorldManager.Instance.PowerUpManager.PrefabTower,pos,Quaternion.identity) 
						as GameObject;
				}
				// Other than the bonus, challenge, mystery-box and tower pickups, the object placed is whatever GetPowerUp
				// returns; it is moved to the hidden coin's spot under the group's parent while inactive, then activated.
				if(powerUp != CollectableManager.PowerUpType.BonusLevel && powerUp != CollectableManager.PowerUpType.DailyChallenge && powerUp != CollectableManager.PowerUpType.MysteryBox && powerUp != CollectableManager.PowerUpType.Tower)
					select = WorldManager.Instance.GetPowerUp();
				if(select != null)
				{
					select.SetActive(false);
					select.transform.parent = transform.parent;
					select.transform.position = pos;
					select.transform.rotation = transform.rotation;

					select.SetActive(true);
				}
			}
			else
				collect.gameObject.SetActive(true);
			i--;
		}
		// The other collectables are shown above; this fallback shows the hidden one too.
		if(select == null)
		{
			//we didnt find a powerup collectable, show other collectables
			Show();
		}
	}

	public void Hide ()
	{
		foreach( var collect in collectable )
		{
			collect.gameObject.SetActive(false);
		}
	}

	void OnDisable()
	{
		Hide();
	}
}
