/*
 * Links the card jackpot UI to Table. Start takes Table.Instance and subscribes to its rank-choice
 * and table-ready events, which set the info label and show the higher/lower panel. The public
 * handlers pass button presses on to Table.StartTurn, SetRank and PlayCard.
 */
using UnityEngine;
namespace CardJackPot
{
	public class GameRoomView : SingletonBehaviour<GameRoomView>
	{
		public UILabel InfoText;
		public UILabel PileCountText;
		public GameObject HigherLowerPanel;

		Table _table;

		public string InfoLabel { set { InfoText.text = value; } }
		public string PileCountLabel { set { PileCountText.text = value; } }
		public bool HigherLowerPanelActive { set { HigherLowerPanel.SetActive(value); } }

		void Start()
		{
			_table = Table.Instance;
			_table.RankChoiceEvent += OnRankChoice;
			_table.TableReadyEvent += OnTableReady;
		}

		void OnRankChoice()
		{
			InfoLabel = "Ace: Higher or Lower?";
			HigherLowerPanelActive = true;
		}

		void OnTableReady()
		{
			InfoLabel = "Play the third card";
		}

		public void OnStartTurn()
		{
			InfoLabel = string.Empty;
			_table.StartTurn();
		}

		public void OnHigher()
		{
			// true is the Higher choice, and false at OnLower is the Lower one.
			_table.SetRank(true);
		}

		public void OnLower()
		{
			_table.SetRank(false);
		}

		public void OnPlayCard()
		{
			// A true result from PlayCard shows You Win, and false shows You Lost.
			InfoLabel = _table.PlayCard() ? "You Win" : "You Lost";
		}
	}
}
