// Builds the run's fights: enemy, bullet and effect caches, the boss, the UFO and shooting worlds.
using UnityEngine;

namespace Host
{
	public static class CombatScene
	{
		public static void Build()
		{
		}
	}
}
