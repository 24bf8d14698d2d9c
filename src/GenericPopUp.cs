/*
 * A one-button dialog. setPopUp fills the three texts and stores an action key, and PopUpAction
 * runs that key's effect and then destroys the dialog. Sounds play only when the Sounds preference
 * is "True".
 */
using UnityEngine;
using UnityEngine.UI;
using SupportService;
public class GenericPopUp : MonoBehaviour {

    /********
     * Properties
     * *************/

    public Text title;
    public Text msg;
    public Text buttonText;
    public string action;
    public AudioClip clicked, popupSound;

    void Start()
    {
        Sound(popupSound);
    }
    void Sound(AudioClip aud)
    {
        if (PlayerPrefs.GetString("Sounds").Equals("True")) {
            GetComponent<AudioSource>().PlayOneShot(aud);
        }
    }
    /*************
     * PopUp
     * **************/
    public void setPopUp( string label, string des, string btnText, string act)
    {
        action = act;
        title.text = label;
        msg.text = des;
        buttonText.text = btnText;
    }

    /// <summary>
    /// Keys with empty branches, and any unlisted key such as "review", only close the dialog
    /// through the final closePopUp. "quit" calls Application.Quit first.
    /// </summary>
    public void PopUpAction()
    {
        Sound(clicked);
        if (action.Equals("ok"))
        {
            
        }
        else if (action.Equals("PolicyYes"))
        {
            // Stored as the float 1.
            PlayerPrefs.SetFloat("PolicyAgreed",1);
            
        }
        if (action.Equals("quit"))
        {

            Debug.Log("quit from application");
            Application.Quit();
        }
        else if (action.Equals("BuyGun"))
        {
            
        }
        else if (action.Equals("Upgrade"))
        {
            
        }
        else if (action.Equals("NotEnoughCash"))
        {
            closePopUp();
        }
        else if (action.Equals("NotEnoughGold"))
        {
            closePopUp();
        }
        else if (action.Equals("AlreadyUpgraded"))
        {
            closePopUp();
        }
        else if (action.Equals("UnLimitedEngery"))
        {

        }
        else if (action.Equals("InAppPurchaseOffer"))
        {

        }
        else if (action.Equals("RemoveAds"))
        {

        }
        else if (action.Equals("addreward"))
        {
            FindObjectOfType<GameController>().UpdateCash(100);
        }
        else if (action.Equals("energyPurchase"))
        {
            // Energy is added only if buyFromCash(100) reports success; otherwise the dialog just
            // closes.
            if (FindObjectOfType<GameController>().buyFromCash(100))
            {
                FindObjectOfType<GameController>().EnergyAdd(1);
            }
        }
        
		closePopUp();
    }

    public void closePopUp()
    {
        Destroy(gameObject);
    }
}
