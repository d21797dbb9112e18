/*
 * Hands out one tip per GetNextTip call, cycling through the list FetchSettings returns for "Tips"
 * with DEFAULT_TIPS passed as its default, and keeps its position in KeychainPrefs.
 */
using System;
using System.Collections.Generic;

public static class TipsManager
{
	/// <summary>
	/// 34 tips; the double coin text sits at index 9, just past the tutorial block, and one tip
	/// appears twice.
	/// </summary>
	static List<string> DEFAULT_TIPS = new List<string>
														{"Keep Bears off the truck or they'll do damage!","Destroy Bear trucks for massive coins bonuses!",
														"Take Down Bears with the Carts for loot!","Collect gold to buy new weaponry!","When bears get too close tap them to hit with the Mallet!",
														"The Tab on the bottom left lets you buy new weapon types!","The tab on the bottom right lets you buy defensive weapons!",
														"Buy a heart to restore all your Health!","Complete missions to gain experience!","Never enough coins? Buy the double coin upgrade and never run out again!",
														"Take down a Big Teddy for a Ruby!","Big Teddies hard to kill?  Try using an Uber Nuke!!","Power Up your weapons by taking down bears!",
														"Falling bears can take out other bears!","Complete missions to gain experience!","Get More Bang for your buck with TNT!",
														"Bears wipe out over Hay bales!","Fire spreads when bears touch!","Aim for the head with wrenches for extreme damage!",
														"Level Up the wrench to throw it even faster!","Level Up Grenades to increase their blast radius!","Grenades have a smaller explosion but do tons of damage!",
														"Throw Molotovs at groups of bears for the most carnage!","Uber Bomb Level Ups add an additional bomb!","Uber Bombs blow up in the air... and rain down more bombs!",
														"Don't whiz on the Electric Fence...","Use the Electric Fence to zap bears!","Summon lightning with Thor's Hammer!",
														"A bullseye on a crate will give bonus weapons!","Critical Hits take out bears instantly!","Level up for big coin bonuses!",
														"Use Rubies to skip missions!", "Use Rubies to unlock new bears!","Use Rubies to unlock new weapons!"};
	private const string DBL_COIN_TIP = "Never enough coins? Buy the double coin upgrade and never run out again!";
	private const int NUM_TUTORIAL_TIPS = 9;
	private const string CURRENT_INDEX_KEY = "TipsCurrentIndex";
	
    /// <summary>
    /// The tips go in order, saved under CURRENT_INDEX_KEY; once the first NUM_TUTORIAL_TIPS have
    /// been given TUTORIAL_DONE is set, and later rounds start after them. The double coin tip is
    /// passed over once that upgrade is bought.
    /// </summary>
    public static string GetNextTip()
    {
		List<String> tips = GetTips();
		if (tips.Count == 0)
		{
			return null;
		}
		int index = KeychainPrefs.GetInt(CURRENT_INDEX_KEY, 0);
		// Wraps past the end: with 34 tips, a stored 34 becomes 9, so the tutorial tips are
		// skipped; a list of 9 or fewer tips starts again at 0.
		if (index >= tips.Count)
		{
			index = tips.Count > NUM_TUTORIAL_TIPS ? NUM_TUTORIAL_TIPS : 0;
		}
		// The skip moves only one step and is not checked again; if the skipped tip is the last
		// one, the modulo wraps to 0, back into the tutorial tips.
		if (tips[index] == DBL_COIN_TIP && InventoryManager.instance.IsDoubleEarnedCoinsBought())
		{
			index = (index + 1) % tips.Count;
		}
		// Stores the next index rather than this one, so the next read picks up where this call
		// left off.
		KeychainPrefs.SetInt(CURRENT_INDEX_KEY, index + 1);
		// True from index 8 onward, i.e. once the ninth tip is returned.
		if (index + 1 >= NUM_TUTORIAL_TIPS)
		{
			KeychainPrefs.SetInt("TUTORIAL_DONE", 1);
		}
		return tips[index];
    }
	
	static List<String> GetTips()
	{
		FetchSettings fsInstance = FetchSettings.GetInstance;
		return fsInstance.GetListSetting<String>(DEFAULT_TIPS,"Tips");
	}
}
