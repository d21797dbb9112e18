/*
 * Gathers gameplay, economy and debug tuning values into public static fields that any code can
 * read. Most are wrapped in CloudSetting, CloudList or CloudDiceRoll objects built from a value
 * written here and a string key. Static initialisers run in text order before any static field is
 * first used, so every wrapper exists before GetCoinsOnEnemy or GetCoinsOnRhinoExplode runs. Those
 * two methods are the only logic here, and each forwards to a dice roll declared above it. The
 * unwrapped values, such as baseCritChance and the percentDmg fields, are plain floats.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Has no instance members; everything is reached through the type name, e.g.
/// GameParameters.truckSpeed.
/// </summary>
public class GameParameters
{
	/// <summary>
	/// Built with a collection initializer, so CloudDiceRoll must offer an Add that takes a number
	/// and a T. The first numbers here, 30+40+20+8+2, add up to 100, and they are paired with the
	/// coin counts 0, 1, 2, 3 and 10.
	/// </summary>
	public static CloudDiceRoll<int> 	coinsOnEnemyRoll 				= new CloudDiceRoll<int>("coinsOnEnemyRoll")
																			{
																				{30, 0},
																				{40, 1},
																				{20, 2},
																				{8, 3},
																				{2, 10},
																			};
	/// <summary>
	/// Float division gives 0.02; written as 2/100 in ints it would be 0.
	/// </summary>
	public static float 				baseCritChance					= 2.0f/100.0f;
	
	/// <summary>
	/// Each CloudSetting takes the value written here first and its string key second; in this
	/// block each key repeats its field name.
	/// </summary>
	public static CloudSetting<int> 	bearStartHealth					=	new CloudSetting<int>(20,"bearStartHealth");
	public static CloudSetting<int> 	truckBearStartHealth			=	new CloudSetting<int>(200,"truckBearStartHealth");
	public static CloudSetting<int> 	damageAmount					=	new CloudSetting<int>(3,"damageAmount");
	public static CloudSetting<float> 	minSpeed						=	new CloudSetting<float>(1.0f,"minSpeed");
	public static CloudSetting<float> 	maxSpeed						=	new CloudSetting<float>(3.0f,"maxSpeed");
	public static CloudSetting<int> 	hitsToKillBear					=	new CloudSetting<int>(3,"hitsToKillBear");
	public static CloudSetting<float> 	maxBearSpeed					=	new CloudSetting<float>(9.0f,"maxBearSpeed");
	public static CloudSetting<float> 	maxBearSpeedShitty				=	new CloudSetting<float>(6.5f,"maxBearSpeedShitty");
	public static CloudSetting<float> 	chanceOfBearOnRoad				=	new CloudSetting<float>(0.2f,"chanceOfBearOnRoad");
	public static CloudSetting<int> 	wavesToReduceSpeedInc			=	new CloudSetting<int>(10,"wavesToReduceSpeedInc");
	public static CloudSetting<float> 	perWaveSpeedInc					=	new CloudSetting<float>(0.3f,"perWaveSpeedInc");
	/// <summary>
	/// At 0.15, the late-level step is half of the 0.3 per-wave step above it.
	/// </summary>
	public static CloudSetting<float> 	perWaveSpeedIncLateLevels		=	new CloudSetting<float>(0.15f,"perWaveSpeedIncLateLevels");
	public static CloudSetting<int> 	startBearsPerWave				=	new CloudSetting<int>(2,"startBearsPerWave");
	public static CloudSetting<int> 	wavesBeforeIncrease				=	new CloudSetting<int>(1,"wavesBeforeIncrease");
	public static CloudSetting<int> 	maxBearsPerWave					=	new CloudSetting<int>(100,"maxBearsPerWave");
	/// <summary>
	/// Nine entries, each 2 or 3. Every CloudList here is built from its own new List, so no two
	/// fields are given the same list instance.
	/// </summary>
	public static CloudList<int> 		numBearsPerWaveScript			=	new CloudList<int>(new List<int>{2,2,2,2,2,2,3,3,3}, "numBearsPerWaveScript");
	/// <summary>
	/// Thirty entries rising from 3 to 9: ten 3s, five 4s, five 5s, three each of 6, 7 and 8, then
	/// one 9.
	/// </summary>
	public static CloudList<int> 		maxVisibleBearsList				=	new CloudList<int>(new List<int>{3,3,3,3,3,3,3,3,3,3,4,4,4,4,4,5,5,5,5,5,6,6,6,7,7,7,8,8,8,9}, "maxVisibleBearsList");
	
	public static CloudSetting<int> 	numBearPrefabsShitty			=	new CloudSetting<int>(7, "numBearPrefabsShitty");
	public static CloudSetting<float>	timeForLoneCrateBear			=	new CloudSetting<float>(1.0f, "timeForLoneCrateBear");
	public static CloudList<int>		bearSpawnGroupSizes				=	new CloudList<int>(new List<int>{1,2,3}, "bearSpawnGroupSizes");
	public static CloudSetting<float>	chanceOfExplodeOnCrash			=	new CloudSetting<float>(1f, "chanceOfExplodeOnCrash");
	public static CloudSetting<float>	chanceOfExplodeOnJump			=	new CloudSetting<float>(0.5f, "chanceOfExplodeOnJump");
	public static CloudSetting<float>	chanceOfExplodeOnTumble			=	new CloudSetting<float>(0.8f, "chanceOfExplodeOnTumble");
	public static CloudSetting<float>	chanceOfBearStack				=	new CloudSetting<float>(0.3f, "chanceOfBearStack");
	public static CloudSetting<int>		maxBearsInStack					=	new CloudSetting<int>(2, "maxBearsInStack");
	/// <summary>
	/// An int with default 1, like several settings further down that hold only 0 or 1; BOOLEAN
	/// gives names to those two values.
	/// </summary>
	public static CloudSetting<int>		shouldForceNewOutfit			=	new CloudSetting<int>(1, "shouldForceNewOutfit");
	/// <summary>
	/// Point defaults grow tenfold: 1 for a bear, 10 for a truck and 100 for a boss.
	/// </summary>
	public static CloudSetting<int>		bearBasePoints					=	new CloudSetting<int>(1, "bearBasePoints");
	public static CloudSetting<int>		truckPoints						=	new CloudSetting<int>(10, "truckPoints");
	public static CloudSetting<int>		bossPoints						=	new CloudSetting<int>(100, "bossPoints");
	public static CloudSetting<float>	truckSpeed						=	new CloudSetting<float>(25f, "truckSpeed");
	public static CloudSetting<int>		truckHitPoints					=	new CloudSetting<int>(9, "truckHitPoints");
	/// <summary>
	/// Same default, 3, as SYNONIAGameParameters.BossSkillHitPoints, which is a plain int and not a
	/// CloudSetting.
	/// </summary>
	public static CloudSetting<int>		bossSkillHitPoints				=	new CloudSetting<int>(3, "bossSkillHitPoints");
	public static CloudSetting<float>	comboMultiplier					=	new CloudSetting<float>(1.0f, "comboMultiplier");
	/// <summary>
	/// Nine mission ids held as plain strings, so the compiler does not check them against
	/// anything.
	/// </summary>
	public static CloudList<string>		starterMissions					=	new CloudList<string>(new List<string>{
																				"Score25SingleEasy",
																				"HitBear10EasySingle",
																				"FinishedGames1EasySingle",
																				"DestroyTruck1EasySingle",
																				"UseNuke",
																				"HitCrate1EasyLifetime",
																				"UseTNT",
																				"CollectCoins100EasySingle",
																				"CriticalHit1EasySingle",
																				},"starterMissions");
	/// <summary>
	/// 98 and 2 add up to 100; the paired coin values are 25 and 50.
	/// </summary>
	public static CloudDiceRoll<int>	coinsOnRhinoExplodeRoll			=	new CloudDiceRoll<int>("coinsOnRhinoExplodeRoll")
																			{
																				{98, 25},
																				{2, 50},
																			};
	public static CloudSetting<float>	coinsPerRhinoDmgRatio			=	new CloudSetting<float>(0.1f, "coinsPerRhinoDmgRatio");
	public static CloudSetting<float> 	rhinoHoverTime					=	new CloudSetting<float>(35.0f, "rhinoHoverTime");
	public static CloudSetting<float> 	bossHoverTime					=	new CloudSetting<float>(52.0f, "bossHoverTime");
	public static CloudSetting<int> 	bossBearHealth					=	new CloudSetting<int>(3000,"bossBearHealth");
	public static CloudSetting<int> 	showBossBear					=	new CloudSetting<int>(1,"showBossBear");
	/// <summary>
	/// Default 5000, against 10000 for bossBearDistanceAfterDeath just below.
	/// </summary>
	public static CloudSetting<float> 	bossBearDistance				=	new CloudSetting<float>(5000f, "bossBearDistance");
	public static CloudSetting<float> 	bossBearDistanceAfterDeath		=	new CloudSetting<float>(10000f, "bossBearDistanceAfterDeath");
	public static CloudSetting<int> 	bossRubiesRewarded				=	new CloudSetting<int>(1,"bossRubiesRewarded");
	
	/// <summary>
	/// The key string, probOfRhinoEvery2ndWave, differs from the field name, so the two have to be
	/// searched for separately.
	/// </summary>
	public static CloudSetting<float> 	baseProbabilityOfRhinoPerWave			= 	new CloudSetting<float>(0.35f, "probOfRhinoEvery2ndWave");
	public static CloudSetting<float> 	probRhinoIncPerMissedWave 				= 	new CloudSetting<float>(0.1f, "probRhinoIncPerMissedWave");
	/// <summary>
	/// These three are plain floats, not CloudSettings, set to 1, 0.5 and 0.3 and changed only by
	/// assignment in code.
	/// </summary>
	public static float 				percentDmgExplode						= 	1f;
	public static float 				percentDmgChar							= 	0.5f;
	public static float 				percentDmgSwerve						= 	0.3f;
	public static CloudSetting<float>	oilSlickDeathProb						=	new CloudSetting<float>(0.5f, "oilSlickDeathProb");
	public static CloudSetting<float>	comboTimeLimit							=	new CloudSetting<float>(2.5f, "comboTimeLimit");
	public static CloudSetting<float>	baleVehicleDeathProb					=	new CloudSetting<float>(0.2f, "baleVehicleDeathProb");
	/// <summary>
	/// Five entries rising from 0 to 1 in steps of 0.25.
	/// </summary>
	public static CloudList<float>		crateSpawnProbabilitiesPerWave			=	new CloudList<float>(new List<float>{0, .25f, .5f, .75f, 1.0f}, "crateSpawnProbabilitiesPerWave");
	/// <summary>
	/// Thirteen pairs, each a fraction and an InventoryManager.ComsumableType. Darts and Plunger,
	/// which weaponsInCrate lists, have no entry here; two separate float settings, crateWeightDart
	/// and crateWeightPlunger, appear further down.
	/// </summary>
	public static CloudDiceRoll<InventoryManager.ComsumableType> 
										crateContentRoll						=	
																			new CloudDiceRoll<InventoryManager.ComsumableType>("crateContentRoll")
																			{
																					{0.3f, InventoryManager.ComsumableType.Haybale},
																					{0.2f, InventoryManager.ComsumableType.Molotovs},
																					{0.2f, InventoryManager.ComsumableType.Grenades},
																					{0.1f, InventoryManager.ComsumableType.Bombs},
																					{0.3f, InventoryManager.ComsumableType.Wrenches},
																					{0.3f, InventoryManager.ComsumableType.TNTs},
																					{0.05f, InventoryManager.ComsumableType.Nukes},
																					{0.1f, InventoryManager.ComsumableType.Mallets},
																					{0.2f, InventoryManager.ComsumableType.RepairKits},
																					{0.1f, InventoryManager.ComsumableType.ElecFence},
																					{0.1f, InventoryManager.ComsumableType.FlameBale},
																					{0.02f, InventoryManager.ComsumableType.Bucks},
																					{0.05f, InventoryManager.ComsumableType.NinjaStar},
																			};
	/// <summary>
	/// Keyed by GrenadeManager.GrenadeType, an enum separate from the crate roll's ComsumableType
	/// with some members spelled differently (Molotov against Molotovs, ElectFence against
	/// ElecFence), so a rolled value cannot index this dictionary directly. All fifteen settings
	/// share the key "weaponsInCrate" and take a name as a third argument, and that name does not
	/// always match the enum member: Grenades goes with "Grenade", ElectFence with "ElecFence" and
	/// TNTs with "TNT". Adding the same key twice makes Add throw during class initialisation, and
	/// every GameParameters field then becomes unusable.
	/// </summary>
	public static Dictionary<GrenadeManager.GrenadeType,CloudSetting<int>>  weaponsInCrate							=	
												new Dictionary<GrenadeManager.GrenadeType, CloudSetting<int>>()
																			{
																				{GrenadeManager.GrenadeType.Grenades,		new CloudSetting<int>(5,"weaponsInCrate","Grenade")},
																				{GrenadeManager.GrenadeType.Bombs,			new CloudSetting<int>(5,"weaponsInCrate","Bomb")},
																				{GrenadeManager.GrenadeType.Haybale,		new CloudSetting<int>(10,"weaponsInCrate","Haybale")},
																				{GrenadeManager.GrenadeType.Molotov,		new CloudSetting<int>(5,"weaponsInCrate","Molotov")},
																				{GrenadeManager.GrenadeType.Wrench,			new CloudSetting<int>(10,"weaponsInCrate","Wrench")},
																				{GrenadeManager.GrenadeType.Nuke,			new CloudSetting<int>(1,"weaponsInCrate","Nuke")},
																				{GrenadeManager.GrenadeType.Mallet,			new CloudSetting<int>(5,"weaponsInCrate","Mallet")},
																				{GrenadeManager.GrenadeType.RepairKit,		new CloudSetting<int>(1,"weaponsInCrate","RepairKit")},
																				{GrenadeManager.GrenadeType.ElectFence,		new CloudSetting<int>(5,"weaponsInCrate","ElecFence")},
																				{GrenadeManager.GrenadeType.FlameBale,		new CloudSetting<int>(10,"weaponsInCrate","FlameBale")},
																				{GrenadeManager.GrenadeType.TNTs,			new CloudSetting<int>(25,"weaponsInCrate","TNT")},
																				{GrenadeManager.GrenadeType.Bucks,			new CloudSetting<int>(1,"weaponsInCrate","Bucks")},
																				{GrenadeManager.GrenadeType.Darts,			new CloudSetting<int>(10,"weaponsInCrate","Darts")},
																				{GrenadeManager.GrenadeType.NinjaStar,		new CloudSetting<int>(5,"weaponsInCrate","NinjaStar")},
																				{GrenadeManager.GrenadeType.Plunger,		new CloudSetting<int>(20,"weaponsInCrate","Plunger")},																				
																			};
																			
	/// <summary>
	/// Both string defaults are addresses ending in a slash.
	/// </summary>
	public static CloudSetting<string> 	bearInfoURL					=	new CloudSetting<string>("http://www.gamestudio.example/bears/rewards/", "bearInfoURL");
	public static CloudSetting<string>	bearImgURLBase				=	new CloudSetting<string>("http://www.gamestudio.example/bears/bear_type/", "bearImgURLBase");
	public static CloudSetting<int>		earnCoinsButton				=	new CloudSetting<int>(0, "earnCoinsButton");
	public static CloudSetting<int>		offersOverrideIAP			=	new CloudSetting<int>(0, "offersOverrideIAP");
	/// <summary>
	/// A single string whose entries are separated by '|'; by default it holds three GPU names.
	/// </summary>
	public static CloudSetting<string>	GPUBlacklist				=	new CloudSetting<string>("Adreno 220|Adreno 230|POWERVR SGX 535", "GPUBlacklist");
	public static CloudSetting<int>		showNoAdsLabel				=	new CloudSetting<int>(0, "showNoAdsLabel");
	/// <summary>
	/// This setting and each one from here down to hideAllFB defaults to 0 or 1.
	/// </summary>
	public static CloudSetting<int>		enabledBearSanityCheck		=	new CloudSetting<int>(1, "enabledBearSanityCheck");
	public static CloudSetting<int>		enabledBearSanityLogging	=	new CloudSetting<int>(0, "enabledBearSanityLogging");

	public static CloudSetting<int>		enabledNullRefLogging		=	new CloudSetting<int>(0, "enabledNullRefLogging");
	public static CloudSetting<int>		enabledNoBearEmail			=	new CloudSetting<int>(0, "enabledNoBearEmail");
	public static CloudSetting<int>		enabledExLogging			=	new CloudSetting<int>(0, "enabledExLogging");
	
	public static CloudSetting<int>		testMode					= new CloudSetting<int>(0, "testMode");
	public static CloudSetting<int>		hideAllFB					= new CloudSetting<int>(0, "hideAllFB");
	/// <summary>
	/// Named values for the int settings that hold 0 or 1. As consts, they are copied into calling
	/// code at compile time, so changing them means rebuilding the callers.
	/// </summary>
	public static class BOOLEAN
	{
		public const int False = 0;
		public const int True = 1;
	}
	
	public static CloudSetting<int>		gemsPerGift					= new CloudSetting<int>(1, "gemsPerGift");
	public static CloudSetting<int>		gemsForConnect				= new CloudSetting<int>(3, "gemsForConnect");
	public static CloudSetting<int>		gemsForConnectEnabled		= new CloudSetting<int>(1, "gemsForConnectEnabled");
	
	public static CloudSetting<int>		coinsPerRuby				= new CloudSetting<int>(100, "coinsPerRuby");
	/// <summary>
	/// Bear price keys run from 2 to 12, then 14, 16, 19, 22, 25 and 50, plus the two named bears;
	/// no setting exists for the numbers missing from that list.
	/// </summary>
	public static CloudSetting<int>		bearPrice2					= new CloudSetting<int>(1, "bearPrice2");
	public static CloudSetting<int>		bearPrice3					= new CloudSetting<int>(5, "bearPrice3");
	public static CloudSetting<int>		bearPrice4					= new CloudSetting<int>(5, "bearPrice4");
	public static CloudSetting<int>		bearPrice5					= new CloudSetting<int>(5, "bearPrice5");
	public static CloudSetting<int>		bearPrice6					= new CloudSetting<int>(5, "bearPrice6");
	public static CloudSetting<int>		bearPrice7					= new CloudSetting<int>(10, "bearPrice7");
	public static CloudSetting<int>		bearPrice8					= new CloudSetting<int>(10, "bearPrice8");
	public static CloudSetting<int>		bearPrice9					= new CloudSetting<int>(10, "bearPrice9");
	public static CloudSetting<int>		bearPrice10					= new CloudSetting<int>(10, "bearPrice10");
	public static CloudSetting<int>		bearPrice11					= new CloudSetting<int>(10, "bearPrice11");
	public static CloudSetting<int>		bearPrice12					= new CloudSetting<int>(15, "bearPrice12");
	public static CloudSetting<int>		bearPrice14					= new CloudSetting<int>(20, "bearPrice14");
	public static CloudSetting<int>		bearPrice16					= new CloudSetting<int>(25, "bearPrice16");
	public static CloudSetting<int>		bearPrice19					= new CloudSetting<int>(30, "bearPrice19");
	public static CloudSetting<int>		bearPrice22					= new CloudSetting<int>(40, "bearPrice22");
	public static CloudSetting<int>		bearPrice25					= new CloudSetting<int>(50, "bearPrice25");
	public static CloudSetting<int>		bearPrice50					= new CloudSetting<int>(100, "bearPrice50");
	public static CloudSetting<int>		bearPricePharaoh			= new CloudSetting<int>(50, "bearPricePharaoh");
	public static CloudSetting<int>		bearPriceAnubis				= new CloudSetting<int>(100, "bearPriceAnubis");
	/// <summary>
	/// Mission prices default to 1, 3 and 5 for easy, medium and hard.
	/// </summary>
	public static CloudSetting<int>		easyMissionPrice			= new CloudSetting<int>(1, "easyMissionPrice");
	public static CloudSetting<int>		medMissionPrice				= new CloudSetting<int>(3, "medMissionPrice");
	public static CloudSetting<int>		hardMissionPrice			= new CloudSetting<int>(5, "hardMissionPrice");
	/// <summary>
	/// A float, so fractional hours such as 16.5 can be stored.
	/// </summary>
	public static CloudSetting<float>	hoursBetweenGifts			= new CloudSetting<float>(16, "hoursBetweenGifts");
	public static CloudSetting<int>		enableGiftValidation		= new CloudSetting<int>(1, "enableGiftValidation");
	public static CloudSetting<int>		enableGifting				= new CloudSetting<int>(1, "enableGifting");
	public static CloudSetting<int>		enableReGifting				= new CloudSetting<int>(0, "enableReGifting");
	/// <summary>
	/// Four lowercase names given as a list, so their order is part of the value.
	/// </summary>
	public static CloudList<string>		offerWallOrder				= new CloudList<string>(new List<string>{"flurry","tapjoy","sponsorpay","aarki"}, "offerWallOrder");
	public static CloudSetting<int>		showEarnCoins				= new CloudSetting<int>(1, "showEarnCoins");
	public static CloudSetting<float>	weaponStickTime				= new CloudSetting<float>(3f, "weaponStickTime");
	public static CloudSetting<int>		egyptPrice					= new CloudSetting<int>(99, "egyptPrice");
	public static CloudSetting<int>		coinStartValue				= new CloudSetting<int>(0, "coinStartValue");
	/// <summary>
	/// Eleven entries: 0 for the first three, then 3 up to 10 in steps of 1.
	/// </summary>
	public static CloudList<int>		comboBonusPoints			= new CloudList<int>(new List<int>{0, 0, 0, 3, 4, 5, 6, 7, 8, 9, 10}, "comboBonusPoints");
	/// <summary>
	/// Plain fractions, 0.1 and 0.25, kept apart from the crate roll above.
	/// </summary>
	public static CloudSetting<float>	crateWeightDart				= new CloudSetting<float>(0.1f, "crateWeightDart");
	public static CloudSetting<float>	crateWeightPlunger			= new CloudSetting<float>(0.25f, "crateWeightPlunger");
	/// <summary>
	/// Uses fractions like the crate roll, pairing 0.3, 0.4 and 0.2 with 0, 1 and 2 coins.
	/// </summary>
	public static CloudDiceRoll<int> 	bossBearCoinRoll			= new CloudDiceRoll<int>("bossBearCoinRoll")
																		{
																			{0.3f, 0},
																			{0.4f, 1},
																			{0.2f, 2},
																		};
	
	
	/// <summary>
	/// Each call runs Roll again rather than reusing a stored result.
	/// </summary>
	public static int GetCoinsOnEnemy()
	{
		return coinsOnEnemyRoll.Roll();
	}
	
	/// <summary>
	/// Works like GetCoinsOnEnemy but on the rhino roll, whose paired values are 25 and 50.
	/// </summary>
	public static int GetCoinsOnRhinoExplode()
	{
		return coinsOnRhinoExplodeRoll.Roll();
	}
}
