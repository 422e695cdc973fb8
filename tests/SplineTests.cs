/*
 * Checks SplineInfo against a hand-built straight segment: lane positions by distance travelled,
 * the range flag past the lane's end, converting a distance from one lane to another, and the
 * facing rotation.
 */
using UnityEngine;
using Xunit;

public class SplineTests
{
	//A straight three-lane segment running along +x, laid out as ImportSpline.GetWaypoints gives it
	//([lane, point], lane 0 on the left); the right lane starts 2 further on.
	static SplineInfo Segment()
	{
		Vector3[,] lanes = new Vector3[3, 3];
		for (int s = 0; s < 3; s++)
		{
			float start = s == 2 ? 2 : 0;
			for (int i = 0; i < 3; i++)
			{
				// Points sit at the start, the middle and the end of each lane, so lanes 0 and 1
				// run x = 0, 5, 10 and lane 2 runs 2, 6, 10; z is +1.3 for lane 0, 0 for lane 1
				// and -1.3 for lane 2.
				lanes[s, i] = new Vector3(start + (10 - start) * i / 2, 0, (1 - s) * 1.3f);
			}
		}
		return new SplineInfo(new Vector3[][,] { lanes });
	}

	static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.True((expected - actual).magnitude < 0.001f, "expected " + expected + " got " + actual);
	}

	[Fact]
	public void PositionIsTheDistanceAlongTheLane()
	{
		SplineInfo info = Segment();
		bool inRange;
		Near(new Vector3(7, 0, 0), info.getPos(0, 1, 7, out inRange));
		Assert.True(inRange);
		// Distance 4 along lane 2 starts from x = 2, giving x = 6.
		Near(new Vector3(6, 0, -1.3f), info.getPos(0, 2, 4, out inRange));
		Assert.True(inRange);
	}

	[Fact]
	public void PastTheEndIsOutOfRange()
	{
		SplineInfo info = Segment();
		bool inRange;
		info.getPos(0, 1, 10, out inRange);
		Assert.True(inRange);
		// The lane is 10 long, so 10 is still in range but 10.5 is not.
		info.getPos(0, 1, 10.5f, out inRange);
		Assert.False(inRange);
	}

	[Fact]
	public void RelativeDistanceIsBesideThePointOnTheOtherLane()
	{
		SplineInfo info = Segment();
		// Distance 5 on lane 0 lies at x = 5, which is 3 along lane 2; the reverse maps 3 back to
		// 5, and lane -1 returns the distance unchanged.
		Assert.Equal(3f, info.GetRelativeDistance(0, 0, 5, 2), 3);
		Assert.Equal(5f, info.GetRelativeDistance(0, 2, 3, 0), 3);
		Assert.Equal(5f, info.GetRelativeDistance(0, 0, 5, -1), 3);
	}

	[Fact]
	public void RotationFacesAlongTheLane()
	{
		Quaternion rotation = Segment().getRotation(0, 1, 3, new GameObject("node").transform);
		// The lane runs along +x, so the rotation must turn forward onto +x while keeping up.
		Near(Vector3.right, rotation * Vector3.forward);
		Near(Vector3.up, rotation * Vector3.up);
	}
}
