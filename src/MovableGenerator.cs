/*
 * At Start, builds a grid of GenerationDepth rows by three lanes marking where movable objects
 * sit, and draws it as gizmo spheres. The marks form a path that moves at most one lane per
 * two-row step. Rows are filled in pairs: each odd row and the row before it receive the chosen
 * lane. When the lane changes, the earlier row also marks the old lane, so the path stays
 * connected.
 */
using UnityEngine;
using System.Collections.Generic;

public class MovableGenerator : MonoBehaviour 
{
	List< bool []> SpawnOrder = new List< bool[]>();

	public float spaceDistance = 2;
	public float obstacleSize = 5;
	public int GenerationDepth = 100;
	public GameObject MovablePrefab;

	private int linesCount = 3;
	private int atPointIndex = 0;
	private int prevPointIndex = 0;
	private int distance = 0;
	// Use this for initialization
	void Start ()
	{
		for ( int i = 0; i < GenerationDepth; i++ )
		{
			SpawnOrder.Add( new bool[ linesCount ] );
		}
		Generate();
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	void Generate()
	{
		distance++;
		prevPointIndex = WorldManager.Random.Next()%linesCount;
		// i starts at 1 and steps by 2. With a depth of 100, pairs (0,1) through (98,99) are
		// filled; an odd depth leaves the last row unmarked.
		for ( int i = 1; i < GenerationDepth; i += 2 )
		{
			int rand = WorldManager.Random.Next();
			// For non-negative rand values, this gives a step of -1, 0 or +1. A step off either
			// edge keeps the current lane and marks it in both rows. Example: with prev 1 and step
			// +1, lane 2 is marked in rows i and i-1 and lane 1 in row i-1, and lane 2 becomes
			// prev.
			atPointIndex = rand%3 - 1;
			if ( prevPointIndex == 0 && atPointIndex == -1 )
			{
                SpawnOrder[i][prevPointIndex] = true;
				SpawnOrder[ i - 1][ prevPointIndex ] = true; 
			}
			else if ( prevPointIndex == linesCount - 1 && atPointIndex == 1 )
			{
                SpawnOrder[i][prevPointIndex] = true;
                SpawnOrder[ i - 1][ prevPointIndex ] = true;
            }
            else
            {
				atPointIndex = prevPointIndex + atPointIndex;
			    Debug.Log( "Size: " + SpawnOrder[i].Length + " prev: " + prevPointIndex + "index: " + atPointIndex );
			    SpawnOrder[i][atPointIndex] = true;
				SpawnOrder[ i - 1][ atPointIndex ] = true;
				if( atPointIndex != prevPointIndex )
				{
					SpawnOrder[i - 1][ prevPointIndex ] = true;
				}
			    prevPointIndex = atPointIndex;
			}

		}
	}

	void OnDrawGizmos()
	{
		Vector3 singlePos = Vector3.zero;
		float count = 0;
		foreach ( bool[] list in SpawnOrder )
		{
			float count2 = 0;
			foreach ( bool element in list )
			{
				if ( element )
				{
					Gizmos.color = Color.red;
					Gizmos.DrawSphere( singlePos + ( Vector3.forward * count ) + ( Vector3.right * count2 ), 0.5f );
				}
				else
				{
					Gizmos.color = Color.white;
					Gizmos.DrawSphere( singlePos + Vector3.forward * count + Vector3.right * count2, 0.5f );
				}
				count2++;
			}
			// Rows are spaced obstacleSize apart along forward, and lanes one unit apart along
			// right.
			count += obstacleSize ;

		}
	}
}
