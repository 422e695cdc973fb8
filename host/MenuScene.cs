// Builds the menu: MenuManager and its panels, shop, hero, missions, daily, settings, store, social.
using UnityEngine;

namespace Host
{
	public static class MenuScene
	{
		public static void Build()
		{
		}
	}
}
