using System;
using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

// The run through the host: start, the generated track, swipes, obstacles, pickups, bonus level, tutorials.
public class RunTests
{
	// A fresh game past its first run (the menu saves that at once; the scene is loaded again), in the
	// menu, with the first worlds' tutorial panels already seen.
	internal static Player Menu(string prefs = null)
	{
		Player p = Fresh.Start(12, prefs);
		p.Execute("wait 0.1");
		Application.LoadLevel(1);
		p.Execute("wait 0.1");
		UserData.UfoTutorialDone = UserData.BalanceTutorialDone = UserData.ShootingTutorialDone = 1;
		return p;
	}

	internal static Player Run()
	{
		Player p = Menu();
		p.Execute("press MenuManager StartRun");
		return p;
	}

	// Steps frames until done holds (at most the given game seconds).
	internal static void WaitFor(Player p, Func<bool> done, float seconds = 60f)
	{
		for (int i = 0; i < seconds * 30 && !done(); i++)
			p.Execute("wait 0.0333");
		Assert.True(done());
	}

	// A key held down for the given frames (the host's "key" holds it for one).
	internal static void HoldKey(KeyCode key, int frames)
	{
		Input.PressKey(key);
		Input.HoldKey(key, true);
		for (int i = 0; i < frames; i++) Engine.Step();
		Input.HoldKey(key, false);
	}

	// Off the menu piece, where the moves are not enabled yet.
	internal static void OnTrack(Player p)
	{
		WaitFor(p, () => WorldManager.Instance.currentWorldType == WorldManager.EWorldType.Standard);
	}

	// Each world pick falls on the given world (after another world, the standard one comes again).
	internal static void OnlyWorld(WorldManager.EWorldType type)
	{
		foreach (SegmentWorld w in WorldManager.Instance.WorldsList)
			w.WorldProbability = w.WorldType == type ? 1f : 0f;
	}

	// The standard world only, made of one kind of piece (1: an obstacle in the left lane; 4: one coin row
	// in the middle lane), with no enemies (the spawn points' debug switch).
	internal static void OnlyPiece(int segment)
	{
		GameManager.Instance.DebugSpawn = true;
		OnlyWorld(WorldManager.EWorldType.Standard);
		WorldManager.Instance.WorldsList[0].SegmentList = new[] { segment };
	}

	[Fact]
	public void StartRunGivesLivesByEnergyUpgradeAndShowsTheHud()
	{
		Player p = Menu();
		UserData.upgradeLevel_energy = 2;
		p.Execute("press MenuManager StartRun");

		CharacterManager character = CharacterManager.Instance;
		Assert.Equal(GameManager.EGameState.Run, GameManager.Instance.State);
		Assert.Equal(4, character.Life);
		Assert.Equal(4, NGuiHud.Instance.Hearts.Count(h => h.activeSelf));
		Assert.True(GameObject.FindWithTag("HudCamera") != null);
		Assert.True(GameObject.FindWithTag("MenuCamera") == null);
		// CharacterManager.OnRunStart ran: the trails follow the chosen character's ankles.
		Assert.Equal("Bip LLegAnkle", character.TrailLeft.transform.parent.name);
		Assert.Equal(UserData.upgradeLevel_immortal, character.ImmortalityNumber);
		Assert.Empty(Engine.Errors);
	}

	[Theory]
	[InlineData("OnNextWeapon", "You don't own this weapon")]
	[InlineData("OnNextSkin", "You don't own this skin")]
	public void StartRunIsRefusedWithAnItemNotOwned(string choice, string toast)
	{
		Player p = Menu();
		p.Execute("press " + MenuCharacters.Instance.name + " " + choice);
		p.Execute("press MenuManager StartRun");

		Assert.Equal(GameManager.EGameState.MainMenu, GameManager.Instance.State);
		Assert.Equal(toast, MenuManager.Instance.InfoLabel.text);
		Assert.True(MenuManager.Instance.TextObject.activeSelf);
		p.Execute("wait 1.1");
		Assert.False(MenuManager.Instance.TextObject.activeSelf);
	}

