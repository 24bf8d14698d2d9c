using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MainMenuTests : GameTest
{
    /// <summary>
    /// Builds a bare object holding only a Text, which is enough for GameController to write a
    /// label into.
    /// </summary>
    static Text Label(string name)
    {
        return new GameObject(name).AddComponent<Text>();
    }

    [Fact]
    public void EngineAndScriptsAlone_GameControllerStartsWithTheLevelTable()
    {
        // The canvas stays inactive while its fields are wired, so GameController's start-up code
        // runs only after every reference is set. Activating it and running one 0.02 s frame lets
        // it fill the labels from its defaults.
        GameObject canvas = new GameObject("Canvas");
        canvas.SetActive(false);
        GameController gc = canvas.AddComponent<GameController>();
        gc.callback = Label("Callback");
        gc.lvlTxt = Label("Level");
        gc.xpText = Label("XP");
        gc.goldTxt = Label("Gold");
        gc.cashTxt = Label("Cash");
        gc.scoreTxt = Label("Score");
        gc.xpBar = new GameObject("XPBar").AddComponent<Image>();
        gc.energyBar = new GameObject("EnergyBar").AddComponent<Image>();
        gc.CashEffect = new GameObject("CashEffect").AddComponent<ParticleSystem>();
        gc.GoldEffect = new GameObject("GoldEffect").AddComponent<ParticleSystem>();
        gc.Tasks = new GameObject[0];
        gc.Menues = new GameObject[0];
        canvas.SetActive(true);
        Host.Frame(0.02f);

        Assert.Equal("1500", gc.cashTxt.text);
        Assert.Equal("100", gc.goldTxt.text);
        Assert.Equal("0/100", gc.xpText.text);
    }

    [Fact]
    public void Start_WritesDefaultsShowsHeaderAndMainMenu_AndOpensTheResultScreenOnGameStatus()
    {
        StartMain();
        Assert.Equal("1500", Text("Cash"));
        Assert.Equal("100", Text("Gold"));
        Assert.Equal("0/100", Text("XP"));
        Assert.Equal("1", Text("Level"));
        Assert.Equal(1f, Get<Image>("EnergyBar").fillAmount);
        Assert.Equal(1f, Alpha("MainMenu"));
        Assert.Equal(10, PlayerPrefs.GetInt("curr_energy"));
        Assert.Null(Find("GameUp Menu"));

        // With GameStatus set to GameUp, loading Main again opens mission selection and creates
        // the result menu, which the first load, without the key, did not.
        PlayerPrefs.SetString("GameStatus", "GameUp");
        StartMain();
        Assert.Equal(1f, Alpha("MissionSelection"));
        Assert.Equal(0f, Alpha("MainMenu"));
        Assert.NotNull(Find("GameUp Menu").GetComponent<GameUp>());
    }

    [Fact]
    public void Menus_FadeInOutAndBackLeadsToTheRightMenu()
    {
        StartMain();
        // Menu changes fade over time, so half a second passes before alphas are read. The menu
        // left behind also stops being interactable.
        Do("call Canvas OpenMenu Settings", "wait 0.5");
        Assert.Equal(1f, Alpha("Settings"));
        Assert.Equal(0f, Alpha("MainMenu"));
        Assert.False(Get<CanvasGroup>("MainMenu").interactable);

        Do("call Canvas Back", "wait 0.5");
        Assert.Equal(1f, Alpha("MainMenu"));
        Assert.Equal(0f, Alpha("Settings"));

        // Back from mission selection leads to the gun store, not to the main menu it was opened
        // from.
        Do("call Canvas OpenMenu MissionSelection", "wait 0.5", "call Canvas Back", "wait 0.5");
        Assert.Equal(1f, Alpha("GunStore"));

        // Tasks switch at once, with no wait, and opening one hides the other.
        Do("call Canvas OpenTask DailyTask");
        Assert.Equal(1f, Alpha("DailyTask"));
        Assert.Equal(0f, Alpha("ContractTask"));
    }

    [Fact]
    public void ExitPrompt_EscapeOpensOnePromptAndYesQuits()
    {
        StartMain();
        Do("key Escape");
        GenericPopUp exit = Get<GenericPopUp>("Exit");
        Assert.Equal("Do you want to exit?", exit.msg.text);
        Assert.Equal("quit", exit.action);

        // With the prompt open, Back and a second Escape still leave a single GenericPopUp, so
        // repeated requests don't stack prompts.
        Do("call Canvas Back", "key Escape");
        Assert.Equal(1, Count<GenericPopUp>());

        // The prompt's action is "quit", so confirming it sets the host's quit flag.
        Do("call Exit PopUpAction");
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void ExitPrompt_BackOnTheMainMenuOpensIt()
    {
        StartMain();
        Do("call Canvas Back");
        Assert.Equal("quit", Get<GenericPopUp>("Exit").action);
    }

    [Fact]
    public void CashAndGold_CountersRunThenStoreAndBuyingSpends()
    {
        StartMain();
        // After one 0.02 s frame the label has counted only 10 of the 250, while the stored total
        // still holds 1500. The label counts up first and the total is stored later.
        Do("call Canvas UpdateCash 250", "wait 0.02");
        Assert.Equal("1510", Text("Cash"));
        Assert.Equal(1500, PlayerPrefs.GetInt("total_cash"));
        // Grants made while counters run still add up: cash 1500 + 250 + 50 = 1800, gold 100 + 5 +
        // 2 = 107.
        Do("call Canvas UpdateGold 5", "wait 0.2", "call Canvas UpdateCash 50", "call Canvas UpdateGold 2", "wait 2");
        Assert.Equal("1800", Text("Cash"));
        Assert.Equal(1800, PlayerPrefs.GetInt("total_cash"));
        Assert.Equal("107", Text("Gold"));

        GameController gc = Get<GameController>("Canvas");
        // Buying spends from those totals: 1800 - 1000 leaves 800 cash, and 107 - 5 leaves 102
        // gold.
        Assert.True(gc.buyFromCash(1000));
        Assert.True(gc.buyFromGold(5));
        Assert.Equal("800", Text("Cash"));
        Assert.Equal(102, PlayerPrefs.GetInt("total_gold"));
    }

    [Fact]
    public void Buying_RefusesWithoutChangingAnything()
    {
        StartMain();
        GameController gc = Get<GameController>("Canvas");
        // Each price is one more than the starting amount (1500 cash, 100 gold), the smallest case
        // that must be refused.
        Assert.False(gc.buyFromCash(1501));
        Assert.False(gc.buyFromGold(101));
        Assert.Equal(1500, PlayerPrefs.GetInt("total_cash"));
        Assert.Equal("100", Text("Gold"));
    }

    [Fact]
    public void XpLevelScore_LevelUpKeepsTheSurplusAndReadsTheNextNeed()
    {
        StartMain();
        // 120 XP at level 1 fills the 100 needed and carries 20 into level 2, whose need is 200,
        // so the bar reads 20 / 200 = 0.1.
        Do("call Canvas UpdateXP 120");
        Assert.Equal("20/200", Text("XP"));
        Assert.Equal("2", Text("Level"));
        Assert.Equal(20, PlayerPrefs.GetInt("curr_xp"));
        Assert.Equal(0.1f, Get<Image>("XPBar").fillAmount, 3);
        // 500 more makes 520: level 2 takes 200, level 3 takes 300, and 20 remain toward level 4's
        // need of 400.
        Do("call Canvas UpdateXP 500");
        Assert.Equal("20/400", Text("XP"));
        Assert.Equal("4", Text("Level"));

        // UpdateLevel adds levels directly, 4 + 1 = 5, and reports the change in the callback
        // label.
        Do("call Canvas UpdateLevel 1", "call Canvas UpdateScore 50");
        Assert.Equal("Level 1 Up", Text("Callback"));
        Assert.Equal("5", Text("Level"));
        Assert.Equal("50", Text("Score"));
    }

    [Fact]
    public void Energy_SpendingAndBuyingOneForHundredCash()
    {
        StartMain();
        // Energy counts down from the full 10, and the bar shows the share of 10: 7 / 10 = 0.7.
        Do("call Canvas UpdateEnergy 3");
        Assert.Equal(7, PlayerPrefs.GetInt("curr_energy"));
        Assert.Equal(0.7f, Get<Image>("EnergyBar").fillAmount, 3);

        Do("call Canvas PurchaseEnergy");
        Assert.Equal("Purchase Energy", Get<GenericPopUp>("EnergyPurchase").title.text);
        // Confirming the purchase pays 100 cash for one energy (1500 to 1400, 7 to 8) and closes
        // the pop-up after a short wait.
        Do("call EnergyPurchase PopUpAction", "wait 0.1");
        Assert.Equal(1400, PlayerPrefs.GetInt("total_cash"));
        Assert.Equal(8, PlayerPrefs.GetInt("curr_energy"));
        Assert.Null(Find("EnergyPurchase"));
    }

    [Fact]
    public void Energy_FullOrTooPoorGetsAPopupAndBelowZeroResetsToTen()
    {
        StartMain();
        Do("call Canvas PurchaseEnergy");
        Assert.Equal("Energy FULL", Get<GenericPopUp>("EnergyPurchase").title.text);

        Do("call Canvas UpdateEnergy 1");
        // Spending 1 energy makes room, and buying for 1450 leaves 50 cash, less than the 100 that
        // one energy costs, so the insufficient-cash pop-up opens instead.
        Get<GameController>("Canvas").buyFromCash(1450);
        Do("call Canvas PurchaseEnergy");
        Assert.Equal("Insufficient Cash", Get<GenericPopUp>("NotEnoughCash").title.text);

        // Spending 15 from 9 would reach -6; below zero the energy resets to 10 and the bar fills
        // again.
        Do("call Canvas UpdateEnergy 15");
        Assert.Equal(10, PlayerPrefs.GetInt("curr_energy"));
        Assert.Equal(1f, Get<Image>("EnergyBar").fillAmount);
    }

    [Fact]
    public void UnlockAllLevels_CompletesTheStoredSeasonAndSeries()
    {
        PlayerPrefs.SetString("GPSeason", "S2");
        PlayerPrefs.SetString("GPSeries", "Support");
        StartMain();
        // The key is built from the stored season and series, so S2 and Support give
        // S2Support_LevelComp.
        Do("call Canvas UnlockAllLevels");
        Assert.Equal(21, PlayerPrefs.GetInt("S2Support_LevelComp"));
    }

    [Fact]
    public void FreeCash_OnlyACompletedRewardedVideoPaysItsAmount()
    {
        StartMain();
        // With the ad answer left as it starts, nothing is paid; only the Completed answer adds
        // 100.
        Do("call Canvas freeCashButton", "wait 1");
        Assert.Equal(1500, PlayerPrefs.GetInt("total_cash"));
        AdsManager.Instance.RewardedVideoAnswer = RewardVideoResults.Completed;
        Do("call Canvas freeCashButton", "wait 1");
        Assert.Equal("1600", Text("Cash"));
        Assert.Equal(1600, PlayerPrefs.GetInt("total_cash"));
    }

    [Fact]
    public void PopUpActions_OkClosesPolicyYesAgreesAddrewardPays()
    {
        StartMain();
        // The full-energy pop-up's action only closes it and charges nothing.
        Do("call Canvas PurchaseEnergy", "call EnergyPurchase PopUpAction", "wait 0.1");
        Assert.Null(Find("EnergyPurchase"));
        Assert.Equal(1500, PlayerPrefs.GetInt("total_cash"));

        // setPopUp gives the open pop-up new words and the action PolicyYes, which stores
        // PolicyAgreed as 1 when confirmed.
        Do("call Canvas PurchaseEnergy", "call EnergyPurchase setPopUp Policy Agree? Yes PolicyYes", "call EnergyPurchase PopUpAction");
        Assert.Equal(1f, PlayerPrefs.GetFloat("PolicyAgreed"));

        // The addreward action pays the same 100 as a completed free-cash video.
        Do("wait 0.1", "call Canvas PurchaseEnergy", "call EnergyPurchase setPopUp Reward Take OK addreward",
            "call EnergyPurchase PopUpAction", "wait 1");
        Assert.Equal(1600, PlayerPrefs.GetInt("total_cash"));
    }

    static void MissionComplete()
    {
        // Writes what a finished mission leaves behind; the ten seconds passed to StartMain give
        // the result screen time to finish counting up.
        PlayerPrefs.SetString("GameStatus", "GameUp");
        PlayerPrefs.SetInt("CashReward", 500);
        PlayerPrefs.SetInt("GoldReward", 20);
        PlayerPrefs.SetInt("XpReward", 50);
        PlayerPrefs.SetInt("LevelBonus", 30);
        PlayerPrefs.SetInt("PlayerGameScore", 1400);
        StartMain(10f);
    }

    [Fact]
    public void MissionComplete_CountsUpFillsXpAndCollectPaysAndClears()
    {
        MissionComplete();
        // The counted-up screen shows the score, the 30 bonus and the 500 cash reward. 50 XP of
        // the 100 needed at level 1 fills half the bar.
        Assert.Equal("1400", Text("ScoreTxt"));
        Assert.Equal("30", Text("BonusRewardCash"));
        Assert.Equal("500", Text("LevelRewardCash"));
        Assert.Equal(0.5f, Get<Image>("ResultXPBar").fillAmount);
        Assert.Equal("50/100", Text("XP"));
        Assert.NotNull(Find("Collect"));

        // Collecting pays 1500 + 500 + 30 = 2030 cash and 100 + 20 = 120 gold, removes the reward
        // keys and GameStatus, and closes the result menu.
        Do("call \"GameUp Menu\" collectReward", "wait 3");
        Assert.Equal("2030", Text("Cash"));
        Assert.Equal("120", Text("Gold"));
        Assert.Equal("1400", Text("Score"));
        Assert.False(PlayerPrefs.HasKey("CashReward"));
        Assert.False(PlayerPrefs.HasKey("GameStatus"));
        Assert.Null(Find("GameUp Menu"));
    }

    [Fact]
    public void MissionComplete_XpPastTheNextLevelStopsAtItAndStillShowsCollect()
    {
        // 1100 XP is more than the need at level 5, so the bar stops at the full requirement and
        // Collect is still offered. The 25 seconds leave room for the long count.
        PlayerPrefs.SetInt("curr_lvl", 5);
        PlayerPrefs.SetString("GameStatus", "GameUp");
        PlayerPrefs.SetInt("XpReward", 1100);
        StartMain(25f);
        Assert.Equal("700/700", Text("XPNeededTxt"));
        Assert.NotNull(Find("Collect"));
    }

    [Fact]
    public void GameOver_ContinuePaysBonusAndScore()
    {
        PlayerPrefs.SetString("GameStatus", "GameOver");
        PlayerPrefs.SetInt("LevelBonus", 30);
        PlayerPrefs.SetInt("PlayerGameScore", 200);
        // GameStatus GameOver builds a GameOver screen under the same object name that GameUp
        // uses.
        StartMain(4f);
        Assert.NotNull(Find("GameUp Menu").GetComponent<GameOver>());
        Assert.Equal("200", Text("ScoreTxt"));
        Assert.NotNull(Find("ContinueBtn"));

        // Continue pays only the bonus, 1500 + 30 = 1530, and posts the score.
        Do("call \"GameUp Menu\" Continue", "wait 1");
        Assert.Equal("1530", Text("Cash"));
        Assert.Equal("200", Text("Score"));
        Assert.False(PlayerPrefs.HasKey("LevelBonus"));
    }

    [Fact]
    public void DoubleReward_ACompletedAdDoublesTheRewardThatCollectPays()
    {
        MissionComplete();
        AdsManager.Instance.RewardedVideoAnswer = RewardVideoResults.Completed;
        // A completed video doubles the rewards shown, 500 to 1000 cash and 20 to 40 gold.
        Do("call \"GameUp Menu\" doublerewardBtn", "wait 5");
        Assert.Equal("congrats! reward has been doubled.", Text("BoxText"));
        Assert.Equal("1000", Text("LevelRewardCash"));
        Assert.Equal("40", Text("LevelRewardGold"));

        Do("call \"GameUp Menu\" collectReward", "wait 5");
        // The expected cash is the starting 1500, 100, the doubled 1000, and 60 (twice the 30
        // bonus); gold is 100 + 40 = 140.
        Assert.Equal(1500 + 100 + 1000 + 60, PlayerPrefs.GetInt("total_cash"));
        Assert.Equal(140, PlayerPrefs.GetInt("total_gold"));
    }

    [Theory]
    [InlineData(RewardVideoResults.Failed, "failed! reward can't be doubled.")]
    [InlineData(RewardVideoResults.Skipped, "Interupted! reward can't be doubled")]
    public void DoubleReward_AnUnfinishedAdSaysWhyAndKeepsTheReward(RewardVideoResults answer, string message)
    {
        // Failed and Skipped answers each show their own message and leave the reward at 500.
        MissionComplete();
        AdsManager.Instance.RewardedVideoAnswer = answer;
        Do("call \"GameUp Menu\" doublerewardBtn", "wait 5");
        Assert.Equal(message, Text("BoxText"));
        Assert.Equal("500", Text("LevelRewardCash"));
    }

    [Fact]
    public void ReviewPrompt_ComesAfterMoreThanTwoResultsThenCountsAgain()
    {
        PlayerPrefs.SetString("GameStatus", "GameOver");
        // The count starts at 1 and each Continue adds one. Reaching 2 is not more than two, so no
        // prompt opens; the next result makes 3, opens the review prompt and resets the count to
        // 0.
        PlayerPrefs.SetInt("ReviewCount", 1);
        StartMain(4f);
        Do("call \"GameUp Menu\" Continue", "wait 0.1");
        Assert.Equal(0, Count<GenericPopUp>());
        Assert.Equal(2, PlayerPrefs.GetInt("ReviewCount"));

        PlayerPrefs.SetString("GameStatus", "GameOver");
        StartMain(4f);
        Do("call \"GameUp Menu\" Continue", "wait 0.1");
        Assert.Equal("Do you like the game?", Host.ActiveObjects().Select(g => g.GetComponent<GenericPopUp>()).Single(p => p != null).title.text);
        Assert.Equal(0, PlayerPrefs.GetInt("ReviewCount"));
    }

    [Fact]
    public void DailyBonus_ShowsOncePerDayAndClaimingPays()
    {
        StartMain();
        // A fresh save can claim only the first day.
        Assert.True(Get<Button>("Day1").interactable);
        Assert.False(Get<Button>("Day2").interactable);

        // Claiming day 1 pays 100 cash, marks it claimed and stores status 1. Loading Main again
        // on the same day leaves the bonus panel out.
        Do("call DailyBonus RewardCollected_Day1", "wait 1");
        Assert.NotNull(Find("Claimed1"));
        Assert.Equal(1, PlayerPrefs.GetInt("DailyBonusStatus"));
        Assert.Equal(1600, PlayerPrefs.GetInt("total_cash"));

        StartMain();
        Assert.Null(Find("DailyBonus"));
    }

    [Fact]
    public void DailyBonus_StartsAgainAfterTheSeventhDay()
    {
        PlayerPrefs.SetInt("DailyBonusStatus", 7);
        // The stored time is a DateTime written with ToBinary one day back, so a new claim is due.
        // Because day 7 was the last claim, the status restarts at 0 and no day shows as claimed.
        PlayerPrefs.SetString("DailyBonusTime", System.DateTime.Now.AddDays(-1).ToBinary().ToString());
        StartMain();
        Assert.Equal(0, PlayerPrefs.GetInt("DailyBonusStatus"));
        Assert.True(Get<Button>("Day1").interactable);
        Assert.Null(Find("Claimed7"));
    }

    [Fact]
    public void GameControllerSingleton_IsTheSceneObjectOfTheLoadedScene()
    {
        // Loading Main a second time must point Instance at the new scene's object, not at the one
        // from the first load.
        StartMain();
        Assert.Same(Get<GameControllerSingleton>("GameControllerSingleton"), GameControllerSingleton.Instance);
        StartMain();
        Assert.Same(Get<GameControllerSingleton>("GameControllerSingleton"), GameControllerSingleton.Instance);
    }
}
