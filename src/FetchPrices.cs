/*
 * Loads store prices and game tuning from a JSON file and exposes them, mostly through static
 * members. The overrides give the FetchService base this class's file and resource names, and
 * Parse turns the JSON into a product table keyed by entry key, a list of sections on sale,
 * resurrect costs and per-mode GameModeDetails. Parse resets the product table and sale list
 * first, then reads each top-level section only if present. An exception anywhere is caught and
 * logged, keeping whatever was parsed before it. Each private ParseJson helper reads one key and
 * returns a default when it is absent.
 */
using UnityEngine;
using System;
using SharedMiniJSON;
using System.Collections.Generic;

public class FetchPrices : FetchService {
	
	/// <summary>
	/// The one live instance, set in Awake.
	/// </summary>
	static FetchPrices myInstance;

	public static FetchPrices GetInstance{
		get{return myInstance;}
	}
	
	/// <summary>
	/// Null until the first Parse, then rebuilt on every parse.
	/// </summary>
	static Dictionary<string, CloudProduct> prodNameToPrice;

	public static Dictionary<string, CloudProduct> GetProdNameToPrice
   {
      get { return prodNameToPrice; }
   }
	
	
	/// <summary>
	/// Section names whose SaleIcons value is 1; null until the first Parse.
	/// </summary>
	static List<string> sectionsWithSales;
	
	/// <summary>
	/// Exact, case-sensitive match against the SaleIcons keys.
	/// </summary>
	public static bool SectionHasSale(string name) {
		if (sectionsWithSales == null) {
			return false;
		}
		return sectionsWithSales.Contains(name);
	}
	

	//If true, a item in the store has a sale
   static bool anySales = false;
   
   public static bool AnySales
   {
      get { return anySales; }
   }

	
	/// <summary>
	/// Overrides that give the FetchService base this class's key, remote and local file names and
	/// resources path.
	/// </summary>
	protected override string BaseKeyString() { return "FetchPrices"; }
	
	protected override string RemoteFile() { return "prices.txt"; }
	protected override string LocalCacheFile() { return "prices.txt"; }
	protected override string ResourcesPath() { return "JSON/prices"; }

	
   /// <summary>
   /// Keeps one instance across scene loads: a later copy destroys its whole GameObject and returns
   /// before base.Awake, so it never loads or parses.
   /// </summary>
   protected override void Awake() {
      if(myInstance != null) {
         Destroy(this.gameObject);
         return;
      }
      myInstance = this;
      DontDestroyOnLoad(gameObject);
      base.Awake();
   }
	
	 /// <summary>
	 /// Finds the first "*name*=" token and returns the rest of that line; e.g. "*ver*=3\nx" with
	 /// name ver gives "3". A value running to the end of the text is trimmed, one ended by a
	 /// newline is returned as is, and a missing token gives null.
	 /// </summary>
	 string getProperty(string contents, string name) {
      string token = "*"+name+"*=";
      int idx = contents.IndexOf(token);
      if(idx >= 0) {
         int start = idx+token.Length;
         int end = contents.IndexOf("\n", start);
         if(end < 0) {
            return contents.Substring(start).Trim();
         } else {
            return contents.Substring(start, end-start);
         }
      }
      return null;
   }
	
	
	/// <summary>
	/// Cleared and refilled only when a parse sees a GameModes section; otherwise earlier entries
	/// stay.
	/// </summary>
	public static Dictionary<GameModeItem.GameMode, GameModeDetails> gameModeDetails = new Dictionary<GameModeItem.GameMode, GameModeDetails>();
	
