/*
 * Builds a static catalogue of player bear outfits, each with a texture name, unlock level, image
 * file, ruby price and accessory slots. The catalogue is held twice: in a dictionary keyed by
 * outfit name for direct lookup, and in a list that keeps the order the outfits were added.
 * SetupOutfits must run before any lookup, because outfitDict is null until then and outfitList
 * starts empty. Purchase state is not stored on the outfit objects. It lives in KeychainPrefs
 * under the outfit name followed by "Bought", with 1 meaning owned. Lookups that find nothing
 * return a newly built default outfit.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This class contains the list of outfits to use for the player character, the enums are also used to reference the outfits for other classes such as scenemanager
/// </summary>

public class BearOutfits : MonoBehaviour
{
    /// <summary>
    /// ToString of these members forms the KeychainPrefs purchase keys, so renaming a member makes
    /// it read a different key and its stored purchase is no longer found.
    /// </summary>
    public enum OutfitName
    {
        Default = 0,
        Biker,
        Clock,
        Pirate,
        Indian,
        RoadWarrior,
        Lumberjack,
        PandaSamurai,
        Mobster,
        Ninja,
        PinkCarebear,
        Cowboy,
        AussieHunter,
        BlueCarebear,
        ScaryBallerina,
        ScaryCheerleader,
        GoldenBear,
        Mummy,
        Pharaoh,
        Anubis,
    }

    public class OutfitDetails
    {
        /// <summary>
        /// imageUrl stays null here and the accessory fields are not assigned, unlike in the other
        /// constructor.
        /// </summary>
        public OutfitDetails()
        {
            name = OutfitName.Default;
            textureName = string.Empty;
            levelUnlocked = 0;
            rubyPrice = 10;
        }

        /// <summary>
        /// Every accessory slot starts as None, and SetupOutfits then assigns only the slots a
        /// given outfit uses.
        /// </summary>
        public OutfitDetails(OutfitName outfitName, string texture, int level, string imgUrl, int price)
        {
            name = outfitName;
            textureName = texture;
            levelUnlocked = level;
            imageUrl = imgUrl;
            rubyPrice = price;

            //Default Accessories
            headAccessory = HatPool.HatType.None;
            leftShoulderAccessory = HatPool.HatType.None;
            rightShoulderAccessory = HatPool.HatType.None;
            leftHandAccessory = HatPool.HatType.None;
            rightHandAccessory = HatPool.HatType.None;
            neckAccessory = HatPool.HatType.None;

        }

        public OutfitName name;
        public string textureName;
        public string imageUrl;
        public int rubyPrice;

        public HatPool.HatType headAccessory;
        public HatPool.HatType leftShoulderAccessory;
        public HatPool.HatType rightShoulderAccessory;
        public HatPool.HatType leftHandAccessory;
        public HatPool.HatType rightHandAccessory;
        public HatPool.HatType neckAccessory;

        /// <summary>
        /// The outfit's unlock level, compared by exact equality in UnlockedSomethingNew and
        /// GetUnlockedBearAt.
        /// </summary>
        public int levelUnlocked;
    }

    /// <summary>
    /// Null until SetupOutfits creates it, so calling GetSpecificOutfit, UnlockedSomethingNew or
    /// GetUnlockedBearAt earlier would dereference null.
    /// </summary>
    public static Dictionary<OutfitName, OutfitDetails> outfitDict;
    /// <summary>
    /// Only appended to by SetupOutfits and never cleared, so calling setup twice would add every
    /// entry again while the dictionary is rebuilt from scratch.
    /// </summary>
    public static List<OutfitDetails> outfitList = new List<OutfitDetails>();

    public static void SetupOutfits()
    {
        outfitDict = new Dictionary<OutfitName, OutfitDetails>();
        //Add default outfit
        OutfitDetails defOutfit = DefaultOutfit();
        outfitDict.Add(defOutfit.name, defOutfit);
        outfitList.Add(defOutfit);
        // The default outfit is marked bought on every setup, so IsOutfitPurchased is true for it
        // from the start.
        KeychainPrefs.SetInt(defOutfit.name.ToString() + "Bought", 1);

        // Each unlock level is used by exactly one outfit, and the levels skip numbers. For
        // example, levels 13, 15 and 17 have no outfit, so GetUnlockedBearAt returns null and
        // UnlockedSomethingNew returns false for them. Prices come from GameParameters and are
        // truncated to int.
        OutfitDetails newOutfit = new OutfitDetails(OutfitName.Biker, "teddy_Biker", 2, "bubba.PNG", (int)GameParameters.bearPrice2);
        newOutfit.headAccessory = HatPool.HatType.BikerShades;
        outfitDict.Add(newOutfit.name, newOutfit);
        outfitList.Add(newOutfit);

        newOutfit = new OutfitDetails(OutfitName.Pirate, "teddy_Pirate", 3, "scurvy.PNG", (int)GameParameters.bearPrice3);
        newOutfit.leftHandAccessory = HatPool.HatType.Hook;
        outfitDict.Add(newOutfit.name, newOutfit);
        outfitList.Add(newOutfit);

        newOutfit = new OutfitDetails(OutfitName.RoadWarrior, "teddy_roadW", 4, "moe.PNG", (int)GameParameters.bearPrice4);
        newOutfit.headAccessory = HatPool.HatType.Mohawk;
        newOutfit.leftShoulderAccessory = HatPool.HatType.RoadWarriorShoulderL;
        newOutfit.rightShoulderAccessory = HatPool.HatType.RoadWarriorShoulderR;
        outfitDict.Add(newOutfit.name, newOutfit);
        outfitList.Add(newOutfit);

        newOutfit = new OutfitDetails(OutfitName.Clock, "teddy_Homie", 5, "jayb.PNG", (int)GameParameters.bearPrice5);
        newOutfit.headAccessory = HatPool.HatType.GangsterHat;
        outfitDict.Add(newOutfit.name, newOutfit);
        outfitList.Add(newOutfit);

        newOutfit = new OutfitDetails(OutfitName.BlueCarebear, "teddy_BlueCarebear", 6, "blu.PNG", (int)GameParameters.bearPrice6);
        outfitDict.Add(newOutfit.name, newOutfit);
        outfitList.Add(newOutfit);

        newOutfit = new OutfitDetails(OutfitName.ScaryBallerina, "teddy_BlackSwan", 7, "madmarge.PNG", (int)GameParameters.bearPrice7);
        newOutfit.headAccessory = HatPool.HatType.BlackSwanMask;
        outfitDict.Add(newOutfit.name, newOutfit);
        outfitList.Add(newOutfit);

        newOutfit = new OutfitDetails(OutfitName.AussieHunter, "teddy_CrocHunter", 8, "croc.PNG", (int)GameParameters.bearPrice8);
        newOutfit.headAccessory = HatPool.HatType.OutbackHat;
        outfitDict.Add(newOutfit.name, newOutfit);
        outfitList.Add(newOutfit);

        newOutfit = new OutfitDetails(OutfitName.PinkCarebear, "teddy_FushsiaCarebear", 9, "angrysally.PNG", (int)GameParameters.bearPrice9);
        outfitDict.Add(newOutfit.name, newOutfit);
        outfitList.Add(newOutfit);

        newOutfit = new OutfitDetails(OutfitName.ScaryCheerleader, "teddy_CheerLeader", 10, "dixie.PNG", (int)GameParameters.bearPrice10);
        newOutfit.leftHandAccessory = HatPool.HatType.CheerleaderBraceletL;
        newOutfit.rightHandAccessory = HatPool.HatType.CheerleaderBraceletR;
        newOutfit.headAccessory = HatPool.HatType.CheerleaderHair;
        outfitDict.Add(newOutfit.name, newOutfit);
        outfitList.Add(newOutfit);

        newOutfit = new OutfitDetails(OutfitName.Mummy, "teddy_Mummy", 11, "goldpaw.PNG", (int)GameParameters.bearPrice11);
        outfitDict.Add(newOutfit.name, newOutfit);
        outfitList.Add(newOutfit);

        newOutfit = new OutfitDetails(OutfitName.Indian, "teddy_Indian", 12, "bigchief.PNG", (int)GameParameters.bearPrice12);
        newOutfit.headAccessory = HatPool.HatType.Feather;
        outfitDict.Add(newOutfit.name, newOutfit);
        outfitList.Add(newOutfit);

        newOutfit = new OutfitDetails(OutfitName.Cowboy, "teddy_cowboy", 14, "tex.PNG", (int)GameParameters.bearPrice14);
        newOutfit.headAccessory = HatPool.HatType.CowboyHat;
        outfitDict.Add(newOutfit.name, newOutfit);
        outfitList.Add(newOutfit);
       
        newOutfit = new OutfitDetails(OutfitName.Lumberjack, "teddy_Lumberjack", 16, "timber.PNG", (int)GameParameters.bearPrice16);
        newOutfit.headAccessory = HatPool.HatType.LumberJack;
        outfitDict.Add(newOutfit.name, newOutfit);
        outfitList.Add(newOutfit);
        
        newOutfit = new OutfitDetails(OutfitName.Mobster, "teddy_Mobster", 19, "bearface.PNG", (int)GameParameters.bearPrice19);
        newOutfit.headAccessory = HatPool.HatType.Mobster;
        outfitDict.Add(newOutfit.name, newOutfit);
        outfitList.Add(newOutfit);
        
        newOutfit = new OutfitDetails(OutfitName.PandaSamurai, "teddy_PandaMonk", 22, "masterdong.PNG", (int)GameParameters.bearPrice22);
        newOutfit.headAccessory = HatPool.HatType.PandaHat;
        newOutfit.neckAccessory = HatPool.HatType.PandaNecklace;
        outfitDict.Add(newOutfit.name, newOutfit);
        outfitList.Add(newOutfit);
        
        newOutfit = new OutfitDetails(OutfitName.Ninja, "teddy_Ninja", 25, "kenny.PNG", (int)GameParameters.bearPrice25);
        outfitDict.Add(newOutfit.name, newOutfit);
        outfitList.Add(newOutfit);
        
        // Pharaoh, GoldenBear, Anubis and Mummy all share the same image file.
        newOutfit = new OutfitDetails(OutfitName.Pharaoh, "teddy_Pharoah", 32, "goldpaw.PNG", (int)GameParameters.bearPricePharaoh);
        newOutfit.headAccessory = HatPool.HatType.Pharaoh;
        outfitDict.Add(newOutfit.name, newOutfit);
        outfitList.Add(newOutfit);
        
        newOutfit = new OutfitDetails(OutfitName.GoldenBear, "teddy_Gold", 50, "goldpaw.PNG", (int)GameParameters.bearPrice50);
        outfitDict.Add(newOutfit.name, newOutfit);
        outfitList.Add(newOutfit);
        
        newOutfit = new OutfitDetails(OutfitName.Anubis, "teddy_Anubis", 75, "goldpaw.PNG", (int)GameParameters.bearPriceAnubis);
        newOutfit.headAccessory = HatPool.HatType.Anubis;
        outfitDict.Add(newOutfit.name, newOutfit);
        outfitList.Add(newOutfit);
    }

    //gets random outfit that has already been purchased 
    public static OutfitDetails GetRandomUnlockedOutfit()
    {
        //Add all outfits to new list
        List<OutfitDetails> bearList = new List<OutfitDetails>();

        // The scene's allowed outfits are copied into a list so that Contains can be used. An
        // outfit qualifies only if it is both purchased and allowed in the current scene.
        List<BearOutfits.OutfitName> allowedBears = new List<BearOutfits.OutfitName>(RoadTileManager.instance.GetCurrentSceneInfo().allowedOutfits);
        foreach (OutfitDetails outfit in outfitList)
        {
            //only use bears that have been purchased
            if (!IsOutfitPurchased(outfit))
                continue;

            if (allowedBears.Contains(outfit.name))
            {
                bearList.Add(outfit);
            }
        }
        //send  Random bear
        if (bearList.Count > 0)
        {
            // Random.Range with ints excludes the upper bound. With three candidates it returns 0,
            // 1 or 2, so every entry can be chosen and the index stays in range.
            return bearList[Random.Range(0, bearList.Count)];
        }
        Debug.LogError("Failed to find random unlocked outfit, sending default instead");
        // Reached when no purchased outfit is allowed in the scene. It returns a separate default
        // instance, not the one stored in the dictionary.
        return DefaultOutfit();
    }

    public static OutfitDetails GetSpecificOutfit(OutfitName outfitToGet)
    {
        //Find specific outfit to play as
        if (outfitDict.ContainsKey(outfitToGet))
        {
            // Returns the shared catalogue object, so changes made by the caller affect later
            // lookups.
            return outfitDict[outfitToGet];
        }
        Debug.LogError("Failed to find specific outfit - " + outfitToGet.ToString() + ", sending default instead");
        return DefaultOutfit();
    }

    private static OutfitDetails DefaultOutfit()
    {
        // Level 0, price 0 and an empty image, with all accessories set to None by the
        // constructor.
        return new OutfitDetails(OutfitName.Default, "teddy", 0, string.Empty, 0);
    }

    public static bool UnlockedSomethingNew(int level)
    {
        //look for unlock levels
        foreach (OutfitDetails outfit in outfitDict.Values)
        {
            // True only if an outfit unlocks at exactly this level and is not yet bought. For
            // example, level 6 with BlueCarebear unbought gives true, and after it is purchased
            // the same call gives false.
            if (level == outfit.levelUnlocked && IsOutfitPurchased(outfit) == false)
            {
                return true;
            }
        }
        return false;
    }

    public static OutfitDetails GetUnlockedBearAt(int level)
    {
        //look for unlock levels
        foreach (OutfitDetails outfit in outfitDict.Values)
        {
            // Ignores purchase state. Since each level maps to at most one outfit, the first match
            // is the only one, and level 0 returns the catalogue's default outfit.
            if (level == outfit.levelUnlocked)
            {
                return outfit;
            }
        }
        return null;
    }

    public static void PurchaseOutfit(OutfitDetails outfit)
    {
        // Uses the same key format as IsOutfitPurchased, so the outfit reads as purchased
        // immediately afterwards.
        KeychainPrefs.SetInt(outfit.name.ToString() + "Bought", 1);
    }

    public static void PurchaseOutfitName(OutfitName outfitName)
    {
        // Equivalent to PurchaseOutfit but needs only the enum value, so it works even when no
        // OutfitDetails is at hand.
        KeychainPrefs.SetInt(outfitName.ToString() + "Bought", 1);
    }

    public static bool IsOutfitPurchased(OutfitDetails outfit)
    {
        // A missing key falls back to 0, and any stored value other than 1 also counts as not
        // bought.
        return KeychainPrefs.GetInt(outfit.name.ToString() + "Bought", 0) == 1;
    }
}
