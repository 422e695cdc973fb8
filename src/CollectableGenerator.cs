/*
 * Builds a winding trail of coins for a bonus level under one new CollectableGroup, either in the
 * editor or at run time. Coins are spaced evenly along local z up to the height setting. The x
 * offset shifts between lanes and the y offset moves between 0 and 2, at random intervals set by
 * two countdowns. Generated groups are kept in a list and destroyed when the component is
 * disabled.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


[ExecuteInEditMode]
public class CollectableGenerator : MonoBehaviour
{
	public GameObject CoinPrefab;
	public GameObject TrackPrefab;

	public int NumberOfLines = 3;
	public float distanceBetween = 1;
	public float distanceBetweenLines = 1.85f;
	public float curveHeight = 1.0f;
	public bool UpdateInEditor;
	public bool FlipUpForward;

	public bool isCurved;
	public bool additive;
	public float fromPercentage = 0;
	public float toPercentage = 100;
	public int line=0;
	public int splineNum;
	public bool generateSplinePreset;

	public bool generateBoxPresets;


	public int coins = 20;
	public bool jump = true;
	public float height = 3;



	public CollectableGroup.GroupPosition groupPosition = CollectableGroup.GroupPosition.Middle;

	public float xFactor = 0.4f;
	public float yFactor = 0.4f;


	public int startOffset;
	private static int i = 0;
	/// <summary>
	/// Static and never reset here, so each generation starts its x and y offsets where the last
	/// trail ended.
	/// </summary>
	private static Vector3 position = Vector3.zero;
	private List<GameObject> BonusCollectableGroups = new List<GameObject>();
	private MapNode node;
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
		
	GameObject CreateCollectableGroup(int lineId, CollectableGroup.GroupPosition trackPosition)
	{
		GameObject preset = new GameObject();
		// Inactive until its coins are parented, so the group's Awake finds them.
		preset.SetActive(false);
		CollectableGroup _collectableGroup = preset.AddComponent<CollectableGroup>();
		_collectableGroup.LineId = lineId;
		_collectableGroup.trackPosition = trackPosition;
		preset.transform.parent = transform;
		preset.name = "preset";
		return preset;
	}
		
	//returns the number of objects that can be instantiate on the spline
	private int GetNumberOfObjects()
	{
		// With height 3 and distanceBetween 1 this gives (3 - 1) / 1 = 2; any fraction is
		// truncated.
		return (int)((height - distanceBetween)/distanceBetween);
	}
	
	//return the real distance of the objects on the spline to have the height equal to target value
	private float GetRealItemDistance()
	{
		int numberOfObject = GetNumberOfObjects();
		float restDistance = (height - distanceBetween)%distanceBetween;
		// Spreads the leftover over the gaps between the numberOfObject + 1 coins: height 3.5 gives
		// 2 objects, a rest of 0.5 and a spacing of 1 + 0.5 / 2 = 1.25.
		return distanceBetween + restDistance / numberOfObject;
	}
	
	public void GenerateBonusLevel()
	{
		float realCoinDistance = GetRealItemDistance();
		int numberOfObject = GetNumberOfObjects();
		float linesDistance = distanceBetweenLines;
		float coinDistance = 1;

		
		float gap = linesDistance/2;
		GameObject obj;
		int sinCounter = WorldManager.Random.Next(5,10);
		int cosCounter;
		//we need to ensure that cos and sin are not reaching 0 at the begining at the same time to avoid 2 * xFactor gap 
		//thus, cosCounter must be different from sinCounter during the whole "safe zone" of the yFactor.
		//(otherwise gap = 2 * xFactor --> too hard)
		do{
			cosCounter= WorldManager.Random.Next(10,20);
		}
		while(cosCounter <sinCounter+1 && cosCounter > sinCounter-1);
		float xDirection = 0;
		float yDirection = 0;
		//var used to ensures collectable counts
		int numberCoinsX = 0;
		int numberCoinsY = 0;
		float it = 0;
		float lastHeight = 0;


		GameObject preset = CreateCollectableGroup(0, CollectableGroup.GroupPosition.Enter);

		BonusCollectableGroups.Add(preset);
		
		// The loop runs numberOfObject + 1 times, so a count of 2 places three coins, at z 0, 1
		// and 2 when the spacing is 1.
		while (it <= numberOfObject)
		{
			//IF INITIALIZATION
			//Initialization of the serie switch with X OR Y based on the sinCounter (ensure limits of xFactor and yFactor consistency)
			if(sinCounter == 0 && it < numberOfObject -1)
			{
				// A new sideways move starts when its countdown hits zero, but not within the last
				// two coins, so every move has room to finish.
				sinCounter = WorldManager.Random.Next(5,10);
				xDirection = GetXDirection(position.x);
				numberCoinsX = 0;
			}
			//Initialization the serie axis Y based on the cosCounter

			if(cosCounter == 0 && it < numberOfObject -1)
			{
				do{
					cosCounter = WorldManager.Random.Next(10,20);
				}
				while(cosCounter <sinCounter+1 && cosCounter > sinCounter-1);
				
				yDirection = GetYDirection(position.y);
				numberCoinsY = 0;
			}
			
			position.y+=yDirection;
			position.x+=xDirection;

			//Checking coin count
			if(numberCoinsX == 1) 
			{
				// A direction is applied on two consecutive coins and then cleared, so one x move
				// shifts by a full distanceBetweenLines (two half steps) and one y move shifts by
				// 1.
				xDirection = 0;
			}
			numberCoinsX = numberCoinsX + 1;
			
			if(numberCoinsY == 1)
			{
				yDirection = 0;
			}
			numberCoinsY = numberCoinsY + 1; 
					

			//set z position
			
			position.z = lastHeight;
			
			//Instantiate Coins
			obj = Instantiate(CoinPrefab, transform.position + position, transform.rotation) as GameObject;
			// Each coin is parented to the group, so destroying the group in OnDisable removes its
			// coins too.
			obj.transform.parent = preset.transform;
			sinCounter--;
			cosCounter--;
			it = it + 1;
			lastHeight = (lastHeight+realCoinDistance);
		}
		preset.SetActive(true);
		
		
	}
	
	void OnDisable()
	{
		foreach(var group in BonusCollectableGroups)
		{
			if(Application.isPlaying)
				Destroy(group);
			else
				DestroyImmediate(group);
		}
		BonusCollectableGroups.Clear();
	}


	//XDirection choice :
	//if the position reaches one boundary, it goes towards the other one
	//otherwise there is a 50 / 50 chance of going either way
	private float GetXDirection(float position)
	{
		float xDirection = 0;
		// At or past a lane bound the move heads back toward the middle; with the default 1.85, an
		// offset of 1.85 gets -0.925 per coin and is back at 0 after two coins.
		if(position>=distanceBetweenLines)
		{
			xDirection = xDirection - distanceBetweenLines/2;
		}
		else if(position<=-distanceBetweenLines)
		{
			xDirection = xDirection + distanceBetweenLines/2;
		}
		else{
			// Next(0, 100) yields 0 to 99, so the two directions are equally likely.
			float rand = WorldManager.Random.Next(0,100);
			if(rand<50)
			{
				xDirection = xDirection - distanceBetweenLines/2;
			}
			else{
				xDirection = xDirection + distanceBetweenLines/2;
			}	
		}
		return xDirection;
	}

	//Same as XDirection, but on a smaller range [0:2]
	private float GetYDirection(float position)
	{
		float yDirection = 0;

		// Same rule on the range 0 to 2 with a 0.5 step per coin, so one move spans 1.
		if(position>=2)
		{
			yDirection = - 0.5f;
		}

		else if(position<=0)
		{
			yDirection = 0.5f;
		}
		else{
			float rand = WorldManager.Random.Next(0,100);
			if(rand<50)
			{
				yDirection = - 0.5f;
			}
			else{
				yDirection = 0.5f;
			}	
		}
		return yDirection;
	}
}