	[Fact]
	public void RunGoesAlongTheGeneratedTrackThroughWorlds()
	{
		Player p = Run();
		OnlyWorld(WorldManager.EWorldType.Balance);
		// Lives enough to run through the enemies met on the way.
		CharacterManager.Instance.Life = 50;
		WorldManager world = WorldManager.Instance;
		var worlds = new List<WorldManager.EWorldType>();
		var nodes = new HashSet<MapNode>();
		for (int i = 0; i < 60; i++)
		{
			p.Execute("wait 1");
			if (worlds.Count == 0 || worlds.Last() != world.currentWorldType) worlds.Add(world.currentWorldType);
			nodes.Add(world.currentNode);
		}

		Assert.True(PlayerMove.Instance.TotalDistance > 250f);
		Assert.Equal(new[] { WorldManager.EWorldType.Menu, WorldManager.EWorldType.Standard, WorldManager.EWorldType.Balance, WorldManager.EWorldType.Standard }, worlds.Take(4));
		// The menu piece and the passed pieces went back to their pools and came again; a few lie ahead.
		Assert.False(world.MenuSegment.activeSelf);
		Assert.True(nodes.Select(n => n.RelatedNode).Distinct().Count() < nodes.Count);
		Assert.InRange(UnityEngine.Object.FindObjectsOfType<ImportSpline>().Length, 3, 12);
		MapNode ahead = world.currentNode;
		for (int i = 0; i < 2; i++) ahead = ahead.NodeExits.Single();
		Assert.True(ahead.RelatedNode.activeSelf);
	}

	[Fact]
	public void SpeedRampsByDifficulty()
	{
		Player p = Menu();
		UserData.difficultyLevel = 0;
		UserData.Save();
		Application.LoadLevel(1);
		p.Execute("wait 0.1");
		p.Execute("press MenuManager StartRun");
		p.Execute("wait 5");
		float speed = PlayerMove.Instance.speed;
		p.Execute("wait 5");

		Assert.Equal(0.5f, PlayerMove.Instance.speed - speed, 2);
	}

	[Fact]
	public void SwipesChangeLaneJumpRollAndSlam()
	{
		Player p = Run();
		PlayerMove move = PlayerMove.Instance;
		OnTrack(p);
		p.Execute("swipe left");
		p.Execute("wait 0.3");
		Assert.Equal(0, SplineMove.Instance.currentSpline);
		Assert.Equal(-RunScene.Lane, move.transform.position.x, 2);
		p.Execute("swipe right");
		p.Execute("wait 0.3");
		Assert.Equal(1, SplineMove.Instance.currentSpline);

		p.Execute("swipe up");
		Assert.True(move.isJumping && move.transform.position.y > 1f);
		p.Execute("wait 1.5");
		Assert.False(move.isJumping);
		Assert.Equal(0f, move.transform.position.y, 2);

		// A roll lasts its clip.
		p.Execute("swipe down");
		Assert.True(move.isRolling);
		p.Execute("wait 1");
		Assert.False(move.isRolling);

		// Down at the top of a jump slams into the ground.
		p.Execute("swipe up");
		p.Execute("wait 0.3");
		p.Execute("swipe down");
		Assert.True(move._animation.IsAttackZone);
		p.Execute("wait 0.5");
		Assert.True(move.isGrounded);
		Assert.True(CharacterManager.Instance.SmashParticle.isPlaying);

		// With the double jump skill a second jump starts in the air.
		p.Execute("wait 1");
		CharacterManager.Instance.SetSkill(CharacterSkills.ECharacterSkills.DoubleJump);
		p.Execute("press Player OnSkillUse");
		p.Execute("swipe up");
		Assert.False(move.isDoubleJump);
		p.Execute("swipe up");
		Assert.True(move.isDoubleJump);

		// Two fingers held while a third taps and its double-tap time runs out; a new finger then comes
		// down, and the first finger's swipe still changes lane.
		p.Execute("wait 1.5");
		Vector2 a = new Vector2(200, 240), b = new Vector2(600, 240), c = new Vector2(400, 100);
		Fingers(Finger(0, TouchPhase.Began, a), Finger(1, TouchPhase.Began, b));
		Fingers(Finger(0, TouchPhase.Stationary, a), Finger(1, TouchPhase.Stationary, b), Finger(2, TouchPhase.Began, c));
		Fingers(Finger(0, TouchPhase.Stationary, a), Finger(1, TouchPhase.Stationary, b), Finger(2, TouchPhase.Ended, c));
		for (int i = 0; i < 20; i++) Fingers(Finger(0, TouchPhase.Stationary, a), Finger(1, TouchPhase.Stationary, b));
		Fingers(Finger(0, TouchPhase.Stationary, a), Finger(1, TouchPhase.Stationary, b), Finger(2, TouchPhase.Began, c));
		for (int i = 0; i < 4; i++)
			Fingers(Finger(0, TouchPhase.Moved, a += new Vector2(40, 0)), Finger(1, TouchPhase.Stationary, b), Finger(2, TouchPhase.Stationary, c));
		Fingers(Finger(0, TouchPhase.Ended, a), Finger(1, TouchPhase.Ended, b), Finger(2, TouchPhase.Ended, c));
		Fingers();
		p.Execute("wait 0.3");
		Assert.Equal(2, SplineMove.Instance.currentSpline);
	}

