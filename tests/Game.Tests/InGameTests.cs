/*
 * Plays through parts of a level with the World helpers: Level loads one, Host steps frames, Call
 * runs a handler on a named object, and the checks read animator show flags, time scale,
 * PlayerPrefs and Host.log lines. Alone builds a bare object in an empty scene for the last two
 * tests.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// What happens during a level: its menus, hazards, sounds, heads, seasons and items.
/// </summary>
public class InGameTests : World
{
	const string Canvas = "CanvasUI(Clone)";

	/// <summary>
	/// A window counts as shown when its Animator's show flag is set.
	/// </summary>
	static bool Shows(string window) { return Find<Animator>(window).GetBool("show"); }

	[Fact]
	public void PauseStatsRestartAndNextLevelRunFromTheInGameMenus()
	{
		Level();
		Host.Frames(125);
		// The first toggle freezes time and opens the pause menu; a second one right away leaves
		// it shown, while Escape 41 frames later closes it and restores time.
		Call(Canvas, "TogglePause");
		Assert.Equal(0, Time.timeScale);
		Assert.True(Shows("PauseMenu"));
		Call(Canvas, "TogglePause");
		Assert.True(Shows("PauseMenu"));
		Host.Frames(41);
		Input.PressKey(KeyCode.Escape);
		Host.Frame(0.025f);
		Assert.Equal(1, Time.timeScale);
		Assert.False(Shows("PauseMenu"));

		Host.Frames(41);
		// Host.Pause(true) freezes time but Pause(false) does not resume it; the next TogglePause
		// does.
		Host.Pause(true);
		Assert.Equal(0, Time.timeScale);
		Host.Pause(false);
		Assert.Equal(0, Time.timeScale);
		Host.Frames(41);
		Call(Canvas, "TogglePause");
		Assert.Equal(1, Time.timeScale);

		Host.Frames(41);
		Call("Main Camera", "ShowGameMenu");
		Assert.True(Shows("StatsMenu"));
		Assert.True(Shows("StatsAdditional"));
		Assert.Equal(0, Time.timeScale);
		Assert.Equal("5", Text("StatQuestionsTotal"));
		Call(Canvas, "TogglePause");
		Assert.False(Shows("PauseMenu"));

		PlayerPrefs.SetInt("pointsMultiplier", 3);
		Call(Canvas, "RestartLevel");
		Assert.Equal(1, PlayerPrefs.GetInt("pointsMultiplier"));
		Assert.Equal(1, Time.timeScale);
		Host.Frames(2);
		Assert.Equal("game", Scene());

		// NextLevel raises the multiplier to 2, counts one finished level and disables its own
		// button.
		Call(Canvas, "NextLevel", "ButtonNextLevel");
		Assert.Equal(2, PlayerPrefs.GetInt("pointsMultiplier"));
		Assert.Equal(1, PlayerPrefs.GetInt("StatLevels"));
		Assert.False(Find<Button>("ButtonNextLevel").interactable);
		Host.Frames(3);
		Assert.Equal("game", Scene());
		Assert.Equal("Level: 2", Text("TextLevel"));
	}

	[Fact]
	public void BallSpeedAndCameraDistanceAreSetFromTheLevelsSliders()
	{
		Level();
		Host.Frame(0.025f);
		Assert.Equal(1075f, Find<Slider>("SpeedSlider").value);
		Assert.Equal(1075f, Find<PlayerController>("Ball").Speed);
		Assert.Equal(1f, Find<Slider>("DistanceSlider").value);
		// Each handler copies the slider value to the ball or camera holder and saves it; a
		// distance of 1.5 puts posMove at (0, 6, -3).
		Commands.Set("SpeedSlider", "value", "1500");
		Call(Canvas, "SetBallSpeed", "false");
		Assert.Equal(1500f, Find<PlayerController>("Ball").Speed);
		Assert.Equal(1500f, PlayerPrefs.GetFloat("BallSpeed"));
		Commands.Set("DistanceSlider", "value", "1.5");
		Call(Canvas, "SetCameraDistance", "false");
		Assert.Equal(new Vector3(0, 6, -3), Find<Transform>("posMove").localPosition);
		Assert.Equal(1.5f, PlayerPrefs.GetFloat("Distance"));
	}

	[Fact]
	public void BackClosesAnAlertAndNothingPausesWhileTheQuestionWindowShows()
	{
		Level();
		Host.Frames(125);
		Find<menuController>(Canvas).ShowAlertMessage("Title", "Message");
		Host.Frames(41);
		Input.PressKey(KeyCode.Escape);
		Host.Frame(0.025f);
		Assert.False(Shows("alertMessage"));
		Assert.Equal(1, Time.timeScale);
		// With the question window shown, neither Escape nor a host pause freezes time or opens
		// the pause menu.
		Find<Animator>("QuestionWindow").SetBool("show", true);
		Input.PressKey(KeyCode.Escape);
		Host.Frame(0.025f);
		Assert.False(Shows("PauseMenu"));
		Host.Pause(true);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void ActivatedHazardCountsDownClosesInDropsAndCostsALife()
	{
		Level();
		Host.Frames(20);
		Obstacle hazard = UnityEngine.Object.FindObjectsOfType<Obstacle>().First(o => o.name == "anvilPrefab(Clone)");
		Transform ball = GameObject.FindWithTag("Player").transform;
		hazard.transform.position = ball.position + new Vector3(3, 0, 0);
		Commands.Set("anvilPrefab(Clone)", "activate", "true");
		// Each distinct alert text is kept once, in order, so the countdown must be exactly three
		// steps.
		var alerts = new List<string>();
		for (int i = 0; i < 120; i++)
		{
			Host.Frame(0.025f);
			GameObject alert = GameObject.Find("AlertText(Clone)");
			if (alert != null && !alerts.Contains(alert.GetComponent<Text>().text)) alerts.Add(alert.GetComponent<Text>().text);
		}
		Assert.Equal(new[] { "Anvil in 3...", "Anvil in 2...", "Anvil in 1..." }, alerts);
		// After the countdown the anvil is within half a unit of the ball on x and its Model body
		// is no longer kinematic.
		Assert.True(Mathf.Abs(hazard.transform.position.x - ball.position.x) < 0.5f);
		Assert.False(hazard.transform.Find("Model").GetComponent<Rigidbody>().isKinematic);

		// The loop ends once the hazard has been destroyed; lives are then down to 2, with an
		// explosion sound and smoke.
		for (int i = 0; i < 80 && hazard; i++) Host.Frame(0.025f);
		Assert.True(hazard == null);
		Assert.Equal(2, Find<gameController>("Main Camera").currentLifesValue);
		Assert.True(Logged("Play explosion volume 0.5"));
		Assert.NotNull(GameObject.Find("Smoke(Clone)"));
	}

	[Fact]
	public void SoundsPlayAtTheSavedVolumeTimeoutLouderAndUnknownNamesNot()
	{
		// The volume is saved before the level loads, so sounds play at 0.4; timeout plays at 0.6,
		// which, like 0.75 at the default 0.5, is 1.5 times the saved volume.
		Level(0, "B", () => PlayerPrefs.SetFloat("Volume", 0.4f));
		Host.Frame(0.025f);
		audioController sound = Find<audioController>("Ball");
		sound.PlaySound("hit", Vector3.zero);
		Assert.Equal("Play hit volume 0.4", Host.log.Last());
		sound.PlaySound("timeout", Vector3.zero);
		Assert.Equal("Play timeout volume 0.6", Host.log.Last());
		int lines = Host.log.Count;
		sound.PlaySound("nothing", Vector3.zero);
		Assert.Equal(lines, Host.log.Count);
	}

	[Fact]
	public void HeadsReactByTeamAndResultThenHide()
	{
		Level(0, "A");
		Host.Frame(0.025f);
		headAnimator heads = Find<headAnimator>("HeadsCamera");
		Assert.False(heads._DonaldRigged.gameObject.activeSelf);
		// The Seed predicate holds side below 0.5 and voice below 0.33; for team A a happy result
		// then shows _DonaldRigged with its voice and applause.
		Seed((side, place, voice) => side < 0.5f && voice < 0.33f);
		heads.headAnimate(true, "happy");
		Assert.True(heads._DonaldRigged.GetBool("happy"));
		Assert.True(heads._DonaldRigged.gameObject.activeSelf);
		Assert.False(heads._HillaryRigged.gameObject.activeSelf);
		Assert.True(Logged("Play donaldhappy volume 0.5"));
		Assert.True(Logged("Play applause volume 0.5"));
		// The head hides after 120 or 121 frames, not sooner.
		Host.Frames(119);
		Assert.False(Logged("head hide"));
		Host.Frames(2);
		Assert.True(Logged("head hide"));
	}

	[Fact]
	public void ForOtherTeamsTheRivalHeadsMirrorTheResult()
	{
		Level(0, "C");
		Host.Frame(0.025f);
		headAnimator heads = Find<headAnimator>("HeadsCamera");
		// With side at or above 0.5, team C gets _DonaldRigged shown sad with boos for a true
		// result.
		Seed((side, place, voice) => side >= 0.5f && voice < 0.33f);
		heads.headAnimate(true, "sad");
		Assert.True(heads._DonaldRigged.GetBool("sad"));
		Assert.False(heads._HillaryRigged.gameObject.activeSelf);
		Assert.True(Logged("Play donaldsad volume 0.5"));
		Assert.True(Logged("Play boo volume 0.5"));

		Seed((side, place, voice) => side >= 0.5f);
		// testShowHeads marks the level end and shows exactly one of the two heads, hidden again
		// within 83 frames.
		heads.testShowHeads();
		Assert.True(heads.levelEnd);
		Assert.Single(new[] { heads._DonaldRigged, heads._HillaryRigged }, h => h.gameObject.activeSelf);
		Host.Frames(83);
		Assert.True(Logged("head hide"));
	}

	[Fact]
	public void WinterSetsItsTexturesLightEffectsAndTint()
	{
		// Season 4 sets winter textures on the first four world materials, light 1, the fourth
		// extra ground texture, a white tint and four effects at y 5.
		Level(0, "B", () => PlayerPrefs.SetInt("season", 4));
		levelConstructor level = Find<levelConstructor>("LevelConstructor");
		for (int i = 0; i < 4; i++) Assert.Same(level.textureWinter[i], level.worldMaterials[i].mainTexture);
		Assert.Equal(1, level.mainLight.intensity);
		Assert.Same(level.groundSeasonTexturesAdd[3], level.groundMaterials[0].GetTexture("_MainTex"));
		Assert.Equal(Color.white, level.worldMaterials[3].GetColor("_TintColor"));
		GameObject[] effects = GameObject.FindGameObjectsWithTag("Untagged").Where(g => g.name == "WinterEffect(Clone)").ToArray();
		Assert.Equal(4, effects.Length);
		Assert.All(effects, e => Assert.Equal(5, e.transform.position.y));
	}

	[Fact]
	public void SpringLightsUnlessNightModeAndAutumnFlashesLightning()
	{
		// Season 1 sets light 2.5, the base textures, a green tint and four spring effects at y 0.
		Level(0, "B", () => PlayerPrefs.SetInt("season", 1));
		levelConstructor level = Find<levelConstructor>("LevelConstructor");
		Assert.Equal(2.5f, level.mainLight.intensity);
		Assert.Same(level.texture[0], level.worldMaterials[0].mainTexture);
		Assert.Equal(Color.green, level.worldMaterials[3].GetColor("_TintColor"));
		Assert.Equal(4, GameObject.FindGameObjectsWithTag("Untagged").Count(g => g.name == "SpringEffect(Clone)" && g.transform.position.y == 0));

		Call(Canvas, "MainMenu");
		Host.Frames(2);
		Level(0, "B", () => { PlayerPrefs.SetInt("season", 2); PlayerPrefs.SetInt("NiteMode", 1); });
		Assert.Equal(1, Find<levelConstructor>("LevelConstructor").mainLight.intensity);

		Call(Canvas, "MainMenu");
		Host.Frames(2);
		// Season 3 with night mode off starts at intensity 3 with a thunder sound, then drops
		// below 1.1 within 40 frames.
		Level(0, "B", () => { PlayerPrefs.SetInt("season", 3); PlayerPrefs.SetInt("NiteMode", 0); });
		level = Find<levelConstructor>("LevelConstructor");
		Assert.Equal(3, level.mainLight.intensity);
		Assert.Contains(Host.log, l => l.StartsWith("Play thunderHit"));
		Host.Frames(40);
		Assert.True(level.mainLight.intensity < 1.1f);
	}

	[Fact]
	public void ItemsBehaveInTheLevel()
	{
		Level();
		Host.Frame(0.025f);
		Assert.All(GameObject.FindGameObjectsWithTag("Untagged").Where(g => g.name == "questionPrefab(Clone)"), q => Assert.Equal(0, q.transform.childCount));

		Tree tree = UnityEngine.Object.FindObjectOfType<Tree>();
		// Within 20 frames the tree's collider is off and its drag is 5; it is destroyed between
		// frames 218 and 222.
		Host.Frames(20);
		Assert.False(tree.GetComponent<Collider>().enabled);
		Assert.Equal(5, tree.GetComponent<Rigidbody>().drag);
		Host.Frames(198);
		Assert.True(tree);
		Host.Frames(4);
		Assert.False(tree);

		// With two questions answered, duck 0 is white, duck 1 fades from alpha 0.8 to full within
		// 60 frames and duck 2 stays dark at alpha 0.8.
		PlayerPrefs.SetInt("QuestionsAnswered", 2);
		answerDucks.addQuestionDuck();
		Image[] ducks = Find<Transform>("answerDucks").GetComponentsInChildren<Image>();
		Assert.Equal(Color.white, ducks[0].color);
		Assert.Equal(0.8f, ducks[1].color.a);
		Host.Frames(60);
		Assert.True(ducks[1].color.a > 0.99f);
		Assert.Equal(new Color(0, 0, 0, 0.8f), ducks[2].color);
	}

	static GameObject Alone(string name)
	{
		EmptyScene();
		return new GameObject(name);
	}

	[Fact]
	public void ItemRotatorSpinsAndBobsAroundItsStartAndTiltsOnceWithoutAnAngle()
	{
		itemRotator item = Alone("bonus").AddComponent<itemRotator>();
		// With no random tilt, 10 frames turn the item to 5 degrees on y, and it bobs at 0.25 ×
		// sin(6.28 × 0.25 × Time.time) around its start.
		item.isVertical = true;
		item.amplitude = 0.25f;
		item.randomAngleRange = 0;
		Host.Frames(10);
		Assert.Equal(5, item.transform.rotation.eulerAngles.y, 2);
		Assert.Equal(0.25f * Mathf.Sin(6.28f * 0.25f * Time.time), item.transform.localPosition.y, 4);

		itemRotator still = new GameObject("quiz").AddComponent<itemRotator>();
		still.angle = 0;
		PlayerPrefs.SetInt("Trivia", 1);
		Host.Frames(3);
		Assert.Equal(270, still.transform.rotation.eulerAngles.x, 0);
		Assert.True(still);
	}

	[Fact]
	public void JumperSpinsAndSinksOnlyWhenActive()
	{
		Jumper jumper = Alone("jumper").AddComponent<Jumper>();
		// Inactive, the jumper stays put; once active, two frames turn it to 100 degrees on y and
		// sink it by 0.01.
		Host.Frames(2);
		Assert.Equal(Vector3.zero, jumper.transform.position);
		jumper.active = true;
		Host.Frames(2);
		Assert.Equal(100, jumper.transform.rotation.eulerAngles.y, 2);
		Assert.Equal(-0.01f, jumper.transform.position.y, 5);
	}
}
