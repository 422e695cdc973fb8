/*
 * Drives the tavern through the host Player: opening it fades out, loads a scene additively under
 * its loader, swaps to the tavern's camera and fog and fades in, and leaving it restores the
 * menu's camera and fog. A separate test reloads the game scene and opens the tavern again,
 * expecting one controller and one loader. The card table tests rig the deck with Rig so the dealt
 * ranks are known, then step through dealing, flips, the ace choice and the third card by timed
 * waits.
 */
using System.Collections.Generic;
using System.Linq;
using CardJackPot;
using Host;
using UnityEngine;
using Xunit;

public class TavernTests
{
	/// <summary>
	/// A card counts as face up when its local rotation is within 0.1 degrees of identity.
	/// </summary>
	static bool FaceUp(Card card) { return Quaternion.Angle(Quaternion.identity, card.transform.localRotation) < 0.1f; }

	// The menu's tavern button, then the fade out, the additive load and the fade in.
	static Player OpenTavern()
	{
		Player p = Fresh.Start();
		p.Execute("press TavernMenu OnTavernOpen");
		p.Execute("wait 2.5");
		return p;
	}

	[Fact]
	public void TavernOpensAdditivelyWithItsCameraAndFogThenCloses()
	{
		Player p = Fresh.Start();
		Camera main = Camera.main;
		GameObject menuCamera = GameObject.FindWithTag("MenuCamera");
		Color fog = RenderSettings.fogColor;

		p.Execute("press TavernMenu OnTavernOpen");
		p.Execute("wait 0.6");
		// Partway through, the fade is over 0.4 alpha and the tavern scene is not yet loaded.
		Assert.True(GameObject.Find("CameraFade").GetComponent<CameraFade>().overlayColor.a > 0.4f);
		Assert.Null(GameObject.Find("SceneRoot"));
		p.Execute("wait 1.9");
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal("TavernLoader", GameObject.Find("SceneRoot").transform.parent.name);
		Assert.Equal("TavernCamera", Camera.main.name);
		// Both the main camera and the menu camera are inactive while the tavern camera is in use.
		Assert.False(main.gameObject.activeSelf || menuCamera.activeSelf);
		Assert.Equal(new Color(41f / 255f, 48f / 255f, 64f / 255f), RenderSettings.fogColor);
		Assert.Null(GameObject.Find("CameraFade"));

		p.Execute("press DynamicSceneController OnSceneExit");
		p.Execute("wait 2.5");
		Assert.Null(GameObject.Find("SceneRoot"));
		Assert.Same(main, Camera.main);
		Assert.True(menuCamera.activeSelf);
		Assert.Equal(fog, RenderSettings.fogColor);
		// The whole round trip must log no engine errors.
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TavernKeptAcrossAGameSceneReloadAndShownAgainWithoutASecondLoad()
	{
		Player p = OpenTavern();
		p.Execute("press DynamicSceneController OnSceneExit");
		p.Execute("wait 2.5");
		// A run's end loads the loader scene, which loads the game scene again.
		Application.LoadLevel(0);
		p.Execute("wait 0.2");
		Camera main = Camera.main;
		GameObject menuCamera = GameObject.FindWithTag("MenuCamera");

		p.Execute("press TavernMenu OnTavernOpen");
		p.Execute("wait 2.5");
		// Reopening after the reload must reuse what already exists rather than create a second
		// controller or loader.
		Assert.Single(Object.FindObjectsOfType<DynamicSceneController>());
		Assert.Single(Object.FindObjectsOfType<LevelLoader>());
		Assert.Equal("TavernCamera", Camera.main.name);
		Assert.False(main.gameObject.activeSelf || menuCamera.activeSelf);

		p.Execute("press DynamicSceneController OnSceneExit");
		p.Execute("wait 2.5");
		Assert.Same(main, Camera.main);
		Assert.True(menuCamera.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	// The deck's next draws set to the given ranks, the rest of the pile under them.
	static Card[] Rig(params int[] ranks)
	{
		Deck deck = Object.FindObjectOfType<Deck>();
		List<Card> all = new List<Card>();
		while (deck.GamePileCount > 0) all.Add(deck.DrawCard());
		// Each rank takes the first remaining card of that rank and removes it, so a repeated rank
		// gets a second card.
		Card[] chosen = ranks.Select(r => { Card c = all.First(x => x.Rank == r); all.Remove(c); return c; }).ToArray();
		// Chosen cards are discarded after all others and in reverse, so that once recovered they
		// are the next draws in the given order.
		foreach (Card card in all.Concat(chosen.Reverse())) deck.Discard(card);
		deck.RecoverDiscarded();
		return chosen;
	}

	[Theory]
	[InlineData(5, 9, null, 7, "You Win")]
	[InlineData(9, 5, null, 9, "You Lost")]
	[InlineData(14, 5, "OnLower", 3, "You Win")]
	[InlineData(14, 5, "OnHigher", 3, "You Lost")]
	public void CardTableDealsFlipsAndWinsOnlyStrictlyBetween(int left, int right, string aceChoice, int third, string result)
	{
		Player p = OpenTavern();
		Card[] cards = Rig(left, right, third);
		UILabel info = GameObject.Find("InfoText").GetComponent<UILabel>();
		GameObject panel = Object.FindObjectOfType<GameRoomView>().HigherLowerPanel;

		p.Execute("press GameRoomView OnStartTurn");
		Assert.Equal("52", GameObject.Find("PileCountText").GetComponent<UILabel>().text);
		// No card is face up right after the turn starts.
		Assert.DoesNotContain(cards, FaceUp);
		// Each shown card flips half a second after the last; an ace waits for the choice.
		foreach (int rank in new[] { left, right })
		{
			p.Execute("wait 0.6");
			// The choice panel is shown only while an ace (rank 14) waits.
			Assert.Equal(rank == 14, panel.activeSelf);
			if (rank < 14) continue;
			Assert.Equal("Ace: Higher or Lower?", info.text);
			p.Execute("press GameRoomView " + aceChoice);
		}
		p.Execute("wait 1.1");
		Assert.False(panel.activeSelf);
		// After the deal the two shown cards are face up and the third is still face down.
		Assert.True(FaceUp(cards[0]) && FaceUp(cards[1]) && !FaceUp(cards[2]));
		Assert.Equal("Play the third card", info.text);

		p.Execute("press GameRoomView OnPlayCard");
		// The rows win only strictly between the two cards: 7 between 5 and 9 wins, and 9 equal to
		// a bound loses; an ace chosen lower makes 3 a win against 5, and chosen higher makes it a
		// loss.
		Assert.Equal(result, info.text);
		p.Execute("wait 1");
		Assert.True(FaceUp(cards[2]));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ShortPileRecoveredAndShuffledBeforeTheDeal()
	{
		Player p = OpenTavern();
		Deck deck = Object.FindObjectOfType<Deck>();
		// Leaves 2 cards in the pile, too few for a three-card deal.
		for (int i = 0; i < 50; i++) deck.Discard(deck.DrawCard());

		p.Execute("press GameRoomView OnStartTurn");
		Assert.Equal("Recovering Pile & Shuffle", GameObject.Find("InfoText").GetComponent<UILabel>().text);
		Assert.Equal("52", GameObject.Find("PileCountText").GetComponent<UILabel>().text);
		// The recovered 52 minus the three dealt cards leaves 49.
		Assert.Equal(49, deck.GamePileCount);
	}
}
