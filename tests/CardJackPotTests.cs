using System;
using System.Collections.Generic;
using System.Linq;
using CardJackPot;
using UnityEngine;
using Xunit;

public class CardJackPotTests
{
	static Deck NewDeck(Transform parent)
	{
		GameObject prefab = new GameObject("Card", typeof(Card));
		prefab.SetActive(false);
		GameObject deck = new GameObject("Deck");
		deck.transform.parent = parent;
		deck.AddComponent<Deck>().CardPrefab = prefab;
		return deck.GetComponent<Deck>();
	}

	static UILabel NewLabel(string name)
	{
		return new GameObject(name).AddComponent<UILabel>();
	}

	static void StepUntil(Func<bool> condition)
	{
		for (int i = 0; i < 200 && !condition(); i++)
		{
			Engine.Step();
		}
		Assert.True(condition());
	}

	[Fact]
	public void DeckDealsFiftyTwoCardsAndRecoversTheDiscarded()
	{
		Engine.Reset();
		Deck deck = null;
		Engine.Batch(() => deck = NewDeck(null));
		Assert.Equal(52, deck.GamePileCount);

		List<Card> drawn = new List<Card>();
		while (deck.GamePileCount > 0)
		{
			drawn.Add(deck.DrawCard());
		}
		Assert.Equal(52, drawn.Distinct().Count());
		for (int rank = 2; rank <= 14; rank++)
		{
			Assert.Equal(4, drawn.Count(c => c.Rank == rank));
		}

		deck.Discard(drawn[0]);
		deck.Discard(drawn[1]);
		Assert.Equal(0, deck.GamePileCount);
		deck.RecoverDiscarded();
		Assert.Equal(2, deck.GamePileCount);
		Assert.Equal(new[] { drawn[0], drawn[1] }, new[] { deck.DrawCard(), deck.DrawCard() }.OrderBy(drawn.IndexOf));
	}

	[Fact]
	public void RoundWithTwoAcesTakenLowAndHighWinsOnASeven()
	{
		Engine.Reset();
		GameRoomView view = null;
		Table table = null;
		Engine.Batch(() =>
		{
			view = new GameObject("GameRoomView").AddComponent<GameRoomView>();
			view.InfoText = NewLabel("Info");
			view.PileCountText = NewLabel("PileCount");
			view.HigherLowerPanel = new GameObject("HigherLowerPanel");
			view.HigherLowerPanel.SetActive(false);

			table = new GameObject("Table").AddComponent<Table>();
			table.FaceUpCardPlace = new Transform[3];
			table.CardShowParticle = new ParticleSystem[3];
			for (int i = 0; i < 3; i++)
			{
				table.FaceUpCardPlace[i] = new GameObject("Place" + i).transform;
				table.FaceUpCardPlace[i].position = new Vector3(i, 0, 0);
				table.CardShowParticle[i] = new GameObject("Particle" + i).AddComponent<ParticleSystem>();
			}
			NewDeck(table.transform);
		});
		Engine.Step();

		//The pile is set to three cards, drawn last discarded first: ace, ace, seven.
		Deck deck = table.GetComponentInChildren<Deck>();
		List<Card> all = new List<Card>();
		while (deck.GamePileCount > 0)
		{
			all.Add(deck.DrawCard());
		}
		Card seven = all.First(c => c.Rank == 7);
		Card[] aces = all.Where(c => c.Rank == 14).Take(2).ToArray();
		deck.Discard(seven);
		deck.Discard(aces[1]);
		deck.Discard(aces[0]);
		deck.RecoverDiscarded();

		view.gameObject.SendMessage("OnStartTurn");
		Assert.Equal("3", view.PileCountText.text);
		Assert.Equal(new Vector3(0, 0, 0), aces[0].transform.position);
		Assert.Equal(new Vector3(2, 0, 0), seven.transform.position);
		Assert.True(Quaternion.Angle(Quaternion.identity, seven.transform.localRotation) > 179.9f);

		StepUntil(() => view.HigherLowerPanel.activeSelf);
		view.gameObject.SendMessage("OnLower");
		Assert.False(view.HigherLowerPanel.activeSelf);
		Assert.Equal("Lower", view.InfoText.text);

		StepUntil(() => view.HigherLowerPanel.activeSelf);
		view.gameObject.SendMessage("OnHigher");
		Assert.Equal("Higher", view.InfoText.text);

		StepUntil(() => view.InfoText.text == "Play the third card");
		view.gameObject.SendMessage("OnPlayCard");
		Assert.Equal("You Win", view.InfoText.text);

		Engine.Run(1.0f);
		foreach (Card card in new[] { aces[0], aces[1], seven })
		{
			Assert.True(Quaternion.Angle(Quaternion.identity, card.transform.localRotation) < 0.1f);
		}
		Assert.Empty(Engine.Errors);
	}
}
