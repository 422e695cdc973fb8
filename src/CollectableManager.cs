/*
 * Chooses which sibling collectable groups on one track segment are shown, hidden or given a
 * power-up. Awake gathers the groups once through Init and sizes a visibility mask. SetCollectable
 * then marks about half the groups at random and walks them in order, counting down a position to
 * decide which visible group carries a requested power-up. Bonus segments regenerate their content
 * and show every group.
 */
using UnityEngine;

public class CollectableManager : SingletonBehaviour<CollectableManager>
{
	
	public enum PowerUpType
	{
		DoublePoints,
		BonusLevel,
		Life,
		Immortality,
		CollectAll,
		Tower,
		Magnet,
		None,
		DailyChallenge,
		MysteryBox
	}

	public CollectableGroup[] collectableGroups;
	private bool[] toShow;
	private int groups;
	private int NumberOfLines = 3;
	public bool IsInit;
	
	void Init()
	{
		if(!IsInit)
		{
			NumberOfLines = GetComponent<CollectableGenerator>().NumberOfLines;
			collectableGroups = transform.parent.GetComponentsInChildren<CollectableGroup>();
			IsInit = true;
		}
	}
	
	void Awake () {
		Init();
		groups = collectableGroups.Length;
		// Half the group count, rounded up: 5 groups give 3 picks.
		groups = (groups + 1 )/2;
		toShow = new bool[collectableGroups.Length];
	}
	

	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void Randomize()
	{
		for(int i = 0; i < collectableGroups.Length;i++)
				toShow[i] = false;
		
		for(int i = 0; i < groups; i++)
		{
			int item = WorldManager.Random.Next(collectableGroups.Length);

			// Up to six redraws avoid a group that is already marked; if all six hit marked
			// groups, the pick re-marks one, so fewer than groups may end up visible.
			for(int tries = 6; tries > 0 && toShow[item];tries--)
					item = WorldManager.Random.Next(collectableGroups.Length);
			
			toShow[item] = true;
		}
		int shownCount = 0;
		for(int i = 0; i < collectableGroups.Length; i++)
		{
			if(toShow[i])
				shownCount++;
		}
	}
	
	public void SetCollectable(bool alwaysVisible, bool spawnOpponent, PowerUpType powerUp = PowerUpType.None)
	{
		
		if(collectableGroups.Length == 0)
			return;
		if(alwaysVisible)
		{
			GetComponent<CollectableGenerator>().GenerateBonusLevel();
			Init();
		} 
		Randomize();
		// Stays -1 with no power-up, so the zero test below never passes.
		int powerUpPosition = -1;
		if(powerUp != PowerUpType.None)
			powerUpPosition = WorldManager.Random.Next(0, collectableGroups.Length);

		int currentItem = 0;
		foreach(CollectableGroup row in collectableGroups)
		{
			if(alwaysVisible)
				row.Show();
			else if(spawnOpponent && row.OpponentSpawnPoint)
			{
				row.Show(PowerUpType.Tower);
				// An opponent row raises the countdown instead of lowering it, so the power-up
				// lands one ordinary row further on.
				powerUpPosition++;
			}
			else
			{
				if(toShow[currentItem])
				{
					// Only the visible row where the countdown reaches zero gets the power-up; if
					// that row is hidden, none is placed.
					if(powerUp != PowerUpType.None && powerUpPosition == 0)
					{
						row.Show(powerUp);
					}
					else
						row.Show();
				}
				else
					row.Hide();
				powerUpPosition--;
			}
			currentItem++;
		}
	}
	
	
	
	
}
