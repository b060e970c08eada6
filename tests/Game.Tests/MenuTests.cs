/*
 * Checks the start of the game through the World helpers: the loading scene that titles the
 * edition, the main menu's defaults, limits and merged statistics, its settings handlers called by
 * name on Canvas, panels and alerts under Escape, and StartGame's session reset before team
 * selection and the level.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Loading, the main menu, its settings and panels, and starting a game.
/// </summary>
public class MenuTests : World
{
	[Fact]
	public void LoadingTitlesTheEditionSavesItAndOpensTheMenuAfterOneAndAHalfSeconds()
	{
		// After 58 frames the Lite title is set and PaidVersion saved as 0 while loading
		// continues; five more frames open the main menu.
		Host.Load("loading");
		Host.Frames(58);
		Assert.Equal("Game Lite", Text("versionTitle"));
		Assert.Equal(0, PlayerPrefs.GetInt("PaidVersion"));
		Assert.Equal("loading", Scene());
		Host.Frames(5);
		Assert.Equal("mainmenu", Scene());
	}

	[Theory]
	[InlineData(1, "Free Edition")]
	[InlineData(2, "Politics Edition")]
	[InlineData(3, "The Game")]
	public void EachPaidEditionHasItsTitle(int edition, string title)
	{
		Host.Load("loading");
		// PaidVersion is cleared and versionNumber set before the first frame, so the saved value
		// seen is the one written for this edition.
		PlayerPrefs.SetInt("PaidVersion", 0);
		Find<menuController>("Loader").versionNumber = (version)edition;
		Host.Frame(0.025f);
		Assert.Equal(title, Text("versionTitle"));
		Assert.Equal(edition, PlayerPrefs.GetInt("PaidVersion"));
	}

	[Fact]
	public void MainMenuWritesDefaultsCopiesQuestionsOnceMergesABetterSessionAndKeepsLiteLimits()
	{
		MainMenu();
		// A fresh menu writes the default tilt, speed, volume and multiplier, and copies the
		// bundled questions file into the data path.
		Assert.Equal(-0.5f, PlayerPrefs.GetFloat("Tilt"));
		Assert.Equal(1075f, PlayerPrefs.GetFloat("BallSpeed"));
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("Volume"));
		Assert.Equal(1, PlayerPrefs.GetInt("pointsMultiplier"));
		string questions = Path.Combine(dataPath, "DHQuestions.xml");
		Assert.Equal(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "DHQuestions.xml")), File.ReadAllText(questions));
		// Lite: Easy only, trivia off and its toggle gone, no group insane.
		Assert.Equal(1, PlayerPrefs.GetInt("Difficulty"));
		Assert.Equal("Easy", Find<Transform>("DifficultySlider").Find("Text").GetComponent<Text>().text);
		Assert.Equal(0, PlayerPrefs.GetInt("Trivia"));
		Assert.Null(GameObject.Find("ToggleTrivia"));
		Assert.Null(GameObject.Find("ToggleGroupInsane"));
		Assert.Null(GameObject.Find("ButtonScore"));

		// The copy is not made again once the file exists, so the written text survives a reload.
		File.WriteAllText(questions, "kept");
		PlayerPrefs.SetString("Team", "A");
		// A session with a better high score and level is merged into the shown totals; 15 total
		// questions match three levels of five.
		PlayerPrefs.SetInt("HighScore", 900);
		PlayerPrefs.SetInt("StatLevels", 3);
		PlayerPrefs.SetInt("pointsMultiplier", 3);
		PlayerPrefs.SetInt("YellowDucks", 12);
		PlayerPrefs.SetString("PlayTime", "4:05");
		Host.Load("mainmenu");
		Host.Frame(0.025f);
		Assert.Equal("kept", File.ReadAllText(questions));
		Assert.Equal(-0.5f, PlayerPrefs.GetFloat("Tilt"));
		Assert.Equal("900", Text("HighScore"));
		Assert.Equal("Level: 3", Text("TextLevel"));
		Assert.Equal("12", Text("StatQuestionsAnswered"));
		Assert.Equal("15", Text("StatQuestionsTotal"));
		Assert.Equal("Total Play Time: 4:05", Text("SessionTime"));

		// A session that is not better leaves the totals as they were.
		PlayerPrefs.SetInt("HighScore", 100);
		PlayerPrefs.SetInt("StatLevels", 1);
		Host.Load("mainmenu");
		Host.Frame(0.025f);
		Assert.Equal("900", Text("HighScore"));
		Assert.Equal("Level: 3", Text("TextLevel"));
	}

	[Fact]
	public void SettingsSaveDifficultyGroupInsaneNightModeTriviaVolumeAndCalibration()
	{
		MainMenu(2);
		// Edition 2 unlocks Insane; a slider value of 2.6 rounds to difficulty 3, which clears
		// GroupInsane and removes its toggle.
		Find<Slider>("DifficultySlider").value = 4;
		Call("Canvas", "SetDifficulty", "true");
		Assert.Equal(4, PlayerPrefs.GetInt("Difficulty"));
		Assert.Equal("Insane", Find<Transform>("DifficultySlider").Find("Text").GetComponent<Text>().text);
		Find<Toggle>("ToggleGroupInsane").isOn = true;
		Call("Canvas", "GroupInsaneOn");
		Assert.Equal(1, PlayerPrefs.GetInt("GroupInsane"));
		Find<Slider>("DifficultySlider").value = 2.6f;
		Call("Canvas", "SetDifficulty", "true");
		Assert.Equal(3, PlayerPrefs.GetInt("Difficulty"));
		Assert.Equal(0, PlayerPrefs.GetInt("GroupInsane"));
		Assert.Null(GameObject.Find("ToggleGroupInsane"));

		Find<Toggle>("ToggleNiteMode").isOn = true;
		Call("Canvas", "setNiteMode");
		Assert.Equal(1, PlayerPrefs.GetInt("NiteMode"));
		Find<Toggle>("ToggleTrivia").isOn = false;
		Call("Canvas", "setTrivia");
		Assert.Equal(0, PlayerPrefs.GetInt("Trivia"));
		Find<Slider>("SoundSlider").value = 0.8f;
		Call("Canvas", "SetVolumeLevel", "false");
		Assert.Equal(0.8f, PlayerPrefs.GetFloat("Volume"));
		// Changing the volume plays a click at the new volume.
		Assert.Equal("Play buttonClick volume 0.8", Host.log[Host.log.Count - 1]);

		// Calibration saves the current tilt; a reading 0.1 above it puts the calibration point at
		// y 20.
		Input.acceleration = new Vector3(0, -0.3f, 0);
		Call("Canvas", "CalibrateTilt");
		Assert.Equal(-0.3f, PlayerPrefs.GetFloat("Tilt"));
		Input.acceleration = new Vector3(0, -0.2f, 0);
		Host.Frame(0.025f);
		Assert.Equal(20, Find<Transform>("calibrationPoint").localPosition.y, 3);

		// ResetGame clears saved preferences and returns to loading.
		Call("Canvas", "ResetGame");
		Host.Frame(0.025f);
		Assert.Equal("loading", Scene());
		Assert.False(PlayerPrefs.HasKey("Volume"));
	}

	[Fact]
	public void EditionsBelowTwoStayEasyRefuseNightModeAndSilenceAtZeroVolume()
	{
		// Edition 1 keeps difficulty at 1 and refuses night mode: the toggle turns back off,
		// nothing is saved and an alert opens.
		MainMenu(1);
		Find<Slider>("DifficultySlider").value = 4;
		Call("Canvas", "SetDifficulty", "true");
		Assert.Equal(1, PlayerPrefs.GetInt("Difficulty"));
		Find<Toggle>("ToggleNiteMode").isOn = true;
		Call("Canvas", "setNiteMode");
		Assert.False(Find<Toggle>("ToggleNiteMode").isOn);
		Assert.False(PlayerPrefs.HasKey("NiteMode"));
		Assert.True(Find<Animator>("alertMessage").GetBool("show"));
		Assert.Equal("The Little Duck", Text("TextName"));

		// The menu reads the volume again on every sound, and 0 plays nothing.
		PlayerPrefs.SetFloat("Volume", 0);
		int lines = Host.log.Count;
		Call("Canvas", "SetVolumeLevel", "true");
		Assert.Equal(lines, Host.log.Count);
	}

	[Fact]
	public void PanelsOpenOneAtATimeAndTheBackKeyClosesThemOrAsksToExit()
	{
		MainMenu();
		// While one panel is shown, another does not open.
		Call("Canvas", "togglePanel", "PanelHelp");
		Host.Frames(41);
		Call("Canvas", "togglePanel", "PanelSettings");
		Assert.True(Find<Animator>("PanelHelp").GetBool("show"));
		Assert.False(Find<Animator>("PanelSettings").GetBool("show"));

		// Escape closes the open panel first; with none open, it asks to exit.
		Input.PressKey(KeyCode.Escape);
		Host.Frame(0.025f);
		Assert.False(Find<Animator>("PanelHelp").GetBool("show"));
		Host.Frames(41);
		Input.PressKey(KeyCode.Escape);
		Host.Frame(0.025f);
		Assert.True(Find<Animator>("alertMessageExit").GetBool("show"));

		// GetNow opens the Android store page when PaidVersion is 0 and, with PaidVersion 1 on
		// iPhone, the App Store page.
		Call("Canvas", "GetNow");
		Assert.True(Logged("OpenURL market://details?id=YOUR_ANDROID_APP_ID_GAME"));
		PlayerPrefs.SetInt("PaidVersion", 1);
		Application.platform = RuntimePlatform.IPhonePlayer;
		Call("Canvas", "GetNow");
		Assert.True(Logged("OpenURL http://itunes.apple.com/app/idYOUR_IOS_APP_ID_POLITICS?mt=8"));
		// ExitGame quits through Host.
		Call("Canvas", "ExitGame");
		Assert.True(Host.quit);
	}

	[Fact]
	public void AnAlertOpensOverAPanelAndTheBackKeyClosesItFirst()
	{
		MainMenu();
		// An alert shown over an open panel is closed by Escape before the panel.
		Call("Canvas", "togglePanel", "PanelCredits");
		Find<menuController>("Canvas").ShowAlertMessage("Title", "Message");
		Assert.Equal("Message", Text("TextMessage"));
		Host.Frames(41);
		Input.PressKey(KeyCode.Escape);
		Host.Frame(0.025f);
		Assert.False(Find<Animator>("alertMessage").GetBool("show"));
		Assert.True(Find<Animator>("PanelCredits").GetBool("show"));
	}

	[Fact]
	public void StartGameClearsTheSessionTurnsTheSeasonAndGoesThroughTeamSelectionOnce()
	{
		MainMenu(2);
		// StartGame clears the high score, sets three lives and 900 seconds, and turns season 4
		// over to 1.
		PlayerPrefs.SetInt("HighScore", 50);
		PlayerPrefs.SetInt("season", 4);
		PlayerPrefs.SetInt("Difficulty", 3);
		Call("Canvas", "StartGame");
		Assert.Equal(0, PlayerPrefs.GetInt("HighScore"));
		Assert.Equal(3, PlayerPrefs.GetInt("currentLifesValue"));
		Assert.Equal(1, PlayerPrefs.GetInt("season"));
		Assert.Equal(900, PlayerPrefs.GetInt("SessionTime"));
		Host.Frame(0.025f);
		Assert.Equal("selectteam", Scene());
		// The selectingTeam object is gone after the first frame of the team scene.
		Host.Frame(0.025f);
		Assert.Null(GameObject.Find("selectingTeam"));

		// Escape from team selection returns to the menu without saving a team.
		Input.PressKey(KeyCode.Escape);
		Host.Frame(0.025f);
		Assert.Equal("mainmenu", Scene());
		Assert.False(PlayerPrefs.HasKey("Team"));

		Host.Frame(0.025f);
		Call("Canvas", "StartGame");
		// The season moves on from 1 to 2 with this start.
		Assert.Equal(2, PlayerPrefs.GetInt("season"));
		Host.Frames(2);
		// Once a team is saved, a later StartGame skips team selection and goes straight to
		// loadingLevel.
		Call("Controller", "selectTeam", "C");
		Assert.Equal("C", PlayerPrefs.GetString("Team"));
		Host.Frames(2);
		Assert.Equal("game", Scene());

		Call("CanvasUI(Clone)", "MainMenu");
		Host.Frames(2);
		Call("Canvas", "StartGame");
		Host.Frame(0.025f);
		Assert.Equal("loadingLevel", Scene());
	}
}