	static Touch Finger(int id, TouchPhase phase, Vector2 position) { return new Touch { fingerId = id, phase = phase, position = position, tapCount = 1 }; }

	// One frame with the given fingers on the screen.
	static void Fingers(params Touch[] touches)
	{
		Input.touches = touches;
		Engine.Step();
		Input.touches = new Touch[0];
	}

	[Fact]
	public void TiltOffsetsThePlayerInTheBalanceWorldOnly()
	{
		Player p = Run();
		OnlyWorld(WorldManager.EWorldType.Balance);
		OnTrack(p);
		p.Execute("tilt 0.5");
		p.Execute("wait 0.5");
		Assert.Equal(0f, PlayerMove.Instance.transform.position.x, 2);

		WaitFor(p, () => CharacterController.Instance.AccelerometrEnabled);
		p.Execute("wait 0.5");
		Assert.Equal(0.5f, PlayerMove.Instance.transform.position.x, 2);
		p.Execute("swipe left");
		p.Execute("tilt 0");
		p.Execute("wait 1");
		Assert.Equal(0f, PlayerMove.Instance.transform.position.x, 2);
		Assert.Equal(1, SplineMove.Instance.currentSpline);
	}

	[Fact]
	public void ObstaclesAheadCostHeartsUntilDeath()
	{
		Player p = Run();
		OnlyPiece(1);
		OnTrack(p);
		p.Execute("swipe left");
		WaitFor(p, () => CharacterManager.Instance.Life == 1);
		Assert.Equal(1, NGuiHud.Instance.Hearts.Count(h => h.activeSelf));
		Assert.False(CharacterManager.Instance.IsDead);

		WaitFor(p, () => CharacterManager.Instance.IsDead);
		p.Execute("wait 0.1");
		float distance = PlayerMove.Instance.TotalDistance;
		p.Execute("wait 3");
		Assert.Equal(distance, PlayerMove.Instance.TotalDistance);
		Assert.True(NGuiHud.Instance._deathCounter.gameObject.activeSelf);
	}

	[Fact]
	public void ImmortalPlayerRespawnsInsteadOfDying()
	{
		Player p = Run();
		OnlyPiece(1);
		UserData.upgradeLevel_immortal = 1;
		CharacterManager.Instance.OnRunStart();
		CharacterManager.Instance.Life = 1;
		CharacterManager.Instance.SetSkill(CharacterSkills.ECharacterSkills.Immortal);
		WaitFor(p, () => WorldManager.Instance.currentNode.RelatedNode.name == "ObstacleLeft" && PlayerMove.Instance.pos < 8f);
		p.Execute("press Player OnSkillUse");
		Assert.True(CharacterManager.Instance.IsImmortal);
		p.Execute("swipe left");
		WaitFor(p, () => CharacterManager.Instance.Life == 0);
		Assert.False(CharacterManager.Instance.IsDead);
		Assert.False(CharacterManager.Instance.IsImmortal);
		p.Execute("wait 3");
		Assert.True(PlayerMove.Instance.speed > 1f);
	}