	protected override void Parse(string contents){
		
		try
		{		
			// Replaced before the null check, so a file that is not a JSON object leaves both
			// collections empty, and entries dropped from the file disappear.
			prodNameToPrice = new Dictionary<string, CloudProduct>();
			sectionsWithSales = new List<string>();
			
	       	var dict = Json.Deserialize(contents) as Dictionary<string, object>;
			if (dict==null) {
				UtilScript.LogError("Possible error parsing cloud prices file");
				return;
			}
			
			//Find sections with sales
			if (dict.ContainsKey("SaleIcons")) {
				Dictionary<string, object> saleDict = dict["SaleIcons"] as Dictionary<string, object>;
				foreach(string key in saleDict.Keys) {
					// Only a value equal to 1 marks a section as on sale.
					if (Convert.ToInt32(saleDict[key]) == 1){
						sectionsWithSales.Add(key);
					}
				}
			}

			// The three product sections share one table, so a key repeated across them makes Add
			// throw; the catch then logs and skips every later section.
			if (dict.ContainsKey("SoftProducts")) {
				ParseAndAddProduct("SoftProducts", dict);
			}

			if (dict.ContainsKey("HardProducts")) {
				ParseAndAddProduct("HardProducts", dict);
			}
			
			if (dict.ContainsKey("Bundles")) {
				ParseAndAddProduct("Bundles", dict);
			}
			
			if (dict.ContainsKey("Resurrects")) {
				// Keys missing here fall back to the helper defaults, 0 for maxCost and -1 for the
				// floats; the field initializers hold only when the whole section is absent.
				Dictionary<string, object> resurrectDict = dict["Resurrects"] as Dictionary<string, object>;
				resurrectMaxCost = ParseJsonInt(resurrectDict, "maxCost");
				resurrectMultiplier = ParseJsonFloat(resurrectDict, "multiplier");
				resurrectInitDist = ParseJsonFloat(resurrectDict, "initialDistance");
				resurrectInGameCost = ParseJsonFloat(resurrectDict, "inGameCost");
			}
			
			if (dict.ContainsKey("GameModes")) {
				gameModeDetails.Clear();
				
				Dictionary<string, object> gameModesDict = dict["GameModes"] as Dictionary<string, object>;
				// Each mode is read only if its enum name is a key in GameModes.
				ParseGameMode(gameModesDict, GameModeItem.GameMode.Experienced);
				ParseGameMode(gameModesDict, GameModeItem.GameMode.Normal);
				ParseGameMode(gameModesDict, GameModeItem.GameMode.Hard);
				ParseGameMode(gameModesDict, GameModeItem.GameMode.Insane);
			}
		}
		catch
		{
			UtilScript.LogError("Error occured while parsing price file");
		}        
		
     
	}
	
