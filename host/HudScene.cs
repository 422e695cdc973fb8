// Builds the in-run HUD: NGuiHud, revive, pause, score.
using UnityEngine;

namespace Host
{
	public static class HudScene
	{
		public static void Build()
		{
		}
	}
}
