// Builds the run: GameManager, Audio, cameras, world and track, player, input, effects, enemies.
using UnityEngine;

namespace Host
{
	public static class RunScene
	{
		public static void Build(bool night)
		{
		}
	}
}
