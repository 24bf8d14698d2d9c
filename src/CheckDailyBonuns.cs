using System;
using UnityEngine;

/// <summary>
/// Keeps the daily bonus: how many days were claimed (0 to 7) and when the last one was. Shows the
/// panel on a day that has not been claimed yet.
/// </summary>
public class CheckDailyBonuns : MonoBehaviour
{
    public GameObject DailyBonusPanel;

    void Start()
    {
        if (!PlayerPrefs.HasKey("DailyBonusTime") || DateTime.FromBinary(long.Parse(PlayerPrefs.GetString("DailyBonusTime"))).Date < DateTime.Now.Date)
        {
            // After the seventh day the count starts again.
            if (CurrentGiftStatus() >= 7)
            {
                PlayerPrefs.SetInt("DailyBonusStatus", 0);
            }
            DailyBonusPanel.SetActive(true);
            DailyBonusPanel.GetComponent<DailyBonusUiController>().ActiveRewardImage();
        }
    }

    public int CurrentGiftStatus()
    {
        return PlayerPrefs.GetInt("DailyBonusStatus");
    }

    public void RewardCollected(int amount)
    {
        PlayerPrefs.SetInt("DailyBonusStatus", CurrentGiftStatus() + 1);
        PlayerPrefs.SetString("DailyBonusTime", DateTime.Now.ToBinary().ToString());
        FindObjectOfType<GameController>().UpdateCash(amount);
    }
}
