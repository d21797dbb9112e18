using UnityEngine;

public static class GameConstants {

	/* GAME PLATFORM CONSTANTS */

	public const string PLATFORM_IOS	= "iOS";
	/// <summary>
	/// Platform names are compared by exact string match against GamePlatform.app_platform, so
	/// spelling and case must match.
	/// </summary>
	public const string PLATFORM_GOOGLE	= "Google";
	public const string PLATFORM_AMAZON	= "Amazon";
	
	public static string app_platform	{ get { return GamePlatform.app_platform; } }
	
	/* BUC VARIABLES */
	
	public const string bucketFolder 	= "Explosions";
	
	public const string versionNumber 	= "1.1";

	/// <summary>
	/// Read once at static initialization, so it follows the build type unless code assigns it.
	/// </summary>
	public static bool VERBOSE_DEBUGGING = Debug.isDebugBuild;

	public static string googlePublicKey	= "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
	
	public const int START_COINS_AMOUNT = 0;
	/// <summary>
	/// Starting balances for a fresh save: zero coins, one hundred TNT.
	/// </summary>
	public const int START_TNT_AMOUNT 	= 100;
	
	/*** FLURRY ***/
	
	public static string FLURRY_KEY() 
	{ 
		// An unmatched platform logs an error and falls through to return null, so callers must
		// handle a null key.
		if(app_platform == PLATFORM_IOS)
			return "YOUR_FLURRY_IOS_KEY";
		else if (app_platform == PLATFORM_GOOGLE)
			return "YOUR_FLURRY_GOOGLE_KEY";
		else if (app_platform == PLATFORM_AMAZON)
			return "YOUR_FLURRY_AMAZON_KEY";
		else
			Debug.LogError("WARNING!!! NO FLURRY KEY SPECIFIED!");
		
		return null;
	}
	
	/*** T W I T T E R ***/
	
	public static string TWITTER_KEY 		= "YOUR_TWITTER_KEY";
	public static string TWITTER_SECRET 	= "YOUR_TWITTER_SECRET";
	
	/*** F B   C O N N E C T ***/
	
	public static string EVER_FB_CONNECT_PARAM 	= "EverFbConnected";
	public static string FB_KEY					= "YOUR_FACEBOOK_APP_ID";
	public static string FB_SECRET				= "YOUR_FACEBOOK_APP_SECRET";
	
	/*** S O C I A L   E X P L O S I O N S ***/
	
	public static string GRUMPYBEARS_URL 		= string.Empty;
	public static string GRUMPYBEARS_FB_URL 	= string.Empty;
	public static string GRUMPYBEARS_FB_ICON_URL = string.Empty;
	
	public const bool GOOGLE_STORE_IS_SANDBOXED = false;
}
