/*
 * Shows a seven-day reward panel and records claims through a CheckDailyBonuns object found in the
 * scene. Awake disables every day button, writes each day's amount into its label, and marks the
 * days already claimed, using the count from CurrentGiftStatus. ActiveRewardImage then enables the
 * button at that count. Each per-day handler reports that day's amount, marks and locks its
 * button, and plays the coin effect. Both lists are read at indexes 0 to 6, so each needs at least
 * seven entries in matching day order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class DailyBonusUiController : MonoBehaviour {

    /// <summary>
    /// Set only in Awake; the claim handlers and ActiveRewardImage use it without a null check.
    /// </summary>
    CheckDailyBonuns refCheckDailyBonus;
    public List<Button> RewardImages;
    public List<int> RewardAmount;
    public GameObject CoinsEffect;
    public AudioClip CoinSound;
	// Use this for initialization
	void Start () {
		
	}

    private void Awake()
    {
        // Setup runs only when a CheckDailyBonuns object exists in the scene; otherwise the
        // buttons keep their editor state.
        refCheckDailyBonus = FindObjectOfType<CheckDailyBonuns>();
        if (refCheckDailyBonus != null)
        {
            int tempStatus = refCheckDailyBonus.CurrentGiftStatus();
            for (int i = 0; i < 7; i++)
            {
                RewardImages[i].interactable = false;
                // The second child holds the amount label, so an amount of 50 shows as "X50".
                RewardImages[i].gameObject.transform.GetChild(1).transform.gameObject.GetComponent<Text>().text = "X" + RewardAmount[i];
                print("name is :"+RewardImages[i].gameObject.transform.GetChild(1).transform.gameObject.name.ToString());
            }
            if (tempStatus != 0)
            {
                // The status counts the days already claimed; a status of 3 shows the first
                // child's mark on days 1 to 3.
                for (int i = 0; i < tempStatus; i++)
                {
                    RewardImages[i].gameObject.transform.GetChild(0).transform.gameObject.SetActive(true);
                }
            }

        }
    }

    // Update is called once per frame
    void Update () {
		
	}
    public void ClosePress()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Unlike days 2 to 7, day 1 does not call AdsManager.OnExitScreen.
    /// </summary>
    public void RewardCollected_Day1()
    {
       
        refCheckDailyBonus.RewardCollected(RewardAmount[0]);
        RewardImages[0].gameObject.transform.GetChild(0).transform.gameObject.SetActive(true);
        RewardImages[0].interactable = false;
        ShowCoins_Effect_And_Sound(0);
    }
    public void RewardCollected_Day2()
    {

        refCheckDailyBonus.RewardCollected(RewardAmount[1]);
        RewardImages[1].gameObject.transform.GetChild(0).transform.gameObject.SetActive(true);
        RewardImages[1].interactable = false;
        ShowCoins_Effect_And_Sound(1);
        AdsManager.Instance.OnExitScreen();
    }
    public void RewardCollected_Day3()
    {

        refCheckDailyBonus.RewardCollected(RewardAmount[2]);
        RewardImages[2].gameObject.transform.GetChild(0).transform.gameObject.SetActive(true);
        RewardImages[2].interactable = false;
        ShowCoins_Effect_And_Sound(2);
        AdsManager.Instance.OnExitScreen();
    }
    public void RewardCollected_Day4()
    {

        refCheckDailyBonus.RewardCollected(RewardAmount[3]);
        RewardImages[3].gameObject.transform.GetChild(0).transform.gameObject.SetActive(true);
        RewardImages[3].interactable = false;
        ShowCoins_Effect_And_Sound(3);
        AdsManager.Instance.OnExitScreen();
    }
    public void RewardCollected_Day5()
    {

        refCheckDailyBonus.RewardCollected(RewardAmount[4]);
        RewardImages[4].gameObject.transform.GetChild(0).transform.gameObject.SetActive(true);
        RewardImages[4].interactable = false;
        ShowCoins_Effect_And_Sound(4);
        AdsManager.Instance.OnExitScreen();
    }
    public void RewardCollected_Day6()
    {

        refCheckDailyBonus.RewardCollected(RewardAmount[5]);
        RewardImages[5].gameObject.transform.GetChild(0).transform.gameObject.SetActive(true);
        RewardImages[5].interactable = false;
        ShowCoins_Effect_And_Sound(5);
        AdsManager.Instance.OnExitScreen();
    }
    public void RewardCollected_Day7()
    {

        refCheckDailyBonus.RewardCollected(RewardAmount[6]);
        RewardImages[6].gameObject.transform.GetChild(0).transform.gameObject.SetActive(true);
        RewardImages[6].interactable = false;
        ShowCoins_Effect_And_Sound(6);
        AdsManager.Instance.OnExitScreen();
    }

    public void ShowCoins_Effect_And_Sound(int id)
    {
        GameObject tempObj = Instantiate(CoinsEffect);

        // Passing false makes the effect keep its local layout under the button rather than its
        // world position.
        tempObj.transform.SetParent(RewardImages[id].gameObject.transform,false);
        AudioSource.PlayClipAtPoint(CoinSound, Camera.main.transform.position);
        print("particle has been shown");
        // The effect instance is removed after 3 seconds, so repeated claims do not leave copies
        // behind.
        Destroy(tempObj, 3);
    }
    public void ActiveRewardImage()
    {
        // The claimed count is used as the index of the next day; a status of 2 enables
        // RewardImages[2], the day 3 button.
        int id = refCheckDailyBonus.CurrentGiftStatus();
        RewardImages[id].interactable = true;
    
    }
}
