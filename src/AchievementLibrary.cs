/*
 * Static achievement progress and the ten-step mission chain. Load copies each set's GlobalValue,
 * each element's Done flag and the active mission index from PlayerPrefs into the shared
 * dictionary; Save writes the same keys back, and Reset zeroes them and saves. The mission queries
 * read the row of MissionPresets picked by ActiveMission and look each {set, element} pair up in
 * dict. Until Load runs, the state is the initial one: mission 0, nothing done.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// The achievement table: one set per event type, keyed by (int)EAchivmentType, elements in rising
// order, and the mission presets ({set, element} rows, three a mission). Progress lives in PlayerPrefs.
public static class AchievementLibrary
{
	/// <summary>
	/// Holds 30 elements in all: 3, 3, 2, 3, 2, 2, 1, 2, 3, 3, 2, 2, 2 for keys 0 to 12.
	/// SyncAchievements depends on this element order.
	/// </summary>
	public static Dictionary<int, AchievementSet> dict = new Dictionary<int, AchievementSet>
	{
		{ 0, new AchievementSet { Name = "Air Lane Changes", Elements = new Achievement[] {
			new Achievement { Name = "Sidestep", Description = "Change lanes in the air 10 times", Global = true, MaxValue = 10 },
			new Achievement { Name = "Air Dancer", Description = "Change lanes in the air 50 times", Global = true, MaxValue = 50 },
			new Achievement { Name = "Sky Walker", Description = "Change lanes in the air 200 times", Global = true, MaxValue = 200 } } } },
		{ 1, new AchievementSet { Name = "Enemies Defeated", Elements = new Achievement[] {
			new Achievement { Name = "Fighter", Description = "Defeat 10 enemies", Global = true, MaxValue = 10 },
			new Achievement { Name = "Warrior", Description = "Defeat 100 enemies", Global = true, MaxValue = 100 },
			new Achievement { Name = "Champion", Description = "Defeat 500 enemies", Global = true, MaxValue = 500 } } } },
		{ 2, new AchievementSet { Name = "Purchases", Elements = new Achievement[] {
			new Achievement { Name = "Customer", Description = "Buy a character or a weapon", Global = true, MaxValue = 1 },
			new Achievement { Name = "Collector", Description = "Buy 5 characters or weapons", Global = true, MaxValue = 5 } } } },
		{ 3, new AchievementSet { Name = "Coins", Elements = new Achievement[] {
			new Achievement { Name = "Pocket Money", Description = "Collect 100 coins in one run", Global = false, MaxValue = 100 },
			new Achievement { Name = "Full Purse", Description = "Collect 500 coins in one run", Global = false, MaxValue = 500 },
			new Achievement { Name = "Treasure", Description = "Collect 2000 coins in one run", Global = false, MaxValue = 2000 } } } },
		{ 4, new AchievementSet { Name = "Air Strikes", Elements = new Achievement[] {
			new Achievement { Name = "Stomper", Description = "Strike down from the air 10 times", Global = true, MaxValue = 10 },
			new Achievement { Name = "Meteor", Description = "Strike down from the air 100 times", Global = true, MaxValue = 100 } } } },
		{ 5, new AchievementSet { Name = "Eight-Heart Enemies", Elements = new Achievement[] {
			new Achievement { Name = "Giant Slayer", Description = "Defeat an enemy with eight hearts", Global = true, MaxValue = 1 },
			new Achievement { Name = "Giant Hunter", Description = "Defeat 10 enemies with eight hearts", Global = true, MaxValue = 10 } } } },
		{ 6, new AchievementSet { Name = "Full Upgrades", Elements = new Achievement[] {
			new Achievement { Name = "Maxed Out", Description = "Upgrade an item to its full level", Global = true, MaxValue = 1 } } } },
		{ 7, new AchievementSet { Name = "Grenades and Rockets", Elements = new Achievement[] {
			new Achievement { Name = "Demolition", Description = "Throw grenades or fire rockets 10 times", Global = true, MaxValue = 10 },
			new Achievement { Name = "Artillery", Description = "Throw grenades or fire rockets 50 times", Global = true, MaxValue = 50 } } } },
		{ 8, new AchievementSet { Name = "Jumps", Elements = new Achievement[] {
			new Achievement { Name = "Hopper", Description = "Jump 50 times", Global = true, MaxValue = 50 },
			new Achievement { Name = "Jumper", Description = "Jump 500 times", Global = true, MaxValue = 500 },
			new Achievement { Name = "High Flyer", Description = "Jump 2000 times", Global = true, MaxValue = 2000 } } } },
		{ 9, new AchievementSet { Name = "Points", Elements = new Achievement[] {
			new Achievement { Name = "Scorer", Description = "Score 2000 points in one run", Global = false, MaxValue = 2000 },
			new Achievement { Name = "High Scorer", Description = "Score 20000 points in one run", Global = false, MaxValue = 20000 },
			new Achievement { Name = "Record Breaker", Description = "Score 100000 points in one run", Global = false, MaxValue = 100000 } } } },
		{ 10, new AchievementSet { Name = "Rolls", Elements = new Achievement[] {
			new Achievement { Name = "Roller", Description = "Roll 50 times", Global = true, MaxValue = 50 },
			new Achievement { Name = "Tumbler", Description = "Roll 500 times", Global = true, MaxValue = 500 } } } },
		{ 11, new AchievementSet { Name = "Rolls From The Air", Elements = new Achievement[] {
			new Achievement { Name = "Quick Drop", Description = "Roll while in the air 10 times", Global = true, MaxValue = 10 },
			new Achievement { Name = "Dive Master", Description = "Roll while in the air 100 times", Global = true, MaxValue = 100 } } } },
		{ 12, new AchievementSet { Name = "Upgrades", Elements = new Achievement[] {
			new Achievement { Name = "Tinkerer", Description = "Buy an upgrade", Global = true, MaxValue = 1 },
			new Achievement { Name = "Engineer", Description = "Buy 10 upgrades", Global = true, MaxValue = 10 } } } }
	};

	/// <summary>
	/// Each row pairs a dict key with an element index, and that index must exist in that set. For
	/// example, preset 0 is Jumps tier 0 (50 jumps), Rolls tier 0 (50 rolls) and Coins tier 0 (100
	/// coins in one run).
	/// </summary>
	public static List<int[,]> MissionPresets = new List<int[,]>
	{
		new int[,] { { 8, 0 }, { 10, 0 }, { 3, 0 } },
		new int[,] { { 0, 0 }, { 1, 0 }, { 12, 0 } },
		new int[,] { { 9, 0 }, { 11, 0 }, { 7, 0 } },
		new int[,] { { 4, 0 }, { 2, 0 }, { 5, 0 } },
		new int[,] { { 3, 1 }, { 8, 1 }, { 0, 1 } },
		new int[,] { { 1, 1 }, { 10, 1 }, { 6, 0 } },
		new int[,] { { 9, 1 }, { 7, 1 }, { 11, 1 } },
		new int[,] { { 4, 1 }, { 12, 1 }, { 2, 1 } },
		new int[,] { { 3, 2 }, { 8, 2 }, { 0, 2 } },
		new int[,] { { 1, 2 }, { 9, 2 }, { 5, 1 } }
	};

	/// <summary>
	/// Index into MissionPresets. NextMissions only ever raises it, up to Count - 1, which is 9.
	/// </summary>
	public static int ActiveMission;

	public static void Load()
	{
		// GetInt returns 0 for an absent key, so a first launch starts at mission 0 with every
		// GlobalValue 0 and nothing done.
		ActiveMission = PlayerPrefs.GetInt("ActiveMission");
		foreach (KeyValuePair<int, AchievementSet> set in dict)
		{
			set.Value.GlobalValue = PlayerPrefs.GetInt("AchievementSet" + set.Key);
			for (int i = 0; i < set.Value.Elements.Length; i++)
				set.Value.Elements[i].Done = PlayerPrefs.GetInt("Achievement" + set.Key + "_" + i) == 1;
		}
	}

	public static void Save()
	{
		PlayerPrefs.SetInt("ActiveMission", ActiveMission);
		foreach (KeyValuePair<int, AchievementSet> set in dict)
		{
			PlayerPrefs.SetInt("AchievementSet" + set.Key, set.Value.GlobalValue);
			for (int i = 0; i < set.Value.Elements.Length; i++)
				PlayerPrefs.SetInt("Achievement" + set.Key + "_" + i, set.Value.Elements[i].Done ? 1 : 0);
		}
	}

	public static void Reset()
	{
		ActiveMission = 0;
		foreach (AchievementSet set in dict.Values)
		{
			set.GlobalValue = 0;
			foreach (Achievement achievement in set.Elements)
				achievement.Done = false;
		}
		// Saving here makes the stored keys match the cleared state, so a later Load does not
		// bring old progress back.
		Save();
	}

	public static bool GetMissionStatus(int slot)
	{
		int[,] mission = MissionPresets[ActiveMission];
		// Slot picks a row of the active preset and ranges over 0 to 2. For example, with
		// ActiveMission 4 and slot 1, the row is {8, 1}: the Jumps set, element "Jumper".
		return dict[mission[slot, 0]].Elements[mission[slot, 1]].Done;
	}

	public static bool IsMissionComplete()
	{
		// GetLength(0) counts the rows, 3 per preset. The loop returns false at the first row that
		// is not done.
		for (int i = 0; i < MissionPresets[ActiveMission].GetLength(0); i++)
			if (!GetMissionStatus(i))
				return false;
		return true;
	}

	public static void NextMissions()
	{
		// On the last preset the index stays put, so calling this again after the final mission
		// does nothing.
		if (ActiveMission < MissionPresets.Count - 1)
			ActiveMission++;
	}

	public static bool IsComplete()
	{
		// True only when the last preset is active and all three of its rows are done.
		return ActiveMission == MissionPresets.Count - 1 && IsMissionComplete();
	}

	public static void SkipMission(int slot)
	{
		int[,] mission = MissionPresets[ActiveMission];
		// Only the in-memory flag changes; the set's GlobalValue is left alone, and the flag
		// reaches PlayerPrefs only when Save runs.
		dict[mission[slot, 0]].Elements[mission[slot, 1]].Done = true;
	}

	public static AchievementSet[] GetAchievementSets()
	{
		// The sets come out in the dictionary's enumeration order.
		return dict.Values.ToArray();
	}

	// Marks done what the service reports done and returns the merged state, index for index.
	public static bool[] SyncAchievements(bool[] achievements)
	{
		// Flattens set by set, each set's elements in order. So index 3 of the input is set 1,
		// element 0 ("Fighter").
		Achievement[] all = dict.Values.SelectMany(set => set.Elements).ToArray();
		bool[] result = new bool[achievements.Length];
		for (int i = 0; i < achievements.Length; i++)
		{
			// The OR only ever adds done flags and never clears one. Entries beyond the input's
			// length are left as they are.
			all[i].Done |= achievements[i];
			result[i] = all[i].Done;
		}
		return result;
	}
}