	/// <summary>
	/// Missing int keys become 0 and missing float keys -1; Add cannot meet a duplicate mode
	/// because Parse clears the dictionary just before the four calls.
	/// </summary>
	private void ParseGameMode(Dictionary<string, object> gameModesDict, GameModeItem.GameMode mode)
	{
		if (gameModesDict.ContainsKey(mode.ToString())) {			
			
			Dictionary<string, object> specificModeDict = gameModesDict[mode.ToString()] as Dictionary<string, object>;
			
			GameModeDetails details =new GameModeDetails(
				ParseJsonInt(specificModeDict, "startDistance"),
				ParseJsonFloat(specificModeDict, "multiplier"),
				ParseJsonFloat(specificModeDict, "startSpeed"),
				ParseJsonFloat(specificModeDict, "speedIncrease"),
				ParseJsonFloat(specificModeDict, "speedMax"),
				
				ParseJsonFloat(specificModeDict, "stumbleReduction"),
				ParseJsonFloat(specificModeDict, "stumbleRecovery"),
				
				ParseJsonInt(specificModeDict, "yardMin"),
				ParseJsonInt(specificModeDict, "yardMax"),
				
				ParseJsonInt(specificModeDict, "roofMin"),
				ParseJsonInt(specificModeDict, "roofMax"),
				
				ParseJsonInt(specificModeDict, "carMin"),
				ParseJsonInt(specificModeDict, "carMax"),
				
				ParseJsonInt(specificModeDict, "trenchMin"),
				ParseJsonInt(specificModeDict, "trenchMax")
				        
			);
			
			gameModeDetails.Add(mode, details);
		}
	}

	
	/// <summary>
	/// Each entry becomes a CloudProduct stored under the entry's key, not under its name field.
	/// </summary>
	private void ParseAndAddProduct(string prodTypeKey, Dictionary<string, object> dict) {
		Dictionary<string, object> sectionDict = dict[prodTypeKey] as Dictionary<string, object>;
		foreach(string key in sectionDict.Keys) {
			
			Dictionary<string, object> prodDict = sectionDict[key] as Dictionary<string, object>;
			CloudProduct p = new CloudProduct();
			
			// A regPriceArray switches the product to per-level pricing and leaves the
			// single-price fields at their defaults; otherwise only the single-price fields are
			// read.
			if (prodDict.ContainsKey("regPriceArray")) {
				p.levelPrices = ParseJsonIntArray(prodDict, "regPriceArray");
				p.levelCurrencies = ParseJsonCurrencyArray(prodDict, "currencyArray");
				p.levelSalePrices = ParseJsonIntArray(prodDict, "salePriceArray");
				p.maxDescription = ParseJsonString(prodDict, "maxdescription");
				p.levelDescriptions = ParseJsonStringArray(prodDict, "descriptionArray");
				p.levelAmounts = ParseJsonFloatArray(prodDict, "amountArray");
				p.defaultAmount = ParseJsonFloat(prodDict, "defaultAmount");
			}
			else{
				p.regPrice = ParseJsonInt(prodDict, "regPrice");
				p.currency = ParseJsonCurrency(prodDict, "currency");
				p.salePrice = ParseJsonInt(prodDict, "salePrice");
				p.lockedDescription = ParseJsonString(prodDict, "lockedDescription");
				p.description = ParseJsonString(prodDict, "description");
				p.totalAmount = ParseJsonInt(prodDict, "totalAmount");
            	p.totalAmount2 = ParseJsonInt(prodDict, "totalAmount2");
			}
			     	
			p.productName = ParseJsonString(prodDict, "name");
			p.isSaleActive = ParseJsonBool(prodDict, "saleActive");
			p.isFeatured = ParseJsonBool(prodDict, "isFeatured");
			p.priceString = ParseJsonString(prodDict, "priceText");
			p.saleDesc = ParseJsonString(prodDict, "saleDesc");
			p.appleProdId = ParseJsonString(prodDict, "appleProdId");
         p.googleProdId = ParseJsonString(prodDict, "googleProdId");
			// Visibility defaults to true when absent, unlike the other flags, which default to
			// false.
			p.isVisible = ParseJsonBool(prodDict, "isVisible", dflt: true);
			
			// Award fields, including Coins and Bucks, are read only when productsArray is
			// present.
			if (prodDict.ContainsKey("productsArray")) {
				p.coins = ParseJsonInt(prodDict, "Coins");
				p.bucks = ParseJsonInt(prodDict, "Bucks");
				p.awardCount = ParseJsonIntArray(prodDict, "productsCount");
				p.awardKey = ParseJsonStringArray(prodDict, "productsArray");
			}
			
			prodNameToPrice.Add(key, p);
		}
	}
	
	/// <summary>
	/// Only a string equal to bucks, ignoring case, selects Bucks; any other value or a missing key
	/// gives Coins.
	/// </summary>
	private InventoryManager.ComsumableType ParseJsonCurrency(Dictionary<string, object> dict, string key, InventoryManager.ComsumableType dflt = InventoryManager.ComsumableType.Coins) {
		if (dict.ContainsKey(key)) {
			string canBeBucksTest = Convert.ToString(dict[key]);
			if (canBeBucksTest.ToLower() == "bucks"){
				return InventoryManager.ComsumableType.Bucks;
			}
        }
        return dflt;
    }
	
