using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The stand-in engine is one global world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh start for each test: its own data folder, no scene, the example's scenes registered.
/// </summary>
public abstract class World : IDisposable
{
	protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

	protected World()
	{
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
		Host.Reset();
		Scenes.Register();
		UnityEngine.Random.InitState(7);
	}

	// A script that threw fails the test.
	public void Dispose()
	{
		if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
		Assert.Empty(Host.errors);
	}

	protected static T Find<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }

	protected static string Text(string name) { return Find<UnityEngine.UI.Text>(name).text; }

	protected static void Call(string name, string method, string argument = null) { Commands.Call(name, method, argument); }

	protected static bool Logged(string line) { return Host.log.Contains(line); }

	// The main menu at an edition, past the loading scene.
	protected static void MainMenu(int edition = 0)
	{
		Host.Load("loading");
		Find<menuController>("Loader").versionNumber = (version)edition;
		Host.Frames(62);
		Assert.Equal("mainmenu", Scene());
		Host.Frame(0.025f);
	}

	// A level of the game from the menu, the team already chosen; then runs before the level loads.
	protected static void Level(int edition = 0, string team = "B", Action then = null)
	{
		MainMenu(edition);
		PlayerPrefs.SetString("Team", team);
		Call("Canvas", "StartGame");
		if (then != null) then();
		Host.Frames(3);
		Assert.Equal("game", Scene());
	}

	// A scene with nothing in it, for a script tried on an object of its own.
	protected static void EmptyScene()
	{
		Host.RegisterScene("empty", () => { });
		Host.Load("empty");
	}

	protected static string Scene() { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; }

	// Seeds Random so that its next three values are as wanted.
	protected static void Seed(Func<float, float, float, bool> wanted)
	{
		for (int s = 1; ; s++)
		{
			UnityEngine.Random.InitState(s);
			if (wanted(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value)) { UnityEngine.Random.InitState(s); return; }
		}
	}
}
