using UnityEngine;
using Xunit;

// Rules of the player's contacts (CharacterCollision) and of the pickups (Collectable), run through the
// engine stand-in's trigger messages, and the revive countdown (DeathCounter).
public class CollisionTests
{
	CharacterManager character;
	NGuiHud hud;
	GameObject player;
	CharacterCollision collisions;

	public CollisionTests()
	{
		Engine.Reset();
		UserData.IsBlood = false;
		UserData.doubleCoins = 0;
		NGuiHud.Coins = 0;
		Engine.Batch(() =>
		{
			hud = new GameObject("Hud").AddComponent<NGuiHud>();
			hud.enabled = false;
			hud.CoinCounter = hud.gameObject.AddComponent<UILabel>();
			hud.InfoLabel = hud.gameObject.AddComponent<UILabel>();
			hud.TextObject = new GameObject("Text");
			hud.GrenadesCountLabel = hud.gameObject.AddComponent<UILabel>();
			hud.RocketsCountLabel = hud.gameObject.AddComponent<UILabel>();
			hud.Hearts = new GameObject[5];
			for (int i = 0; i < 5; i++)
				hud.Hearts[i] = new GameObject("Heart");
			hud.SetHearts(3);
			new GameObject("Score").AddComponent<ScoreScript>();

			GameObject manager = new GameObject("CharacterManager");
			manager.AddComponent<CharacterSkills>();
			character = manager.AddComponent<CharacterManager>();
			character.enabled = false;
			character.CollectEffectPrefab = new GameObject("CollectEffect");
			character.Life = 3;

			player = new GameObject("Player");
			player.AddComponent<Rigidbody>().isKinematic = true;
			player.AddComponent<BoxCollider>();
			collisions = player.AddComponent<CharacterCollision>();
		});
	}

	GameObject Part(string name)
	{
		GameObject part = new GameObject(name);
		part.transform.parent = player.transform;
		part.AddComponent<BoxCollider>().isTrigger = true;
		part.AddComponent<PartCollision>();
		return part;
	}

	static GameObject Piece(string tag, string name = "Piece")
	{
		GameObject piece = new GameObject(name);
		piece.tag = tag;
		piece.AddComponent<BoxCollider>().isTrigger = true;
		piece.transform.position = new Vector3(0, 0, 10);
		return piece;
	}

	static void Touch(GameObject piece, bool touching = true)
	{
		piece.transform.position = touching ? Vector3.zero : new Vector3(0, 0, 10);
		Engine.Step();
	}

	[Fact]
	public void HeadOnObstacleCostsOneHeartHoweverManyPartsMeetIt()
	{
		Part("Front");
		Part("Body");
		GameObject first = Piece("Obstacle"), second = Piece("Obstacle");
		Engine.Step();

		Touch(first);
		Assert.Equal(2, character.Life);
		Assert.False(hud.Hearts[2].activeSelf);

		Touch(first, false);
		Engine.Run(1f);
		Touch(second);
		Assert.Equal(1, character.Life);
		Assert.False(collisions.IsBlocked);
	}

	[Fact]
	public void SideObstacleStopsOnlyALaneChangeAndCostsNoHeart()
	{
		Part("Left");
		GameObject obstacle = Piece("Obstacle");
		Engine.Step();

		Touch(obstacle);
		Assert.False(collisions.isSideHit);
		Touch(obstacle, false);

		collisions.SideCollisionEnabled = true;
		Touch(obstacle);
		Assert.True(collisions.isSideHit);
		Assert.Equal(3, character.Life);

		collisions.SideCollisionEnabled = false;
		Engine.Step();
		Assert.False(collisions.isSideHit);
	}

	[Fact]
	public void NothingCountsWhileCollisionsAreDisabled()
	{
		Part("Front");
		GameObject obstacle = Piece("Obstacle"), turn = Piece("DangerZone", "TurnLeft1");
		collisions.IsCollisionEnabled = false;
		Engine.Step();

		Touch(obstacle);
		Touch(turn);
		Assert.Equal(3, character.Life);
		Assert.False(collisions.IsOffTrack);
	}

	[Fact]
	public void TurnZoneSendsThePlayerOffTrackWithItsSideAndLevel()
	{
		Part("Front");
		GameObject right = Piece("DangerZone", "TurnRight2"), left = Piece("DangerZone", "TurnLeft1");
		Engine.Step();

		Touch(right);
		Assert.True(collisions.IsOffTrack);
		Assert.True(collisions.RightTurn);
		Assert.Equal(2, collisions.DangerZoneLevel);

		Touch(right, false);
		Touch(left);
		Assert.False(collisions.RightTurn);
		Assert.Equal(1, collisions.DangerZoneLevel);
	}

