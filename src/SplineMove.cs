/*
 * Singleton that answers position, rotation and distance queries on the splines of the world's
 * current map node. Each query fetches that node's SplineInfo from SplineManager and reads it for
 * selectedGeometry and a spline index, where -1 means GetCurrentSpline. Only GetPosition changes
 * shared state: when the distance runs past the node's spline, it advances the world to the next
 * node and rewrites the player's position.
 */
using UnityEngine;

public class SplineMove : SingletonBehaviour<SplineMove> {
	public bool IsOnVirtualSpline ;
	public int currentSpline = 0;
	public int virtualReferenceSpline = 1;
	public int selectedGeometry = 0;
	private bool waitingForDelete = false;
	WorldManager _world;

	void Awake(){
		// Cached here, so the public queries must not run before Awake.
		_world = WorldManager.Instance;
	}


	/// <summary>
	/// The spline argument is the next spline; the current one always comes from GetCurrentSpline.
	/// </summary>
	public float CheckRelativeDistance(float distance,int spline = -1) {
		SplineInfo data = null;
		MapNode mn = _world.currentNode;

		return GetRelativeDistance (ref data, ref mn, distance, spline);
	}
	/// <summary>
	/// Reads the raw spline position; unlike GetPosition, it never moves on to the next node when
	/// the distance is out of range.
	/// </summary>
	public Vector3 CheckPosition(float distance,int spline = -1) {
		SplineInfo data = null;
		MapNode mn = _world.currentNode;
		return GetDataAtDistance (ref data, ref mn, distance, spline);
	}

	public Vector3 GetPosition(float distance,int spline = -1) {
		SplineInfo data = null;
		MapNode mn = _world.currentNode;
				return GetCurrentData (ref data, ref mn, distance, spline);
		}

	public Quaternion GetRotation(float distance,int spline = -1) {
		SplineInfo data = null;
		MapNode mn = _world.currentNode;
		return GetCurrentRotation (ref data, ref mn, distance, spline);
	}

	float GetDistanceAtRatio(ref SplineInfo data, ref MapNode mn, float ratio, int splineNum = -1)
	{
		int actualSpline = splineNum == -1 ? GetCurrentSpline() : splineNum;

		data = SplineManager.I[mn];

		return data.GetDistance(selectedGeometry, actualSpline, ratio);

	}
		
	float GetProgressRatio(ref SplineInfo data, ref MapNode mn, float distance, int splineNum = -1)
	{
		int actualSpline = splineNum == -1 ? GetCurrentSpline() : splineNum;
		data = SplineManager.I[mn];

		return data.GetRatio(selectedGeometry, actualSpline, distance);

	}

	float GetRelativeDistance(ref SplineInfo data,ref MapNode mn, float distance,int nextSpline){
		data = SplineManager.I[mn];
		return data.GetRelativeDistance(selectedGeometry,GetCurrentSpline(),distance,nextSpline);
	}

	Vector3 GetDataAtRatio(ref SplineInfo data, ref MapNode mn, float ratio, int splineNum = -1)
	{
		int actualSpline = splineNum == -1 ? GetCurrentSpline() : splineNum;

		data = SplineManager.I[mn];

		return data.GetNormalizedPosition(selectedGeometry, actualSpline, ratio);

	}

	Vector3 GetDataAtDistance(ref SplineInfo data, ref MapNode mn, float distance, int splineNum = -1)
	{

		int actualSpline = splineNum == -1 ? GetCurrentSpline() : splineNum;

		data = SplineManager.I[mn];

		bool inRange;
		return data.getPos(selectedGeometry, actualSpline, distance, out inRange);
	}

	Vector3 GetCurrentData(ref SplineInfo data, ref MapNode mn, float distance, int splineNum = -1)
	{
		bool inRange = true;
		Vector3 point;
		int actualSpline = splineNum == -1 ? GetCurrentSpline() : splineNum;
		// Example: with a current spline 50 long and distance 53, getPos reports out of range, the
		// world moves on, and the query repeats on the new node at distance 3, which also becomes
		// the player's pos; the loop continues while each node is too short.
		do 
		{
			data = SplineManager.I[mn];
			point = data.getPos(selectedGeometry, actualSpline,distance, out inRange);
			// With an explicit spline, an out-of-range point is returned as is and nothing
			// advances.
			if(!inRange && splineNum == -1)
			{
				_world.moveToNextNode (0);
			
				mn = _world.currentNode;
				// data still holds the node just left, so its spline length is the one subtracted.
				distance -= data.lengths [selectedGeometry]  [actualSpline];
				PlayerMove.Instance.pos = distance;
				waitingForDelete = true;
			}
			
		} while(!inRange && splineNum == -1);

		return point;

	}

	Quaternion GetCurrentRotation(ref SplineInfo data, ref MapNode mn, float distance, int splineNum = -1)
	{
		Quaternion rot = Quaternion.identity;
		data = SplineManager.I[mn];

		int actualSpline = splineNum == -1 ? GetCurrentSpline() : splineNum;

		rot = data.getRotation(selectedGeometry, actualSpline, distance, mn.RelatedNode.transform);

		return rot;
	}

	public int GetCurrentSpline(){
		if (IsOnVirtualSpline) {
			return virtualReferenceSpline;
		}
		return currentSpline;
	}
 
}