	[Fact]
	public void ASideHitBouncesBackWithoutCostingAHeart()
	{
		Player p = Run();
		OnlyPiece(1);
		OnTrack(p);
		// The obstacle lies 16 to 18 along the piece, in the left lane.
		WaitFor(p, () => WorldManager.Instance.currentNode.RelatedNode.name == "ObstacleLeft" && PlayerMove.Instance.pos > 16.3f);
		p.Execute("swipe left");
		p.Execute("wait 0.5");
		Assert.Equal(1, SplineMove.Instance.currentSpline);
		Assert.Equal(0f, PlayerMove.Instance.transform.position.x, 2);
		Assert.Equal(2, CharacterManager.Instance.Life);
	}

	[Fact]
	public void PickupsGiveCoinsAndPowerUpsThatEndInTime()
	{
		Player p = Run();
		OnlyPiece(4);
		PowerUps powerUps = WorldManager.Instance.PowerUpManager;
		powerUps.Probability = 1f;
		powerUps.BonusLevelSpawnProbability = powerUps.LifeSpawnProbability;
		CharacterManager character = CharacterManager.Instance;
		character.Life = 1;
		WaitFor(p, () => NGuiHud.Coins > 0);
		Assert.Equal(NGuiHud.Coins.ToString(), NGuiHud.Instance.CoinCounter.text);

		// The "collect all" pickup turns the magnet on: a coin two lanes over is pulled in.
		WaitFor(p, () => character.Magnet.activeSelf);
		float magnetOn = Time.time;
		int coins = NGuiHud.Coins;
		Transform player = PlayerMove.Instance.transform;
		GameObject coin = (GameObject)UnityEngine.Object.Instantiate(RunScene.CoinPrefab, player.position + player.right * 2.6f + player.forward * 6f + Vector3.up, Quaternion.identity);
		p.Execute("wait 1");
		Assert.False(coin.activeSelf);
		Assert.True(NGuiHud.Coins > coins);
		WaitFor(p, () => !character.Magnet.activeSelf);
		Assert.Equal(GameManager.Instance.BonusLevelTime, Time.time - magnetOn, 0);

		WaitFor(p, () => GameManager.Instance.PointMultiplier == 2);
		Assert.Equal("x" + (NGuiHud.AchievementsMultiplier + 2), NGuiHud.Instance.MultiplierLabel.text);
		WaitFor(p, () => character.Life == 2);
		// A piece used again shows the other coins of the row it places a power-up in.
		Func<Transform> ahead = () => WorldManager.Instance.currentNode.NodeExits[0].RelatedNode.transform;
		WaitFor(p, () => ahead().GetComponentsInChildren<Collectable>().Any(c => c.type == Collectable.ECollectableType.PowerUp));
		Assert.Equal(4, ahead().GetComponentsInChildren<Collectable>().Count(c => c.type == Collectable.ECollectableType.Coin));
		powerUps.Probability = 0f;
		WaitFor(p, () => GameManager.Instance.PointMultiplier == 1);
		Assert.Equal("x" + NGuiHud.AchievementsMultiplier, NGuiHud.Instance.MultiplierLabel.text);
	}

	[Fact]
	public void AnOpponentRowPlacesATowerOnItsPiece()
	{
		Player p = Run();
		OnlyPiece(4);
		WorldManager.Instance.PowerUpManager.IsTowerSpawn = WorldManager.Instance.forceTowerSpawn = true;
		foreach (CollectableGroup row in UnityEngine.Object.FindObjectsOfType<CollectableGroup>().Concat(RunScene.Segments[4].GetComponentsInChildren<CollectableGroup>(true)))
			row.OpponentSpawnPoint = true;
		WaitFor(p, () => UnityEngine.Object.FindObjectsOfType<Transform>().Any(t => t.name == "Tower(Clone)"));
		// The tower stands on the piece in the coin's place, and no power-up is put there instead.
		Transform tower = UnityEngine.Object.FindObjectsOfType<Transform>().First(t => t.name == "Tower(Clone)");
		Assert.NotNull(tower.parent);
		Assert.False(WorldManager.Instance.PowerUpManager.PrefabCollectAll.activeSelf);
	}

