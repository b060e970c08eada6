/*
 * Checks the built level, the ball's control and the session rules through the World helpers: grid
 * tests load a level and inspect its maze, items and edges, ball tests set up a lone ball with
 * Ball and measure one frame's push with Push, and session tests drive gameController and read its
 * PlayerPrefs, texts and menus.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The level: its maze and items, the ball's control and the session that gameController runs.
/// </summary>
public class LevelTests : World
{
	static T[] All<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectsOfType<T>(); }

	[Fact]
	public void GridCarvesAMazeThatReachesEveryCellAndPlacesItemsByDifficulty()
	{
		Level(0, "B");
		Host.Frames(600);
		Grid grid = Find<Grid>("Grid");
		int sx = (int)grid.GridSize.x, sz = (int)grid.GridSize.z;
		Assert.InRange(sx, 17, 22);
		Assert.InRange(sz, 17, 22);
		Assert.Equal(sx * sz, GameObject.FindGameObjectsWithTag("Cell").Length);

		// Breadth-first walk from cell (0, 0, 0), cells 4 units apart: a step to an in-bounds
		// neighbour counts as open when a 4-unit ray from the cell, one unit up, hits no Wall.
		var seen = new HashSet<Vector3> { Vector3.zero };
		var todo = new Queue<Vector3>(seen);
		Vector3[] steps = { Vector3.right, -Vector3.right, Vector3.forward, -Vector3.forward };
		int open = 0;
		while (todo.Count > 0)
		{
			Vector3 cell = todo.Dequeue();
			foreach (Vector3 step in steps)
			{
				Vector3 next = cell + step;
				if (next.x < 0 || next.z < 0 || next.x >= sx || next.z >= sz) continue;
				if (Physics.RaycastAll(cell * 4 + Vector3.up, step, 4).Any(h => h.collider.gameObject.tag == "Wall")) continue;
				open++;
				if (seen.Add(next)) todo.Enqueue(next);
			}
		}
		Assert.Equal(sx * sz, seen.Count);
		// Each passage is met from both its cells; a maze without loops has one fewer than its cells.
		Assert.Equal(2 * (sx * sz - 1), open);

		// Easy: fewer hazards; five questions; bonuses by size.
		int delta = (sx + sz) / 2 - 15;
		// delta grows with the mean side: sides 17 and 22 give 39 / 2 - 15 = 4, so Easy expects 1
		// anvil, 1 bomb and 5 + 1 = 6 bonuses.
		Assert.Equal(1 + delta / 12, All<Obstacle>().Count(o => o.name == "anvilPrefab(Clone)"));
		Assert.Equal(1 + delta / 8, All<Obstacle>().Count(o => o.name == "bombPrefab(Clone)"));
		Assert.Equal(5 + delta / 4, All<itemRotator>().Count(i => i.name == "bonusPrefab(Clone)"));
		Assert.Equal(5, GameObject.FindGameObjectsWithTag("Untagged").Count(g => g.name == "questionPrefab(Clone)"));
		Assert.Equal((5 + delta / 4).ToString(), Text("StatBonusesTotal"));

		// Team B's enemy ducks are the blue ones.
		GameObject[] enemies = GameObject.FindGameObjectsWithTag("smallduckenemy");
		Assert.NotEmpty(enemies);
		Assert.All(enemies, e => Assert.Equal("smallDuckBlue(Clone)", e.name));
		Assert.Contains(GameObject.FindGameObjectsWithTag("smallduck"), d => d.name == "smallDuckWhite(Clone)");

		// The four edges are trigger boxes on layer 9; the one on the far x side sits at sx * 4
		// and spans sz * 4 + 2 along z.
		GameObject[] edges = GameObject.FindGameObjectsWithTag("leveledge");
		Assert.Equal(4, edges.Length);
		Assert.All(edges, e => { Assert.True(e.GetComponent<BoxCollider>().isTrigger); Assert.Equal(9, e.layer); });
		Assert.Contains(edges, e => e.transform.position.x == sx * 4 && e.GetComponent<BoxCollider>().size.z == sz * 4 + 2);

		Transform ball = GameObject.FindWithTag("Player").transform;
		// The ball starts at the middle cell by integer halves: sides 20 and 19 give cell (9, 0,
		// 9), position (36, 0, 36); ResetBall puts a moved ball back there, one unit up.
		Vector3 middle = new Vector3((sx - 1) / 2, 0, (sz - 1) / 2) * 4;
		Assert.Equal(middle.x, ball.position.x, 3);
		Assert.Equal(middle.z, ball.position.z, 3);
		ball.position = new Vector3(3, 3, 3);
		Call("Grid", "ResetBall");
		Assert.Equal(middle + Vector3.up, ball.position);
	}

	[Fact]
	public void HardRaisesHazardsAndGroupInsaneSquaresTheGridAndFreezesTimeUntilStarted()
	{
		// Difficulty 3 uses steeper counts, 3 + delta / 8 anvils and 4 + delta / 6 bombs, and team
		// A faces red enemy ducks.
		Level(2, "A", () => PlayerPrefs.SetInt("Difficulty", 3));
		Grid grid = Find<Grid>("Grid");
		int delta = (int)(grid.GridSize.x + grid.GridSize.z) / 2 - 15;
		Assert.Equal(3 + delta / 8, All<Obstacle>().Count(o => o.name == "anvilPrefab(Clone)"));
		Assert.Equal(4 + delta / 6, All<Obstacle>().Count(o => o.name == "bombPrefab(Clone)"));
		Assert.Contains(GameObject.FindGameObjectsWithTag("smallduckenemy"), d => d.name == "smallDuckRed(Clone)");

		Call("CanvasUI(Clone)", "MainMenu");
		Host.Frames(2);
		// Difficulty 4 with GroupInsane forces a 20 by 20 grid and holds time at 0 behind the
		// goGroupInsane window; Escape opens no pause menu and only StartGroupInsane restores
		// time.
		Level(2, "A", () => { PlayerPrefs.SetInt("Difficulty", 4); PlayerPrefs.SetInt("GroupInsane", 1); });
		Assert.Equal(new Vector3(20, 0, 20), Find<Grid>("Grid").GridSize);
		Assert.Equal(0, Time.timeScale);
		Assert.True(Find<Animator>("goGroupInsane").GetBool("show"));
		Input.PressKey(KeyCode.Escape);
		Host.Frame(0.025f);
		Assert.False(Find<Animator>("PauseMenu").GetBool("show"));
		Call("CanvasUI(Clone)", "StartGroupInsane");
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void ArrowKeysPushTheBallAlongTheCamerasDirection()
	{
		Level();
		Host.Frames(130);
		Rigidbody ball = Find<Rigidbody>("Ball");
		Input.SetAxis("Vertical", 1);
		Host.Frames(4);
		// The expected direction is the camera's forward flattened onto the ground plane, compared
		// with the ball's flattened velocity.
		Vector3 forward = Camera.main.transform.TransformDirection(Vector3.forward);
		forward.y = 0;
		Vector3 v = ball.velocity;
		v.y = 0;
		Assert.True(v.magnitude > 1);
		Assert.True(Vector3.Distance(v.normalized, forward.normalized) < 0.1f);
	}

	// A ball on its own, under a camera looking along z.
	static PlayerController Ball()
	{
		// The camera is tagged MainCamera so Camera.main finds it, and gravity is off so velocity
		// comes only from pushes.
		EmptyScene();
		new GameObject("camera", typeof(Camera)).tag = "MainCamera";
		GameObject ball = new GameObject("ball");
		ball.AddComponent<Rigidbody>().useGravity = false;
		ball.transform.position = new Vector3(0, 0.5f, 0);
		PlayerController player = ball.AddComponent<PlayerController>();
		player.Target = ball;
		Host.Frame(0.025f);
		return player;
	}

	static Vector3 Push(PlayerController player)
	{
		// Zeroing the velocity first leaves the returned value as that one frame's push alone.
		Rigidbody body = player.GetComponent<Rigidbody>();
		body.velocity = Vector3.zero;
		Host.Frame(0.025f);
		return body.velocity;
	}

	[Fact]
	public void BallIsPushedOnlyPastTheDeadZoneOnTheGroundAndNotPaused()
	{
		PlayerController player = Ball();
		// An axis of 0.04 stays inside the dead zone; full input gives 1000 × 0.025 × 0.025 =
		// 0.625 along x.
		Input.SetAxis("Horizontal", 0.04f);
		Assert.Equal(Vector3.zero, Push(player));
		Input.SetAxis("Horizontal", 1);
		Assert.Equal(new Vector3(1000 * 0.025f * 0.025f, 0, 0), Push(player));
		player.IsPaused = true;
		Assert.Equal(Vector3.zero, Push(player));
		player.IsPaused = false;
		// Raised to y 1, the first push is discarded and the next one must be zero.
		player.transform.position = new Vector3(0, 1, 0);
		Push(player);
		Assert.Equal(Vector3.zero, Push(player));
	}

	[Fact]
	public void DrunkenModeScalesThePushByChance()
	{
		PlayerController player = Ball();
		player.drunkenMode = true;
		Input.SetAxis("Horizontal", 1);
		// Reseeding with 5 before Push makes the controller draw the value read here, so the push
		// is scaled by 2 × (chance - 0.25): a draw of 0.75 keeps it, 0.25 cancels it and lower
		// draws reverse it.
		UnityEngine.Random.InitState(5);
		float chance = UnityEngine.Random.value;
		UnityEngine.Random.InitState(5);
		Assert.Equal(1000 * 0.025f * 2 * (chance - 0.25f) * 0.025f, Push(player).x, 4);
	}

	[Fact]
	public void OnAHandheldTheTiltCountsAgainstTheSavedCalibration()
	{
		// On a handheld with calibration -0.5, a reading equal to it gives no push, and -0.2, 0.3
		// higher, pushes forward along z.
		SystemInfo.deviceType = DeviceType.Handheld;
		PlayerPrefs.SetFloat("Tilt", -0.5f);
		PlayerController player = Ball();
		Input.acceleration = new Vector3(0, -0.5f, 0);
		Assert.Equal(Vector3.zero, Push(player));
		Input.acceleration = new Vector3(0, -0.2f, 0);
		Assert.True(Push(player).z > 0);
	}

	[Fact]
	public void TimeRunningOutEndsTheSessionAndRefillsItsTime()
	{
		Level(0, "B", () => PlayerPrefs.SetInt("SessionTime", 1));
		Assert.False(Find<Button>("pauseButton").interactable);
		Host.Frames(125);
		Assert.True(Find<Button>("pauseButton").interactable);
		// One saved second runs out: the end menu opens with time frozen, the saved time refills
		// to 300 and the text shows 0:01 played.
		Host.Frames(140);
		Assert.True(Logged("GameOver By TimeOut"));
		Assert.True(Find<Animator>("EndMenu").GetBool("show"));
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(300, PlayerPrefs.GetInt("SessionTime"));
		Assert.Equal("Total Play Time: 0:01", Text("SessionTime"));

		// A saved time of exactly zero runs out as soon as the session starts.
		Call("CanvasUI(Clone)", "MainMenu");
		Host.Frames(2);
		Level(0, "B", () => PlayerPrefs.SetInt("SessionTime", 0));
		Host.Frames(210);
		Assert.True(Find<Animator>("EndMenu").GetBool("show"));
		Assert.Equal(300, PlayerPrefs.GetInt("SessionTime"));
	}

	[Fact]
	public void LosingEveryLifeEndsTheGameWithTheNewHighScoreMark()
	{
		Level();
		gameController game = Find<gameController>("Main Camera");
		game.addPoints(500);
		for (int i = 0; i < 3; i++) Call("Ball", "changeLifes", "-1");
		Assert.True(Logged("GameOver By Death"));
		Assert.Equal(0, PlayerPrefs.GetInt("currentLifesValue"));
		Host.Frames(90);
		Assert.True(Find<Animator>("EndMenu").GetBool("show"));
		Assert.Equal(500, PlayerPrefs.GetInt("HighScore"));
		Assert.True(Host.FindAny("NewHighScore").activeSelf);
		Assert.True(Logged("Play newhighscore volume 0.5"));
	}

	[Fact]
	public void ACompletedLevelAddsTheLevelBonusAndShowsTheWinMenu()
	{
		Level();
		gameController game = Find<gameController>("Main Camera");
		// A remaining 125.7 seconds shows as 2:05 with the fraction dropped: 125 = 2 × 60 + 5.
		game.sessionTime = 125.7f;
		game.ForceLevelComplete();
		// A last hit once the game is over cannot take the last life.
		game.currentLifesValue = 1;
		game.changeLifes(-1);
		Assert.Equal(1, game.currentLifesValue);
		Host.Frames(90);
		// The level bonus of 1000 becomes both the high score and the total.
		Assert.True(Find<Animator>("WinMenu").GetBool("show"));
		Assert.True(Logged("Play timeout volume 0.75"));
		Assert.Equal(1000, PlayerPrefs.GetInt("HighScore"));
		Assert.Equal("1000", Text("StatAdditionalPoints"));
		Assert.Equal("Remaining Time: 2:05", Text("SessionTime"));
		Assert.Equal("Remaining Time: 2:05", Text("SessionTimePause"));
		Assert.Equal(1000, PlayerPrefs.GetInt("TotalPoints"));

		// The next level adds only its own points to the total.
		Call("CanvasUI(Clone)", "NextLevel", "ButtonNextLevel");
		Host.Frames(3);
		game = Find<gameController>("Main Camera");
		// The second level raises both to 3200, so it contributes 2200 on top of the first level's
		// 1000.
		game.addPoints(200);
		game.ForceLevelComplete();
		Host.Frames(90);
		Assert.Equal(3200, PlayerPrefs.GetInt("HighScore"));
		Assert.Equal(3200, PlayerPrefs.GetInt("TotalPoints"));
	}

	[Fact]
	public void PointsLivesAndTimeKeepTheirLimits()
	{
		Level();
		gameController game = Find<gameController>("Main Camera");
		// Points do not go below 0, and animatePoints brings the text to 300 within 45 frames.
		game.addPoints(-50);
		Assert.Equal(0, gameController.currentPoints);
		game.addPoints(300);
		game.animatePoints();
		Host.Frames(45);
		Assert.Equal("300", Text("Points"));
		// Lives stop at 3 here but reach 4, saved as well, in the level loaded by Level(2).
		game.changeLifes(2);
		Assert.Equal(3, game.currentLifesValue);
		float time = game.sessionTime;
		game.addTime(10);
		Assert.Equal(time + 10, game.sessionTime);

		Call("CanvasUI(Clone)", "MainMenu");
		Host.Frames(2);
		Level(2);
		game = Find<gameController>("Main Camera");
		game.changeLifes(2);
		Assert.Equal(4, game.currentLifesValue);
		Assert.Equal(4, PlayerPrefs.GetInt("currentLifesValue"));
	}

	[Fact]
	public void FallingOffTheMazeReloadsTheLevel()
	{
		Level();
		// Dropping the ball to y -6 sends the game to the loadingLevel scene on the next frame.
		GameObject.FindWithTag("Player").transform.position = new Vector3(0, -6, 0);
		Host.Frame(0.025f);
		Assert.Equal("loadingLevel", Scene());
	}
}
