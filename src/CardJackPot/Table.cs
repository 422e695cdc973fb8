/*
 * Runs one round of a card higher-lower game. StartTurn discards the previous cards and starts the
 * TurnInit coroutine, which deals three cards and reveals the two outer ones one after the other.
 * A revealed card of rank 14 or above pauses on _turnLocked until SetRank picks its value; after
 * both reveals TableReadyEvent fires. PlayCard then turns the third card, decides the win and
 * resets the shared rank fields to 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
namespace CardJackPot
{
	public class Table : SingletonBehaviour<Table>
	{
		public Transform[] FaceUpCardPlace;

		public bool Debug_Next = false;
		public bool Debug_Bet = false;
		public bool Debug_Shuffle = false;

		int _pot;
		int _bet;

		public int Pot { set { _pot = value; } get { return  _pot; } }
		public int Bet { set { _bet = value; } get { return _bet; } }

		public ParticleSystem[] CardShowParticle;

		Deck _deck;
		GameRoomView _view;
				
		bool _turnLocked;

		int _leftCardRank;
		int _rightCardRank;

		/// <summary>
		/// 1 keeps a revealed card's own rank; 0, set by SetRank(false), replaces that rank with 1.
		/// </summary>
		int _isHigher;

		List<Card> _cardsOnTable = new List<Card>();

		public int LowerCardRank { get { return _leftCardRank < _rightCardRank ? _leftCardRank : _rightCardRank; } }
		public int HigherCardRank { get { return _leftCardRank > _rightCardRank ? _leftCardRank : _rightCardRank; } }

		public int LeftCardRank { get { return _leftCardRank; } }
		public int RightCardRank { get { return _rightCardRank; } }

		public System.Action RankChoiceEvent;
		public System.Action TableReadyEvent;

		void Awake()
		{
			_deck = GetComponentInChildren<Deck>();
			_view = GameRoomView.Instance;
		}
		// Use this for initialization
		void Start()
		{

		}

		// Update is called once per frame
		void Update()
		{
			// Inspector toggles that each run their action once and then reset, so a round can be
			// stepped through from the editor.
			if (Debug_Next)
			{
				StartTurn();
				Debug_Next = false;
			}
			if (Debug_Bet)
			{
				PlayCard();
				Debug_Bet = false;
			}
			if (Debug_Shuffle)
			{
				_deck.Shuffle();
				Debug_Shuffle = false;
			}
		}
		void ClearTable()
		{
			foreach(var card in _cardsOnTable)
			{
				_deck.Discard(card);
			}
			_cardsOnTable.Clear();
		}
		public void StartTurn()
		{
			ClearTable();
			StartCoroutine("TurnInit");
		}

		IEnumerator TurnInit()
		{
			// Each turn deals three cards, so a shorter pile is first refilled from the discards
			// and reshuffled.
			if(_deck.GamePileCount < 3)
			{
				_deck.RecoverDiscarded();
				ShuffleDeck();
				_view.InfoLabel = "Recovering Pile & Shuffle";
			}
			_view.PileCountLabel = _deck.GamePileCount.ToString();

			// FaceUpCardPlace and CardShowParticle need at least three entries: slot 0 is the left
			// card, 1 the right card and 2 the card to guess.
			for(int i = 0; i < 3; ++i)
			{
				_cardsOnTable.Add(Draw());
				_cardsOnTable[i].Position = FaceUpCardPlace[i].position;
				_cardsOnTable[i].RotateReversUp();
				CardShowParticle[i].Play();
			}

			// The delayed reveal clears _turnLocked itself unless the card needs a rank choice, in
			// which case the loop below waits for SetRank.
			Invoke("RotateLeftCard", 0.5f);
			_leftCardRank = _cardsOnTable[0].Rank;
			_isHigher = 1;
			_turnLocked = true;
			while(_turnLocked)
			{
				yield return 0;
			}
			// Example: a revealed card of rank 14 with "Lower" chosen counts as rank 1.
			if(_isHigher == 0)
			{
				_leftCardRank = 1;
			}

			Invoke("RotateRightCard", 0.5f);
			_rightCardRank = _cardsOnTable[1].Rank;
			_isHigher = 1;
			_turnLocked = true;
			while(_turnLocked)
			{
				yield return 0;
			}
			if (_isHigher == 0)
			{
				_rightCardRank = 1;
			}
			Invoke("TableReady", 1.0f);
			yield return 0;
		}
		void TableReady()
		{
			if (TableReadyEvent != null)
				TableReadyEvent();
		}
		void UnlockTurn()
		{
			_turnLocked = false;
		}
		void RotateLeftCard()
		{
			_cardsOnTable[0].PlayRotateAnimation();
			if(_cardsOnTable[0].Rank < 14)
			{
				_turnLocked = false;
			}
			else if (RankChoiceEvent != null)
			{
				RankChoiceEvent();
			}
			else
			{
				_turnLocked = false;
			}
		}
		void RotateRightCard()
		{
			_cardsOnTable[1].PlayRotateAnimation();
			if (_cardsOnTable[1].Rank < 14)
			{
				_turnLocked = false;
			}
			else if (RankChoiceEvent != null)
			{
				RankChoiceEvent();
			}
			else
			{
				_turnLocked = false;
			}
		}
		public void SetRank(bool isHigher)
		{
			_isHigher = isHigher? 1 : 0;
			_view.InfoLabel = isHigher ? "Higher" : "Lower";
			_turnLocked = false;
			_view.HigherLowerPanelActive = false;
		}
		IEnumerator TurnUpCard()
		{
			float animationTime = 1.0f;
			while(animationTime > 0.0f)
			{
				animationTime -= Time.deltaTime;
				yield return 0;
			}

			yield return 0;
		}
		/// <summary>
		/// Wins only when the third card lies strictly between the two outer ranks: with 3 and 9, a
		/// 5 wins, while a 3 or a 9 loses.
		/// </summary>
		public bool PlayCard()
		{
			bool result = false;
			_cardsOnTable[2].PlayRotateAnimation();
			int lowRank = _leftCardRank < _rightCardRank ? _leftCardRank : _rightCardRank;
			int highRank = _leftCardRank > _rightCardRank ? _leftCardRank : _rightCardRank;
			if (_cardsOnTable[2].Rank > lowRank && _cardsOnTable[2].Rank < highRank)
			{
				Debug.Log("You Win");
				result = true;
			}
			else
			{
				Debug.Log("You Lost");
			}
			// Zeroed ranks mark the round as over, and ShownCardsCount then reports one card.
			_leftCardRank = 0;
			_rightCardRank = 0;

			return result;
		}
		public int ShownCardsCount()
		{
			if (_rightCardRank == 0)
				return 1;
			else
				return 2;
		}
		public Card Draw()
		{
			return  _deck.DrawCard();
		}
		public void CheckResult()
		{
		}
		public void ShuffleDeck()
		{
			_deck.Shuffle();
		}
		/// <summary>
		/// Discards the table cards first so that RecoverDiscarded can bring them back along with
		/// the rest of the discard pile.
		/// </summary>
		public void FinishGame()
		{
			ClearTable();
			_deck.RecoverDiscarded();
		}
	}
}
