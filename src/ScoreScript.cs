/*
 * Counts named score events per session and feeds them into AchievementLibrary. Each OnAchivment
 * call adds to both a per-name counter and the set's global total, marks achievements whose
 * threshold is met, then advances missions and saves through UpdateMissions. ScoreAdded listeners
 * hear every increment.
 */
using UnityEngine;
using System;
using System.Linq;
using System.ComponentModel;
using System.Collections.Generic;


public class ScoreScript : SingletonBehaviour<ScoreScript>
{
	public event OnScoreAdded ScoreAdded;

	public bool AchievementsDone = false;
	public Dictionary<Guid,List<string>> Combos;
	public float StopComboTime = 5f;
	private float comboTimeLeft;
	private Dictionary<string,int> dict;
	public string[] ActiveMissions;
	public AchievementSet[] Sets;
	public bool OnlyMissions;
	public bool Reset;
	public bool bSkipMission;

	void Awake()
	{
		Combos = new Dictionary<Guid, List<string>>();
		dict = new Dictionary<string, int> ();
		// A snapshot of the library's sets in dictionary-value order. BuildActiveMissionsArray
		// indexes into it by position.
		Sets = AchievementLibrary.dict.Values.ToArray ();

	}

	void Start ()
	{

	}

	void BuildActiveMissionsArray()
	{
		var activeMission = AchievementLibrary.MissionPresets [AchievementLibrary.ActiveMission];
		ActiveMissions = new string[activeMission.GetLength (0)];
		for (int i=0; i<ActiveMissions.Length; i++) {
			// Each preset row holds a set index in column 0 and an element (level) index in column
			// 1.
			ActiveMissions[i]=Sets[activeMission[i,0]].Name + " Level: "+ activeMission[i,1] + " Complete: "+ Sets[activeMission[i,0]].Elements[activeMission[i,1]].Done; 		
		}
	}

public	void OnAchivment(Achievement.EAchivmentType type, bool ShowText = true, int value=1)
	{
		// Scoring first guarantees the dict key exists before the lookup below.
		AddScore(type.ToString(), value);
		AchievementSet set = AchievementLibrary.dict[(int)type];
		set.GlobalValue += value;
		foreach (Achievement achievement in set.Elements) {
			// Example: with MaxValue 3 and value 1, the third call completes a non-global
			// achievement.
			if (!achievement.Done && (achievement.Global ? set.GlobalValue : dict[type.ToString()]) >= achievement.MaxValue) {
				achievement.Done = true;
				if (ShowText)
					ShowInfo(achievement);
			}
		}
		UpdateMissions();
	}

	void ShowInfo(Achievement achievement)
	{
		NGuiHud.Instance.WriteInfo("Achievement Complete!!!\n" + achievement.Description);
	}
	
	void AddScore(string competition, int value = 1)
	{
		// Each new score restarts the combo window.
		comboTimeLeft = StopComboTime;
		if (dict.ContainsKey(competition))
			dict[competition]+=value;
		else 
			dict[competition]=value;

		if (ScoreAdded != null)
			ScoreAdded(competition);
	}

	/// <summary>
	/// Checks state of Missions.
	/// </summary>
	public void UpdateMissions()
	{
		// Once every achievement is done, later calls stop changing or saving anything.
		if (!AchievementsDone) {
			if (OnlyMissions && AchievementLibrary.IsMissionComplete ()) {
				AchievementLibrary.NextMissions ();
			}
			if (AchievementLibrary.IsComplete ()) {
				AchievementsDone = true;
			}
			BuildActiveMissionsArray ();
			AchievementLibrary.Save ();
		}
		}

	void Update ()
	{

	}

	public void SkipMission (int i)
	{
		AchievementLibrary.SkipMission (i);
		UpdateMissions ();

		// Refreshes the achievements menu after the mission list changes.
		MenuAchivments.Instance.setAchivments ();
	
	}

	public delegate void OnScoreAdded(string name);
}
