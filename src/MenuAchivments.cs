/*
 * Builds 30 achievement rows from one template item and fills them either from the active mission
 * or from every achievement set. Start must run first: it clones the rows, finds each row's
 * labels, bar and mark by child name, loads AchievementLibrary, and then picks the mode from
 * MissionsEnabled. In mission mode the active mission index also sets the HUD point multiplier.
 * Once all missions are complete, the multiplier becomes 20 and every row is hidden.
 */
using UnityEngine;

public class MenuAchivments : SingletonBehaviour<MenuAchivments> 
{

	public Transform AchivmentsContent;
	public Transform [] Achivments;
	public Material Localmaterial;
	public Material GlobalMaterial;
	public Material DoneMaterial;

	public UIGrid GridController;
	public GameObject ItemObject;
	public UILabel CountInfo;
	public UILabel MultiplierInfo;
	public UILabel MissionSetInfo;

	public bool MissionsEnabled;
	
	public UISprite[] ProgressBar;
	public GameObject[] CompleteMark;
	public UILabel[] Titles;
	public UILabel[] Decription;
	public UILabel[] ProgressInfo;

	private void Start()
	{
		// These arrays replace any Inspector values; Titles is not reallocated and must come from
		// the Inspector with an entry for each mission row.
		Achivments = new Transform[30];
		Decription = new UILabel[30];
		ProgressInfo = new UILabel[30];
		ProgressBar = new UISprite[30];
		CompleteMark = new GameObject[30];


		for (int i = 0; i < 30; i++)
		{
			// Row 0 reuses the template itself and rows 1 to 29 are copies, named M00 to M29 so
			// the names sort in order.
			GameObject obj = i == 0 ? ItemObject : Instantiate(ItemObject) as GameObject;

			Achivments[i] = obj.transform;
		
			obj.name = (i < 10 ?"M0" + i : "M" + i);
			obj.transform.parent = ItemObject.transform.parent;
			obj.transform.localPosition = ItemObject.transform.localPosition;
			obj.transform.localRotation = ItemObject.transform.localRotation;

			obj.transform.localScale = ItemObject.transform.localScale;

			// Children are matched by exact name; a row with a missing child leaves that slot
			// null.
			foreach (Transform childTransform in Achivments[i])
			{
				if(childTransform.gameObject.name == "Label-Description")
				{
					Decription[i] = childTransform.gameObject.GetComponent<UILabel>();
				}
				else if (childTransform.gameObject.name == "Label-Percent")
				{
					ProgressInfo[i] = childTransform.gameObject.GetComponent<UILabel>();
				}
				else if(childTransform.gameObject.name == "Mission - ProgressBar")
				{
					ProgressBar[i] = childTransform.gameObject.GetComponent<UISprite>();
				}
				else if(childTransform.gameObject.name == "Mission - Complete")
				{
					CompleteMark[i] = childTransform.gameObject;
				}

			}

		}

		GridController.Reposition();

		AchievementLibrary.Load();
		if(MissionsEnabled)
		{
			setAchivments ();
		}else{
			SetAllAchievements();
		}

	}

