/*
 * Previews the next outfit to unlock: the first unpurchased entry in BearOutfits.outfitList, shown
 * on a head with its texture, a hat borrowed from HatPool and a label giving its unlock level.
 * Each UpdateValues returns the previous hat to the pool before borrowing the next one. It also
 * answers level-reward questions and runs a one-time prompt, keyed on an old keychain flag, that
 * lets a player re-enter their level.
 */
using UnityEngine;

public class NextUnlockManager : MonoBehaviour
{
	/// <summary> Keychain way of checking levels in this scheme</summary>
	private static string OLD_LEVELS_CHECKED_PARAM = "lvlsChkEd";
	private static string LEVELS_CHECKED_PARAM = "lvlsChkEd2";
    public UILabel myText;

    public Renderer head;

    public Transform headLocator;
    private Transform currHat;

    public GameObject unlockSpecific;
    public GameObject unlockButton;

    /// <summary>
    /// Unlock level of the last previewed outfit; it keeps its previous value when no outfit is
    /// left.
    /// </summary>
    private int nextUnlockLevel = 0;

    BearOutfits.OutfitDetails nextOutfit = null;

    public static NextUnlockManager instance;

    public InputDialog inputDialog;

    private void Awake()
    {
        instance = this;
    }

    public void UpdateValues()
    {
        // The previous hat goes back to the pool first, so the preview holds at most one hat.
        UnequipHat();

        // Undoes any earlier hide by zero scale before the check below.
        unlockSpecific.transform.localScale = Vector3.one;
        nextOutfit = GetNextBear();
        // Every outfit is purchased: show the placeholder texture and hide the unlock button by
        // zero scale.
        if(nextOutfit == null)
        {
            myText.text = "MORE COMING SOON";

            Vector3 pos = myText.transform.localPosition;
            pos.x = -68;
            myText.transform.localPosition = pos;

            head.transform.localPosition = new Vector3(116, -2.7f, -43.5f);
            head.transform.localScale = new Vector3(110, 110, 111);
            head.material.mainTexture = (Texture2D)Resources.Load("Textures/" + "teddy_null", typeof(Texture2D));
            head.gameObject.SetActiveRecursively(true);
            unlockButton.transform.localScale = Vector3.zero;
            return;
        }

        NGUITools.SetActive(unlockButton, true);
        nextUnlockLevel = nextOutfit.levelUnlocked;
        myText.text = "NEXT UNLOCK\nLEVEL " + nextOutfit.levelUnlocked;

        head.transform.localPosition = new Vector3(116, -3f, -43.5f);
        head.transform.localScale = new Vector3(90, 90, 91);

        head.material.mainTexture = (Texture2D)Resources.Load("Textures/" + nextOutfit.textureName, typeof(Texture2D));

        currHat = HatPool.instance.GetSpecificHat(nextOutfit.headAccessory);

        EquipHat();

        head.gameObject.SetActiveRecursively(true);

        // An outfit unlocked at level 0 or below hides the unlock panel.
        if(nextOutfit.levelUnlocked <= 0)
        {
            Debug.Log("Next outfit levelUnlocked <= 0, hide");
            unlockSpecific.transform.localScale = Vector3.zero;
        }
    }

    public void ShowLevelUpReward(Transform prnt, Vector3 pos)
    {
        head.transform.parent = prnt;
        head.transform.localPosition = pos;
    }

    public int GetNextUnlockLevel()
    {
        return nextUnlockLevel;
    }

    /// <summary>
    /// Returns the first outfit, in list order, that is not yet purchased, or null when all are.
    /// </summary>
    public BearOutfits.OutfitDetails GetNextBear()
    {
        foreach (BearOutfits.OutfitDetails bearOutfit in BearOutfits.outfitList)
        {
            if (!BearOutfits.IsOutfitPurchased(bearOutfit))
            {
                return bearOutfit;
            }
        }

        return null;
    }

    public void ShowBearInfo()
    {
        Application.OpenURL(GameParameters.bearInfoURL);
    }

    private void UnequipHat()
    {
        if (currHat == null)
        {
            return;
        }

        // Layer 10 while pooled, layer 11 while worn on the preview head.
        UtilScript.SetLayerRecursively(currHat.gameObject, 10);
        currHat.parent = HatPool.instance.transform;
        currHat.localPosition = Vector3.zero;
        currHat.localScale = Vector3.one;
        if (currHat.rigidbody != null)
        {
            currHat.rigidbody.isKinematic = true;
        }

        HatPool.instance.ReturnHat(currHat);

        currHat = null;
    }

    /// <summary>
    /// Parents the borrowed hat to the head locator at two-thirds scale, with its collider off and
    /// physics kinematic, so it stays fixed on the preview.
    /// </summary>
    private void EquipHat()
    {
        if (currHat == null)
        {
            return;
        }

        UtilScript.SetLayerRecursively(currHat.gameObject, 11);
        currHat.parent = headLocator;
        currHat.localPosition = Vector3.zero;
        currHat.localRotation = Quaternion.Euler(0, 0, 0);
        currHat.localScale = new Vector3(.666f, .666f, .667f);
        currHat.collider.enabled = false;
        if (currHat.rigidbody != null)
        {
            currHat.rigidbody.isKinematic = true;
        }
    }

    public bool UnlockedNewBear(int level)
    {
        if (BearOutfits.UnlockedSomethingNew(level))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// True for levels above 2 whose last decimal digit is 1: 11, 21 and 101 qualify, while 1 and
    /// 12 do not.
    /// </summary>
    public bool UnlockedGem(int level)
    {
        if (level > 2 && GetLastDigitString(level) == '1')
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Last character of the decimal text; for example, 47 gives '7'.
    /// </summary>
    private char GetLastDigitString(int number)
    {
        string numberString = number.ToString();
        return numberString[numberString.Length - 1];
    }

    /// <summary>
    /// Offers the level prompt only if the old flag is still stored, the display level is below 26
    /// and lifetime coins exceed 10000.
    /// </summary>
    public void RetroactiveGemCheck()
    {
        if (KeychainPrefs.HasKey(OLD_LEVELS_CHECKED_PARAM) && MissionManager.Singleton.DisplayLevel < 26 &&
            LifetimeStatsTracker.instance.GetCoinsEarned() > 10000)
        {
            inputDialog.ShowInputDialog(ResetLevel, NoClicked);
            return;
        }
    }

    /// <summary>
    /// Marks as purchased every outfit whose unlock level is at or below the display level.
    /// </summary>
    public void RetroactiveBearUnlockCheck()
    {
        foreach (BearOutfits.OutfitDetails bearOutfit in BearOutfits.outfitList)
        {
            if (bearOutfit.levelUnlocked <= MissionManager.Singleton.DisplayLevel)
            {
                BearOutfits.PurchaseOutfit(bearOutfit);
            }
        }
    }

    /// <summary>
    /// Accepts 1 to 399 and stores one less, so entering 30 sets MissionLevel to 29. Other values
    /// leave the flag in place, so the prompt can appear again on the next check.
    /// </summary>
    void ResetLevel()
    {
        int level = inputDialog.GetLevel();
        Debug.Log("Entered level is " + level);
        if (level > 0 && level < 400)
        {
            MissionManager.Singleton.MissionLevel = level - 1;
            KeychainPrefs.DeleteKey(OLD_LEVELS_CHECKED_PARAM);
        }
    }

    /// <summary>
    /// Declining also removes the flag, so the prompt does not appear again.
    /// </summary>
    void NoClicked()
    {
        KeychainPrefs.DeleteKey(OLD_LEVELS_CHECKED_PARAM);
    }
}
