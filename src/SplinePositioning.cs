using UnityEngine;

// Start place of the player on the track: distance along the lane and the lane
public class SplinePositioning : MonoBehaviour
{
	public float position = 0;
	public int currentSpline = 1;
}
