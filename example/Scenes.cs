using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The five scenes that the game loads by name, as the engine's editor would lay them out: the
/// objects that the scripts look up or are given, with blank placeholders for the art.
/// </summary>
public static class Scenes
{
	public static void Register()
	{
		Host.RegisterScene("loading", () => {
			Obj("Loader").AddComponent<menuController>();
			Label("versionTitle", UI("Canvas", null));
		});
		Host.RegisterScene("mainmenu", MainMenu);
		Host.RegisterScene("selectteam", () => {
			Obj("Controller").AddComponent<menuController>();
			Obj("selectingTeam");
		});
		Host.RegisterScene("loadingLevel", () => Obj("Controller").AddComponent<menuController>());
		Host.RegisterScene("game", Game);
	}

	static GameObject Obj(string name, GameObject parent = null, params Type[] components)
	{
		GameObject g = new GameObject(name, components);
		if (parent != null) g.transform.SetParent(parent.transform);
		return g;
	}

	static GameObject UI(string name, GameObject parent, params Type[] components)
	{
		return Obj(name, parent, new[] { typeof(RectTransform) }.Concat(components).ToArray());
	}

	static Text Label(string name, GameObject parent) { return UI(name, parent, typeof(Text)).GetComponent<Text>(); }

	static Animator Window(string name, GameObject parent) { return UI(name, parent, typeof(Animator), typeof(ToggleWindow)).GetComponent<Animator>(); }

	static void Labels(GameObject parent, params string[] names) { foreach (string n in names) Label(n, parent); }

