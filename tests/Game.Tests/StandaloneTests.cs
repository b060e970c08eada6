/*
 * Runs the maze builder and the follow camera, each in an empty scene, and checks their results
 * against values worked out here. The maze test replays the random draws from the same seed. The
 * camera test compares one frame with the expected eased position.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The two jobs that live outside the game's scenes, each on an object of its own.
/// </summary>
public class StandaloneTests : World
{
	public StandaloneTests() { EmptyScene(); }

	[Fact]
	public void MazeConstructorLaysTurnsAndRemovesBlocks()
	{
		GameObject block = Host.Prefab(new GameObject("block"));
		block.tag = "Block";
		new GameObject("maze").AddComponent<mazeContructor>().block = block;
		UnityEngine.Random.InitState(3);
		Host.Frame(0.025f);
		// Reseeding with 3 replays the 256 draws the maze took, one per cell, in the order given
		// by index i * 16 + j.
		UnityEngine.Random.InitState(3);
		float[] draws = Enumerable.Range(0, 256).Select(i => UnityEngine.Random.value).ToArray();

		GameObject[] blocks = GameObject.FindGameObjectsWithTag("Block");
		Assert.Equal(draws.Count(a => a < 0.6f || a >= 0.9f), blocks.Length);
		Assert.InRange(blocks.Length, 256 * 0.6, 256 * 0.8);
		foreach (GameObject b in blocks)
		{
			Vector3 p = b.transform.position;
			// Cells sit 4 units apart around the origin: x = -32 gives i = -8 + 8 = 0.
			int i = (int)p.x / 4 + 8, j = (int)p.z / 4 + 8;
			Assert.Equal(new Vector3(4 * (i - 8), 0, 4 * (j - 8)), p);
			float a = draws[i * 16 + j];
			Assert.True(a < 0.6f || a >= 0.9f);
			// A draw below 0.6 turns its block 90 degrees, one of 0.9 or more leaves it unturned,
			// and any draw in between lays no block.
			Assert.Equal(a < 0.6f ? 90f : 0f, b.transform.rotation.eulerAngles.y, 2);
		}
	}

	[Fact]
	public void CameraFollowsOnlyTheGapBeyondItsDistanceAndLooksAtTarget()
	{
		GameObject target = new GameObject("target");
		target.transform.position = new Vector3(0, 5, 20);
		CameraControllerZenrodor cam = new GameObject("cam").AddComponent<CameraControllerZenrodor>();
		cam.target = target.transform;

		Host.Frame(0.02f);
		// Gap 20.6 beyond distance 10: 10.3 of it closes at 0.02 / 0.2 a frame; a height under 7 is kept.
		Vector3 p = cam.transform.position;
		Assert.Equal(0, p.y, 3);
		Assert.Equal(20 * (1 - 10 / Mathf.Sqrt(425)) * 0.1f, p.z, 3);
		Vector3 look = cam.transform.rotation * Vector3.forward;
		Assert.True((look - (target.transform.position - p).normalized).magnitude < 1e-3f);

		// Nine units ahead is within the distance of 10, so the camera must stay where it is.
		target.transform.position = p + new Vector3(0, 0, 9);
		Host.Frame(0.02f);
		Assert.Equal(p, cam.transform.position);
	}
}
