/*
 * Drives the result screen shown in the Main scene after a level. Start reads GameStatus and the
 * reward keys that gameplay left in PlayerPrefs. On a win it runs a coroutine where the title
 * appears and score, bonus and cash count up, followed by Continue and Double Reward; on a loss, a
 * shorter coroutine shows title, score, bonus and Continue. On a win, Update also fills the XP bar
 * until it reaches the level threshold or the earned XP, then shows Collect. collectReward or
 * Continue credits GameController, and reset deletes the reward keys, may show a review prompt and
 * destroys this screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GamePurchase;
public class GameUp : MonoBehaviour {

    public GameObject Title, ScoreObject, BonusObject, RewardPanel, ContinueBtn, DoubleRewardBtn;

    public GameController GameC;

    public Text LevelRewardCash;
    public Text LevelRewardGold, BonusRewardCash,XPReward;
    public Text XPNeededTxt, LvLTxt,ScoreTxt;
    public int cashreward, goldreward, bonus,xp,score;
    private string series;

    public Image xpBar;
    public GameObject CollectButtton;

    public ParticleSystem LvLParticles;

    /// <summary>
    /// xpBoost is the value drawn on the bar and raised in Update; targetXp is the earned XP at
    /// which the fill stops.
    /// </summary>
    public int xpBoost, targetXp;
    bool isBoost;

    public GameObject messageBox;

    //sounds
    public AudioSource audioSource, audioSource2;
    public AudioClip LevelTitle, hitSound, TypeWriteSound;

    /// <summary>
    /// Totals shown during the count-ups. tempVal is the float that MoveTowards advances, and each
    /// total is its truncated int value.
    /// </summary>
    int totalScore = 0;
    int totalBonus = 0;
    int TotalCashReward = 0;
    /// <summary>
    /// Reward multiplier. It is 1 until a completed rewarded ad adds one, once per completion.
    /// </summary>
    int counter = 1;
    float tempVal = 0;
    /// <summary>
    /// Seconds counted for the XP fill. It is never reset, so it only delays the first step.
    /// </summary>
    private float timer;

    /// <summary>
    /// Keeps the level-up particles off until Update decides to play them.
    /// </summary>
    void OnEnable() {
        if (LvLParticles != null)
        {
            LvLParticles.Stop(true);
        }
    }
    /// <summary>
    /// Each element appears at double scale and eases back to normal size with easeOutBack over 0.5
    /// s, with a hit sound. The order is title, score, bonus, reward cash, Continue, then Double
    /// Reward.
    /// </summary>
    public IEnumerator ShowMissionComplete(int score, int bonus, int RewardCash)
    {
        Title.SetActive(false);
        ScoreObject.SetActive(false);
        BonusObject.SetActive(false);
        RewardPanel.SetActive(false);
        ContinueBtn.SetActive(false);
        DoubleRewardBtn.SetActive(false);


        yield return new WaitForSeconds(1f);
        audioSource.PlayOneShot(LevelTitle);
        
        Title.transform.localScale = Vector3.one * 2;
        Title.SetActive(true);
        LeanTween.scale(Title, Vector3.one, .5f).setEase(LeanTweenType.easeOutBack);
        audioSource.PlayOneShot(hitSound);






       yield return new WaitForSeconds(.5f);
        ScoreObject.transform.localScale = Vector3.one * 2;
        ScoreObject.SetActive(true);
        LeanTween.scale(ScoreObject, Vector3.one, .5f).setEase(LeanTweenType.easeOutBack);
        

        
        // Counts up at 700 per second. Mathf.MoveTowards steps tempVal toward the target without
        // overshooting, and the loop ends when the truncated value equals the target. For example,
        // a score of 1400 takes about two seconds, and a score of 0 skips the loop.
        while (totalScore != score)
        {
            // The tick plays on audioSource2 on any frame where audioSource is silent, so it does
            // not start while the title or hit sound is playing.
            if (!audioSource.isPlaying)
            {
                audioSource2.PlayOneShot(TypeWriteSound);
            }
                tempVal = Mathf.MoveTowards(tempVal, score, 700 * Time.deltaTime);
            totalScore = (int)tempVal;
            ScoreTxt.text = totalScore.ToString();
            yield return null;
        }




        yield return new WaitForSeconds(.5f);
        audioSource.PlayOneShot(hitSound);
        BonusObject.transform.localScale = Vector3.one * 2;
        BonusObject.SetActive(true);
        LeanTween.scale(BonusObject, Vector3.one, .5f).setEase(LeanTweenType.easeOutBack);

        // tempVal is reset before each later count, because the previous loop left it at the
        // previous target.
        tempVal = 0;
        while (totalBonus != bonus)
        {
            if (!audioSource.isPlaying)
            {
                audioSource2.PlayOneShot(TypeWriteSound);
            }
            tempVal = Mathf.MoveTowards(tempVal, bonus, 700 * Time.deltaTime);
            totalBonus = (int) tempVal;
            BonusRewardCash.text = totalBonus.ToString();
            yield return null;
        }

        yield return new WaitForSeconds(.5f);
        audioSource.PlayOneShot(hitSound);

        RewardPanel.transform.localScale = Vector3.one * 2;
        RewardPanel.SetActive(true);
        LeanTween.scale(RewardPanel, Vector3.one, .5f).setEase(LeanTweenType.easeOutBack);
        tempVal = 0;
        while (TotalCashReward != RewardCash)
        {
            if (!audioSource.isPlaying)
            {
                audioSource2.PlayOneShot(TypeWriteSound);
            }
            tempVal = Mathf.MoveTowards(tempVal, RewardCash, 700 * Time.deltaTime);
            TotalCashReward = (int)tempVal;
            LevelRewardCash.text = TotalCashReward.ToString();
            yield return null;
        }
        yield return new WaitForSeconds(.5f);
        
        audioSource.PlayOneShot(hitSound);
        
        ContinueBtn.transform.localScale = Vector3.one * 2;
        ContinueBtn.SetActive(true);
        LeanTween.scale(ContinueBtn, Vector3.one, .5f).setEase(LeanTweenType.easeOutBack);
        yield return new WaitForSeconds(.5f);
        audioSource.PlayOneShot(hitSound);
        
        DoubleRewardBtn.transform.localScale = Vector3.one * 2;
        DoubleRewardBtn.SetActive(true);
        LeanTween.scale(DoubleRewardBtn, Vector3.one, .5f).setEase(LeanTweenType.easeOutBack);
        yield return new WaitForSeconds(1f);
        // Ad hook at the end of the win animation; GameOver calls OnGameFail at the same point.
        AdsManager.Instance.OnGameComplete();
        yield return null;
    }

    /// <summary>
    /// Loss version: it has no reward panel and no Double Reward button. The bonus appears straight
    /// after the score with no pause or sound, and Continue appears after 0.2 s.
    /// </summary>
    public IEnumerator GameOver( int score, int bonus)
    {
        Title.SetActive(false);
        ScoreObject.SetActive(false);
        BonusObject.SetActive(false);
        ContinueBtn.SetActive(false);

        yield return new WaitForSeconds(.5f);
        audioSource.PlayOneShot(LevelTitle);
        Title.transform.localScale = Vector3.one * 2;
        Title.SetActive(true);
        LeanTween.scale(Title, Vector3.one, .5f).setEase(LeanTweenType.easeOutBack);


        yield return new WaitForSeconds(.5f);
        audioSource.PlayOneShot(hitSound);
        ScoreObject.transform.localScale = Vector3.one * 2;
        ScoreObject.SetActive(true);
        LeanTween.scale(ScoreObject, Vector3.one, .5f).setEase(LeanTweenType.easeOutBack);

        

        while (totalScore != score)
        {
            if (!audioSource.isPlaying)
            {
                audioSource2.PlayOneShot(TypeWriteSound);
            }
            tempVal = Mathf.MoveTowards(tempVal, score, 700 * Time.deltaTime);
            totalScore = (int)tempVal;
            ScoreTxt.text = totalScore.ToString();
            yield return null;
        }

        BonusObject.transform.localScale = Vector3.one * 2;
        BonusObject.SetActive(true);
        LeanTween.scale(BonusObject, Vector3.one, .5f).setEase(LeanTweenType.easeOutBack);

        tempVal = 0;
        while (totalBonus != bonus)
        {
            if (!audioSource.isPlaying)
            {
                audioSource2.PlayOneShot(TypeWriteSound);
            }
            tempVal = Mathf.MoveTowards(tempVal, bonus, 700 * Time.deltaTime);
            totalBonus = (int)tempVal;
            BonusRewardCash.text = totalBonus.ToString();
            yield return null;
        }

        yield return new WaitForSeconds(.2f);
        audioSource.PlayOneShot(hitSound);
        ContinueBtn.transform.localScale = Vector3.one * 2;
        ContinueBtn.SetActive(true);
        LeanTween.scale(ContinueBtn, Vector3.one, .5f).setEase(LeanTweenType.easeOutBack);
        yield return new WaitForSeconds(1f);
        AdsManager.Instance.OnGameFail();
        yield return null;
    }



    /// <summary>
    /// Review defaults to "NotDone" and ReviewCount to 0, but only when they are missing.
    /// ReviewCount goes up by one on every start, whatever GameStatus is.
    /// </summary>
    void Start ()
    {
        if (!PlayerPrefs.HasKey("Review"))
        {
            PlayerPrefs.SetString("Review", "NotDone");
        }
        if (!PlayerPrefs.HasKey("ReviewCount"))
        {
            PlayerPrefs.SetInt("ReviewCount", 0);
        }
        GameC = FindObjectOfType<GameController>();
        
        // A win also fills in the gold text right away, passes the earned XP to
        // GameController.UpdateXP, and starts the XP bar fill by setting isBoost.
        if (PlayerPrefs.GetString("GameStatus").Equals("GameUp"))
        {
            
            LevelRewardGold.text = PlayerPrefs.GetInt("GoldReward").ToString();
            BonusRewardCash.text = PlayerPrefs.GetInt("LevelBonus").ToString();
            StartCoroutine(ShowMissionComplete(PlayerPrefs.GetInt("PlayerGameScore"), PlayerPrefs.GetInt("LevelBonus"), PlayerPrefs.GetInt("CashReward")));
            GameC.UpdateXP(PlayerPrefs.GetInt("XpReward"));
            isBoost = true;
            targetXp = PlayerPrefs.GetInt("XpReward");
            XPNeededTxt.text = PlayerPrefs.GetInt("XpReward").ToString() + "/" + GameC.nextTargetXp;
            CollectButtton.SetActive(false);
            
        }
        else if (PlayerPrefs.GetString("GameStatus").Equals("GameOver"))
        {
            BonusRewardCash.text = PlayerPrefs.GetInt("LevelBonus").ToString();
            ScoreTxt.text = PlayerPrefs.GetInt("PlayerGameScore").ToString();
            StartCoroutine(GameOver(PlayerPrefs.GetInt("PlayerGameScore"), PlayerPrefs.GetInt("LevelBonus")));
        }
        PlayerPrefs.SetInt("ReviewCount", PlayerPrefs.GetInt("ReviewCount") + 1);
    }

    private void Update()
    {
        if (isBoost)
        {
            // After the first half second, timer stays above 0.5, so from then on xpBoost rises by
            // one every frame.
            timer += Time.deltaTime;
            if (timer >= .5f)
            {
                xpBoost++;
                // The fill is xpBoost over the level threshold; for example, 25 / 100 gives 0.25.
                xpBar.fillAmount = (float)xpBoost / GameC.nextTargetXp;
                XPReward.text = "LvL "+GameC.currentLvl.ToString();
                XPNeededTxt.text = xpBoost + "/" + GameC.nextTargetXp.ToString();
                // Reaching the level threshold stops the fill, plays the level-up effect and shows
                // the Collect button.
                if (xpBoost >= GameC.nextTargetXp)
                {
                    xpBar.fillAmount = 1;
                    isBoost = false;
                    LvLParticles.Play(true);
                    XPReward.text = "LvL " + GameC.currentLvl.ToString();
                    CollectButtton.SetActive(true);
                }
                // It also appears once the bar reaches the earned XP.
                if (xpBoost >= targetXp)
                {
                    xpBoost = targetXp;
                    isBoost = false;
                    CollectButtton.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Example: CashReward 500, LevelBonus 50 and counter 2 credit 1100 cash. Clearing isOver lets
    /// the next level's timer run.
    /// </summary>
    public void collectReward()
    {
        // The mission cash, bonus and gold are multiplied by counter, as the texts show them.
        GameC.UpdateCash((PlayerPrefs.GetInt("CashReward") + PlayerPrefs.GetInt("LevelBonus")) * counter);
        GameC.UpdateGold(PlayerPrefs.GetInt("GoldReward") * counter);
        GameC.UpdateScore(PlayerPrefs.GetInt("PlayerGameScore") * counter);
        GamePlayController.isOver = false;
        AdsManager.Instance.OnLoading();
        reset();
    }

    /// <summary>
    /// Only "completed" changes anything beyond the message. counter rises by one, so a second
    /// completion would show triple values, and the texts are redrawn from the stored keys.
    /// </summary>
    public void doubleReward(string msg)
    {
        messageBox.SetActive(true);
        if (msg.Equals("failed"))
        {
            messageBox.GetComponent<MessageBoxSady>().UpdateMessage("failed! reward can't be doubled.");
        }
        else if (msg.Equals("completed"))
        {
            messageBox.GetComponent<MessageBoxSady>().UpdateMessage("congrats! reward has been doubled.");
            counter++;
            LevelRewardCash.text = (PlayerPrefs.GetInt("CashReward") * counter).ToString();
            LevelRewardGold.text = (PlayerPrefs.GetInt("GoldReward") * counter).ToString();
            BonusRewardCash.text = (PlayerPrefs.GetInt("LevelBonus") * counter).ToString();
            ScoreTxt.text = (PlayerPrefs.GetInt("PlayerGameScore") * counter).ToString();
        }
        else if (msg.Equals("incomplete"))
        {
            messageBox.GetComponent<MessageBoxSady>().UpdateMessage("Interupted! reward can't be doubled");
        }
    }
    /// <summary>
    /// Unsubscribes itself first, so each button press handles a single ad result. A completed ad
    /// counts only when the reward type is Cash; a completed ad of another type shows no message.
    /// </summary>
    void doublerewardCallback(RewardVideoResults result, RewardType type, int rewardAmount)
    {
        AdsManager.Instance.OnRewardedVideoCallBack -= new AdsManager.OnRewardedVideo(doublerewardCallback);
        if (result.Equals(RewardVideoResults.Completed))
        {
            if (type.Equals(RewardType.Cash))
            {
                doubleReward("completed");
            }
        }
        else if (result.Equals(RewardVideoResults.Skipped))
        {
            doubleReward("incomplete");
        }
        else if (result.Equals(RewardVideoResults.Failed))
        {
            doubleReward("failed");
        }

    }

    /// <summary>
    /// Subscribes before showing the ad, so the callback is in place when the result arrives. The
    /// ad is requested as Cash with amount 100.
    /// </summary>
    public void doublerewardBtn()
    {
        AdsManager.Instance.OnRewardedVideoCallBack += new AdsManager.OnRewardedVideo(doublerewardCallback);
        AdsManager.Instance.ShowUnityAds_RewardedVideo(RewardType.Cash, 100);
    }

    /// <summary>
    /// Credits only LevelBonus as cash, plus the score without the multiplier. CashReward and
    /// GoldReward are not credited here.
    /// </summary>
    public void Continue()
    {
        GameC.UpdateCash(PlayerPrefs.GetInt("LevelBonus"));
        GameC.UpdateScore(PlayerPrefs.GetInt("PlayerGameScore"));
        AdsManager.Instance.OnLoading();
        AdsManager.Instance.HideBanner();
        GamePlayController.isOver = false;
        reset();
    }
    /// <summary>
    /// updateAchAndTasks runs before the reward keys are deleted. After deletion, later reads get
    /// 0, since PlayerPrefs.GetInt returns 0 for a missing key. The review prompt needs ReviewCount
    /// above 2. Since Start adds one per screen, that is the third result screen since the count
    /// was last 0.
    /// </summary>
    private void reset()
    {
        updateAchAndTasks();
        PlayerPrefs.DeleteKey("CashReward");
        PlayerPrefs.DeleteKey("GoldReward");
        PlayerPrefs.DeleteKey("LevelBonus");
        PlayerPrefs.DeleteKey("GameStatus");
        PlayerPrefs.DeleteKey("XpReward");
        PlayerPrefs.DeleteKey("PlayerGameScore");

        if(PlayerPrefs.GetString("Review") == "NotDone")
        {
            if(PlayerPrefs.GetInt("ReviewCount") > 2)
            {
                var _popUp = Instantiate(GameC.popup);
                _popUp.GetComponent<GenericPopUp>().setPopUp("Do you like the game?", "Please take a minute of your time to Review our game on the Google Playstore!", "REVIEW", "review");
                _popUp.gameObject.transform.SetParent(GameC.gameObject.transform, false);
                PlayerPrefs.SetInt("ReviewCount", 0);
            }
        }

        // Destroys the whole result screen object, which also ends its coroutines and Update.
        Destroy(gameObject);
        
    }

    /// <summary>
    /// SendMessageOptions.RequireReceiver makes Unity log an error if no component on
    /// GameController's object or its children has an UpdateRecords method.
    /// </summary>
    private void updateAchAndTasks()
    {
        GameC.gameObject.BroadcastMessage("UpdateRecords", SendMessageOptions.RequireReceiver);
    }
}
