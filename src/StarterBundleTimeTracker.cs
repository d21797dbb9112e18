using System;

/// <summary>
/// The starter bundle is offered for a limited time from the first time the offer is checked, as
/// long as the price list sells it and the player does not own it yet.
/// </summary>
public static class StarterBundleTimeTracker
{
	public const string STARTER_BUNDLE_KEY = "StarterBundle";
	const string OFFER_START_KEY = "StarterBundleOfferStart";
	const int OFFER_SECONDS = 48 * 60 * 60;

	public static bool ShouldDisplay()
	{
		if (FetchPrices.GetProdNameToPrice == null || !FetchPrices.GetProdNameToPrice.ContainsKey(STARTER_BUNDLE_KEY)
			|| KeychainPrefs.GetInt(STARTER_BUNDLE_KEY, 0) > 0)
		{
			return false;
		}
		int now = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
		if (!KeychainPrefs.HasKey(OFFER_START_KEY))
		{
			KeychainPrefs.SetInt(OFFER_START_KEY, now);
		}
		int elapsed = now - KeychainPrefs.GetInt(OFFER_START_KEY, now);
		return elapsed >= 0 && elapsed < OFFER_SECONDS;
	}
}
