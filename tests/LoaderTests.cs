/*
 * Starts a fresh game at a given hour and checks which scene loads: noon gives 1, 22:00 gives 2.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LoaderTests
{
	[Theory]
	[InlineData(12, 1)]
	[InlineData(22, 2)]
	public void LoaderPicksDayOrNightScene(int hour, int level)
	{
		Fresh.Start(hour);
		Assert.Equal(level, Application.loadedLevel);
	}
}
