/*
 * Keeps the player's cash, gold, XP, level, energy and score in PlayerPrefs and mirrors them into
 * header texts and fill bars. setHeaderUI is the central writer: it adds a delta to a stored key
 * and redraws that key's display. The XP needed for the stored level is read from the PlayerLevels
 * XML resource into xpNeeded. Start seeds missing keys, loads that XML, shows MainMenu, draws
 * every header and, depending on the stored GameStatus, opens an overlay. Cash and gold gains
 * count up frame by frame in Update and reach PlayerPrefs only when the count ends; menus
 * cross-fade through CanvasGroup alpha, also in Update.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Xml;
using System.IO;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Text that UpdateLevel writes its level-up message into.
    /// </summary>
    public Text callback;
    /// <summary>
    /// Prefab with a GenericPopUp, instantiated for the exit, purchase and insufficient-cash
    /// dialogs.
    /// </summary>
    public GameObject popup;
    [Space(10)]
    [Header("	UI Level & XP ")]
    public Text lvlTxt;
    public int currentLvl;
    public Text xpText;
    public int currentXp;
    public int nextTargetXp;
    public Image xpBar;
    [Space(10)]
    [Header("	UI Energy ")]
    public int currentEnergy;
    public int TotalEnergy;
    public Image energyBar;
    [Space(10)]
    [Header("	UI Assets ")]
    public Text goldTxt;
    public Text cashTxt;
    public Text scoreTxt;
    [Space(10)]
    [Header("	UI Menues ")]
    public GameObject GameUp;
    public GameObject GameOver;
    /// <summary>
    /// Tasks and Menues are matched against the name passed to OpenTask, OpenMenu and Back, so
    /// those names must match the GameObject names exactly.
    /// </summary>
    public GameObject[] Tasks;
    public GameObject[] Menues;
    public string CurrentMenuName = string.Empty;
    public int xpNeeded;
    public int levelNo;
    private float timerCash = 0;
    private float timerGold = 0;
    public ParticleSystem CashEffect;
    public ParticleSystem GoldEffect;
    /// <summary>
    /// Menus fading in and fading out; Update moves each alpha toward its target until they are
    /// equal.
    /// </summary>
    CanvasGroup currentAlphaObj = null;
    CanvasGroup preAlphaObj = null;
    float nextTargetAlpha = 0, preTargetAlpha = 0;
    /// <summary>
    /// For each counter, Target is the total the display stops at, Current is the number shown
    /// while counting, and Value is the pending delta committed through setHeaderUI at the end.
    /// </summary>
    int cashTarget = 0;
    int cashCurrent = 0;
    int cashValue = 0;
    int goldTarget = 0;
    int goldCurrent = 0;
    int goldValue = 0;
    int xpTarget = 0;
    int xpCurrent = 0;
    int xpValue = 0;
    int lvlTarget = 0;
    int lvlCurrent = 0;
    int lvlValue = 0;
    bool isCounter = false;
    bool isCashUpdated = false;
    bool isGoldUpdated = false;
    bool isXpUpdated = false;
    bool isLevelUpdated = false;
    void checkFileExists(string file)
    {
        if (File.Exists(getPath(file) + ".xml"))
        {
            readingXmlData(File.ReadAllText(getPath(file) + ".xml"));
        }
    }

    string getPath(string name)
    {
        return Application.persistentDataPath + name;
    }


    /// <summary>
    /// Takes the XML text, not a path. It scans the children of the document's last node's last
    /// child for an element named "xp_" plus the stored curr_lvl, and reads xp_need and
    /// player_level from it. If no element matches, xpNeeded and levelNo keep their old values;
    /// int.Parse throws on non-numeric text.
    /// </summary>
    void readingXmlData(string file)
    {
        XmlDocument xmldoc = new XmlDocument();
        xmldoc.LoadXml(file);
        XmlNode mainNode = xmldoc.LastChild.LastChild;

        int listLen = mainNode.ChildNodes.Count;
        for (int i = 0; i < listLen; i++)
        {
            XmlNode getNode = mainNode.ChildNodes.Item(i);
            if (getNode.Name.Equals("xp_" + PlayerPrefs.GetInt("curr_lvl").ToString()))
            {
                for (int j = 0; j < getNode.ChildNodes.Count; j++)
                {

                    XmlNode childItem = getNode.ChildNodes.Item(j);
                    if (childItem.Name == "xp_need")
                    {
                        xpNeeded = int.Parse(childItem.InnerText);
                    }
                    if (childItem.Name == "player_level")
                    {
                        levelNo = int.Parse(childItem.InnerText);

                    }

                }

            }
        }
    }

    string GetiPhoneDocumentsPath()
    {
        // Your game has read+write access to /var/mobile/Applications/XXXXXXXX-XXXX-XXXX-XXXX-XXXXXXXXXXXX/Documents
        // Application.dataPath returns              /var/mobile/Applications/XXXXXXXX-XXXX-XXXX-XXXX-XXXXXXXXXXXX/myappname.app/Data
        // Strip "/Data" from path 
        string path = Application.dataPath.Substring(0, Application.dataPath.Length - 5);
        // Strip application name
        path = path.Substring(0, path.LastIndexOf('/'));
        return path + "/Documents";
    }

    void freeCashButtonCallBack(RewardVideoResults result, RewardType type, int rewardAmount)
    {
        AdsManager.Instance.OnRewardedVideoCallBack -= freeCashButtonCallBack;
        if (result.Equals(RewardVideoResults.Completed) && type.Equals(RewardType.Cash))
        {
        }
    }

    public void freeCashButton()
    {
        // Cash from the video reaches the player through CollectRewards, subscribed in OnEnable;
        // the handler added here removes itself when it is called.
        AdsManager.Instance.OnRewardedVideoCallBack += freeCashButtonCallBack;
        AdsManager.Instance.ShowUnityAds_RewardedVideo(RewardType.Cash, 100);
    }

    void setDefaultGamePrefs()
    {

        // Manage hunt
        if (!PlayerPrefs.HasKey("hunt"))
        {
            PlayerPrefs.SetInt("hunt", 0);
        }

        // Manage Gold
        if (!PlayerPrefs.HasKey("total_gold"))
        {
            PlayerPrefs.SetInt("total_gold", 100);
        }
        // Manage Cash
        if (!PlayerPrefs.HasKey("total_cash"))
        {
            PlayerPrefs.SetInt("total_cash", 1500);
        }
        // Manage Energy
        if (!PlayerPrefs.HasKey("total_energy"))
        {
            PlayerPrefs.SetInt("total_energy", 10);
        }
        // Manage Energy
        if (!PlayerPrefs.HasKey("curr_energy"))
        {
            PlayerPrefs.SetInt("curr_energy", 10);
        }
        // Manage XP
        if (!PlayerPrefs.HasKey("curr_xp"))
        {
            PlayerPrefs.SetInt("curr_xp", 0);
        }

        // Manage Level
        if (!PlayerPrefs.HasKey("curr_lvl"))
        {
            PlayerPrefs.SetInt("curr_lvl", 1);
        }
    }

    /// <summary>
    /// Dispatches on the type string; an unknown type changes nothing. A value of 0 only redraws
    /// the display from the stored value.
    /// </summary>
    void setHeaderUI(string type, int value)
    {

        if (type == "lvl")
        {
            PlayerPrefs.SetInt("curr_lvl", PlayerPrefs.GetInt("curr_lvl") + value);
            currentLvl = PlayerPrefs.GetInt("curr_lvl");
            lvlTxt.text = currentLvl.ToString();
        }

        if (type == "xp")
        {
            PlayerPrefs.SetInt("curr_xp", PlayerPrefs.GetInt("curr_xp") + value);
            currentXp = PlayerPrefs.GetInt("curr_xp");
            nextTargetXp = xpNeeded;
            xpText.text = currentXp.ToString() + "/" + nextTargetXp.ToString();
            xpBar.fillAmount = (float)((float)currentXp / (float)nextTargetXp);
            // Example: xpNeeded 100, stored 90, value 30 gives 120, so 20 is stored, the level
            // goes up by one, and xpNeeded is reloaded for the new level.
            if (currentXp >= nextTargetXp)
            {
                int tValue = currentXp - nextTargetXp;
                PlayerPrefs.SetInt("curr_xp", tValue);
                currentXp = PlayerPrefs.GetInt("curr_xp");
                setHeaderUI("lvl", 1);
                TextAsset playerXml = Resources.Load("CustomData/PlayerLevels") as TextAsset;
                readingXmlData(playerXml.text);
                // The refresh with 0 checks the surplus against the new need, so it recurses only
                // while the surplus covers that level too.
                setHeaderUI("xp", 0);
                nextTargetXp = xpNeeded;
                xpText.text = currentXp.ToString() + "/" + nextTargetXp.ToString();
                xpBar.fillAmount = (float)((float)currentXp / (float)nextTargetXp);


            }
        }


        if (type == "gold")
        {

            PlayerPrefs.SetInt("total_gold", PlayerPrefs.GetInt("total_gold") + value);
            goldTxt.text = PlayerPrefs.GetInt("total_gold").ToString();
        }

        if (type == "cash")
        {

            PlayerPrefs.SetInt("total_cash", PlayerPrefs.GetInt("total_cash") + value);
            cashTxt.text = PlayerPrefs.GetInt("total_cash").ToString();
        }

        if (type == "energy")
        {

            // Energy subtracts value instead of adding it, so callers pass the energy spent.
            PlayerPrefs.SetInt("curr_energy", PlayerPrefs.GetInt("curr_energy") - value);
            currentEnergy = PlayerPrefs.GetInt("curr_energy");
            TotalEnergy = PlayerPrefs.GetInt("total_energy");
            // Example: stored 0 and value 1 gives -1, so energy is reset to 10 and the bar is
            // redrawn with a zero delta.
            if (currentEnergy < 0)
            {
                PlayerPrefs.SetInt("curr_energy", 10);
                currentEnergy = PlayerPrefs.GetInt("curr_energy");
                setHeaderUI("energy", 0);

            }
            // The bar is the ratio to total_energy, which defaults to 10.
            energyBar.fillAmount = (float)((float)currentEnergy / (float)TotalEnergy);
        }

        if (type == "score")
        {

            PlayerPrefs.SetInt("player_score", PlayerPrefs.GetInt("player_score") + value);
            scoreTxt.text = PlayerPrefs.GetInt("player_score").ToString();
        }
    }
    public void UnlockAllLevels()
    {
        // Writes a fixed value under a key built from the stored GPSeason and GPSeries strings.
        PlayerPrefs.SetInt(PlayerPrefs.GetString("GPSeason") + PlayerPrefs.GetString("GPSeries") + "_LevelComp", (int)21);
    }

    // Use this for initialization
    void Start()
    {
        GameConstants gameConstants = new GameConstants();

        // Defaults must exist before the XML read, which looks up the entry for curr_lvl.
        setDefaultGamePrefs();

        TextAsset playerXml = Resources.Load("CustomData/PlayerLevels") as TextAsset;
        // xpNeeded must be loaded before the xp header is drawn, because it is the XP bar's
        // divisor.
        readingXmlData(playerXml.text);
        // An empty name matches no task, so every task is hidden.
        OpenTask(string.Empty);
        OpenMenu("MainMenu");

        setHeaderUI("cash", 0);
        setHeaderUI("gold", 0);
        setHeaderUI("xp", 0);
        setHeaderUI("energy", 0);
        setHeaderUI("lvl", 0);
        setHeaderUI("score", 0);

        // GameStatus is only read here. Either stored status opens MissionSelection and parents
        // the matching overlay prefab under this object, and both overlays get the same name.
        if (PlayerPrefs.GetString("GameStatus").Equals("GameUp"))
        {
            OpenMenu("MissionSelection");

            GameObject gameUp = Instantiate(GameUp) as GameObject;
            gameUp.name = "GameUp Menu";
            gameUp.transform.SetParent(this.gameObject.transform,false);

        }
        else if (PlayerPrefs.GetString("GameStatus").Equals("GameOver"))
        {
            OpenMenu("MissionSelection");

            GameObject gameUp = Instantiate(GameOver) as GameObject;
            gameUp.name = "GameUp Menu";
            gameUp.transform.SetParent(this.gameObject.transform, false);

        }
        QualitySettings.vSyncCount = 0;
    }

    void OnEnable()
    {
        // Effects start stopped; UpdateCash and UpdateGold play them and Update stops them when a
        // count ends.
        CashEffect.Stop();
        GoldEffect.Stop();
        // Subscribing here and removing in OnDisable keeps CollectRewards attached only while this
        // object is enabled.
        AdsManager.Instance.OnRewardedVideoCallBack += CollectRewards;
    }

    void OnDisable()
    {
        AdsManager.Instance.OnRewardedVideoCallBack -= CollectRewards;
    }

    /// <summary>
    /// Adds the reward as cash only for a completed video with a cash reward.
    /// </summary>
    void CollectRewards(RewardVideoResults result, RewardType type, int _rewards)
    {
        if (result.Equals(RewardVideoResults.Completed) && type.Equals(RewardType.Cash))
        {
            UpdateCash(_rewards);
        }
    }

    // Update is called once per frame
    void Update()
    {

        if (Input.GetKeyUp(KeyCode.Escape))
        {


            // No exit dialog is opened while any GenericPopUp or Loadings object exists; Back
            // checks instead for an object named "Exit".
            if (!FindObjectOfType<GenericPopUp>() && !FindObjectOfType<Loadings>())
            {
                GameObject popup2 = GameObject.Instantiate(popup) as GameObject;
                popup2.name = "Exit";
                popup2.GetComponent<GenericPopUp>().setPopUp("Exit", "Do you want to exit?", "Yes", "quit");
                popup2.GetComponent<RectTransform>().SetParent(this.transform, false);
                AdsManager.Instance.OnExitScreen();
            }

        }
        if (isCounter)
        {
            timerCash += Time.deltaTime;
            timerGold += Time.deltaTime;
            if (isCashUpdated)
            {
                // The threshold is below a frame's deltaTime, so cash steps by 10 every frame.
                // Gold steps by 1 every 0.1 s.
                if (timerCash >= 0.0001f)
                {
                    timerCash = 0;
                    cashCurrent += 10;
                    cashTxt.color = Color.cyan;
                    cashTxt.text = cashCurrent.ToString();
                }
                // Example: 1500 stored and UpdateCash(25) gives target 1525; the display shows
                // 1510, 1520, 1530, and then setHeaderUI stores 1525 and rewrites the text.
                if (cashCurrent >= cashTarget)
                {
                    isCashUpdated = false;
                    setHeaderUI("cash", cashValue);
                    cashTxt.color = Color.white;
                    cashTarget = 0;
                    cashValue = 0;
                    CashEffect.Stop();
                }
            }

            if (isGoldUpdated)
            {
                if (timerGold >= 0.1f)
                {
                    timerGold = 0;
                    goldCurrent += 1;
                    goldTxt.color = Color.cyan;
                    goldTxt.text = goldCurrent.ToString();
                }
                if (goldCurrent >= goldTarget)
                {
                    isGoldUpdated = false;
                    setHeaderUI("gold", goldValue);
                    goldTxt.color = Color.white;
                    goldTarget = 0;
                    goldValue = 0;

                    GoldEffect.Stop();
                }
            }

        }
        if (currentAlphaObj && currentAlphaObj.alpha != nextTargetAlpha)
        {
            // At a rate of 10 per second, a fade from 0 to 1 takes 0.1 s.
            currentAlphaObj.alpha = Mathf.MoveTowards(currentAlphaObj.alpha, nextTargetAlpha, Time.deltaTime * 10);
        }
        if (preAlphaObj && preAlphaObj.alpha != preTargetAlpha)
        {
            preAlphaObj.alpha = Mathf.MoveTowards(preAlphaObj.alpha, preTargetAlpha, Time.deltaTime * 10);
        }
    }
    /// <summary>
    /// Switches tasks instantly with no fade: the named task is shown and made interactive, and
    /// every other task is hidden and blocks no input.
    /// </summary>
    public void OpenTask(string name)
    {
        foreach (GameObject task in Tasks)
        {
            if (task.name == name)
            {
                CanvasGroup temp = task.GetComponent<CanvasGroup>();
                temp.alpha = 1;
                temp.interactable = true;
                temp.blocksRaycasts = true;

            }
            else
            {
                CanvasGroup temp = task.GetComponent<CanvasGroup>();
                temp.alpha = 0;
                temp.interactable = false;
                temp.blocksRaycasts = false;
            }
        }
    }

    /// <summary>
    /// Only the target menu and the last fully shown other menu (alpha exactly 1) are recorded for
    /// fading. Input is switched at once, so the old menu stops taking clicks as soon as its fade
    /// begins.
    /// </summary>
    public void OpenMenu(string name)
    {
        foreach (GameObject menu in Menues)
        {
            if (menu.name == name)
            {
                CanvasGroup temp = menu.GetComponent<CanvasGroup>();
                currentAlphaObj = temp;
                nextTargetAlpha = 1;
                temp.interactable = true;
                temp.blocksRaycasts = true;


            }
            else
            {
                if (menu.GetComponent<CanvasGroup>().alpha == 1)
                {
                    CanvasGroup temp = menu.GetComponent<CanvasGroup>();
                    preAlphaObj = temp;
                    preTargetAlpha = 0;
                    temp.interactable = false;
                    temp.blocksRaycasts = false;
                }


            }
        }
    }

    /// <summary>
    /// Acts on the first fully shown menu in Menues order: MainMenu opens the exit dialog,
    /// MissionSelection goes to GunStore, and the other listed menus go to MainMenu. Each break
    /// stops after one menu is handled.
    /// </summary>
    public void Back()
    {
        
        foreach (GameObject menu in Menues)
        {
            if (menu.GetComponent<CanvasGroup>().alpha == 1)
            {
                if (menu.name == "MainMenu")
                {
                    if (!GameObject.Find("Exit")&& !FindObjectOfType<Loadings>())
                    {
                        GameObject tPopup = Instantiate(popup) as GameObject;
                        tPopup.name = "Exit";

                        tPopup.GetComponent<RectTransform>().SetParent(this.transform, false);
                        tPopup.GetComponent<GenericPopUp>().setPopUp("Exit", "Do you want to exit?", "Yes", "quit");
                        AdsManager.Instance.OnExitScreen();
                        

                    }
                    break;

                }


                else if (menu.name == "MissionSelection")
                {
                    OpenMenu("GunStore");
                    break;
                }

                else if (menu.name == "Tasks")
                {
                    OpenMenu("MainMenu");
                    break;
                }

                else if (menu.name == "GunStore")
                {
                    OpenMenu("MainMenu");
                    break;


                }
                else if (menu.name == "MoreGames")
                {
                    OpenMenu("MainMenu");
                    break;

                }
                else if (menu.name == "GameStore")
                {
                    OpenMenu("MainMenu");
                    break;


                }
                else if (menu.name == "Settings")
                {
                    OpenMenu("MainMenu");
                    break;

                }
            }
        }
    }

    /// <summary>
    /// Starts the counter from the stored total. A second call before it finishes restarts from the
    /// stored value and adds to the pending amount.
    /// </summary>
    public void UpdateCash(int inc)
    {
        isCounter = true;
        cashCurrent = PlayerPrefs.GetInt("total_cash");
        cashTarget = PlayerPrefs.GetInt("total_cash") + cashValue + inc;
        isCashUpdated = true;
        cashValue += inc;


        CashEffect.Play();


    }

    /// <summary>
    /// Mirrors UpdateCash: the target is taken before goldValue grows, so it includes gold still
    /// pending from an earlier call.
    /// </summary>
    public void UpdateGold(int inc)
    {

        isCounter = true;
        goldCurrent = PlayerPrefs.GetInt("total_gold");
        goldTarget = PlayerPrefs.GetInt("total_gold") + goldValue + inc;
        goldValue += inc;
        isGoldUpdated = true;
        GoldEffect.Play();

    }

    public void UpdateEnergy(int inc)
    {
        setHeaderUI("energy", inc);
    }

    /// <summary>
    /// Only opens a dialog and changes no stored values. The buy dialog appears only below 10
    /// energy with at least 100 cash.
    /// </summary>
    public void PurchaseEnergy()
    {
        if (PlayerPrefs.GetInt("curr_energy") < 10)
        {
            print("Energy : " + PlayerPrefs.GetInt("curr_energy"));
            if (PlayerPrefs.GetInt("total_cash") >= 100)
            {
                GameObject EnergyPurchasePopUp = Instantiate(popup) as GameObject;
                EnergyPurchasePopUp.name = "EnergyPurchase";
                EnergyPurchasePopUp.GetComponent<GenericPopUp>().setPopUp("Purchase Energy", "Click 'OK' to purchase 1 Energy for 100 Cash.", "OK", "energyPurchase");
                EnergyPurchasePopUp.gameObject.transform.SetParent(this.gameObject.transform, false);
            }
            else
            {
                GameObject NotEnoughCash = Instantiate(popup) as GameObject;
                NotEnoughCash.name = "NotEnoughCash";
                NotEnoughCash.GetComponent<GenericPopUp>().setPopUp("Insufficient Cash", "Get contracts and earn more cash", "OK", "ok");
                NotEnoughCash.gameObject.transform.SetParent(this.gameObject.transform, false);
            }
        }
        else
        {
            GameObject NotEnoughCash = Instantiate(popup) as GameObject;
            NotEnoughCash.name = "EnergyPurchase";
            NotEnoughCash.GetComponent<GenericPopUp>().setPopUp("Energy FULL", "You are now fully reloaded! Go and get the new mission.", "OK", "ok");
            NotEnoughCash.gameObject.transform.SetParent(this.gameObject.transform, false);
        }

    }

    /// <summary>
    /// Adds one energy per call and then redraws the bar through a zero delta.
    /// </summary>
    public void EnergyAdd(int inc)
    {
        PlayerPrefs.SetInt("curr_energy", (PlayerPrefs.GetInt("curr_energy") + 1));
        setHeaderUI("energy", 0);
    }

    public void UpdateXP(int inc)
    {
        setHeaderUI("xp", inc);
    }

    /// <summary>
    /// Adds inc to the stored level and writes inc, not the new level, into the message.
    /// </summary>
    public void UpdateLevel(int inc)
    {
        callback.text = "Level " + inc + " Up";
        setHeaderUI("lvl", inc);
    }

    public void UpdateScore(int inc)
    {
        setHeaderUI("score", inc);
    }

    /// <summary>
    /// Checks only the committed total_cash, so cash still counting up in Update is not spendable
    /// yet. On failure nothing changes; on success the header is redrawn through a zero delta.
    /// </summary>
    public bool buyFromCash(int cost)
    {
        if (cost <= PlayerPrefs.GetInt("total_cash"))
        {
            PlayerPrefs.SetInt("total_cash", PlayerPrefs.GetInt("total_cash") - cost);
            setHeaderUI("cash", 0);
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Same rule as buyFromCash, applied to total_gold.
    /// </summary>
    public bool buyFromGold(int cost)
    {
        if (cost <= PlayerPrefs.GetInt("total_gold"))
        {
            PlayerPrefs.SetInt("total_gold", PlayerPrefs.GetInt("total_gold") - cost);
            setHeaderUI("gold", 0);
            return true;
        }
        else
        {
            return false;
        }

    }
}
