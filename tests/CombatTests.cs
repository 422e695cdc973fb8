using System;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using static RunTests;

// The fights through the host: the weapon, grenades and rockets, enemies and boss, the UFO and the shooting field.
public class CombatTests
{
	// A run started from the menu; the worlds after the first standard one are the given one.
	static Player Run(WorldManager.EWorldType next = WorldManager.EWorldType.Standard)
	{
		Player p = RunTests.Run();
		OnlyWorld(next);
		// The weapon fires once the menu piece is behind.
		WaitFor(p, () => WorldManager.Instance.currentWorldType != WorldManager.EWorldType.Menu);
		return p;
	}

	static float Ahead(Component c) { return c.transform.position.z - PlayerMove.Instance.transform.position.z; }

	static bool InLane(Component c) { return Mathf.Abs(c.transform.position.x - PlayerMove.Instance.transform.position.x) < 0.5f; }

	// Waits until a living enemy that a spawn point set stands in the player's lane closer than distance.
	static StairDismount EnemyAhead(Player p, float distance)
	{
		for (int i = 0; i < 600; i++)
		{
			StairDismount e = Object.FindObjectsOfType<StairDismount>().FirstOrDefault(s => s.IsAlive && InLane(s) && Ahead(s) > 2f && Ahead(s) < distance);
			if (e != null) return e;
			p.Execute("wait 0.1");
		}
		throw new Exception("no enemy came");
	}

	// Sets an enemy from its cache in the player's lane, facing the player, as a spawn point does.
	static StairDismount Spawn(string name, float distance)
	{
		GameObject enemy = ObjectManager.Instance.FindCashe(name).GetElement();
		StairDismount dismount = enemy.GetComponent<StairDismount>();
		dismount.OnSpawn();
		Transform player = PlayerMove.Instance.transform;
		enemy.transform.position = PlayerMove.Instance.worldPositionOnSpline + player.forward * distance;
		enemy.transform.rotation = player.rotation * Quaternion.Euler(0, 180f, 0);
		enemy.SetActive(true);
		return dismount;
	}

	static int Counted(string field) { return (int)typeof(GameManager).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(GameManager.Instance); }

