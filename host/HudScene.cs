// Builds the in-run HUD: NGuiHud with its labels, bars, hearts, medals, pause and tutorial panels and
// the revive offer (DeathCounter) under the HUD camera, and the end-of-run summary on the menu's SummaryPanel.
using System.Linq;
using UnityEngine;

namespace Host
{
	public static class HudScene
	{
		public static void Build()
		{
			GameObject root = RunScene.Obj("NGuiHud");
			NGuiHud hud = root.AddComponent<NGuiHud>();
			hud.PauseMenuGroup = RunScene.Obj("PauseMenuPanel", root.transform);
			hud.PauseTutorial = RunScene.Obj("PauseTutorialPanel", root.transform);
			hud.Hearts = Enumerable.Range(0, 7).Select(i => RunScene.Obj("Heart" + i, root.transform)).ToArray();
			hud.MedalRoot = MenuScene.Medals("MedalRoot", root.transform);
			hud._deathCounter = RunScene.Obj("DeathCounter", root.transform).AddComponent<DeathCounter>();
			// The toast's label is under the object that WriteInfo shows and hides.
			hud.TextObject = RunScene.Obj("TextObject", root.transform);
			hud.InfoLabel = RunScene.Obj("InfoLabel", hud.TextObject.transform).AddComponent<UILabel>();
			RunScene.Fill(hud).TutorialInfo.SetActive(false);
			// What the HUD shows hangs under the HUD camera, which GameManager shows during a run only.
			Transform ui = RunScene.Obj("HudRoot", GameObject.FindWithTag("HudCamera").transform).transform;
			foreach (Transform child in root.transform.Cast<Transform>().ToArray()) child.parent = ui;

			SummaryScreenMgr summary = MenuManager.Instance.SummaryPanel.AddComponent<SummaryScreenMgr>();
			summary.RecordLabel = RunScene.Obj("RecordLabel", summary.transform).AddComponent<UILabel>();
			summary.RecordLabel.gameObject.AddComponent<TweenAlpha>().enabled = false;
			RunScene.Fill(summary).NewWeaponButton.SetActive(false);
		}
	}
}
