using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class menuController : Singleton<menuController> {
    public Animator inGamePauseMenu, inGameStatsMenu, inGameUI, inGameStatsAdditional, alertMessageExit, alertMessage;
    public Animator[] mainMenuAnimator = new Animator[7];
	private float loadMenuTimer;
	public audioController _sound;
	private Slider _difficultySlider;
	private GameObject _groupInsane, selectingTeam;
	public TextAsset _questionsText;
	private sendData.JSON_QuestionsFile jsonFile = new sendData.JSON_QuestionsFile();
	private sendData.getUserId UserId = new sendData.getUserId();
	private sendData.sendSelectedTeam TeamLetter = new sendData.sendSelectedTeam ();
	public version versionNumber;

    void Awake()
    {
		if (SceneManager.GetActiveScene ().name == "game") {
			mainMenuAnimator [0] = GameObject.Find ("goGroupInsane").GetComponent<Animator> ();
		}
    }

	// Use this for initialization
	void Start () {

		if (SceneManager.GetActiveScene().name == "loading") {

			// The edition is rewritten from the inspector value on every pass through the loading
			// scene, so it follows the build and not saved data. This also restores it after
			// ResetGame deletes all keys and reloads this scene.
			PlayerPrefs.SetInt ("PaidVersion",(int)versionNumber);

			// Values 0 to 3 each set a title. Any other value leaves the title text as authored in
			// the scene.
			switch (PlayerPrefs.GetInt ("PaidVersion")) {
			case 0:
				GameObject.Find ("versionTitle").GetComponent<Text> ().text = "Game Lite";
				break;
			case 1:
				GameObject.Find ("versionTitle").GetComponent<Text> ().text = "Free Edition";
				break;
			case 2:
				GameObject.Find ("versionTitle").GetComponent<Text> ().text = "Politics Edition";
				break;
			case 3:
				GameObject.Find ("versionTitle").GetComponent<Text> ().text = "The Game";
				break;
			}
			
		}

		if (SceneManager.GetActiveScene().name == "game") {
			SetBallSpeed(true);
			SetCameraDistance(true);

			// Only an insane-difficulty group run on the first level opens the info window and
			// freezes time. StartGroupInsane restores time scale 1 when the player dismisses it.
			if (PlayerPrefs.GetInt ("Difficulty") == 4 && PlayerPrefs.GetInt ("GroupInsane") == 1) {
				if (PlayerPrefs.GetInt ("pointsMultiplier") == 1) {
					//First run , pause and show information.
					mainMenuAnimator [0].SetBool ("show", true);
					mainMenuAnimator [0].GetComponent<ToggleWindow> ().SetShowState (true);
					Time.timeScale = 0f;
				} else {
					Time.timeScale = 1f;
				}
			}

		} else if (SceneManager.GetActiveScene().name == "mainmenu")
		{

			Time.timeScale = 1f;
			// Team is only written by selectTeam, so its absence marks a first run or a run after
			// ResetGame. Defaults must be written here before any of these keys are read below.
			if (!PlayerPrefs.HasKey ("Team")) {
				//No player preferences loaded : create default values
				PlayerPrefs.SetFloat ("Tilt", -0.5f);
				PlayerPrefs.SetInt ("Difficulty", 2);
				PlayerPrefs.SetInt ("Trivia", 1);
				PlayerPrefs.SetFloat ("Volume", 0.5f);
				PlayerPrefs.SetFloat ("BallSpeed",1075.0f);
				PlayerPrefs.SetInt ("pointsMultiplier",1);
				PlayerPrefs.SetFloat ("Distance", 1f);
				PlayerPrefs.SetString ("TotalPlayTime","0:00");
				Debug.Log ("Directory for questions exists " + Application.persistentDataPath + ": " + Directory.Exists (Application.persistentDataPath));
			}

			// The bundled questions are copied only when no copy exists, so a file already on the
			// device is never overwritten. The write happens at once, and the wait comes after it.
			if (!File.Exists (Application.persistentDataPath + "/DHQuestions.xml")) {
				StartCoroutine(createQuestionFile(0.5f));
			}

			// Totals are replaced only when the last session's score beats the best. All the
			// totals are then copied together, so every total describes that same session.
			if (PlayerPrefs.GetInt ("HighScore") > PlayerPrefs.GetInt ("TotalHighScore")) {
				PlayerPrefs.SetInt ("TotalHighScore", PlayerPrefs.GetInt ("HighScore"));
				PlayerPrefs.SetInt ("TotalStatLevels", PlayerPrefs.GetInt ("StatLevels"));
				PlayerPrefs.SetInt ("TotalYellowDucks", PlayerPrefs.GetInt ("YellowDucks"));
				PlayerPrefs.SetInt ("TotalBonuses", PlayerPrefs.GetInt ("BonusesCollected"));
				PlayerPrefs.SetString ("TotalPlayTime", PlayerPrefs.GetString ("PlayTime"));
				// Each level has five ducks, so the maximum is the level reached times five. For
				// example, pointsMultiplier 3 gives 15.
				PlayerPrefs.SetInt ("TotalMaxYellowDucks", PlayerPrefs.GetInt ("pointsMultiplier") * 5);
				PlayerPrefs.SetInt ("TotalMaxBonuses", PlayerPrefs.GetInt ("TotBonuses"));
			}

			// Index order matters. Back-button handling uses [6] as the reset alert. In the game
			// scene, Awake puts the insane window in [0] instead.
			mainMenuAnimator[0] = GameObject.Find ("PanelKnowledge").GetComponent<Animator> ();
			mainMenuAnimator[1] =  GameObject.Find("PanelHelp").GetComponent<Animator> ();
			mainMenuAnimator[2] = GameObject.Find("PanelSettings").GetComponent<Animator> ();
			mainMenuAnimator[3] = GameObject.Find("menuStats").GetComponent<Animator> ();
			mainMenuAnimator[4] = GameObject.Find ("PanelCredits").GetComponent<Animator> ();
			mainMenuAnimator[5] = GameObject.Find ("PanelPaidVersionInfo").GetComponent<Animator> ();
			mainMenuAnimator[6] = GameObject.Find ("alertMessageReset").GetComponent<Animator> ();

			//Load in main menu panel values
			Text menuHighScore = GameObject.Find ("HighScore").GetComponent<Text> ();
			menuHighScore.text = (PlayerPrefs.GetInt ("TotalHighScore")).ToString(); 
			GameObject.Find ("StatTotalPoints").GetComponent<Text> ().text = (PlayerPrefs.GetInt ("TotalHighScore")).ToString ();
			GameObject.Find ("TextLevel").GetComponent<Text> ().text = "Level: " + (PlayerPrefs.GetInt ("TotalStatLevels")).ToString ();
			GameObject.Find ("StatQuestionsAnswered").GetComponent<Text> ().text = (PlayerPrefs.GetInt ("TotalYellowDucks")).ToString ();
			GameObject.Find ("StatBonusesCollected").GetComponent<Text> ().text = (PlayerPrefs.GetInt ("TotalBonuses")).ToString ();
			GameObject.Find ("StatQuestionsTotal").GetComponent<Text> ().text = (PlayerPrefs.GetInt ("TotalMaxYellowDucks")).ToString ();
			GameObject.Find ("StatBonusesTotal").GetComponent<Text> ().text = (PlayerPrefs.GetInt ("TotalMaxBonuses")).ToString ();
			GameObject.Find ("SessionTime").GetComponent<Text> ().text = "Total Play Time: " + (PlayerPrefs.GetString ("TotalPlayTime")).ToString ();

			string difficulty = string.Empty ;
			switch (PlayerPrefs.GetInt("Difficulty"))
			{
			case 1:
				difficulty = "Easy";
				break;
			case 2:
				difficulty = "Normal";
				break;
			case 3:
				difficulty = "Hard";
				break;
			case 4:
				difficulty = "Insane";
				break;
			}
			GameObject.Find ("TextDifficulty").GetComponent<Text> ().text = "Difficulty: " + difficulty;
			_difficultySlider = GameObject.Find ("DifficultySlider").GetComponent<Slider> ();
			_groupInsane = GameObject.Find ("ToggleGroupInsane");

			// Editions above 1 can enable the group insane toggle.
			if (PlayerPrefs.GetInt ("PaidVersion") > 1) {
				//This is for the paid version
				_groupInsane.GetComponent<Toggle>().interactable = true;
			} else {
				//This is for the lite and free version
				_groupInsane.GetComponent<Toggle>().interactable = false;
			}

			// Edition 3 turns trivia off and destroys its toggle. The ToggleTrivia lookup further
			// down depends on that object still existing.
			if (PlayerPrefs.GetInt ("PaidVersion") == 3) {
				//PoliticsApp Version - remove iAP, Questions & Trvia Toggle
				GameObject.Find ("ButtonGetPaidVersion").SetActive(false);
				PlayerPrefs.SetInt("Trivia",0);
				Destroy (GameObject.Find ("ToggleTrivia"));
				GameObject.Find ("PanelKnowledge").GetComponentInChildren<Text> ().text = "Tips & Tricks:  AllaTia is easy to play - simply tilt the device and let gravity roll the ball.  Collect the 5 big yellow ducks to advance to the next level.  Bonus points increase in value the higher the level so for the largest game scores possible try to quickly advance through the early levels.\n\nEnjoy!\n\nThe AllaTia design team.";
			}else if (PlayerPrefs.GetInt ("PaidVersion") == 2) {
				//This is for the non App Version
				GameObject.Find ("ButtonGetPaidVersion").SetActive(false);
			}else if (PlayerPrefs.GetInt ("PaidVersion") == 1) {
				//This is for the free version
				GameObject.Find ("ButtonScore").SetActive(false);
			} else {
				//This is for the lite version
				GameObject.Find ("PanelKnowledge").GetComponentInChildren<Text> ().text = "AllaTia - Lite \n\nDuck Hair is a deceptively simple third-person tilt-ball maze game like none you've played before where the player’s perspective is truly third person.\n \nThere are no in-app purchases or ads. We are old school at AllaTia and believe when something is free – it’s free!\n\nAlas our free version is limited to the Easy level but on the bright side the Big Duck is only three bucks. \n\nEnjoy!";
				GameObject.Find ("PanelPaidVersionInfo").GetComponentInChildren<Text>().text = "Please note AllaTia contains no advertisements or in-app purchases.  We made AllaTia for the pure enjoyment of the game.\n\nBut… if you’re willing to part with a whole 3 bucks then you can own the Big AllaTia which has more options, more levels and enables the difficulty setting to “Normal”, “Hard” and “Insane”.\n\nEnjoy.";
				GameObject.Find ("ButtonScore").SetActive(false);
				PlayerPrefs.SetInt("Trivia",0);
				Destroy (GameObject.Find ("ToggleTrivia"));
			}

			// Only edition 2 checks for newer questions.
			if(PlayerPrefs.GetInt ("PaidVersion") == 2)
			{
				StartCoroutine(jsonFile.CheckLastestQuestions());
			}

			if (PlayerPrefs.GetInt ("NiteMode") == 1) {
				GameObject.Find ("ToggleNiteMode").GetComponent<Toggle> ().isOn = true;
			} else {
				GameObject.Find ("ToggleNiteMode").GetComponent<Toggle> ().isOn = false;
			}

			if (PlayerPrefs.GetInt ("Trivia") == 1) {
				GameObject.Find ("ToggleTrivia").GetComponent<Toggle> ().isOn = true;
			} else {
				GameObject.Find ("ToggleTrivia").GetComponent<Toggle> ().isOn = false;
			}

			// Group insane is cleared each time the menu opens, so it must be picked again before
			// every game. SetDifficulty(false) then pushes the saved difficulty into the slider
			// instead of reading from it.
			PlayerPrefs.SetInt ("QuestionsCorrect", 0);
			PlayerPrefs.SetInt ("GroupInsane", 0);
			SetDifficulty (false);

		} else if (SceneManager.GetActiveScene().name == "selectteam") {
			selectingTeam = GameObject.Find ("selectingTeam");
			selectingTeam.SetActive (false);
		}
	}
	/// <summary>
	/// Asset location to copy xml files to at Android and PC (no copying required)
	/// </summary>
	/// <param name="seconds">Seconds.</param>
  IEnumerator createQuestionFile(float seconds)
    {
		File.WriteAllBytes(Application.persistentDataPath + "/DHQuestions.xml", _questionsText.bytes);
		Debug.Log("Questions file created: " + Application.persistentDataPath + "/DHQuestions.xml");
		yield return new WaitForSeconds(seconds);
    }

	private IEnumerator groupInsaneWindow(float seconds)
	{
		mainMenuAnimator [0].GetComponent<ToggleWindow> ().ToggleState ();
		yield return new WaitForSeconds (seconds);
		mainMenuAnimator [0].SetBool ("show", true);
		mainMenuAnimator [0].GetComponent<ToggleWindow> ().SetShowState (true);
		Time.timeScale = 0f;

	}

	public void ExitGame() {
		Application.Quit ();
	}


	/// <summary>
	/// Unity calls this both when the app pauses and when it resumes. Toggling only when time scale
	/// is 1 means a resume, with time already frozen, does not unpause the game by itself.
	/// </summary>
	void OnApplicationPause() {
		
		if (SceneManager.GetActiveScene().name == "game") {
			// No pause menu is added while a modal window, end screen, win screen or question
			// window is already showing.
			if (mainMenuAnimator [0] != null && mainMenuAnimator [0].GetBool ("show")) {
				return;
			}
			if (Singleton<gameController>.Instance.inGameEndMenu.GetBool("show") || Singleton<gameController>.Instance.inGameWinMenu.GetBool("show")) {
				return;
			}
			if (Singleton<questionController>.Instance.windowAnimator.GetBool("show")) {
				return;
			}

			if (Time.timeScale == 1f) {
				//Game is playing, on pause will create a pause menu.
				TogglePause ();
			}
			
		}
	}

	/// <summary>
	/// Links to get the paidversion for Android AND Apple.  Some logic to determine if current version is lite (0) or free (1) checking against paid version.
	/// </summary>
	public  void GetNow() {
		if (PlayerPrefs.GetInt ("PaidVersion") == 0) {
			if (Application.platform == RuntimePlatform.IPhonePlayer) {
				Application.OpenURL ("http://itunes.apple.com/app/idYOUR_IOS_APP_ID_GAME?mt=8");
			} else {
				Application.OpenURL ("market://details?id=YOUR_ANDROID_APP_ID_GAME");
			}
		} else {
			if (Application.platform == RuntimePlatform.IPhonePlayer) {
				Application.OpenURL ("http://itunes.apple.com/app/idYOUR_IOS_APP_ID_POLITICS?mt=8");
			} else {
				Application.OpenURL ("market://details?id=YOUR_ANDROID_APP_ID_POLITICS");
			}
		}
	}

	/// <summary>
	/// Main UI pause function for in game pause
	/// </summary>
	public void TogglePause() {

		if (inGameStatsMenu.GetBool ("show")) {
			return;
		}

		// The panel is treated as still animating while this comparison holds. Toggling is refused
		// until it does not, so repeated taps cannot stack transitions.
		if (inGamePauseMenu.GetCurrentAnimatorStateInfo(0).length > inGamePauseMenu.GetCurrentAnimatorStateInfo(0).normalizedTime) {
			//Animation Playing
			return;
		}

		Singleton<gameController>.Instance.ShowRemainingTime(false);

		_sound.PlaySound ("buttonClick", Vector2.zero);

		// Pausing and resuming are a plain flip of time scale between 0 and 1. Any other scale
		// counts as playing and gets paused.
		if (Time.timeScale == 0f) {
			//Start Playing
			Time.timeScale = 1f;
		} else {
			//Pause Game
			Time.timeScale = 0f;
		}

		togglePanel (inGamePauseMenu);
	}

	public void StartGroupInsane() {
		Time.timeScale = 1f;
	}

	/// <summary>
	/// Main UI toggle stats for in game pause.  Simple trickery to load up the correct stat panel for different occasions.
	/// </summary>
	/// <param name="_endgame">If set to <c>true</c> _endgame.</param>
	/// <param name="_endlevel">If set to <c>true</c> _endlevel.</param>
	public void ToggleStats(bool _endgame, bool _endlevel) {
		
		// The stats panel and the pause menu are mutually exclusive. Each one refuses to open
		// while the other shows.
		if (inGamePauseMenu.GetBool ("show")) {
			return;
		}

		if (inGameStatsMenu.GetCurrentAnimatorStateInfo(0).length > inGameStatsMenu.GetCurrentAnimatorStateInfo(0).normalizedTime) {
			//Animation Playing
			return;
		}
		
		togglePanel (inGameStatsMenu);

		// When _endgame is true, _endlevel true opens the end menu and false opens the win menu. A
		// normal in-game stats view opens the additional stats panel.
		if (_endgame) {
			if (_endlevel) {
				togglePanel (Singleton<gameController>.Instance.inGameEndMenu);
			} else {
				togglePanel (Singleton<gameController>.Instance.inGameWinMenu);
			}
		}else{
		togglePanel (inGameStatsAdditional);
		}
		_sound.PlaySound ("buttonClick", Vector2.zero);

		if (Time.timeScale == 0f) {
			//Start Playing
			Time.timeScale = 1f;
		} else {
			bool _liveCountDuck = false;
			// Only the win case counts ducks as finished stats, so the live duck adjustment is
			// left out.
			if (_endgame == true && _endlevel == false) {
				_liveCountDuck = true;
			}
			ShowStats (_liveCountDuck);
			Time.timeScale = 0f;
		}

		if (!_endgame) {
			Singleton<gameController>.Instance.ShowRemainingTime(false);
		}

	}

	/// <summary>
	/// Main UI set tilt function for tilt calibration.
	/// </summary>
	public void CalibrateTilt() {
		//Get Current Tilt and save to playerprefts Tilt  
		_sound.PlaySound ("buttonClick", Vector2.zero);
		// The current forward/back acceleration becomes the neutral tilt. The first-run default is
		// -0.5.
		PlayerPrefs.SetFloat ("Tilt", Input.acceleration.y);
		GameObject.Find ("CalibrationCircle").GetComponent<calibrationCircle> ().resetCalibration ();
		
	}

	/// <summary>
	/// Set difficulty of game.
	/// </summary>
	/// <param name="_set">If set to <c>true</c> set the new value.  Simple way to determine if we need to update slider, or update player prefs.</param>
	public void  SetDifficulty(bool _set) {

		// Editions below 2 are forced to Easy, whatever the slider or the saved value says.
		if (PlayerPrefs.GetInt ("PaidVersion") < 2) {
			//No difficulty settings on any other version but Big Duck (2)
			PlayerPrefs.SetInt ("Difficulty", 1);
		} 
	
		if (_set) {
			if (PlayerPrefs.GetInt ("PaidVersion") > 1) {
				//This is the Big Duck (2) there are options
				PlayerPrefs.SetInt ("Difficulty", (int)Math.Round (_difficultySlider.value, MidpointRounding.AwayFromZero));
				// Group insane only applies at difficulty 4, so dropping below 4 clears it.
				if (PlayerPrefs.GetInt ("Difficulty") < 4) {
					//If difficulty is less than 4, make sure group insane set to zero
					PlayerPrefs.SetInt ("GroupInsane", 0);
				}
			}

		} else {
			_difficultySlider.value = PlayerPrefs.GetInt ("Difficulty");
			
		}
		
		// The group insane toggle is shown only at Insane. A value outside 1 to 4 leaves both the
		// toggle and the label unchanged.
		switch (PlayerPrefs.GetInt ("Difficulty")) {
		case 4:
			_groupInsane.SetActive (true);
			_difficultySlider.transform.Find ("Text").GetComponent<Text> ().text = "Insane";
			break;
		case 3:
			_groupInsane.SetActive (false);
			_difficultySlider.transform.Find ("Text").GetComponent<Text> ().text = "Hard";
			break;
		case 2:
			_groupInsane.SetActive (false);
			_difficultySlider.transform.Find ("Text").GetComponent<Text> ().text = "Normal";
			break;
		case 1:
			_groupInsane.SetActive (false);
			_difficultySlider.transform.Find ("Text").GetComponent<Text> ().text = "Easy";
			break;
		}

		if (PlayerPrefs.GetInt ("GroupInsane") == 1) {
			_groupInsane.GetComponent<Toggle> ().isOn = true;
		} else {
			_groupInsane.GetComponent<Toggle> ().isOn = false;
		}

	}


	/// <summary>
	/// Group insane on - used in menu scene.
	/// </summary>
	public void GroupInsaneOn() {
		if (_groupInsane.GetComponent<Toggle> ().isOn) {
			PlayerPrefs.SetInt ("GroupInsane", 1);
		} else {
			PlayerPrefs.SetInt ("GroupInsane", 0);
		}
	}

	/// <summary>
	/// Main UI reset game remove all prefertences, restet the game (used in Menu Scene)
	/// </summary>
	public void ResetGame() {
		PlayerPrefs.DeleteAll ();
		SceneManager.LoadScene ("loading");
	}

	/// <summary>
	/// Main UI restart current level button.
	/// </summary>
	public void RestartLevel () {
		_sound.PlaySound ("buttonClick", Vector2.zero);
		Time.timeScale = 1f;
		// A restart replays from the first level, so pointsMultiplier goes back to 1. SetTime then
		// resets it again and sets the session length.
		PlayerPrefs.SetInt ("QuestionsCorrect", 0);
		PlayerPrefs.SetInt ("pointsMultiplier", 1);
		SetTime ();
		SceneManager.LoadScene ("loadingLevel");
	}
	/// <summary>
	/// Main UI restart at next level button, sets fruits up for next round.
	/// </summary>
	public void NextLevel (Button _button) {
		// pointsMultiplier doubles as the current level. StatLevels records the level just
		// completed. For example, 3 becomes 4 and StatLevels is set to 3.
		int _level = PlayerPrefs.GetInt ("pointsMultiplier");
		PlayerPrefs.SetInt ("pointsMultiplier", _level + 1);
		PlayerPrefs.SetInt ("StatLevels", _level);
		levelsFruits.ActivateFruitDrop();
		_sound.PlaySound ("buttonClick", Vector2.zero);
		// The button is disabled so a second tap cannot advance another level.
		_button.interactable = false;
	}

	/// <summary>
	/// Main UI Start game button clears current preference stats, loads team selection or level scene
	/// </summary>
	public void StartGame() {

		// Per-session stats are cleared here. Totals are only merged back when the main menu next
		// loads.
		PlayerPrefs.SetInt ("HighScore", 0);
		PlayerPrefs.SetInt ("StatLevels", 0);
		PlayerPrefs.SetInt ("pointsMultiplier", 1);
		PlayerPrefs.SetInt ("YellowDucks", 0);
		PlayerPrefs.SetInt ("Bonuses", 0);
		PlayerPrefs.SetInt ("BonusesCollected", 0);
		PlayerPrefs.SetInt ("TotBonuses", 0);
		PlayerPrefs.SetInt ("playTime", 0);
		PlayerPrefs.SetString ("PlayTime", "0:00");
		PlayerPrefs.SetInt ("currentLifesValue", 3);
		_sound.PlaySound ("buttonClick", Vector2.zero);
		// The first game goes through team selection. After that, the saved team is reused.
		if (!PlayerPrefs.HasKey ("Team")) {
			SceneManager.LoadScene ("selectteam");
		} else {
			Debug.Log("Player Id Is : " + PlayerPrefs.GetInt ("UserId") + " Team is " + PlayerPrefs.GetString ("Team"));
			SceneManager.LoadScene ("loadingLevel");
		}

		//Reset fruit drops to opening game where user accepts a new fruit on first level.
		int season = PlayerPrefs.GetInt ("season") +1;
		if (season > 4) {
			season = 1;
		}

		PlayerPrefs.SetInt ("season", season);
		SetTime ();
	}

	/// <summary>
	/// Main UI back to menu button
	/// </summary>
	public void MainMenu() {
		SceneManager.LoadScene ("mainmenu");
	}

	/// <summary>
	/// Main UI select team.
	/// </summary>
	/// <param name="team">Team.</param>
	public void selectTeam(string team) {
		PlayerPrefs.SetString ("Team", team);
		SceneManager.LoadScene ("loadingLevel");
	}

	/// <summary>
	/// Main UI set ball's speed.
	/// </summary>
	/// <param name="_init">If set to <c>true</c> _init.</param>
	public void  SetBallSpeed(bool _init)
	{

		if (!_init) {
			//Set ball speed playerprefs and update player controller
			GameObject.FindGameObjectWithTag ("Player").GetComponent<PlayerController> ().Speed = GameObject.Find ("SpeedSlider").GetComponent<Slider> ().value;
			PlayerPrefs.SetFloat ("BallSpeed", GameObject.Find ("SpeedSlider").GetComponent<Slider> ().value);
		} else {
			//Get playerprefs and update player controller.
			GameObject.FindGameObjectWithTag ("Player").GetComponent<PlayerController>().Speed = PlayerPrefs.GetFloat ("BallSpeed");
			GameObject.Find ("SpeedSlider").GetComponent<Slider> ().value = PlayerPrefs.GetFloat ("BallSpeed");
		}

	}

	/// <summary>
	/// Main UI set camera distance from ball
	/// </summary>
	/// <param name="_init">If set to <c>true</c> _init.</param>
	public void SetCameraDistance(bool _init)
	{
		if (!_init) {
			float _newValue = GameObject.Find ("DistanceSlider").GetComponent<Slider> ().value;
			PlayerPrefs.SetFloat ("Distance", _newValue);
			// The base offset is scaled by the slider value. For example, 1.5 moves the point to
			// (0, 6, -3).
			GameObject.Find ("posMove").transform.localPosition = (new Vector3 (0, 4f, -2f)) * _newValue;
		} else {
			// Init only sets the slider. Whether the offset follows depends on the slider's change
			// handler.
			GameObject.Find ("DistanceSlider").GetComponent<Slider> ().value = PlayerPrefs.GetFloat ("Distance");
		}
	}

	/// <summary>
	/// Main UI set volume level for sound controller.
	/// </summary>
	/// <param name="_init">If set to <c>true</c> _init.</param>
	public void SetVolumeLevel(bool _init)
	{
		if (!_init) {
			PlayerPrefs.SetFloat ("Volume", GameObject.Find ("SoundSlider").GetComponent<Slider> ().value);
		} else {
			GameObject.Find ("SoundSlider").GetComponent<Slider> ().value = PlayerPrefs.GetFloat ("Volume");
		}
		_sound.PlaySound ("buttonClick", Vector2.zero);
	}
		
	/// <summary>
	/// Shows the stats depending on placement in game, either UI stats or Level UI stats.
	/// </summary>
	/// <param name="finishStats">If set to <c>true</c> finish stats.</param>
	private void ShowStats(bool finishStats)
	{
		//Show Stats on Pause menu

		int _additionalPoints = 0;
		// If the text does not parse, _additionalPoints stays 0 and nothing is subtracted.
		int.TryParse (GameObject.Find ("StatAdditionalPoints").GetComponent<Text> ().text, out _additionalPoints);

		Text questionsAnswered = GameObject.Find ("StatQuestionsAnswered").GetComponent<Text> ();
		int _duckAdjust = PlayerPrefs.GetInt ("QuestionsAnswered");
		// The extra answered count is added only while the session is still live: lives left, time
		// left and not a finished level.
		if ( Singleton<gameController>.Instance.currentLifesValue == 0  || finishStats == true || Singleton<gameController>.Instance.sessionTime <= 0f ) {
			questionsAnswered.text = (PlayerPrefs.GetInt ("YellowDucks")).ToString ();
		} else {
			questionsAnswered.text = (PlayerPrefs.GetInt ("YellowDucks") + _duckAdjust).ToString (); 
		}

		if (finishStats) {
			// Finished stats show the points without the additional points shown in that panel.
			GameObject.Find ("StatTotalPoints").GetComponent<Text> ().text = (gameController.currentPoints - _additionalPoints).ToString ();
		} else {
			GameObject.Find ("StatTotalPoints").GetComponent<Text> ().text = (gameController.currentPoints).ToString ();
		}

		if (PlayerPrefs.GetInt ("Trivia") == 1) {
			GameObject.Find ("StatQuestionsCorrect").GetComponent<Text> ().text = (PlayerPrefs.GetInt ("QuestionsCorrect")).ToString ();
		} else {
			GameObject.Find ("StatQuestionsCorrect").GetComponent<Text> ().text = string.Empty;
			GameObject.Find ("TextQuestionsInfoCorrect").GetComponent<Text> ().text = string.Empty;
		}

		GameObject.Find ("StatBonusesCollected").GetComponent<Text> ().text = (PlayerPrefs.GetInt ("BonusesCollected")).ToString ();
		// The duck total is five per level, the same rule as TotalMaxYellowDucks.
		GameObject.Find ("StatQuestionsTotal").GetComponent<Text> ().text = (PlayerPrefs.GetInt ("pointsMultiplier") * 5).ToString ();

		_sound.PlaySound("buttonClick", Vector2.zero);
	}
		
	/// <summary>
	/// Singular toggle panels based on animation controllers, set animation triggers in respective panels prefab saving a lot of code.
	/// </summary>
	/// <param name="animController">Animation controller.</param>
	public void togglePanel(Animator animController) {

		if (animController.GetCurrentAnimatorStateInfo(0).length > animController.GetCurrentAnimatorStateInfo(0).normalizedTime) {
			//Animation Playing
			return;
		}

		if (SceneManager.GetActiveScene ().name == "mainmenu") {
			for (int i = 0; i < mainMenuAnimator.Length; i++) {
				// In the main menu only one panel may be open at a time. The reset alert and the
				// general alert are exempt and may open over another panel.
				if (mainMenuAnimator [i] != animController && animController.gameObject.name != "alertMessageReset" && animController.gameObject.name != "alertMessage") {
					if (mainMenuAnimator [i].GetBool ("show")) {
						return;
					}
				}
			}
			if (alertMessageExit.GetBool ("show") && alertMessageExit != animController) {
				return;
			}
		}

		bool _isShow = animController.GetBool ("show");
		animController.SetBool ("show", !_isShow);
		// The animator flag and ToggleWindow's state are always set together so they never
		// disagree.
		animController.transform.GetComponent<ToggleWindow> ().SetShowState (!_isShow);
		_sound.PlaySound ("buttonClick", Vector2.zero);
	}

	/// <summary>
	/// Main toggle Set nite mode - makes environment dark.
	/// </summary>
	public void setNiteMode() {

		// Night mode needs edition 2 or above. Lower editions reset the toggle and explain why.
		if (PlayerPrefs.GetInt ("PaidVersion") < 2) {
			GameObject.Find ("ToggleNiteMode").GetComponent<Toggle> ().isOn = false;
			ShowAlertMessage ("The Little Duck", "This feature is only available on the Big Duck version.  You have the little duck.");
			return;
		} 

		if (GameObject.Find ("ToggleNiteMode").GetComponent<Toggle> ().isOn) {
			PlayerPrefs.SetInt ("NiteMode", 1);
		} else {
			PlayerPrefs.SetInt ("NiteMode", 0);
		}
		_sound.PlaySound ("buttonClick", Vector2.zero);
	}

	/// <summary>
	/// Main toggle set trivia ie: get questions during game.
	/// </summary>
	public void setTrivia() {
		if (GameObject.Find ("ToggleTrivia").GetComponent<Toggle> ().isOn) {
			PlayerPrefs.SetInt ("Trivia", 1);
		} else {
			PlayerPrefs.SetInt ("Trivia", 0);
		}
		_sound.PlaySound ("buttonClick", Vector2.zero);
	}

	/// <summary>
	/// Shows the alert message. 
	/// </summary>
	/// <param name="_title">Title.</param>
	/// <param name="_message">Message.</param>
	public void ShowAlertMessage(string _title, string _message) {
		//Occurs when something requires information or verification or are exiting game.
		alertMessage.transform.Find ("TextName").GetComponent<Text> ().text = _title;
		alertMessage.transform.Find ("TextMessage").GetComponent<Text> ().text = _message;
		alertMessage.SetBool ("show", true);
		alertMessage.transform.GetComponent<ToggleWindow> ().SetShowState (true);
	}
	/// <summary>
	/// Resets the time - when a new game or restarting a game - set the time.
	/// </summary>
	private void SetTime() {
		//Current level of difficulty will always trigger NEXT TIME and not current screen.
		switch (PlayerPrefs.GetInt ("Difficulty")) {
		case 1: 
			PlayerPrefs.SetInt ("SessionTime", 300);
			break;
		case 2:
			PlayerPrefs.SetInt ("SessionTime", 600);
			break;
		case 3:
			PlayerPrefs.SetInt ("SessionTime", 900);
			break;
		case 4:
			PlayerPrefs.SetInt ("SessionTime", 300);
			break;
		}

		PlayerPrefs.SetInt ("pointsMultiplier", 1);
	}

	/// <summary>
	/// Loads the menu, this is called from the loading scene and toggled for 1.5 seconds max the load time.
	/// </summary>
	void Update () {
		//Loading Screen (loading) and second loading (loadinglevel screen - loads scene id game )
		if (SceneManager.GetActiveScene ().name == "loading") {
			// The loading screen stays up for at least 1.5 seconds before the menu loads.
			if (loadMenuTimer < 1.5f) {
				//Keep loading and dont toggle loading image on and off incrementally.
				loadMenuTimer += Time.deltaTime;
			} else {
				SceneManager.LoadScene ("mainmenu");
			}
		} 
			
		// loadingLevel is only a pass-through and loads the game scene on its first frame.
		if (SceneManager.GetActiveScene ().name == "loadingLevel") {
			SceneManager.LoadScene ("game");
		} else if (SceneManager.GetActiveScene ().name == "mainmenu") {
			// Unscaled time keeps the slider easing toward the saved difficulty even while time
			// scale is 0. The factor of 2 sets the easing speed.
			_difficultySlider.value = Mathf.Lerp(_difficultySlider.value, PlayerPrefs.GetInt("Difficulty"), Time.unscaledDeltaTime * 2);
		}

		//Android back button is pressed or used has hit escape in game
		if (Input.GetKeyDown(KeyCode.Escape)) {

			//When back is pressed on screens that have menus or wins pause function is disabled
			if (SceneManager.GetActiveScene ().name == "game") {
				
				// Back does nothing while a window that must be answered is open.
				if (mainMenuAnimator [0] != null && mainMenuAnimator [0].GetBool ("show")) {
					return;
				}
				if (Singleton<gameController>.Instance.inGameEndMenu.GetBool("show") || Singleton<gameController>.Instance.inGameWinMenu.GetBool("show")) {
					return;
				}
				if (Singleton<questionController>.Instance.windowAnimator.GetBool("show")) {
					//keep question panel visible
					return;
				}
				//Show Quit Game Menu
				if (alertMessage.GetBool ("show")) {
					// An open alert is closed first, then the exit prompt, and only after that do
					// stats or pause toggle.
					togglePanel (alertMessage);
					return;
				} 
				if (alertMessageExit.GetBool ("show")) {
					togglePanel (alertMessageExit);
					return;
				}

				if (inGameStatsMenu.GetBool ("show")) {
					// Back while stats are open closes them the same way as the in-game button.
					ToggleStats (false, false);
				} else {
					TogglePause ();
				}

			} else if (SceneManager.GetActiveScene ().name == "mainmenu") {
				//IN the menu scene, exiting will show the stats animation panel in menu as well, create alert display to exit game
				if (mainMenuAnimator [6].GetBool ("show")) {
					//Reset Data - back pressed
					togglePanel (mainMenuAnimator [6]);
					// The reset alert is checked first because togglePanel's one-panel rule would
					// otherwise treat it as blocking.
					return;
				} 
				if (alertMessage.GetBool ("show")) {
					togglePanel (alertMessage);
					return;
				} 

				// Back closes the first open panel. Only when none is open does it ask to exit.
				for (int i = 0; i < mainMenuAnimator.Length; i++) {
					//If  Panels are visible - need a different function here for back button - allow player to close panels if opened
					if (mainMenuAnimator [i].GetBool ("show")) {
						togglePanel (mainMenuAnimator [i]);
						return;
					}
				}
				//Otherwise trigger exit game panel
				togglePanel (alertMessageExit);
			} else if (SceneManager.GetActiveScene ().name == "selectteam") {
				// Back from team selection returns to the menu without saving a team, so the next
				// StartGame asks again.
				MainMenu ();
			}
		

		}
	}


}