	[Fact]
	public void TapShootsTheEnemyAheadAndTheButtonReloads()
	{
		Player p = Run();
		PlayerAttack weapon = CharacterManager.Instance.AttackSystem;
		// With a full magazine the reload button's touch neither reloads nor fires.
		p.Execute("press " + NGuiHud.Instance.name + " OnReload");
		Assert.Equal(weapon.MaxAxeCount, weapon.AxeCount);
		StairDismount enemy = EnemyAhead(p, 25f);
		p.Execute("tap");

		Assert.Equal(weapon.MaxAxeCount - 1, weapon.AxeCount);
		Assert.True(enemy.IsHit);
		Assert.Equal(0, enemy.GetComponent<EnemyBaseController>().HitPoints);

		// Holding while the weapon is still locked charges the throw's force, up to a second.
		p.Execute("hold 0.5");
		Assert.InRange(CharacterController.Instance.touchTime, 0.4f, 0.7f);
		p.Execute("hold 1");
		Assert.Equal(1f, CharacterController.Instance.touchTime);
		Assert.Equal("100", NGuiHud.Instance.AxeForceLabel.text);

		p.Execute("press " + NGuiHud.Instance.name + " OnReload");
		Assert.Equal(0, weapon.AxeCount);
		Assert.True(NGuiHud.Instance.ReloadingInfo.activeSelf);
		p.Execute("wait 4.1");
		Assert.Equal(weapon.MaxAxeCount, weapon.AxeCount);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TheLastShotReloadsTheWeapon()
	{
		Player p = Run();
		PlayerAttack weapon = CharacterManager.Instance.AttackSystem;
		weapon.AxeCount = 1;
		p.Execute("tap");
		Assert.Equal(0, weapon.AxeCount);
		p.Execute("wait 3.5");
		Assert.Equal(0, weapon.AxeCount);
		p.Execute("wait 0.6");
		Assert.Equal(weapon.MaxAxeCount, weapon.AxeCount);
	}

	// The first weapon does 1 damage with a 5% chance of a critical hit, which doubles it.
	[Theory]
	[InlineData(0.03, 0)]
	[InlineData(0.9, 1)]
	public void ACriticalHitDoublesTheDamage(double draw, int hitPointsLeft)
	{
		Player p = Run();
		EnemyBaseController enemy = Spawn("Zombie_Cop", 12f).GetComponent<EnemyBaseController>();
		WorldManager.Random = new Draw(draw);
		p.Execute("tap");
		Assert.Equal(hitPointsLeft, enemy.HitPoints);
	}

	[Fact]
	public void GrenadeAndRocketsAreThrownAndHitTheEnemies()
	{
		Player p = Run();
		UserData.GrenadesCount = UserData.RocketsCount = 5;
		CharacterManager.Instance.Life = 20;
		StairDismount enemy = EnemyAhead(p, 12f);
		p.Execute("press " + NGuiHud.Instance.name + " UseSkillButton");
		p.Execute("wait 0.4");
		Assert.Equal(4, UserData.GrenadesCount);
		Assert.Equal("4", NGuiHud.Instance.GrenadesCountLabel.text);
		WaitFor(p, () => enemy.IsHit);
		// The button's touch ended with the press: the next tap fires.
		int axes = CharacterManager.Instance.AttackSystem.AxeCount;
		p.Execute("tap");
		Assert.Equal(axes - 1, CharacterManager.Instance.AttackSystem.AxeCount);

		enemy = EnemyAhead(p, 20f);
		p.Execute("press " + NGuiHud.Instance.name + " UseRocketsButton");
		Assert.Equal(4, UserData.RocketsCount);
		Assert.Equal("4", NGuiHud.Instance.RocketsCountLabel.text);
		Assert.Equal(3, Object.FindObjectsOfType<RocketBehaviour>().Length);
		WaitFor(p, () => enemy.IsHit);
		// The next volley takes the same rockets from their pool: each is tossed again before its thrust.
		WaitFor(p, () => Object.FindObjectsOfType<RocketBehaviour>().Length == 0);
		p.Execute("wait 2");
		p.Execute("press " + NGuiHud.Instance.name + " UseRocketsButton");
		p.Execute("wait 0.2");
		Assert.All(Object.FindObjectsOfType<RocketBehaviour>(), r => Assert.True(r.rigidbody.velocity.z < r.originVelocity));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void KilledEnemiesRagdollDropCoinsAndScoreWhilePassedOnesAreCounted()
	{
		Player p = Run();
		CharacterManager.Instance.Life = 20;
		StairDismount enemy = EnemyAhead(p, 25f);
		int score = NGuiHud.Score;
		p.Execute("tap");

		Assert.False(enemy.anim.enabled);
		Assert.True(enemy.mainRRigidBody.gameObject.activeSelf);
		Assert.False(enemy.mainRRigidBody.isKinematic);
		Assert.True(enemy.headRig.velocity.y > 0f);
		Assert.Equal("+5", NGuiHud.Instance.AddPointsLabel.text);
		Assert.InRange(NGuiHud.Score - score, 5, 7);
		CoinDropController drop = Object.FindObjectsOfType<CoinDropController>().Single(d => d.CoinParticleSystem.particleCount > 0);
		int dropped = drop.CoinParticleSystem.particleCount, coins = NGuiHud.Coins;
		Assert.InRange(dropped, 2, 3);
		p.Execute("wait 3");
		Assert.Equal(0, drop.CoinParticleSystem.particleCount);
		Assert.True(NGuiHud.Coins >= coins + dropped);
		Assert.Equal(1, Counted("_totalKills"));
		// The inspector's Play drops as many coins as the system holds, more than ten too, and all fly in.
		drop = ObjectManager.Instance.FindCashe("CoinSpawner").GetElement().GetComponent<CoinDropController>();
		drop.transform.position = PlayerMove.Instance.transform.position + PlayerMove.Instance.transform.forward * 2f;
		drop.CoinParticleSystem.maxParticles = 12;
		drop.gameObject.SetActive(true);
		coins = NGuiHud.Coins;
		drop.Play = true;
		p.Execute("wait 3");
		Assert.Equal(0, drop.CoinParticleSystem.particleCount);
		Assert.True(NGuiHud.Coins >= coins + 12);

		// Enemies left standing are counted as passed once they are behind.
		WaitFor(p, () => Counted("_totalEnemies") > 1);
		Assert.Equal(1, Counted("_totalKills"));
		// Past 20 (below the scene's top speed) the spawn points draw from the last band, the Skeleton's.
		PlayerMove.Instance.speed = 20f;
		WaitFor(p, () => Object.FindObjectsOfType<StairDismount>().Any(s => s.CacheName == "Zombie_Skeleton"));
		Assert.Empty(Engine.Errors);
	}

	// From afar, the mage throws a ball and the archer blows up, each costing the player a heart.
	[Theory]
	[InlineData("Zombie_Girl")]
	[InlineData("Zombie_Survivor")]
	public void MageAndArcherStrikeFromAfar(string name)
	{
		Player p = Run();
		int life = CharacterManager.Instance.Life;
		StairDismount enemy = Spawn(name, 25f);
		WaitFor(p, () => CharacterManager.Instance.Life < life);
		Assert.True(Ahead(enemy) > 0f);
		Assert.Equal(life - 1, CharacterManager.Instance.Life);
		if (name == "Zombie_Girl")
			Assert.True(enemy.IsAlive);
		else
			Assert.True(enemy.IsHit);
	}

	[Fact]
	public void BossBattleStartsInTheBossWorldAndEndsWithTheBossKilled()
	{
		Player p = Run(WorldManager.EWorldType.BossBattle);
		GameObject boss = GameManager.Instance.BossCharacter;
		WaitFor(p, () => GameManager.Instance.IsBossBattle);
		Assert.True(boss.activeSelf);
		Assert.InRange(Ahead(boss.transform), 20f, 70f);

		CharacterManager.Instance.AttackSystem.SetEnergyField(true);
		WaitFor(p, () => !boss.activeSelf);
		Assert.False(GameManager.Instance.IsBossBattle);
		Assert.False(WorldManager.Instance.EndlessWorld);
	}

	[Fact]
	public void TappedUfoTargetsAreDestroyedAndMissedOnesCostAHeart()
	{
		Player p = Run(WorldManager.EWorldType.UfoField);
		UfoController ufo = CharacterManager.Instance.UfoEvent;
		// A bonus taken on the first UFO world's first piece, before the UFO flies; the run goes on after it.
		WaitFor(p, () => WorldManager.Instance.currentWorldType == WorldManager.EWorldType.UfoField);
		Assert.False(ufo.gameObject.activeSelf);
		GameManager.Instance.OnBonusLevelEnter();
		WaitFor(p, () => GameManager.IsBonusLevel);
		WaitFor(p, () => !GameManager.IsBonusLevel);
		CharacterManager.Instance.Life = 20;
		WaitFor(p, () => Object.FindObjectsOfType<UfoTargetController>().Any(t => t.IsMoving && Ahead(t) < 3f));
		p.Execute("touch UfoTarget");
		Assert.Equal(1, ufo.Destroyed);

		WaitFor(p, () => ufo.Missed > 0);
		Assert.Equal(19, CharacterManager.Instance.Life);
		int total = 0;
		// The UFO counts until it leaves, then writes the share of targets destroyed out of 1000 points.
		WaitFor(p, () => (ufo.gameObject.activeSelf ? total = ufo.Destroyed + ufo.Missed : total) > 0 && !ufo.gameObject.activeSelf);
		Assert.Equal("Score 1/" + total + "\n\n+" + 1000 / total + " Points", NGuiHud.Instance.InfoLabel.text);
		// A bonus taken in the next UFO world ends it (what the bonus pickup calls).
		WaitFor(p, () => ufo.gameObject.activeSelf);
		GameManager.Instance.OnBonusLevelEnter();
		WaitFor(p, () => GameManager.IsBonusLevel);
		Assert.False(ufo.gameObject.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void SwipesInTheShootingFieldShootTheMines()
	{
		Player p = Run(WorldManager.EWorldType.ShootingField);
		WaitFor(p, () => WorldManager.Instance.currentWorldType == WorldManager.EWorldType.ShootingField);
		int score = NGuiHud.Score;
		for (int i = 0; WorldManager.Instance.currentWorldType == WorldManager.EWorldType.ShootingField; i++)
			p.Execute(new[] { "swipe left", "swipe up", "swipe right" }[i % 3]);

		string info = NGuiHud.Instance.InfoLabel.text;
		int mines = int.Parse(info.Substring("Total Mines Destroyed: ".Length).Split('\n')[0]);
		Assert.True(mines > 3);
		Assert.Equal("Total Mines Destroyed: " + mines + "\n\n+" + mines * 100 + " Points", info);
		Assert.True(NGuiHud.Score - score >= mines * 100);
		p.Execute("wait 2.1");
		Assert.False(NGuiHud.Instance.InfoLabel.gameObject.activeInHierarchy);
		// A second field, on pieces taken again from the pool, has its mines again.
		WaitFor(p, () => WorldManager.Instance.currentWorldType == WorldManager.EWorldType.ShootingField);
		Assert.True(Object.FindObjectsOfType<RoboMineController>().Count(m => Ahead(m) > 0) > 3);
		Assert.Empty(Engine.Errors);
	}
}
