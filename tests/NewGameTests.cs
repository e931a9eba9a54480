using System.Diagnostics;
using Xunit;
using UnityEngine;

public class NewGameTests
{
	[Fact]
	public void NewGameReachesPlayWithSixSettlers()
	{
		var sw = Stopwatch.StartNew();
		SceneBuilder scene = Play.NewGame();
		Assert.Equal(6, scene.unitMgr.Get<UnitManager>().playerUnits.Count);
		Play.Do("seconds 60");
		System.Console.Error.WriteLine("elapsed " + sw.ElapsedMilliseconds);
	}
}
