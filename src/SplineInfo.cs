/*
 * Stores each geometry's lanes as point polylines with running distances, then answers position,
 * rotation and nearest-point queries along them. The constructor copies the [lane, point] arrays
 * and sums segment lengths, so lengths holds each lane's total. GetSegment finds the segment
 * holding a distance and the fraction along it, which getPos and getRotation share.
 * GetRelativeDistance maps a distance on one lane to the nearest point on another.
 */
using UnityEngine;

public class SplineInfo
{
	public float[][] lengths;

	private Vector3[][][] points;
	private float[][][] distances;

	public SplineInfo(Vector3[][,] geometries)
	{
		lengths = new float[geometries.Length][];
		points = new Vector3[geometries.Length][][];
		distances = new float[geometries.Length][][];
		for (int g = 0; g < geometries.Length; g++)
		{
			int lanes = geometries[g].GetLength(0);
			int count = geometries[g].GetLength(1);
			lengths[g] = new float[lanes];
			points[g] = new Vector3[lanes][];
			distances[g] = new float[lanes][];
			for (int s = 0; s < lanes; s++)
			{
				points[g][s] = new Vector3[count];
				distances[g][s] = new float[count];
				for (int i = 0; i < count; i++)
				{
					points[g][s][i] = geometries[g][s, i];
					if (i > 0)
					{
						// The first entry stays 0 from the array default, so points (0,0,0),
						// (3,4,0), (3,4,2) give distances 0, 5, 7.
						distances[g][s][i] = distances[g][s][i - 1] + (points[g][s][i] - points[g][s][i - 1]).magnitude;
					}
				}
				lengths[g][s] = distances[g][s][count - 1];
			}
		}
	}

	// Segment of the lane holding the distance (zero-length segments skipped) and the place on it
	private int GetSegment(int geometry, int spline, float distance, out float t)
	{
		float[] d = distances[geometry][spline];
		int i = 0;
		// Stopping at d.Length - 2 keeps i + 1 valid, so a distance past the end falls in the last
		// segment with t clamped to 1.
		while (i < d.Length - 2 && (d[i + 1] < distance || d[i + 1] == d[i]))
		{
			i++;
		}
		// With distances 0, 5, 7 and distance 6, i becomes 1 and t = (6 - 5) / (7 - 5) = 0.5.
		t = d[i + 1] > d[i] ? Mathf.Clamp01((distance - d[i]) / (d[i + 1] - d[i])) : 0;
		return i;
	}

	public Vector3 getPos(int geometry, int spline, float distance, out bool inRange)
	{
		// inRange only flags a distance past the end; a negative distance still counts as in range
		// and clamps to the first point.
		inRange = distance <= lengths[geometry][spline];
		float t;
		int i = GetSegment(geometry, spline, distance, out t);
		return Vector3.Lerp(points[geometry][spline][i], points[geometry][spline][i + 1], t);
	}

	public float GetDistance(int geometry, int spline, float ratio)
	{
		return ratio * lengths[geometry][spline];
	}

	public float GetRatio(int geometry, int spline, float distance)
	{
		return distance / lengths[geometry][spline];
	}

	public Vector3 GetNormalizedPosition(int geometry, int spline, float ratio)
	{
		bool inRange;
		return getPos(geometry, spline, GetDistance(geometry, spline, ratio), out inRange);
	}

	// Distance along nextSpline of the point nearest to the one at distance on currentSpline
	public float GetRelativeDistance(int geometry, int currentSpline, float distance, int nextSpline)
	{
		// A nextSpline of -1 keeps the search on the current lane.
		int next = nextSpline == -1 ? currentSpline : nextSpline;
		bool inRange;
		Vector3 point = getPos(geometry, currentSpline, distance, out inRange);
		Vector3[] p = points[geometry][next];
		float[] d = distances[geometry][next];
		float best = float.MaxValue;
		float result = 0;
		for (int i = 0; i < p.Length - 1; i++)
		{
			float length = d[i + 1] - d[i];
			// Projects the point onto each segment; length is the segment's magnitude, so length *
			// length is its squared length, and t is clamped to the segment.
			float t = length > 0 ? Mathf.Clamp01(Vector3.Dot(point - p[i], p[i + 1] - p[i]) / (length * length)) : 0;
			float gap = (point - Vector3.Lerp(p[i], p[i + 1], t)).sqrMagnitude;
			// Strictly smaller keeps the earlier segment on a tie.
			if (gap < best)
			{
				best = gap;
				result = d[i] + t * length;
			}
		}
		return result;
	}

	public Quaternion getRotation(int geometry, int spline, float distance, Transform nodeTransform)
	{
		float t;
		int i = GetSegment(geometry, spline, distance, out t);
		// Looks from point i toward point i + 1, using the node transform's up.
		return Quaternion.LookRotation(points[geometry][spline][i + 1] - points[geometry][spline][i], nodeTransform.up);
	}
}
