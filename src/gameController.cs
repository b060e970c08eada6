/*
 * Runs one level of a ball game. Start reads saved progress and settings from PlayerPrefs, each
 * physics step moves the camera this script sits on after the ball, and each frame counts the
 * session clock down, animates score, lives and ball glow, and watches for the ball falling off.
 * Other scripts report events through addPoints, animatePoints, changeLifes, addTime and
 * ForceLevelComplete, and these only change state. Update ends the level when gameFinished is set.
 * Two seconds later gameOver runs once, writes points, lives and session time back to PlayerPrefs
 * for the next level, and hands over to the menu controller and the head animation.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class gameController : Singleton<gameController>
{
    public Vector3 startPos = new Vector3(0, 25, -25);       
    public Transform target;
    public Transform[] viewPos = new Transform[2];
    private Transform movingPart;
    public byte currState = 3;
    public byte lastState = 3;
    public Material[] ballMaterial1 = new Material[2];
    public Material[] ballMaterial2 = new Material[2];
    private Renderer[] ballRenderer = new Renderer[2];
    public Rigidbody ball;
    private float move;
    private smoothFollow camControl;
    private float stopTimer;
    public float movingTimer;
    public float ballVelocity;
    public float tiltPos;
    private Light ballLight;

    /// <summary>
    /// Static, so the value outlives this instance across scene loads; Start still reloads it from
    /// the saved HighScore at every level.
    /// </summary>
    public static float currentPoints;
    private float shownPoints = 0;
    /// <summary>
    /// Starts at 2 so the score count-up in Update stays idle until animatePoints sets it to 0.
    /// </summary>
    private float lerpPoints = 2;
    private Text textPoints;

    public static int totalQuestions;

    private sendData.sendUserPoint sendPoints = new sendData.sendUserPoint();
    private sendData.createAnswers jsonAnswers = new sendData.createAnswers();
    private sendData.sendAnswers sendAnswers = new sendData.sendAnswers();

    private Image currentTime;
    private RectTransform currentLifes;
    public int currentLifesValue = 0;
    public Animator inGameEndMenu;
    public Animator inGameWinMenu;

    /// <summary>
    /// Seconds the camera waits at the standing view before gameStarted turns on; FixedUpdate
    /// counts it down.
    /// </summary>
    private float mazeCreateDelay = 3f;
    private headAnimator _headAnimator;
    private float smoothTopPosition;

    /// <summary>
    /// Seconds left in the session, carried between levels through the SessionTime pref; addTime
    /// can extend it.
    /// </summary>
    public float sessionTime;
    /// <summary>
    /// Seconds played across levels, saved as playTime; SetSessionTime resets it when a session
    /// runs out.
    /// </summary>
    public static float playTime;
    private float sessionTimeMax;

    private Text[] _SessionTimeText = new Text[2];

    private int levelsCompleted;
    public Sprite loseSprite;

    private menuController _menuController;
    public Image _newHighScore;
    private ParticleSystem _newHighScorePS;

    public bool gameStarted, gameFinished;
    /// <summary>
    /// Delay in seconds between the level ending and gameOver; after gameOver it is set to exactly
    /// 0 so neither branch in Update fires again.
    /// </summary>
    private float showFinishScreenTimer = 2;
    /// <summary>
    /// Set by ForceLevelComplete; makes the ending count as a win with the level bonus, as five
    /// answered questions do.
    /// </summary>
    private bool winbyfreeLevel;

    void Start()
    {
        // Both read as 0 when the keys were never saved, as does currentLifesValue below.
        sessionTime = PlayerPrefs.GetInt("SessionTime");
        playTime = PlayerPrefs.GetInt("playTime");
        _SessionTimeText[0] = GameObject.Find("SessionTime").GetComponent<Text>();
        _SessionTimeText[1] = GameObject.Find("SessionTimePause").GetComponent<Text>();

        int _difficulty = PlayerPrefs.GetInt("Difficulty");
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Application.targetFrameRate = 40;

        camControl = GameObject.Find("lookPoint(Clone)").GetComponent<smoothFollow>();
        viewPos[0] = GameObject.Find("posStand").transform;
        viewPos[1] = GameObject.Find("posMove").transform;
        textPoints = GameObject.Find("Points").GetComponent<Text>();
        tiltPos = Input.acceleration.z;

        movingPart = GameObject.Find("Object001").transform;

        // The ball's first two children carry its two renderers; they start on the first material
        // of each pair, and LerpBallMaterials blends toward the second as speed rises.
        ballRenderer[0] = target.transform.GetChild(0).GetComponent<Renderer>();
        ballRenderer[1] = target.transform.GetChild(1).GetComponent<Renderer>();
        ballRenderer[0].material = ballMaterial1[0];
        ballRenderer[1].material = ballMaterial2[0];

        ballLight = target.GetComponent<Light>();
        currentTime = GameObject.Find("currentTime").GetComponent<Image>();
        currentLifes = GameObject.Find("currentLifes").GetComponent<Image>().GetComponent<RectTransform>();
        inGameEndMenu = GameObject.Find("EndMenu").GetComponent<Animator>();
        inGameWinMenu = GameObject.Find("WinMenu").GetComponent<Animator>();

        _headAnimator = GameObject.Find("HeadsCamera").GetComponent<headAnimator>();

        // Unless PaidVersion is 2, the icon named Life (1) is drawn at quarter opacity.
        if (PlayerPrefs.GetInt("PaidVersion") != 2)
        {
            GameObject.Find("PanelTopLifes").transform.Find("Life (1)").GetComponent<Image>().color = new Color(1, 1, 1, 0.25f);
        }

        // Score starts from the saved HighScore, which gameOver overwrites with the level's final
        // score, so it serves as the running total between levels.
        currentPoints = PlayerPrefs.GetInt("HighScore");
        shownPoints = currentPoints;
        textPoints.text = shownPoints.ToString();

        currentLifesValue = PlayerPrefs.GetInt("currentLifesValue");

        string _difficultyName = string.Empty;
        // Difficulty sets the full session length for the time bar: 1 and 4 give 300 s, 2 gives
        // 600 s, 3 gives 900 s; any other value leaves sessionTimeMax at 0.
        switch (_difficulty)
        {
            case 1: _difficultyName = "Easy"; sessionTimeMax = 300; break;
            case 2: _difficultyName = "Normal"; sessionTimeMax = 600; break;
            case 3: _difficultyName = "Hard"; sessionTimeMax = 900; break;
            case 4: _difficultyName = "Insane"; sessionTimeMax = 300; break;
        }

        // Example: 450 s left on Normal fills the bar to 450 / 600 = 0.75.
        currentTime.fillAmount = sessionTime / sessionTimeMax;
        GameObject.Find("TextDifficulty").GetComponent<Text>().text = "Difficulty: " + _difficultyName;
        GameObject.Find("TextLevel").GetComponent<Text>().text = "Level: " + PlayerPrefs.GetInt("pointsMultiplier").ToString();
        _menuController = GameObject.Find("CanvasUI(Clone)").GetComponent<menuController>();
        _newHighScorePS = _newHighScore.GetComponentInChildren<ParticleSystem>();

        // Each life is 110 px wide, so 3 lives give a 330 x 100 bar; Update later eases it to the
        // new width when lives change.
        currentLifes.sizeDelta = new Vector2(currentLifesValue * 110, 100);

        // The score and pause buttons stay disabled until the maze delay in FixedUpdate ends.
        toggleTopPanel(false);
    }

    void FixedUpdate()
    {
        // While the delay runs, the camera creeps to the standing view with a weight that grows by
        // 0.025 per second; afterwards it uses the moving view above speed 2 and the standing view
        // otherwise.
        if (mazeCreateDelay > 0)
        {
            mazeCreateDelay -= Time.deltaTime;
            // The session starts once the maze has been laid out: its clock runs and the top panel's buttons work.
            if (mazeCreateDelay <= 0) { gameStarted = true; toggleTopPanel(true); }
            smoothTopPosition += 0.025f * Time.deltaTime;
            lerpLikeaPro(transform.position, viewPos[0].position, smoothTopPosition);
        }
        else if (ballVelocity > 2)
        {
            lerpLikeaPro(transform.position, viewPos[1].position, 0.5f);
        }
        else
        {
            lerpLikeaPro(transform.position, viewPos[0].position, 0.05f);
        }

        // The camera always turns toward the ball, and its yaw goes to the smoothFollow object so
        // that look point turns with it.
        Quaternion _cameraRotation = Quaternion.LookRotation(ball.transform.position - transform.position);
        lerpLikeaProRot(transform.rotation, _cameraRotation, 1f);

        float _cameraRotationY = _cameraRotation.eulerAngles.y;
        camControl.rotation = _cameraRotationY;

        // Horizontal speed only, from x and z, so falling does not count; it is computed after the
        // camera moves, so the view choice above uses the previous step's speed.
        ballVelocity = Mathf.Sqrt(ball.velocity.z * ball.velocity.z + ball.velocity.x * ball.velocity.x);
        // Scale grows with speed: at 20 units/s the part is 1.5 times its size.
        movingPart.localScale = Vector3.one + Vector3.one * ballVelocity / 40;
    }

    void Update()
    {
        if (currentLifesValue > 0)
        {
            // Dropping below y = -5 reloads the loading scene while lives remain; nothing here
            // changes lives or points first.
            if (ball.transform.position.y < -5)
            {
                SceneManager.LoadScene("loadingLevel");
            }

            // smooth score animation
            if (lerpPoints < 1)
            {
                // lerpPoints runs from 0 to 1 over about one second of unscaled time; because both
                // the weight and the shown value advance, the number closes on currentPoints
                // quickly.
                lerpPoints += Time.unscaledDeltaTime;
                shownPoints = Mathf.Lerp(shownPoints, currentPoints, lerpPoints);
            }
            // F0 shows the score rounded to a whole number.
            textPoints.text = shownPoints.ToString("F0");

            LerpBallMaterials();

            // The clock and play time run only between the end of the maze delay and the end of
            // the level.
            if (gameStarted && !gameFinished)
            {
                playTime += Time.deltaTime;
                if (sessionTime > 0)
                {
                    sessionTime -= Time.deltaTime;
                }
				else if(sessionTime <= 0)
				{
					// When the clock runs out it is pinned to exactly 0, which gameOver and the
					// completion check below test for with ==.
					sessionTime = 0f;
					gameFinished = true;
                    toggleTopPanel(false);
					Debug.Log("GameOver By TimeOut");
				}

                currentTime.fillAmount = sessionTime / sessionTimeMax;
            }

            // Eases the lives bar toward 110 px per life using a weight of Time.deltaTime per
            // frame.
            currentLifes.sizeDelta = Vector2.Lerp(currentLifes.sizeDelta, new Vector2(currentLifesValue * 110, 100), Time.deltaTime);
        }
        else
        {
            // With no lives left the level counts as finished on every frame; the finish timer
            // below then runs gameOver.
            toggleTopPanel(false);
            gameFinished = true;
        }

        if(gameFinished)
        {
            // Waits 2 s after the level finishes, then calls gameOver once; setting the timer to
            // exactly 0 leaves both branches false afterwards.
            if(showFinishScreenTimer > 0)
            {
                showFinishScreenTimer -= Time.deltaTime;
            }
            else if(showFinishScreenTimer < 0)
            {
                // The result is false only when none of the cases hold: fewer than five answers,
                // no free-level win, time still left and no lives, which is a death.
                bool _gameCompleted = false;
                if (PlayerPrefs.GetInt("QuestionsAnswered") == 5 || winbyfreeLevel)
                {
                    _gameCompleted = true;
                }
                else if(sessionTime == 0f)
                {
                    _gameCompleted = true;
                }
                else if (currentLifesValue > 0)
                {
                    _gameCompleted = true;
                }
                gameOver(_gameCompleted);

                showFinishScreenTimer = 0;
            }
        }

        // new highscore blink effect
        if(_newHighScore.gameObject.activeInHierarchy)
        {
            // Uses unscaled time so the fade and the particles keep moving while Time.timeScale is
            // 0; the particle system is stepped by hand through Simulate.
            _newHighScore.color = Color.Lerp(_newHighScore.color, Color.white, Time.unscaledDeltaTime);
            _newHighScorePS.Simulate(Time.unscaledDeltaTime, true, false);
        }
    }

    public void ShowRemainingTime(bool _finished)
    {
        // Example: 125.7 s truncates to 125, giving 2 minutes and 5 seconds, shown as 2:05.
        int _iSeconds = (int)sessionTime;

        int _minutes = _iSeconds / 60;
        int _seconds = _iSeconds - _minutes * 60;

        string _time = _minutes.ToString() + ":" + _seconds.ToString("00");

        // When finished, the main label shows the time left; otherwise showPlayTime fills it with
        // total play time. The pause label always shows the time left.
        if (_finished)
        {
            _SessionTimeText[0].text = "Remaining Time: " + _time;
        }
        else
        {
            showPlayTime();
        }

        _SessionTimeText[1].text = "Remaining Time: " + _time;
    }

    void showHeads(bool _win)
    {
        // levelEnd keeps the head animation from playing twice.
        if (!_headAnimator.levelEnd)
        {
            _headAnimator.levelEnd = true;
            if (_win)
            {
                _headAnimator.headAnimate(true, "happy");
            }
            else
            {
                _headAnimator.headAnimate(true, "sad");
            }
        }
    }

    #region Visual Effects ///////////

    public void toggleTopPanel(bool state)
    {
        // Looks both buttons up by name on every call, so they must exist in the scene whenever
        // this runs.
        GameObject.Find("ButtonScore").GetComponent<Button>().interactable = state;
        GameObject.Find("pauseButton").GetComponent<Button>().interactable = state;
    }

    void lerpLikeaPro(Vector3 startPos, Vector3 endPos, float speed)
    {
        // The weight scales with distance: 10 units away, a 0.02 s step and speed 0.5 give t =
        // 0.1, so the camera covers 10 % of the gap, and Vector3.Lerp clamps t at 1 for large
        // gaps. The startPos parameter hides the field of the same name here.
        float step = Vector3.Distance(startPos, endPos) * Time.deltaTime;
        transform.position = Vector3.Lerp(startPos, endPos, step * speed);
    }
    void lerpLikeaProRot(Quaternion startPos, Quaternion endPos, float speed)
    {
        // With speed 1 and a 0.02 s step, the rotation moves 2 % toward the target on each call.
        float step = Time.deltaTime;
        transform.rotation = Quaternion.Lerp(startPos, endPos, step * speed);
    }

    public void addPoints(int points)
    {
        // Negative amounts subtract, and the score is floored at 0; the display catches up only
        // when animatePoints is called.
        currentPoints += points;
        if (currentPoints <= 0)
        {
            currentPoints = 0;
        }
    }

    public void animatePoints()
    {
        // Restarts the one-second count-up in Update from the value currently shown.
        lerpPoints = 0;
    }

    void LerpBallMaterials()
    {
        // The blend weight is speed / 4, so the second material is fully reached at 4 units/s; at
        // 2 units/s each renderer is halfway. The light gains one unit of intensity per unit of
        // speed from a base of 4.
        ballRenderer[0].material.Lerp(ballMaterial1[0], ballMaterial1[1], ballVelocity / 4);
        ballRenderer[1].material.Lerp(ballMaterial2[0], ballMaterial2[1], ballVelocity / 4);
        ballLight.intensity = 4 + ballVelocity;
    }

    public void ActivateDrunkenMode(bool state)
    {
        target.GetComponent<PlayerController>().drunkenMode = state;
    }
    #endregion Visual Effects ^^^^^^^^

    public void changeLifes(int _lifes)
    {
        // Once the level is already finished, a further hit at one life is ignored, so the player
        // keeps that last life.
        if(gameFinished && currentLifesValue == 1 && _lifes == -1)
        {
            return;
        }

        // Example: 2 lives and -3 give -1, which ends the level and is pinned to 0.
        currentLifesValue += _lifes;

        if (currentLifesValue < 1)
        {
            toggleTopPanel(false);
            gameFinished = true;
            currentLifesValue = 0;
			Debug.Log("GameOver By Death");
        }
        else
        {
            // Lives cap at 4 when PaidVersion is above 1 and at 3 otherwise; any gain past the cap
            // is discarded.
            if(PlayerPrefs.GetInt("PaidVersion") > 1)
            {
                if (currentLifesValue > 4)
                {
                    currentLifesValue = 4;
                }
            }
            else if (currentLifesValue > 3)
            {
                currentLifesValue = 3;
            }
        }
        // Saved on every call so the next level's Start begins with this count.
        PlayerPrefs.SetInt("currentLifesValue", currentLifesValue);
    }

    public void addTime(float _time)
    {
        sessionTime += _time;
    }

    /// <summary>
    /// Games ends by timeout, death or completion
    /// </summary>
    public void gameOver(bool _win)
    {
        // disable controls
        ball.GetComponent<Collider>().enabled = false;

        // The bonus is 1000 per pointsMultiplier level, for example 3000 at level 3; it is always
        // shown but added only for five answered questions or a free-level win.
        int _bonus = PlayerPrefs.GetInt("pointsMultiplier") * 1000;

        GameObject.Find("StatAdditionalPoints").GetComponent<Text>().text = _bonus.ToString();

        if (PlayerPrefs.GetInt("QuestionsAnswered") == 5 || winbyfreeLevel)
        {
            currentPoints += _bonus;
            ShowRemainingTime(true);
        }
        else
        {
            showPlayTime();
        }

        // HighScore still holds the score this level started from, so only this level's points
        // go to TotalPoints.
        int _levelPoints = (int)currentPoints - PlayerPrefs.GetInt("HighScore");
        PlayerPrefs.SetInt("HighScore", (int)currentPoints);

        // ShowGameMenu reads HighScore after the line above has overwritten it, when comparing
        // with TotalHighScore.
        ShowGameMenu(_win);

        PlayerPrefs.SetInt("TotalPoints", PlayerPrefs.GetInt("TotalPoints") + _levelPoints);
        // Adds BonusesCollected into the running Bonuses total; BonusesCollected itself is not
        // reset here.
        PlayerPrefs.SetInt("Bonuses", PlayerPrefs.GetInt("Bonuses") + PlayerPrefs.GetInt("BonusesCollected"));

        // A session that ran out starts fresh with the full time for its difficulty; otherwise the
        // remaining seconds are carried over, truncated, and play time is truncated and then
        // raised by one second.
        if (sessionTime == 0)
        {
            SetSessionTime();
        }
        else
        {
            PlayerPrefs.SetInt("SessionTime", (int)sessionTime);
            PlayerPrefs.SetInt("playTime", (int)playTime + 1);
        }
    }

    public void ShowGameMenu()
    {
        _menuController.ToggleStats(false, false);
    }

    /// <summary>
    /// shows game completition menu if player won or lose completely
    /// </summary>
    public void ShowGameMenu(bool _win)
    {
        int questionsAnswered = PlayerPrefs.GetInt("QuestionsAnswered");
        // Every ending adds this level's answered questions to the YellowDucks total.
        PlayerPrefs.SetInt("YellowDucks", PlayerPrefs.GetInt("YellowDucks") + questionsAnswered);

        // Five answers, or lives and time both left, takes the first stats view. Any other ending
        // gets the final view with heads, the high score check and the StatLevels level label.
        if (PlayerPrefs.GetInt("QuestionsAnswered") == 5 || (currentLifesValue > 0 && sessionTime > 0))
        {
            // The audioController's enabled flag acts as a once-only guard: the end sound plays
            // and then the component is switched off.
            if(ball.GetComponent<audioController>().enabled)
            {
                ball.GetComponent<audioController>().PlaySound("timeout", ball.transform.position);
                ball.GetComponent<audioController>().enabled = false;
            }

            _menuController.ToggleStats(true, false);
        }
        else
        {
            if(ball.GetComponent<audioController>().enabled)
            {
                if (PlayerPrefs.GetInt("GroupInsane") == 1)
                {
                    ball.GetComponent<audioController>().PlaySound("groupInsaneEnd", transform.position);
                }

                ball.GetComponent<audioController>().enabled = false;
            }

            if (PlayerPrefs.GetInt("Trivia") == 1)
            {
                showHeads(_win);
            }

            _menuController.ToggleStats(true, true);

            // HighScore already holds this level's final score, written in gameOver.
            if(PlayerPrefs.GetInt("HighScore") > PlayerPrefs.GetInt("TotalHighScore"))
            {
                _newHighScore.gameObject.SetActive(true);
                ball.GetComponent<audioController>().PlaySound("newhighscore", ball.transform.position);
            }

            GameObject.Find("TextLevel").GetComponent<Text>().text = "Level: " + PlayerPrefs.GetInt("StatLevels").ToString();
        }
    }

    public void ForceLevelComplete()
    {
        // Ends the level as a win: Update's finish timer then calls gameOver(true), which adds the
        // level bonus because winbyfreeLevel is set.
        toggleTopPanel(false);
        gameFinished = true;
        winbyfreeLevel = true;
    }

    void SetSessionTime()
    {
        int _difficulty = PlayerPrefs.GetInt("Difficulty");

        // Same lengths as the table in Start; for other difficulty values SessionTime is left
        // unchanged.
        switch (_difficulty)
        {
            case 1: PlayerPrefs.SetInt("SessionTime", 300); break;
            case 2: PlayerPrefs.SetInt("SessionTime", 600); break;
            case 3: PlayerPrefs.SetInt("SessionTime", 900); break;
            case 4: PlayerPrefs.SetInt("SessionTime", 300); break;
        }
        playTime = 0;
        PlayerPrefs.SetInt("playTime", (int)playTime);
    }

    public void showPlayTime()
    {
        int _iPlaySeconds = (int)playTime;

        int _minutes = _iPlaySeconds / 60;
        int _seconds = _iPlaySeconds - _minutes * 60;

        string _time = _minutes.ToString() + ":" + _seconds.ToString("00");

        _SessionTimeText[0].text = "Total Play Time: " + _time;

        // The formatted text is also saved as a string under PlayTime, a different key from the
        // integer playTime read in Start.
        PlayerPrefs.SetString("PlayTime", _time);
    }
}
