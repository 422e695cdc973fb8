using Host;
using UnityEngine;
using Xunit;
using static RunTests;

// Rules of the player's contacts (CharacterCollision) on the running track: contacts while collisions are
// off, the pieces the host's straight pieces lack (turns, crossings, way exits, spline blocks), laid in
// the player's way and named as the track's prefabs name them, and the mystery box the run places.
public class CollisionTests
{
	static void Ahead(string tag, string name = null)
	{
		GameObject piece = RunScene.Piece(null, tag, 1, 0f);
		piece.name = name ?? tag;
		piece.transform.position = PlayerMove.Instance.transform.position + PlayerMove.Instance.transform.forward * 3f;
	}

	[Fact]
	public void NothingCountsWhileCollisionsAreDisabled()
	{
		Player p = Run();
		OnlyPiece(1);
		OnTrack(p);
		// As the game has it while it fades in after a respawn or the bonus level.
		CharacterCollision.Instance.IsCollisionEnabled = false;
		p.Execute("swipe left");
		WaitFor(p, () => WorldManager.Instance.currentNode.RelatedNode.name == "ObstacleLeft" && PlayerMove.Instance.pos > 19f);
		Assert.Equal(2, CharacterManager.Instance.Life);
	}

	[Fact]
	public void TrackPiecesSetTheFlagsAndEventsTheMoveReads()
	{
		Player p = Run();
		OnTrack(p);
		CharacterCollision collisions = CharacterCollision.Instance;
		int crossed = 0, entered = 0, left = 0;
		collisions.CrossEnterEvent += () => crossed++;
		collisions.ExitTrigerEnterEvent += () => entered++;
		collisions.ExitTrigerExitEvent += () => left++;
		Ahead("SplineBlock");
		WaitFor(p, () => collisions.IsSplineBlocked);
		WaitFor(p, () => !collisions.IsSplineBlocked);

		Ahead("Cross");
		Ahead("ExitTrigger");
		WaitFor(p, () => entered == 1);
		Assert.Equal(1, crossed);
		Assert.Equal(0, left);
		WaitFor(p, () => left > 0);

		Ahead("DangerZone", "TurnRight2");
		WaitFor(p, () => collisions.IsOffTrack);
		Assert.True(collisions.RightTurn);
		Assert.Equal(2, collisions.DangerZoneLevel);
	}

	// On a right turn the swipe corrects the player to the lane the danger zone names (here the next lane, the
	// left one, which on this piece starts 2 further on): the player goes on from beside where it was.
	[Fact]
	public void TurnCorrectionKeepsThePlaceOnTheLaneItGoesTo()
	{
		Player p = Run();
		OnlyPiece(4);
		OnTrack(p);
		WaitFor(p, () => PlayerMove.Instance.pos < 3f);
		MapNode node = WorldManager.Instance.currentNode;
		MeshFilter spline = node.RelatedNode.transform.Find("Spline").GetComponent<MeshFilter>();
		Vector3[] lanes = spline.sharedMesh.vertices;
		for (int i = 0; i < 11; i++) lanes[i].z += 2f;
		spline.sharedMesh = new Mesh { vertices = lanes };
		SplineManager.I.Remove(node);
		Ahead("DangerZone", "TurnRight2");
		WaitFor(p, () => CharacterCollision.Instance.IsOffTrack);
		Transform player = PlayerMove.Instance.transform;
		float z = player.position.z, distance = PlayerMove.Instance.TotalDistance;
		p.Execute("swipe right");
		p.Execute("wait 0.7");
		Assert.Equal(0, SplineMove.Instance.currentSpline);
		Assert.InRange(player.position.z - z - (PlayerMove.Instance.TotalDistance - distance), -0.2f, 0.2f);
	}

	// A mystery box that the run's power-up roll places (a draw in its band) is picked up and adds a box.
	[Fact]
	public void PlacedMysteryBoxIsPickedUpAndAddsABox()
	{
		Player p = Run();
		OnlyPiece(4);
		WorldManager.Instance.PowerUpManager.Probability = 1f;
		WorldManager.Random = new Draw(0.9);
		WaitFor(p, () => UserData.MysteryBoxes == 1);
	}
}
