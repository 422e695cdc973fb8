// Registers the tavern scene, loaded additively from the menu, and the card table in it.
using UnityEngine;

namespace Host
{
	public static class TavernScene
	{
		public static void Register()
		{
		}
	}
}