	// A draw that always comes out at the given value: Sample() is what Random's other methods draw from.
	internal class Draw : System.Random
	{
		readonly double value;
		public Draw(double value) { this.value = value; }
		protected override double Sample() { return value; }
	}

	[Theory]
	[InlineData(CachedCollectable.ECollectableCache.Life)]
	[InlineData(CachedCollectable.ECollectableCache.Shield)]
	[InlineData(CachedCollectable.ECollectableCache.Grenade)]
	[InlineData(CachedCollectable.ECollectableCache.Rockets)]
	public void PooledPickupsGiveTheirEffect(CachedCollectable.ECollectableCache kind)
	{
		Player p = Run();
		OnTrack(p);
		CharacterManager character = CharacterManager.Instance;
		character.Life = 1;
		UserData.GrenadesCount = UserData.RocketsCount = 0;
		// What a spawn point does: a pickup from its pool, ahead in the player's lane.
		GameObject pickup = ObjectManager.Instance.FindCashe(RunScene.PooledPickups[(int)kind].name).GetElement();
		pickup.transform.position = PlayerMove.Instance.transform.position + PlayerMove.Instance.transform.forward * 3f + Vector3.up;
		pickup.SetActive(true);
		p.Execute("wait 1");

		Assert.Equal(kind == CachedCollectable.ECollectableCache.Life ? 2 : 1, character.Life);
		Assert.Equal(kind == CachedCollectable.ECollectableCache.Shield, character.AttackSystem.Shield.activeSelf);
		Assert.Equal(kind == CachedCollectable.ECollectableCache.Grenade ? 1 : 0, UserData.GrenadesCount);
		Assert.Equal(kind == CachedCollectable.ECollectableCache.Rockets ? 1 : 0, UserData.RocketsCount);
		p.Execute("wait 1");
		Assert.False(pickup.activeSelf);
	}

