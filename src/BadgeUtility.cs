using UnityEngine;
using System.Collections.Generic;

/**
 * Badge utility is used to show new items received that were NOT purchased..
 * For example, user got item from flubber level reward, or got item from
 * completing a challenge. 
 **/
public static class BadgeUtility
{

    /// <summary>
    /// Keys are this prefix plus the enum name, e.g. "bdgStoreItems".
    /// </summary>
    static string badgePrefix = "bdg";

    /**
	 * Get new item count
	 */
	public static int GetNewItemCount(BadgeableItem badgeable) {

        if (KeychainPrefs.HasKey(badgePrefix + badgeable.ToString()))
        {
            string currentBadgeString = KeychainPrefs.GetString(badgePrefix + badgeable.ToString());
            // Split on a present key always yields at least one element, so a stored empty string
            // counts as 1.
            string[] badges = currentBadgeString.Split(',');
            return badges.Length;
        }
            
		return 0;
	}
	
	public static void AddNewAchievement(BadgeableItem badgeable, string specificCode)
    {
        List<string> newBadges = new List<string>();
        if (KeychainPrefs.HasKey(badgePrefix + badgeable.ToString()))
        {
            string currentBadgeString = KeychainPrefs.GetString(badgePrefix + badgeable.ToString());
            string[] badgeAr = currentBadgeString.Split(',');
            newBadges = new List<string>(badgeAr);
        }
        // Duplicates are not checked, so the same code can be stored and counted twice.
        newBadges.Add(specificCode);
        KeychainPrefs.SetString(badgePrefix + badgeable.ToString(), string.Join(",",newBadges.ToArray()));
	}

    public static bool IsNewAchievement(BadgeableItem badgeable, string specificItemCode)
    {
        if (KeychainPrefs.HasKey(badgePrefix + badgeable.ToString()))
        {
            string currentBadgeString = KeychainPrefs.GetString(badgePrefix + badgeable.ToString());
            string[] badgeAr = currentBadgeString.Split(',');
            List<string> badges = new List<string>(badgeAr);
            return badges.Contains(specificItemCode);
        }
        return false;
    }

	public static void ResetNewAchievementCount(BadgeableItem badgeable){

        // Deletes every badge of this kind at once and saves immediately.
        KeychainPrefs.DeleteKey(badgePrefix + badgeable.ToString());
        KeychainPrefs.Save();
	}

	public enum BadgeableItem {
		StoreItems, //Store items received from the server which were not directly purchasable
		Achievement, //AchievementItems (collection items)
        CollectionItem //Collection Items are built in items that ship with the game, like love bar catalog
	}
}