	/// <summary>
	/// Non-string entries are skipped, so the result can be shorter than the price array, and any
	/// other string maps to Coins; a value that is not a JSON list returns null.
	/// </summary>
	private InventoryManager.ComsumableType[] ParseJsonCurrencyArray(Dictionary<string, object> dict, string key, InventoryManager.ComsumableType[] dflt = null) {
        if (dict.ContainsKey(key)) {
			
			List<InventoryManager.ComsumableType> list = new List<InventoryManager.ComsumableType>();
            List<object> listOfRawItems = dict[key] as List<object>;
            if (listOfRawItems == null){
                return dflt;
            }
            for(int i= 0; i<listOfRawItems.Count; i++) {
				string canBeBucksTest = listOfRawItems[i] as string;
                if(canBeBucksTest != null) {									
					if (canBeBucksTest.ToLower() == "bucks"){
						list.Add(InventoryManager.ComsumableType.Bucks);
					}
					else{
						list.Add(InventoryManager.ComsumableType.Coins);
					}					
					
                }
            }
            return list.ToArray();
        }
        return dflt;
    }
	

	
	/// <summary>
	/// Convert.ToInt32 throws on a value it cannot convert, and Parse's catch handles that.
	/// </summary>
	private int ParseJsonInt(Dictionary<string, object> dict, string key, int dflt=0) {
        if (dict.ContainsKey(key)) {
            return Convert.ToInt32(dict[key]);
        }
        return dflt;
    }
	
	 /// <summary>
	 /// A missing key gives -1, not 0; converting through decimal accepts both numbers and numeric
	 /// strings.
	 /// </summary>
	 private float ParseJsonFloat(Dictionary<string, object> dict, string key, float dflt = -1) {
        if (dict.ContainsKey(key)) {
            return (float)Convert.ToDecimal(dict[key]);
        }
        return dflt;
    }
	
	
	/// <summary>
	/// True only for a value equal to 1; e.g. 0 or 2 give false.
	/// </summary>
	private bool ParseJsonBool(Dictionary<string, object> dict, string key, bool dflt=false) {
       if (dict.ContainsKey(key)) {
            return Convert.ToInt32(dict[key]) == 1;
        }
        return dflt;
    }

	private string ParseJsonString(Dictionary<string, object> dict, string key, string dflt = null) {
        if (dict.ContainsKey(key)) {
            return Convert.ToString(dict[key]);
        }
        return dflt;
    }
	
	private string[] ParseJsonStringArray(Dictionary<string, object> dict, string key, string[] dflt = null) {
        if (dict.ContainsKey(key)) {
			
			List<string> list = new List<string>();
            List<object> listOfRawItems = dict[key] as List<object>;
            if (listOfRawItems == null){
                return dflt;
            }
            for(int i= 0; i<listOfRawItems.Count; i++) {
                string tmp = listOfRawItems[i] as string;
                if(tmp != null) {
                    list.Add(tmp);
                }
            }
            return list.ToArray();
        }
        return dflt;
    }
	
	/// <summary>
	/// Entries for which NumberConverter.Convert returns null are skipped, so the array can be
	/// shorter than the JSON list.
	/// </summary>
	private float[] ParseJsonFloatArray(Dictionary<string, object> dict, string key, float[] dflt = null) {
		
        if (dict.ContainsKey(key)) {
				
			List<float> list = new List<float>();
            List<object> listOfRawItems = dict[key] as List<object>;
			
            if (listOfRawItems == null){
                return dflt;
            }
            for(int i= 0; i<listOfRawItems.Count; i++) {
                object tmp = NumberConverter.Convert(listOfRawItems[i], typeof(float));
                if(tmp != null) {
                    list.Add((float)tmp);
                }
            }
            return list.ToArray();
        }
        return dflt;
    }
	