	// An audioController whose clips are blank, each named as its field.
	static audioController Sound(GameObject g)
	{
		audioController sound = g.AddComponent<audioController>();
		foreach (FieldInfo f in typeof(audioController).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
			f.SetValue(sound, new AudioClip { name = f.Name });
		return sound;
	}

	static Animator Alerts(menuController menu, GameObject canvas)
	{
		menu.alertMessageExit = Window("alertMessageExit", canvas);
		menu.alertMessage = Window("alertMessage", canvas);
		Labels(menu.alertMessage.gameObject, "TextName", "TextMessage");
		return menu.alertMessage;
	}

	static void MainMenu()
	{
		GameObject canvas = UI("Canvas", null);
		menuController menu = canvas.AddComponent<menuController>();
		menu._sound = Sound(canvas);
		Alerts(menu, canvas);
		menu._questionsText = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "DHQuestions.xml")));
		Label("Text", Window("PanelKnowledge", canvas).gameObject);
		foreach (string w in new[] { "PanelHelp", "PanelSettings", "menuStats", "PanelCredits" }) Window(w, canvas);
		Label("Text", Window("PanelPaidVersionInfo", canvas).gameObject);
		Window("alertMessageReset", canvas);
		Labels(canvas, "HighScore", "StatTotalPoints", "TextLevel", "StatQuestionsAnswered", "StatBonusesCollected", "StatQuestionsTotal", "StatBonusesTotal", "SessionTime", "TextDifficulty");
		Label("Text", UI("DifficultySlider", canvas, typeof(Slider)));
		UI("SoundSlider", canvas, typeof(Slider));
		foreach (string t in new[] { "ToggleGroupInsane", "ToggleNiteMode", "ToggleTrivia" }) UI(t, canvas, typeof(Toggle));
		foreach (string b in new[] { "ButtonGetPaidVersion", "ButtonScore" }) UI(b, canvas, typeof(Button));
		UI("calibrationPoint", UI("CalibrationCircle", canvas, typeof(calibrationCircle)));
	}

	static void Game()
	{
		GameObject ball = Obj("Ball");
		ball.tag = "Player";
		ball.transform.position = new Vector3(0, 1, 0);
		Rigidbody body = ball.AddComponent<Rigidbody>();
		ball.AddComponent<SphereCollider>();
		ball.AddComponent<PlayerController>().Target = ball;
		audioController sound = Sound(ball);
		ball.AddComponent<ballController>();
		ball.AddComponent<Light>();
		Obj("Shell", ball, typeof(Renderer));
		Obj("Core", ball, typeof(Renderer));

		GameObject cam = Obj("Main Camera", null, typeof(Camera));
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0, 25, -25);
		gameController game = cam.AddComponent<gameController>();
		game.target = ball.transform;
		game.ball = body;
		game.ballMaterial1 = new[] { new Material("ball1 slow"), new Material("ball1 fast") };
		game.ballMaterial2 = new[] { new Material("ball2 slow"), new Material("ball2 fast") };
		GameObject highScore = UI("NewHighScore", null, typeof(Image));
		Obj("Sparkles", highScore, typeof(ParticleSystem));
		highScore.SetActive(false);
		game._newHighScore = highScore.GetComponent<Image>();

		GameObject look = Obj("lookPoint", null, typeof(smoothFollow));
		Obj("posStand", look).transform.localPosition = new Vector3(0, 12, -10);
		Obj("posMove", look).transform.localPosition = new Vector3(0, 4, -2);
		UnityEngine.Object.Instantiate(Host.Prefab(look));
		Obj("Object001");

		GameObject canvas = UI("CanvasUI", null);
		menuController menu = canvas.AddComponent<menuController>();
		menu._sound = sound;
		menu.inGamePauseMenu = Window("PauseMenu", canvas);
		menu.inGameStatsMenu = Window("StatsMenu", canvas);
		menu.inGameUI = Window("InGameUI", canvas);
		menu.inGameStatsAdditional = Window("StatsAdditional", canvas);
		Alerts(menu, canvas);
		Labels(canvas, "SessionTime", "SessionTimePause", "Points", "TextDifficulty", "TextLevel", "StatAdditionalPoints", "StatQuestionsAnswered", "StatTotalPoints",
			"StatQuestionsCorrect", "TextQuestionsInfoCorrect", "StatBonusesCollected", "StatQuestionsTotal", "StatBonusesTotal");
		UI("currentTime", canvas, typeof(Image));
		UI("currentLifes", canvas, typeof(Image));
		Window("EndMenu", canvas);
		UI("ButtonNextLevel", Window("WinMenu", canvas).gameObject, typeof(Button));
		Window("goGroupInsane", canvas);
		UI("Life (1)", UI("PanelTopLifes", canvas), typeof(Image));
		foreach (string b in new[] { "ButtonScore", "pauseButton" }) UI(b, canvas, typeof(Button));
		foreach (string s in new[] { "SpeedSlider", "DistanceSlider", "SoundSlider" }) UI(s, canvas, typeof(Slider));
		GameObject ducks = UI("answerDucks", canvas, typeof(answerDucks));
		for (int i = 1; i <= 5; i++) UI("Duck" + i, ducks, typeof(Image));
		GameObject question = UI("QuestionWindow", canvas, typeof(Animator), typeof(ToggleWindow));
		question.AddComponent<questionController>().windowAnimator = question.GetComponent<Animator>();
		UnityEngine.Object.Instantiate(Host.Prefab(canvas));

		GameObject heads = Obj("HeadsCamera", null, typeof(Camera));
		headAnimator head = heads.AddComponent<headAnimator>();
		head._DonaldRigged = Head("DonaldPosition", "DonaldRigged", new Vector3(-3, 0, 10));
		head._HillaryRigged = Head("HillaryPosition", "HillaryRigged", new Vector3(3, 0, 10));
		head._sound = sound;

		Grid grid = Obj("Grid").AddComponent<Grid>();
		grid.GridSize = new Vector3(20, 0, 20);
		grid.GridRandomDelta = 3;
		grid.Buffer = 4;
		grid.CellPrefab = CellPrefab(grid.Buffer).transform;
		grid.questionPrefab = Obj("questionPrefab");
		Obj("quiz", grid.questionPrefab, typeof(itemRotator));
		grid.bonusPrefab = Obj("bonusPrefab", null, typeof(itemRotator));
		grid.smallDuckPrefabBlue = Obj("smallDuckBlue", null, typeof(itemRotator));
		grid.smallDuckPrefabRed = Obj("smallDuckRed", null, typeof(itemRotator));
		grid.smallDuckPrefabWhite = Obj("smallDuckWhite", null, typeof(itemRotator));
		grid.anvilPrefab = Hazard("anvilPrefab", "Anvil in ");
		grid.bombPrefab = Hazard("bombPrefab", "Bomb in ");
		grid.bottlePrefab = Obj("bottlePrefab");
		grid.coffeePrefab = Obj("coffeePrefab");
		grid.jumperPrefab = Obj("jumperPrefab", null, typeof(Jumper));
		grid.treePrefab = Obj("treePrefab", null, typeof(Tree), typeof(Rigidbody), typeof(BoxCollider));
		grid.treePrefab.GetComponent<BoxCollider>().center = new Vector3(0, 2, 0);
		grid.treePrefab.GetComponent<BoxCollider>().size = new Vector3(1, 4, 1);
		foreach (GameObject item in new[] { grid.questionPrefab, grid.bonusPrefab, grid.smallDuckPrefabBlue, grid.smallDuckPrefabRed, grid.smallDuckPrefabWhite,
			grid.anvilPrefab, grid.bombPrefab, grid.bottlePrefab, grid.coffeePrefab, grid.jumperPrefab, grid.treePrefab })
			Host.Prefab(item);

		levelConstructor level = Obj("LevelConstructor").AddComponent<levelConstructor>();
		level.worldMaterials = Enumerable.Range(0, 4).Select(i => new Material("world " + i)).ToArray();
		level.texture = Enumerable.Range(0, 4).Select(i => new Texture { name = "texture " + i }).ToArray();
		level.textureWinter = Enumerable.Range(0, 4).Select(i => new Texture { name = "winter texture " + i }).ToArray();
		level.groundMaterials = new[] { new Material("ground") };
		level.mainGroundTexture = Textures("ground");
		level.groundSeasonTextures = Textures("ground season");
		level.groundSeasonTexturesAdd = Textures("ground season add");
		level.mainLight = Obj("Directional Light", null, typeof(Light)).GetComponent<Light>();
		level.seasonEffect = new[] { "Spring", "Summer", "Autumn", "Winter" }.Select(n => Host.Prefab(Obj(n + "Effect", null, typeof(ParticleSystem)))).ToArray();
		level._sound = sound;
	}

	static Texture2D[] Textures(string name)
	{
		return Enumerable.Range(1, 4).Select(season => new Texture2D(1, 1) { name = name + " " + season }).ToArray();
	}

	static Animator Head(string positionName, string name, Vector3 position)
	{
		GameObject place = Obj(positionName);
		place.transform.position = position;
		return Obj(name, place, typeof(Animator)).GetComponent<Animator>();
	}

	// A cell tagged Cell: a floor whose top is at y 0 and four walls tagged Wall on its sides.
	static GameObject CellPrefab(float size)
	{
		GameObject cell = Obj("Cell", null, typeof(Cell));
		cell.tag = "Cell";
		GameObject floor = Obj("Floor", cell, typeof(BoxCollider));
		floor.transform.localPosition = new Vector3(0, -0.5f, 0);
		floor.GetComponent<BoxCollider>().size = new Vector3(size, 1, size);
		Vector3[] places = { new Vector3(0, 1, size / 2), new Vector3(0, 1, -size / 2), new Vector3(size / 2, 1, 0), new Vector3(-size / 2, 1, 0) };
		for (int i = 0; i < 4; i++)
		{
			GameObject wall = Obj("Wall", cell, typeof(BoxCollider));
			wall.tag = "Wall";
			wall.transform.localPosition = places[i];
			wall.GetComponent<BoxCollider>().size = i < 2 ? new Vector3(size, 2, 0.2f) : new Vector3(0.2f, 2, size);
		}
		return Host.Prefab(cell);
	}

	// A hazard whose Model hangs above the ground until it drops on the ball.
	static GameObject Hazard(string name, string message)
	{
		GameObject hazard = Obj(name, null, typeof(Obstacle));
		Obstacle obstacle = hazard.GetComponent<Obstacle>();
		obstacle._message = message;
		obstacle.alertDeltaPosition = 100;
		obstacle.textPrefab = Host.Prefab(UI("AlertText", null, typeof(Text)));
		obstacle.smokePrefab = Host.Prefab(Obj("Smoke", null, typeof(ParticleSystem)));
		GameObject model = Obj("Model", hazard, typeof(Rigidbody), typeof(BoxCollider), typeof(collTrigger));
		model.transform.localPosition = new Vector3(0, 6, 0);
		model.GetComponent<Rigidbody>().isKinematic = true;
		model.GetComponent<collTrigger>()._tag1 = "Player";
		Obj("SoftShadowProjector", hazard);
		return hazard;
	}
}
