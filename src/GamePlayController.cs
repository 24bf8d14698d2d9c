/*
 * Runs one gameplay level. Awake reads the level, target count and time limit from PlayerPrefs,
 * and Update counts the timer down. The timer reaching zero, PlayerDead or LevelCompleted then
 * starts a coroutine that records the outcome in PlayerPrefs and loads the Main scene. Score and
 * bonus build up in PlayerPrefs keys that the result screen in Main reads. The static isOver flag
 * stops the countdown once an outcome is decided, and the result screen clears it again. Pause and
 * the level-one weapon tutorial freeze play by setting Time.timeScale to 0, and the tutorial's
 * button handlers set it back to 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using GamePurchase;
public class GamePlayController : MonoBehaviour {
    #region Fields

    /// <summary>
    /// Static, so its value lasts past the load of Main. Once either outcome coroutine sets it,
    /// Update stops counting until GameUp sets it back to false.
    /// </summary>
    public static bool isOver = false;  

    /// <summary>
    /// The stored level for the current season and series, minus one. It is forced to 0 when no
    /// positive time limit is stored.
    /// </summary>
    [HideInInspector]
    public int level;
    public int size;
    public AudioClip click;
    public GameObject pauseMenu;
    public NavMeshAgent agent;
    /*****************
     * total enemies
     * *********************/
    public int chiefs;
    public int rangers;
    public int commandors;
    public int soldiers;
    /// <summary>
    /// Seconds left in the level, loaded from GPTime and lowered on each frame while unpaused.
    /// </summary>
    public float time;
    public AudioSource Musics;

    public GameObject PopObj;

    public GameObject ObjectivePanel;

    bool isGameStarted = false;
    public Text GameTimerTxt;

    /// <summary>
    /// Read from the key formed by "GP" plus the GPTarget string.
    /// </summary>
    public int total_target;

    public GameObject LoadingObj;

    public GameObject ControllerObj;

    public Text hitText;

    public Text targetText;

    public Text scoreTxt;
    public Image blacky;
    /// <summary>
    /// The last pause-menu choice ("replay" or "main"), which showLoadingBar reads. The outcome
    /// path overwrites it with "gameover" or "gameup".
    /// </summary>
    private string action;

    private int targetKilled = 0;
    private bool isTimeUp = false;

    public Text progressTxt;
    private int targetKilledShotgun = 0;
    InputControl inputControl;
    /// <summary>
    /// Running score for this level. addScoreBonus adds to it and copies it into PlayerGameScore.
    /// </summary>
    int myScore = 0;

    public GameObject CanvasObj;

    public bool isPause;

    public IntroMessagePopup introPopUp;

    /// <summary>
    /// The weapon index chosen by the latest tutorial step. It is passed to
    /// InputControl.ChangeWeapon when the player presses the popup button.
    /// </summary>
    private int currentWeapon;

    /// <summary>
    /// Handle to the pending coroutine that hides the hit text, kept so that a new hit can cancel
    /// it.
    /// </summary>
    private Coroutine hitRoutine;
    [System.Serializable]
    public class IntroMessagePopup
    {
        public GameObject popUp;
        public GameObject hud;
        public GameObject[] introHud;
        public Text title;
        public Text message;
        public Text buttonText;
    }
    #endregion
    #region LevelProgress
    /// <summary>
    /// A count such as 3 is shown as "3 Remaining".
    /// </summary>
    public void UpdatePressText(int value)
    {
        progressTxt.text = value.ToString()+" Remaining";
    }

    /// <summary>
    /// Clearing isGameStarted stops Update's countdown, so a timer that runs out afterwards cannot
    /// start a second OnGameOver.
    /// </summary>
    public void PlayerDead()
    {
        isGameStarted = false;
        StartCoroutine(OnGameOver());
    }

    #endregion


    #region UnityMethods

    void Awake()
    {
        // Music plays only when the Musics preference is exactly "True"; any other or missing
        // value stops it.
        if (PlayerPrefs.GetString("Musics").Equals("True"))
        { Musics.Play(); }
        else
        {
            Musics.Stop();
        }
        // Fades the black overlay image to fully transparent in 0.01 s, ignoring the time scale.
        blacky.CrossFadeAlpha(0.0f, .01f, true);
        isPause = false;
        // The key is season + series + "_Level". The stored value minus one goes into level, so a
        // stored 3 gives level 2.
        level = PlayerPrefs.GetInt(PlayerPrefs.GetString("GPSeason") + PlayerPrefs.GetString("GPSeries") + "_Level") - 1;
        total_target = PlayerPrefs.GetInt("GP" + PlayerPrefs.GetString("GPTarget"));
        // LevelBonus starts each level at zero; addBonus and addScoreBonus add to it from here on.
        PlayerPrefs.SetInt("LevelBonus",  0);
        /*******************
         * HIDING ADS
         * *******************
         * */
        AdsManager.Instance.HideBanner();
        // Play starts at normal speed. Pause and tutorial steps set the scale to 0 later, and
        // Level1GrenadeThrow and Level1SwitchWeapon set it back to 1.
        Time.timeScale = 1;
        time = PlayerPrefs.GetFloat("GPTime");
        // A missing or non-positive GPTime falls back to a 90-second limit and level 0.
        if (time <= 0)
        {
            level = 0;
            time = 90;
        }
        isGameStarted = true;
        inputControl = FindObjectOfType<InputControl>();
    }

    void Update()
    {
        // While paused, the timer and its text both freeze, because this return comes before the
        // isOver check.
        if (isPause)
            return;
        if (isGameStarted && !isOver)
        {
            time -= Time.deltaTime;

            /******
            * Timer
            * ******/

            var minutes = Mathf.FloorToInt(time / 60);
            var hours = Mathf.FloorToInt(minutes / 60);
            var seconds = Mathf.FloorToInt(time - minutes * 60);

            // Indices 0, 1 and 2 are hours, minutes and seconds, with formats 00, 0 and 00. For
            // example, time = 75.4 gives minutes 1, hours 0 and seconds floor(75.4 - 60) = 15,
            // shown as "00:1:15".
            GameTimerTxt.text = string.Format("{00:00}:{01:0}:{02:00}", hours, minutes, seconds);

            // Ends once less than one second remains, when the seconds already read 0. Clearing
            // isGameStarted keeps later frames from starting OnGameOver again.
            if (time < 1)
            {
                time = 0;
                isGameStarted = false;
                StartCoroutine(OnGameOver());
            }
        }
    }
    #endregion
    #region GamePlayMethods
    /// <summary>
    /// Adds to the LevelBonus value stored in PlayerPrefs, not to a field, so the total carries
    /// over to the result screen in Main.
    /// </summary>
    public void addBonus(int value)
    {
        PlayerPrefs.SetInt("LevelBonus", PlayerPrefs.GetInt("LevelBonus") + value);
    }

    /// <summary>
    /// Only a "Head" hit shows the text, but every hit restarts the two-second hide timer. Stopping
    /// the previous coroutine keeps an older one from hiding the text too early.
    /// </summary>
    public void getHitPoint(string name)
    {
        if (name.Equals("Head"))
        {
            hitText.gameObject.SetActive(true);
        }
        if (hitRoutine != null)
        {
            StopCoroutine(hitRoutine);
        }
        hitRoutine = StartCoroutine(delayed());
    }

    IEnumerator delayed()
    {
        yield return new WaitForSeconds(2);
        hitText.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the given score as it is. Unlike addScoreBonus, it changes neither myScore nor
    /// PlayerGameScore.
    /// </summary>
    public void getHitScore(int score)
    {
        scoreTxt.text = score.ToString();
    }

    /// <summary>
    /// The bonus is added to LevelBonus, on top of anything addBonus added. The result screen reads
    /// LevelBonus as the bonus cash.
    /// </summary>
    public void addScoreBonus(int score, int bonus)
    {
        myScore = myScore + score;
        scoreTxt.text = myScore.ToString();
        PlayerPrefs.SetInt("PlayerGameScore", myScore);
        PlayerPrefs.SetInt("LevelBonus", PlayerPrefs.GetInt("LevelBonus") + bonus);
    }

    void testLoadMain()
    {
        print("level fail");
        Application.LoadLevel(0);
    }

    /// <summary>
    /// Writes GameStatus "GameOver" first, which GameUp.Start in Main uses to pick the failure
    /// screen, and marks a Daily run as not done. After one second of scaled time it loads Main
    /// through showLoadingBar.
    /// </summary>
    public IEnumerator OnGameOver()
    {
        PlayerPrefs.SetString("GameStatus", "GameOver");
        isOver = true;
        if(PlayerPrefs.GetString("GPSeries") == "Daily")
        {
            GameConstants.setDailyMission("NotDone");
        }
        yield return new WaitForSeconds(1);
        showLoadingBar("gameover");
    }

    public void LevelCompleted()
    {
        StartCoroutine(OnGameUp());
    }

    /// <summary>
    /// Marks the level as won and sets GameStatus "GameUp". After two seconds it advances the
    /// series' unlock counter, and after two more it loads Main.
    /// </summary>
    IEnumerator OnGameUp()
    {
        isOver = true;
        PlayerPrefs.SetString("GameStatus", "GameUp");
        isGameStarted = false;

        yield return new WaitForSeconds(2);


        if (PlayerPrefs.GetString("GPSeries") == "Daily")
        {
            GameConstants.setDailyMission("Done");
            // The completion moment is stored as DateTime.ToBinary text, and the remaining wait as
            // 86400 seconds (24 hours).
            PlayerPrefs.SetString("DailyMissionTime", System.DateTime.Now.ToBinary().ToString());
            PlayerPrefs.SetFloat("DailyMissionRemainingTime", 60 * 60 * 24);
            // Unlock rule shared by the three series: _LevelComp rises by one only when it is
            // exactly one above the played _Level. For example, _Level 3 with _LevelComp 4 becomes
            // 5, while replaying level 2 with _LevelComp 4 leaves it at 4. The cap on _Level is 5
            // for Daily, 10 for Support and 20 for Primary.
            if (PlayerPrefs.GetInt(PlayerPrefs.GetString("GPSeason") + PlayerPrefs.GetString("GPSeries") + "_Level") < 5)
            {
                if ((PlayerPrefs.GetInt(PlayerPrefs.GetString("GPSeason") + PlayerPrefs.GetString("GPSeries") + "_LevelComp")) - PlayerPrefs.GetInt(PlayerPrefs.GetString("GPSeason") + PlayerPrefs.GetString("GPSeries") + "_Level") == 1)
                {
                    PlayerPrefs.SetInt(PlayerPrefs.GetString("GPSeason") + PlayerPrefs.GetString("GPSeries") + "_LevelComp", PlayerPrefs.GetInt(PlayerPrefs.GetString("GPSeason") + PlayerPrefs.GetString("GPSeries") + "_LevelComp") + 1);
                }
            }
            else
            {
                // At or past the cap, Daily and Support set _LevelComp to 2. Primary has no such
                // branch and keeps its value.
                PlayerPrefs.SetInt(PlayerPrefs.GetString("GPSeason") + PlayerPrefs.GetString("GPSeries") + "_LevelComp", 2);
            }
        }
        else if (PlayerPrefs.GetString("GPSeries") == "Support")
        {
            GameConstants.setGameContracts();
            if (PlayerPrefs.GetInt(PlayerPrefs.GetString("GPSeason") + PlayerPrefs.GetString("GPSeries") + "_Level") < 10)
            {
                if ((PlayerPrefs.GetInt(PlayerPrefs.GetString("GPSeason") + PlayerPrefs.GetString("GPSeries") + "_LevelComp")) - PlayerPrefs.GetInt(PlayerPrefs.GetString("GPSeason") + PlayerPrefs.GetString("GPSeries") + "_Level") == 1)
                {
                    PlayerPrefs.SetInt(PlayerPrefs.GetString("GPSeason") + PlayerPrefs.GetString("GPSeries") + "_LevelComp", PlayerPrefs.GetInt(PlayerPrefs.GetString("GPSeason") + PlayerPrefs.GetString("GPSeries") + "_LevelComp") + 1);
                }
            }
            else
            {
                PlayerPrefs.SetInt(PlayerPrefs.GetString("GPSeason") + PlayerPrefs.GetString("GPSeries") + "_LevelComp", 2);
            }
        }
        else if (PlayerPrefs.GetString("GPSeries") == "Primary")
        {
            if (PlayerPrefs.GetInt(PlayerPrefs.GetString("GPSeason") + PlayerPrefs.GetString("GPSeries") + "_Level") < 20)
            {
                if ((PlayerPrefs.GetInt(PlayerPrefs.GetString("GPSeason") + PlayerPrefs.GetString("GPSeries") + "_LevelComp")) - PlayerPrefs.GetInt(PlayerPrefs.GetString("GPSeason") + PlayerPrefs.GetString("GPSeries") + "_Level") == 1)
                {
                    PlayerPrefs.SetInt(PlayerPrefs.GetString("GPSeason") + PlayerPrefs.GetString("GPSeries") + "_LevelComp", PlayerPrefs.GetInt(PlayerPrefs.GetString("GPSeason") + PlayerPrefs.GetString("GPSeries") + "_LevelComp") + 1);
                }
            }
        }


        yield return new WaitForSeconds(2);
        showLoadingBar("gameup");
    }

    /// <summary>
    /// "paused" depends on action having been set by pauseButtonsAction; it creates the loading
    /// object under the canvas and names the scene for Loadings to open. "gameover" and "gameup"
    /// load Main directly, and any other value does nothing. Each path that leaves the level adds
    /// this level's elapsed time to the Timer preference.
    /// </summary>
    public void showLoadingBar(string gameStatus)
    {
        if (gameStatus.Equals("paused"))
        {
            var _loading = Instantiate(LoadingObj);
            _loading.name = "Loading...";
            if (action.Equals("replay"))
            {
                PlayerPrefs.SetFloat("Timer", PlayerPrefs.GetFloat("Timer") + Time.timeSinceLevelLoad);
                // Replay reloads the current scene by its name.
                _loading.GetComponent<Loadings>().levelName(Application.loadedLevelName);
            }
            else if (action.Equals("main"))
            {
                PlayerPrefs.SetFloat("Timer", PlayerPrefs.GetFloat("Timer") + Time.timeSinceLevelLoad);
                _loading.GetComponent<Loadings>().levelName("Main");
                // With GameStatus set to "NONE", GameUp.Start matches neither outcome, so no
                // result animation plays.
                PlayerPrefs.SetString("GameStatus", "NONE");
            }
            _loading.gameObject.transform.SetParent(CanvasObj.transform, false);
        }
        else if (gameStatus.Equals("gameover") || gameStatus.Equals("gameup"))
        {
            action = gameStatus;
            PlayerPrefs.SetFloat("Timer", PlayerPrefs.GetFloat("Timer") + Time.timeSinceLevelLoad);
            SceneManager.LoadScene("Main");
        }
    }
    #endregion
    #region PauseMenu
    /// <summary>
    /// The click plays only when Sounds is "True". Types other than "replay" and "main" only play
    /// the click.
    /// </summary>
    public void pauseButtonsAction(string type)
    {
        if (PlayerPrefs.GetString("Sounds").Equals("True"))
        {
            GetComponent<AudioSource>().PlayOneShot(click);
        }
        if (type.Equals("replay"))
        {

            action = type;
            showLoadingBar("paused");

        }
        else if (type.Equals("main"))
        {
            action = type;
            showLoadingBar("paused");

        }
    }

    /// <summary>
    /// Only sets the flag that Update checks; Time.timeScale is left as it is.
    /// </summary>
    public void setPauseStatus(bool status)
    {
        isPause = status;
    }
    public bool getPauseStatus()
    {
        return isPause;
    }

    #endregion PauseMenu
    #region HUD
    /// <summary>
    /// Only "pause" is handled. It sets isPause, notifies AdsManager, hides the banner, freezes
    /// time with timeScale 0 and adds a PauseMenu instance under the canvas.
    /// </summary>
    public void Hud(string name)
    {

        if (name.Equals("pause"))
        {
            if (PlayerPrefs.GetString("Sounds").Equals("True"))
            {
                GetComponent<AudioSource>().PlayOneShot(click);
            }
            isPause = true;
            AdsManager.Instance.OnGamePause();
            AdsManager.Instance.HideBanner();
            var _pause = Instantiate(pauseMenu) as GameObject;
            Time.timeScale = 0;
            _pause.transform.SetParent(CanvasObj.transform, false);
            _pause.name = "PauseMenu";
        }
    }
    
    #endregion
    #region IntroMessage
    /// <summary>
    /// This three-argument form leaves the popup open with a labelled button. The two-argument form
    /// below closes itself.
    /// </summary>
    public void ShowMessage(string title, string message, string buttonName)
    {
        introPopUp.popUp.SetActive(true);
        introPopUp.title.text = title;
        introPopUp.message.text = message;
        introPopUp.buttonText.text = buttonName;
    }
    /// <summary>
    /// Closes itself through Level1GrenadeThrow after 2 s. Invoke counts scaled time, so it keeps
    /// waiting while timeScale is 0.
    /// </summary>
    public void ShowMessage(string title, string message)
    {
        introPopUp.popUp.SetActive(true);
        introPopUp.title.text = title;
        introPopUp.message.text = message;
        Invoke("Level1GrenadeThrow", 2);
    }

    /// <summary>
    /// Unfreezes time and swaps the popup and all intro overlays for the normal HUD.
    /// </summary>
    public void Level1GrenadeThrow()
    {
        Time.timeScale = 1;
        introPopUp.hud.SetActive(true);
        introPopUp.popUp.SetActive(false);
        foreach (GameObject g in introPopUp.introHud)
        {
            g.SetActive(false);
        }
    }

    /// <summary>
    /// Waits one second of scaled time after the weapon switch, then calls RemoveAllWeapons on the
    /// InputControl found in Awake.
    /// </summary>
    IEnumerator RemoveGuns()
    {
        yield return new WaitForSeconds(1);
        inputControl.RemoveAllWeapons();
        StopCoroutine(RemoveGuns());
    }

    /// <summary>
    /// Steps 1, 2, 5 and 4 set currentWeapon to 2, 3, 4 and 5, while step 3 (grenade) leaves
    /// currentWeapon unchanged. Step 0 returns before anything changes. Any other step shows no
    /// message but still turns on an overlay and freezes time below.
    /// </summary>
    public void LevelOneIntro(int CurrentStep)
    {
        if (CurrentStep.Equals(0))
        {
            return;
        }
        else if (CurrentStep.Equals(1))
            {
                ShowMessage("MP5", "Use this Gun and Kill Enemy", "Switch Weapon");
                currentWeapon = 2;
            }
        else if (CurrentStep.Equals(2))
        {
            ShowMessage("M4", "Use this Gun and Kill Enemy", "Switch Weapon");
            currentWeapon = 3;
        }
        else if(CurrentStep.Equals(5))
        {
            ShowMessage("ShotGun", "Use this Gun and Kill Enemy", "Switch Weapon");
            currentWeapon = 4;
        }
            else if (CurrentStep.Equals(3))
            {
                ShowMessage("Grenade", "Use this Grenade and destroy Enemy car ", "Switch Weapon");
            }
            else if (CurrentStep.Equals(4))
            {
                ShowMessage("Sniper", "Use this Gun and Kill Enemy", "Switch Weapon");
                currentWeapon = 5;
            }
        
        // Step 3 uses the second intro overlay and every other step the first. Time then stays
        // stopped until Level1SwitchWeapon restarts it.
        if (CurrentStep.Equals(3))
        {
            introPopUp.introHud[1].SetActive(true);
        }
        else
        {
            introPopUp.introHud[0].SetActive(true);
        }
        
        Time.timeScale = 0;
    }


    /// <summary>
    /// Button handler for the tutorial popup. It restores time, hides the overlays, switches to
    /// currentWeapon, then starts RemoveGuns by name.
    /// </summary>
    public void Level1SwitchWeapon()
    {
        Time.timeScale = 1;
        foreach (GameObject g in introPopUp.introHud)
        {
            g.SetActive(false);
        }
        introPopUp.hud.SetActive(true);
        introPopUp.popUp.SetActive(false);
        inputControl.ChangeWeapon(currentWeapon);
        StartCoroutine("RemoveGuns");
    }
    #endregion
}
