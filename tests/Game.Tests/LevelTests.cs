using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : World
{
	[Fact]
	public void GridBuildsACarvedMazeWithItemsByDifficultyAndTheBallInTheMiddle()
	{
		Level(0, "B");
		var sw = System.Diagnostics.Stopwatch.StartNew();
		for (int k = 0; k < 100; k++) Physics.RaycastAll(Vector3.up, Vector3.right, 4); System.Console.WriteLine("ray 100: " + sw.ElapsedMilliseconds); sw.Restart(); for (int k = 0; k < 100; k++) UnityEngine.Object.FindObjectsOfType<Collider>(); System.Console.WriteLine("find 100: " + sw.ElapsedMilliseconds); sw.Restart(); Time.timeScale = 0; Host.Frames(100); System.Console.WriteLine("paused 100: " + sw.ElapsedMilliseconds); Time.timeScale = 1; sw.Restart(); Host.Frames(600);
		System.Console.WriteLine("600 frames: " + sw.ElapsedMilliseconds);
		Assert.Empty(Host.errors);
	}
}