	[Fact]
	public void CrossingAndWayExitRaiseTheirEvents()
	{
		Part("Front");
		GameObject cross = Piece("Cross"), exit = Piece("ExitTrigger");
		int crossed = 0, exitEntered = 0, exitLeft = 0;
		collisions.CrossEnterEvent += () => crossed++;
		collisions.ExitTrigerEnterEvent += () => exitEntered++;
		collisions.ExitTrigerExitEvent += () => exitLeft++;
		Engine.Step();

		Touch(cross);
		Assert.Equal(1, crossed);

		Touch(exit);
		Assert.Equal(1, exitEntered);
		Assert.Equal(0, exitLeft);
		Touch(exit, false);
		Assert.True(exitLeft > 0);
	}

	[Fact]
	public void LaneChangesAreBlockedWhileInsideASplineBlock()
	{
		Part("Front");
		GameObject block = Piece("SplineBlock");
		Engine.Step();

		Touch(block);
		Assert.True(collisions.IsSplineBlocked);
		Touch(block, false);
		Assert.False(collisions.IsSplineBlocked);
	}

	GameObject Pickup(Collectable.ECollectableType type, CollectableManager.PowerUpType powerUp = CollectableManager.PowerUpType.None)
	{
		GameObject pickup = new GameObject("Item(Clone)");
		pickup.AddComponent<BoxCollider>().isTrigger = true;
		Collectable collectable = pickup.AddComponent<Collectable>();
		collectable.type = type;
		collectable.powerUp = powerUp;
		pickup.transform.position = new Vector3(0, 0, 10);
		return pickup;
	}

	[Fact]
	public void CoinIsCountedOnlyWhenThePlayerTouchesItThenHides()
	{
		GameObject coin = Pickup(Collectable.ECollectableType.Coin);
		GameObject magnet = new GameObject("Magnet");
		magnet.AddComponent<Rigidbody>().isKinematic = true;
		magnet.AddComponent<SphereCollider>().isTrigger = true;
		magnet.transform.position = new Vector3(0, 0, 10);
		Engine.Step();
		Assert.Equal(0, NGuiHud.Coins);
		Assert.True(coin.activeSelf);

		Touch(coin);
		Assert.Equal(1, NGuiHud.Coins);
		Assert.Equal("1", hud.CoinCounter.text);
		Assert.False(coin.activeSelf);
	}

	[Fact]
	public void LifePickupGivesAHeart()
	{
		GameObject life = Pickup(Collectable.ECollectableType.PowerUp, CollectableManager.PowerUpType.Life);
		Engine.Step();

		Touch(life);
		Assert.Equal(4, character.Life);
		Assert.True(hud.Hearts[3].activeSelf);
		Assert.False(life.activeSelf);
	}

	[Fact]
	public void MysteryBoxPickupAddsABox()
	{
		UserData.MysteryBoxes = 0;
		MysteryBoxManager boxes = new GameObject("MysteryBox").AddComponent<MysteryBoxManager>();
		boxes.enabled = false;
		ItemController item = new GameObject("MysteryItem").AddComponent<ItemController>();
		item.enabled = false;
		item.CounterText = new UILabel[] { item.gameObject.AddComponent<UILabel>() };
		boxes.MysteryBoxController = item;
		boxes.WindowCountingText = boxes.gameObject.AddComponent<UILabel>();
		GameObject menuLabel = new GameObject("MenuCount");
		menuLabel.transform.parent = new GameObject("MenuCountParent").transform;
		boxes.MenuCountingText = menuLabel.AddComponent<UILabel>();
		GameObject box = Pickup(Collectable.ECollectableType.MysteryBox);
		Engine.Step();

		Touch(box);
		Assert.Equal(1, UserData.MysteryBoxes);
		Assert.Equal("Left: 1", boxes.WindowCountingText.text);
	}

	[Fact]
	public void DeathCounterEndsTheRunWhenItsTimeRunsOut()
	{
		DeathCounter counter = new GameObject("DeathCounter").AddComponent<DeathCounter>();
		hud._deathCounter = counter;
		hud.ShowDeathCOunter();

		Engine.Run(counter.CountTime - 0.5f);
		Assert.True(counter.gameObject.activeSelf);

		Engine.Run(1f);
		Assert.False(counter.gameObject.activeSelf);
		Assert.False(counter.isShown);
		Assert.Equal("LOADING...", hud.InfoLabel.text);
	}
}