	/// <summary>
	/// Same skipping rule as the float version, so levels can shift if an entry is dropped.
	/// </summary>
	private int[] ParseJsonIntArray(Dictionary<string, object> dict, string key, int[] dflt = null) {
        if (dict.ContainsKey(key)) {
			
			List<int> list = new List<int>();
            List<object> listOfRawItems = dict[key] as List<object>;
            if (listOfRawItems == null){
                return dflt;
            }
            for(int i= 0; i<listOfRawItems.Count; i++) {
                object tmp = NumberConverter.Convert(listOfRawItems[i], typeof(int));
                if(tmp != null) {
                    list.Add((int)tmp);
                }
            }
            return list.ToArray();
        }
        return dflt;
    }
	
	/// <summary>
	/// Values kept when a parse has no Resurrects section.
	/// </summary>
	public int resurrectMaxCost = 500;
	
	public float resurrectInitDist = 250f;
	public float resurrectInGameCost = 10f;
	public float resurrectMultiplier = 0.5f;
	
	/// <summary>
	/// Tuning for one game mode, filled by ParseGameMode; each Min/Max pair is stored as given,
	/// with no ordering check.
	/// </summary>
	public class GameModeDetails{
		public int startDistance;
		public float multiplier;
		public float startSpeed;
		public float speedIncrease;
		public float speedMax;
		
		public float stumbleReduction;
		public float stumbleRecovery;
		
		public int yardMin;
		public int yardMax;
		
		public int roofMin;
		public int roofMax;
		
		public int carMin;
		public int carMax;
		
		public int trenchMin;
		public int trenchMax;	

		public GameModeDetails(int distanceArg,	float multiplierArg	,	float startSpeedArg,
		float speedIncreaseArg,	float speedMaxArg,	float stumbleReductionArg,	
		float stumbleRecoveryArg	,	int yardMinArg	,	int yardMaxArg,	
		int roofMinArg	,	int roofMaxArg,	int carMinArg,	int carMaxArg,
		int trenchMinArg,	int trenchMaxArg)
		{
			startDistance = distanceArg;
			multiplier = multiplierArg;
			startSpeed = startSpeedArg;
			speedIncrease = speedIncreaseArg;
			speedMax = speedMaxArg;
			
			stumbleReduction = stumbleReductionArg;
			stumbleRecovery = stumbleRecoveryArg;
			
			yardMin = yardMinArg;
			yardMax = yardMaxArg;
			
			roofMin = roofMinArg;
			roofMax = roofMaxArg;
			
			carMin = carMinArg;
			carMax = carMaxArg;
			
			trenchMin = trenchMinArg;
			trenchMax = trenchMaxArg;
		}
	}
	
	
   /// <summary>
   /// One store product; the JSON's regPriceArray decides whether the single-price fields or the
   /// level arrays are filled.
   /// </summary>
   public class CloudProduct {
		
		public string productName;
		
		public InventoryManager.ComsumableType currency = InventoryManager.ComsumableType.Coins;
		public string priceString;
		public int regPrice;
		public int salePrice;
		
		public bool isSaleActive;
		public bool isFeatured;
		
		public float[] levelAmounts;
		public float defaultAmount;
		public int[] levelPrices;
		public InventoryManager.ComsumableType[] levelCurrencies;
		
	   public int[] levelSalePrices;
		public string[] levelDescriptions;
		
		public string maxDescription;
		public string lockedDescription;
		public string description;
		/// <summary>
		/// These defaults hold only for fields a parse leaves untouched; the single-price form
		/// always writes totalAmount, so a missing totalAmount key yields 0, not 1.
		/// </summary>
		public int totalAmount = 1;
		public int totalAmount2 = 0;
		public string saleDesc;
		public bool saleActive;
		
		public string appleProdId;
      public string googleProdId;
		
		public bool isVisible = true;
		
		public int coins = 0;
		public int bucks = 0;
		public string[] awardKey;
		public int[] awardCount;
	}
}
