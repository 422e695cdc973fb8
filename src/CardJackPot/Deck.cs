/*
 * Builds 52 cards from CardPrefab, four of each rank from 2 to 14, hidden under this object, and
 * shuffles them once in Awake. DrawCard takes from the end of the game pile and shows the card.
 * Discard hides a card and keeps it in the discard pile until RecoverDiscarded appends it back to
 * the game pile.
 */
using UnityEngine;
using System.Collections.Generic;
namespace CardJackPot
{
	public class Deck : MonoBehaviour
	{
		public GameObject CardPrefab;

		List<Card> _gamePile = new List<Card>();
		List<Card> _discardPile = new List<Card>();

		public int GamePileCount { get { return _gamePile.Count; } }

		void Awake()
		{
			for (int rank = 2; rank <= 14; ++rank)
			{
				for (int suit = 0; suit < 4; ++suit)
				{
					GameObject card = (GameObject)Instantiate(CardPrefab);
					card.transform.parent = transform;
					card.SetActive(false);
					card.GetComponent<Card>().Rank = rank;
					_gamePile.Add(card.GetComponent<Card>());
				}
			}
			Shuffle();
		}

		public void Shuffle()
		{
			// Fisher-Yates: each slot from the end swaps with a random slot at or below it, and
			// Random.Range excludes its int upper bound, hence i + 1.
			for (int i = _gamePile.Count - 1; i > 0; --i)
			{
				int j = Random.Range(0, i + 1);
				Card card = _gamePile[i];
				_gamePile[i] = _gamePile[j];
				_gamePile[j] = card;
			}
		}

		public Card DrawCard()
		{
			// An empty game pile makes this index -1 and throws.
			Card card = _gamePile[_gamePile.Count - 1];
			_gamePile.RemoveAt(_gamePile.Count - 1);
			card.gameObject.SetActive(true);
			return card;
		}

		public void Discard(Card card)
		{
			card.gameObject.SetActive(false);
			_discardPile.Add(card);
		}

		public void RecoverDiscarded()
		{
			// Recovered cards stay in discard order until Shuffle is called.
			_gamePile.AddRange(_discardPile);
			_discardPile.Clear();
		}
	}
}
