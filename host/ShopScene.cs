// Builds the menu's shop, hero, missions, daily challenge, weekly hunt, mystery box and chest panels.
using UnityEngine;

namespace Host
{
	public static class ShopScene
	{
		public static void Build()
		{
		}
	}
}