	[Fact]
	public void BonusPickupFliesToTheBonusLevelUntilItsTimeIsUp()
	{
		Player p = Run();
		OnlyPiece(4);
		PowerUps powerUps = WorldManager.Instance.PowerUpManager;
		powerUps.Probability = 1f;
		powerUps.LifeSpawnProbability = 0f;
		powerUps.BonusLevelSpawnProbability = 1f;
		// A trail as high as two coin spacings.
		WorldManager.Instance.BonusSegment.Prefab.GetComponentsInChildren<CollectableGenerator>(true)[0].height = 2f;
		WaitFor(p, () => GameManager.IsBonusLevel);
		powerUps.Probability = 0f;
		float start = Time.time;
		Assert.Equal(1f, UnityEngine.Object.FindObjectOfType<CameraFade>().overlayColor.a, 1);
		Assert.True(WorldManager.Instance.BonusLevelEnabled);
		Assert.Same(WorldManager.Instance.BonusSegment, WorldManager.Instance.currentNode.NodePrefab);
		// The bonus pieces' coin trail: two coins in place, in a group that hides and shows them.
		CollectableGroup trail = UnityEngine.Object.FindObjectsOfType<CollectableGroup>().First(g => g.name == "preset");
		Collectable[] trailCoins = trail.GetComponentsInChildren<Collectable>();
		Assert.Equal(2, trailCoins.Length);
		Assert.All(trailCoins, c => Assert.False(float.IsNaN(c.transform.position.z)));
		trail.Hide();
		Assert.All(trailCoins, c => Assert.False(c.gameObject.activeSelf));
		trail.Show();
		Assert.All(trailCoins, c => Assert.True(c.gameObject.activeSelf));
		p.Execute("wait 1");
		float distance = PlayerMove.Instance.TotalDistance;
		p.Execute("wait 1");
		Assert.True(PlayerMove.Instance.TotalDistance > distance + 5f);
		Assert.InRange(NGuiHud.Instance.Powerup_MagnetProgress.fillAmount, 0.1f, 0.9f);

		WaitFor(p, () => !GameManager.IsBonusLevel);
		Assert.Equal(GameManager.Instance.BonusLevelTime + 0.6f, Time.time - start, 0);
		Assert.False(WorldManager.Instance.BonusLevelEnabled);
		Assert.NotSame(WorldManager.Instance.BonusSegment, WorldManager.Instance.currentNode.NodePrefab);
		// The bonus pieces went back to their pool; the player has landed, and a swipe changes lane.
		Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<ImportSpline>(), s => s.transform.parent.name.StartsWith("Bonus"));
		p.Execute("wait 1");
		p.Execute("swipe right");
		p.Execute("wait 3");
		Assert.Equal(2, SplineMove.Instance.currentSpline);
		distance = PlayerMove.Instance.TotalDistance;
		p.Execute("wait 1");
		Assert.True(PlayerMove.Instance.TotalDistance > distance + 2f);
		Assert.False(CharacterManager.Instance.IsDead);
		// Put down before any jump, the player has landed on the track.
		Assert.Equal(0f, PlayerMove.Instance.transform.position.y, 1);
	}

	[Fact]
	public void FirstRunTutorialPausesUntilTheRightMove()
	{
		Player p = Fresh.Start();
		p.Execute("wait 0.1");
		Assert.True(GameManager.Instance.Tutorial);
		p.Execute("press MenuManager StartRun");
		p.Execute("wait 2.1");
		Assert.True(NGuiHud.Instance.TutorialInfo.activeSelf && NGuiHud.Instance.IsPaused);
		p.Execute("press " + NGuiHud.Instance.name + " OnTutorialClose");

		// A mob spawned ahead for each part; near it the game waits for the part's move (the side attacks and
		// the roll strike it down), and a second after a part starts, an explanation waits for a tap.
		string[] moves = { "swipe left", "swipe right", "swipe down" };
		WaitFor(p, () => Time.timeScale == 0f);
		Assert.Equal(0, TutorialController.Instance.ActivePart);
		p.Execute("swipe right");
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(1, SplineMove.Instance.currentSpline);
		for (int pauses = 0; TutorialController.Instance.ActivePart < moves.Length && pauses < 10; pauses++)
		{
			int part = TutorialController.Instance.ActivePart;
			p.Execute("tap");
			if (Time.timeScale == 0f)
			{
				p.Execute(moves[part]);
				Assert.Equal(part + 1, TutorialController.Instance.ActivePart);
				Assert.Equal(1f, Time.timeScale);
			}
			WaitFor(p, () => Time.timeScale == 0f);
		}
		Assert.Equal(moves.Length, TutorialController.Instance.ActivePart);
		Assert.False(TutorialController.IsDone);
		Assert.Equal(2, CharacterManager.Instance.Life);
	}

	[Theory]
	[InlineData(WorldManager.EWorldType.Balance)]
	[InlineData(WorldManager.EWorldType.ShootingField)]
	public void FirstVisitOfAWorldShowsItsTutorialPanelOnce(WorldManager.EWorldType type)
	{
		Player p = Run();
		UserData.BalanceTutorialDone = UserData.ShootingTutorialDone = 0;
		OnlyWorld(type);
		NGuiHud hud = NGuiHud.Instance;
		GameObject panel = type == WorldManager.EWorldType.Balance ? hud.TutorialBalance : hud.TutorialShooting;
		WaitFor(p, () => hud.PauseTutorial.activeSelf);
		Assert.True(panel.activeSelf);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(1, type == WorldManager.EWorldType.Balance ? UserData.BalanceTutorialDone : UserData.ShootingTutorialDone);
		p.Execute("press " + hud.name + " OnTutorialEnd");
		Assert.False(panel.activeSelf);
		Assert.Equal(1f, Time.timeScale);
	}
}