	public void setAchivments()
	{

		// Each row of the mission preset is (achievement set key, element index inside that set).
		int[,] achievementsOfCurrentMission = AchievementLibrary.MissionPresets [AchievementLibrary.ActiveMission];

		MissionSetInfo.text = string.Empty + (AchievementLibrary.ActiveMission + 1) +"/"+ AchievementLibrary.MissionPresets.Count;
		// Shown and applied multiplier is twice the mission index: with index 3 the label reads
		// "4/N" and "+6".
		MultiplierInfo.text = "+" +AchievementLibrary.ActiveMission * 2 + " Point\nMultiplier";

		NGuiHud.AchievementsMultiplier=AchievementLibrary.ActiveMission*2;
		
		NGuiHud.Instance.MultiplierLabel.text = "x" +NGuiHud.AchievementsMultiplier;
		
		if(!AchievementLibrary.IsComplete())
		{
		
			for(int i=0;i<achievementsOfCurrentMission.GetLength(0);i++)
			{
				Achievement achievement = AchievementLibrary.dict[achievementsOfCurrentMission[i,0]].Elements[achievementsOfCurrentMission[i,1]];
			
				Titles[i].text = achievement.Name;
				Decription[i].text = achievement.Description;

				if(achievement.Global)
				{
					// Progress is the set's shared GlobalValue over this achievement's MaxValue:
					// 30 of 120 gives 0.25 and 25. Below 100 the bar and number show; at 100 or
					// more the complete mark shows instead.
					float value = (float)AchievementLibrary.dict[achievementsOfCurrentMission[i,0]].GlobalValue / achievement.MaxValue;

					int percentage = (int)Mathf.Clamp(value*100,0,100);

					if (percentage < 100)
					{
						ProgressInfo[i].gameObject.SetActive(true);
						ProgressInfo[i].text = percentage.ToString() + "\n";
						CompleteMark[i].SetActive(false);
						ProgressBar[i].fillAmount = value;
					}
					else
					{
						ProgressInfo[i].gameObject.SetActive(false);
						ProgressInfo[i].text = string.Empty;
						CompleteMark[i].SetActive(true);
						ProgressBar[i].fillAmount = 1;
					}
				}
				else
				{
					ProgressInfo[i].gameObject.SetActive(false);
					CompleteMark[i].SetActive(false);
					ProgressBar[i].fillAmount = 0;	
				}
			

				// A Done achievement always shows as complete, whatever the progress branch set
				// above.
				if (achievement.Done)
				{
					CompleteMark[i].SetActive(true);
					ProgressBar[i].fillAmount = 1;

				}
			}
		}
		else
		{
			MissionSetInfo.text = "Done!";
			MultiplierInfo.text = "x20";
			// The flag is written and saved only the first time completion is seen.
			if(!UserData.nflRobo)
			{
				UserData.nflRobo = true;
				UserData.Save();
			}

			NGuiHud.AchievementsMultiplier = 20;

			for ( int i = 0; i < Achivments.Length; i++)
			{
				Achivments[i].gameObject.SetActive(false);

			}

		}
	}

	/// <summary>
	/// offsetSet counts through all sets as one list, so the combined number of elements must not
	/// be more than the 30 rows built in Start. The total shown is fixed at 30.
	/// </summary>
	public void SetAllAchievements()
	{
		var sets = AchievementLibrary.GetAchievementSets();

		int offsetSet = 0;
		int completeCounter = 0;
		for (int i = 0; i < sets.Length ; i++)
		{
			for (int j = 0; j < sets[i].Elements.Length ; j++)
			{
				Achievement achievement = sets[i].Elements[j];

				Decription[offsetSet].text = achievement.Description;

				CompleteMark[offsetSet].SetActive(achievement.Done);

                if (achievement.Done) completeCounter++;

				if(achievement.Global)
				{
					float value = (float)sets[i].GlobalValue / achievement.MaxValue;
					
					int percentage = (int)Mathf.Clamp(value*100,0,100);
					
					if (percentage < 100)
					{
						ProgressInfo[offsetSet].gameObject.SetActive(true);
						ProgressInfo[offsetSet].text = percentage.ToString() + "%";
						ProgressBar[offsetSet].fillAmount = value;
					}
					else
					{
						ProgressInfo[offsetSet].gameObject.SetActive(false);
						ProgressInfo[offsetSet].text = string.Empty;
						ProgressBar[offsetSet].fillAmount = 1;
					}
				}
				else
				{
					ProgressInfo[offsetSet].gameObject.SetActive(false);
					ProgressBar[offsetSet].gameObject.SetActive(false);
					// The leading newline is added because the bar and percent label are hidden
					// for non-global entries.
					Decription[offsetSet].text = "\n" + Decription[offsetSet].text;
				}

				offsetSet++;

			}
		}

		MissionSetInfo.text = completeCounter + "/30";
	}

	void Update()
	{
	}

	public void UpdateInfo(int index)
	{
	}
}
