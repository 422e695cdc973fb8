using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

// The run through the host: start (J03), the generated track (J04).
public class RunTests
{
	// A fresh game in the menu; the first worlds' tutorial panels already seen.
	static Player Menu()
	{
		Player p = Fresh.Start();
		UserData.UfoTutorialDone = UserData.BalanceTutorialDone = UserData.ShootingTutorialDone = 1;
		p.Execute("wait 0.1");
		return p;
	}

	// A run started from the menu, with the first run's how-to-play panel (shown after 2 s) closed.
	static Player Run()
	{
		Player p = Menu();
		p.Execute("press MenuManager StartRun");
		p.Execute("wait 2.1");
		p.Execute("press " + NGuiHud.Instance.name + " OnTutorialClose");
		return p;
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
		WorldManager.Random = new System.Random(3);
		// Lives enough to run through the enemies met on the way.
		CharacterManager.Instance.Life = 50;
		WorldManager world = WorldManager.Instance;
		var worlds = new HashSet<WorldManager.EWorldType>();
		var nodes = new HashSet<MapNode>();
		for (int i = 0; i < 60; i++)
		{
			p.Execute("wait 1");
			worlds.Add(world.currentWorldType);
			nodes.Add(world.currentNode);
		}

		Assert.True(PlayerMove.Instance.TotalDistance > 250f);
		Assert.True(nodes.Count > 8);
		// The menu piece and the passed pieces went back to their pools; a few lie ahead.
		Assert.False(world.MenuSegment.activeSelf);
		Assert.InRange(Object.FindObjectsOfType<ImportSpline>().Length, 3, 8);
		MapNode ahead = world.currentNode;
		for (int i = 0; i < 2; i++) ahead = ahead.NodeExits.Single();
		Assert.True(ahead.RelatedNode.activeSelf);
		Assert.Contains(WorldManager.EWorldType.Standard, worlds);
		Assert.True(worlds.Count > 1);
	}

	[Theory]
	[InlineData(0, 0.1f)]
	[InlineData(1, 0.2f)]
	public void SpeedRampsByDifficulty(int difficulty, float perSecond)
	{
		Player p = Menu();
		UserData.difficultyLevel = difficulty;
		UserData.Save();
		Application.LoadLevel(1);
		p.Execute("wait 0.1");
		p.Execute("press MenuManager StartRun");
		p.Execute("wait 5");
		float speed = PlayerMove.Instance.speed;
		p.Execute("wait 5");

		Assert.Equal(perSecond * 5f, PlayerMove.Instance.speed - speed, 2);
	}
}
