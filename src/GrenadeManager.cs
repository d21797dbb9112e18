/*
 * Pools the throwable objects found among this object's children, grouped by weapon type, and
 * hands them out either at the truck's spawn point or for crate drops, then takes them back when
 * collected. Init sorts each child Grenade into an available list and hides it. The prep methods
 * and DropGrenadeAtLocation move an instance to the in-use list, and CollectGrenade moves it back.
 * The chosen weapon, the equip flags and a TNT tutorial counter persist through KeychainPrefs.
 * Each frame it also tracks a boss-thrown object, which is removed after enough touch swipes
 * across it or damages the truck once it passes the truck's x.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GrenadeManager : MonoBehaviour {
	
	/// <summary>
	/// Values are saved as ints under LAST_WEAPON_KEY and cast back in SwitchToDefault, so
	/// renumbering changes what a saved choice loads as.
	/// </summary>
	public enum GrenadeType{
		Wrench = 0,
		Molotov = 1,
		Bombs = 2,
		TNTs = 3,
		Grenades = 4,
		Nuke = 5,
		Cluster = 6,
		ClusterSplit = 7,

		Coins10 = 8,
		Coins5 = 9,
		Coins15 = 10,
		Mallet = 11,
		RepairKit = 12,
		ElectFence = 13,
		OilBarrel = 14,
		Haybale = 15,
		FlameBale = 16,
		Basketball = 17,
		None = 18,
		Darts = 20,
		Plunger = 21,
		NinjaStar = 22,
		BossNuke = 23,
		DefaultBaseball = 24,
		Napalm = 25,
		OilNapalm = 26,
		NapalmCrate = 27,
		FlameBaleCrate = 28,
		NapalmRocket = 29,
		GooCap = 30,
		Skin_1 = 401,
		Skin_2 = 402,
		Skin_3 = 403,
		Skin_4 = 404,
		Skin_5 = 405,
		Skin_6 = 406,
		Skin_7 = 407,
		Coins = 101,
		Bucks = 102,
		TiLi = 103,
	}
	/// <summary>
	/// Set in Awake; the static ConsumableToGrenade reads it, so it needs Awake to have run.
	/// </summary>
	static public GrenadeManager instance;
	
	private bool inited = false;
	/// <summary>
	/// Reset to zero on every SwitchWeapon call; when it is above 5 it first serves as the divisor
	/// of the kills-per-throw stat.
	/// </summary>
	public int countThrown = 0;
	
	/// <summary>
	/// Filled in Awake. Only types listed here can be restored as the last weapon by
	/// SwitchToDefault, and ConsumableToGrenade searches it in reverse.
	/// </summary>
	public Dictionary<GrenadeType, InventoryManager.ComsumableType> grenadeToConsumable = new Dictionary<GrenadeType, InventoryManager.ComsumableType>();
	
	private string LAST_WEAPON_KEY    = "lastWeapKey";
	private string TNT_USED_KEY       = "tntUsde";
	public string EQUIPPED_MALLET_KEY = "malEqu";
	public string EQUIPPED_FENCE_KEY  = "malFen";
	
	public GrenadeType defaultGrenade = GrenadeType.Basketball;
	
	public AudioSource[] NukeSources; //sources to play launch/alarm sounds

	GrenadeType lastEquippedWeapon = GrenadeType.Wrench;
	public Grenade lastThrown;
	private GrenadeType _currentWeapon = GrenadeType.Basketball;
	/// <summary>
	/// Every assignment is written to KeychainPrefs, so the choice survives a restart and
	/// SwitchToDefault can read it back.
	/// </summary>
	public GrenadeType CurrentWeapon{
		set {
			_currentWeapon = value;
			KeychainPrefs.SetInt(LAST_WEAPON_KEY,(int)_currentWeapon);
		}
		get {
			return _currentWeapon;
		}
	}
	
	/// <summary>
	/// Init creates both lists for a type at the same time, so any type with an available list also
	/// has an in-use list.
	/// </summary>
	private Dictionary<GrenadeType, List<Grenade>> grenadesAvail = new Dictionary<GrenadeType, List<Grenade>>();
	private Dictionary<GrenadeType, List<Grenade>> grenadesInUse = new Dictionary<GrenadeType, List<Grenade>>();
	/// <summary>
	/// Holds only instances handed out by PrepNextGrenade, not crate drops; EnableSounds walks it.
	/// </summary>
	private List<Grenade> activeGrenades = new List<Grenade>();
	
	/// <summary>
	/// Moves the pooled instance at idx to grenadesInUse, so PrepNextGrenade hands out another and
	/// Reset collects it. Throws if the type has no pool or idx is past its end.
	/// </summary>
	public void DropGrenadeAtLocation(GrenadeType type, Vector3 loc, int idx)
	{
		Grenade tmpGrenade = grenadesAvail[type][idx];
		grenadesInUse[type].Add(tmpGrenade);
		grenadesAvail[type].Remove(tmpGrenade);
		// Detaching from the pool parent lets the instance keep loc in world space.
		tmpGrenade.transform.parent = null;
		tmpGrenade.transform.position = loc;
		tmpGrenade.ArmBomb();
		
		tmpGrenade.collider.enabled = true;
		tmpGrenade.rigidbody.isKinematic = false;
		
		tmpGrenade.SetActive(true);
	}
	
	private Dictionary<GrenadeType, string> grenadeToIcon = new Dictionary<GrenadeType, string>();
	/// <summary>
	/// Fills the lookup tables before Start, because SwitchToDefault in Start depends on
	/// grenadeToConsumable. Dictionary.Add throws on a repeated key, so each type appears only once
	/// per table.
	/// </summary>
	void Awake()
	{
		// Store a reference to this object here
		instance = this;

		grenadeToIcon.Add(GrenadeType.Molotov,       "WeaponSlot_Molotov");
		grenadeToIcon.Add(GrenadeType.Bombs,         "WeaponSlot_Bomb");
		grenadeToIcon.Add(GrenadeType.Grenades,      "WeaponSlot_Grenade");
		grenadeToIcon.Add(GrenadeType.Haybale,       "WeaponSlot_Haybale");
		grenadeToIcon.Add(GrenadeType.Nuke,          "WeaponSlot_Nuke");
		grenadeToIcon.Add(GrenadeType.TNTs,          "WeaponSlot_TNT");
		grenadeToIcon.Add(GrenadeType.Wrench,        "WeaponSlot_Wrench");
		grenadeToIcon.Add(GrenadeType.Basketball,    "WeaponSlot_Rock");
		grenadeToIcon.Add(GrenadeType.FlameBale,     "WeaponSlot_Flames");
		grenadeToIcon.Add(GrenadeType.ElectFence,    "WeaponSlot_ElectFence");
		grenadeToIcon.Add(GrenadeType.Mallet,        "ThorsHammer");
		grenadeToIcon.Add(GrenadeType.RepairKit,     "RepairIcon");
		grenadeToIcon.Add(GrenadeType.Cluster,       "WeaponSlot_Bomb");
		grenadeToIcon.Add(GrenadeType.Bucks,         "Gem");
		grenadeToIcon.Add(GrenadeType.Plunger,		 "WeaponSlot_Plunger");
		grenadeToIcon.Add(GrenadeType.NinjaStar,	 "WeaponSlot_NinjaStar");
		grenadeToIcon.Add(GrenadeType.Darts,		 "WeaponSlot_Dart");
		grenadeToIcon.Add(GrenadeType.BossNuke,		 "new_nuke");
		

		grenadeToConsumable.Add(GrenadeType.Molotov,     InventoryManager.ComsumableType.Molotovs);
		grenadeToConsumable.Add(GrenadeType.Bombs,       InventoryManager.ComsumableType.Bombs);
		grenadeToConsumable.Add(GrenadeType.TNTs,        InventoryManager.ComsumableType.TNTs);
		grenadeToConsumable.Add(GrenadeType.Grenades,    InventoryManager.ComsumableType.Grenades);
		grenadeToConsumable.Add(GrenadeType.Nuke,        InventoryManager.ComsumableType.Nukes);
		grenadeToConsumable.Add(GrenadeType.RepairKit,   InventoryManager.ComsumableType.RepairKits);
		grenadeToConsumable.Add(GrenadeType.ElectFence,  InventoryManager.ComsumableType.ElecFence);
		grenadeToConsumable.Add(GrenadeType.Mallet,      InventoryManager.ComsumableType.Mallets);
		grenadeToConsumable.Add(GrenadeType.FlameBale,   InventoryManager.ComsumableType.FlameBale);
		grenadeToConsumable.Add(GrenadeType.Wrench,      InventoryManager.ComsumableType.Wrenches);
		grenadeToConsumable.Add(GrenadeType.Haybale,     InventoryManager.ComsumableType.Haybale);
		grenadeToConsumable.Add(GrenadeType.Bucks,       InventoryManager.ComsumableType.Bucks);
		grenadeToConsumable.Add(GrenadeType.Plunger,	 InventoryManager.ComsumableType.Plunger);
		grenadeToConsumable.Add(GrenadeType.NinjaStar,	 InventoryManager.ComsumableType.NinjaStar);
		grenadeToConsumable.Add(GrenadeType.Darts,		 InventoryManager.ComsumableType.Darts);
		grenadeToConsumable.Add(GrenadeType.BossNuke,	 InventoryManager.ComsumableType.BossNuke);
	}
	
	/// <summary>
	/// Builds the name from the enum number and does not use grenadeToIcon; for example, Molotov
	/// gives "WeaponSlot_1".
	/// </summary>
	public static string IconFor(GrenadeType type)
	{
		return "WeaponSlot_" + (int)type;
	}
	
	/// <summary>
	/// Linear search that returns the first type mapped to the consumable, or None when no mapping
	/// exists.
	/// </summary>
	public static GrenadeType ConsumableToGrenade(InventoryManager.ComsumableType type)
	{	
		foreach(GrenadeType possibleGrenade in instance.grenadeToConsumable.Keys)
		{
			if(instance.grenadeToConsumable[possibleGrenade] == type) return possibleGrenade;
		}
		
		return GrenadeType.None;
	}
	
	/// <summary>
	/// Init must run before SwitchToDefault so the pools exist when a weapon is selected.
	/// </summary>
	void Start () {
		Init();
		SwitchToDefault(true);
	}
	
	void Init()
	{
		inited = true;
		
		// The first instance of a type creates its available and in-use lists; later instances of
		// that type only join the available list.
		foreach(Grenade g in GetComponentsInChildren<Grenade>()){
			if(!grenadesAvail.ContainsKey(g.weaponType)){
				grenadesAvail.Add(g.weaponType, new List<Grenade>());
				grenadesInUse.Add(g.weaponType, new List<Grenade>());
			}
			
			grenadesAvail[g.weaponType].Add(g);	
			g.SetActive(false);
		}

	}

	
	public bool TouchParSparkFag = false;
	/// <summary>
	/// True while the current touch is over the boss object, so that one swipe through it counts
	/// once.
	/// </summary>
	private bool bePassedInSide = false;
	/// <summary>
	/// Number of counted swipes across the current boss object, cleared when that object is removed
	/// or newly thrown.
	/// </summary>
	private int currentInSideNum = 0;
	private int MaxinSideNum = 2;
	private bool beCanDrawTouchLine = false;
	private Vector3 currentLocalEulerAngles;
	private Vector3 touchBeginPosition = Vector3.zero;
	void Update () {
		if(CoinGoblin.bossInstance.isActive)
		{
			beCanDrawTouchLine = true;
		}
		else
		{
			beCanDrawTouchLine = true;
		}
		dealBossThrown();
	}
	/// <summary>
	/// Reads only the first touch. It first drives the spark effect, then, if a boss object exists,
	/// counts swipes across it and checks whether it has passed the truck.
	/// </summary>
	void dealBossThrown()
	{
		Vector3 screenWorldPoint = Vector3.zero;
		Vector3 touchScreenPoint = Vector3.zero;
		
		bool touching = false;
		if(beCanDrawTouchLine)
		{
			int touchCounts = Input.touchCount;
			
			if(touchCounts > 0)
			{
				Touch touch = Input.GetTouch(0); 
				
				// A new touch restarts the swipe from its own origin, and an ended touch clears
				// the origin.
				if (touch.phase == TouchPhase.Began)
				{
					bePassedInSide = false;
					touchBeginPosition = Input.mousePosition;
				}
				else if (touch.phase == TouchPhase.Ended)
				{
					bePassedInSide = false;
					touchBeginPosition = Vector3.zero;
				}
				
				if(touchCounts > 0)
				{
					touching = true;
					touchScreenPoint = Input.GetTouch(0).position;
				}
			}
			if (touching)
			{
				// Depth 1 in front of the HUD camera places the spark under the finger.
				screenWorldPoint = Hud.instance.hudCamera.ScreenToWorldPoint(new Vector3(touchScreenPoint.x, touchScreenPoint.y, 1));
				if (TouchParSparkFag) {
					NGUITools.SetActive (Hud.instance.touchParSpark, true);
					Hud.instance.touchParSpark.transform.position = screenWorldPoint;
				}
			}
			else
			{
				screenWorldPoint = Vector3.zero;
			}
		}
		// The spark runs even when there is no boss object; everything below needs one.
		if(bossThrown == null){return;}
		if(touching)
		{
			if(!bePassedInSide)
			{
				// A pass is only tested once the finger is more than 100 pixels from where the
				// touch began. For example, a touch begun at (200,300) and now at (320,300) is 120
				// away, so it is tested.
				if(Vector3.Distance(touchScreenPoint, touchBeginPosition) > 100)
				{
					Ray ray = Truck.instance.truckCamera.ScreenPointToRay(touchScreenPoint);
					RaycastHit hit;
					
					// The raycast checks only this object's own collider, within 100 units of the
					// truck camera.
					if(bossThrown.collider.Raycast(ray, out hit, 100))
					{
						bePassedInSide = true;
						currentInSideNum ++;
						// For example, with MaxDestroyNum at 3, the third distinct pass removes
						// the object before it can reach the truck.
						if(currentInSideNum >= SYNONIAGameParameters.MaxDestroyNum)
						{
							BossThrownDissmiss();
							return;
						}
					}
				}
			}
			else
			{
				// The hit holds while the touch stays on the object, so one pass through it counts
				// once; leaving the object lets the next pass count.
				RaycastHit hit;
				if(!bossThrown.collider.Raycast(Truck.instance.truckCamera.ScreenPointToRay(touchScreenPoint), out hit, 100))
				{
					bePassedInSide = false;
				}
			}
		}
		
		// Once the object's x exceeds the truck's x it counts as a hit, and the swipe state is
		// cleared for the next throw.
		if(bossThrown.transform.position.x > Truck.instance.transform.position.x)
		{
			MYComboShowManager.GetInstance().ShowBossThrowBombo();
			NGUITools.SetActive(bossThrown, false);
			// Clearing the instance makes the next BossDrapNuke build a fresh one.
			jiutongInstance = null;
			Destroy(bossThrown);
			bossThrown = null;

			//技能打到卡车上产生的效果
			//震动
			Truck.instance.QuickShake(1.5f);
			Hud.instance.ShowLieSprite();
			Truck.instance.TakeDamage (SYNONIAGameParameters.BossSkillHitPoints);

			bePassedInSide = false;
			currentInSideNum = 0;
			BeiKenShowManager.GetInstance().ShowBeiKenAction(BeiKenActionType.BeiKenActionType_JuSang);
		}
	}
	/// <summary>
	/// Same teardown as a hit on the truck, but without damage.
	/// </summary>
	private void BossThrownDissmiss()
	{
		MYComboShowManager.GetInstance().ShowBossThrowBombo();
		NGUITools.SetActive(bossThrown, false);
		jiutongInstance = null;
		Destroy(bossThrown);
		bossThrown = null;
		currentInSideNum = 0;
	}
	
	private IEnumerator StopDrawLine()
	{
		yield return new WaitForSeconds(1f);
		beCanDrawTouchLine = false;
	}
	
	/// <summary>
	/// Reapplies the fence and the mallet when their saved flags are 1, which SwitchWeapon writes
	/// after a successful activation.
	/// </summary>
	public void CheckPowerups()
	{
		if (KeychainPrefs.GetInt(EQUIPPED_FENCE_KEY, 0) == 1)
		{
			ElectricFence.instance.Activate();
		}
		if (KeychainPrefs.GetInt(EQUIPPED_MALLET_KEY, 0) == 1)
		{
			MalletManagerFix.instance.UseSpecialMallet();
		}
		PowerupActive.Refresh();
	}
	
	/// <summary>
	/// On start it restores the saved weapon if it has a consumable entry in stock. Otherwise it
	/// picks TNT while the tutorial counter is below 20 and TNTs are in stock, then the saved
	/// weapon if it is stocked, and Basketball as the last resort.
	/// </summary>
	public void SwitchToDefault(bool onStart = false)
	{
		//switch to default weapon - last used or activate trucker mode
		if(onStart)
		{
			// With nothing saved, the default is TNTs. A saved Basketball has no consumable entry,
			// so it falls through to the rules below.
			int LastUsed = KeychainPrefs.GetInt (LAST_WEAPON_KEY, (int)GrenadeType.TNTs);
				
			GrenadeType lastWeapon = EnumUtil.GetEnumFor<GrenadeType>(LastUsed);
			
			if(grenadeToConsumable.ContainsKey(lastWeapon) && InventoryManager.GetConsumableCount(grenadeToConsumable[lastWeapon]) > 0){
				SwitchWeapon(lastWeapon);
				return;
			}
		}
		
		// For example, a counter of 19 with 3 TNTs in stock selects TNT; a counter of 20 moves on
		// to the saved weapon.
		if (KeychainPrefs.GetInt(TNT_USED_KEY, 0) < 20
				&& InventoryManager.GetConsumableCount(InventoryManager.ComsumableType.TNTs) > 0){
			CurrentWeapon = GrenadeType.TNTs;
		}
		else
		{
			int LastUsed = KeychainPrefs.GetInt(LAST_WEAPON_KEY, 0);
			// A saved 0, which is Wrench, goes straight to Basketball here without checking stock.
			if (LastUsed == 0)
				CurrentWeapon = GrenadeType.Basketball;
			else if(grenadeToConsumable.ContainsKey((GrenadeType)LastUsed) && InventoryManager.GetConsumableCount(grenadeToConsumable[(GrenadeType)LastUsed]) > 0)
				CurrentWeapon = (GrenadeType) LastUsed;
			else
				CurrentWeapon = GrenadeType.Basketball;
		}
		
		SwitchWeapon(CurrentWeapon);
	}
	
	/// <summary>
	/// Logs and clears the throw stats first. Mallet and fence are activated as powerups without
	/// changing CurrentWeapon. Nuke, RepairKit and BossNuke are routed to the HUD toolbox. Any
	/// other type becomes the current weapon.
	/// </summary>
	public void SwitchWeapon(GrenadeType weapon){
		
		if(countThrown > 5)
		{
			// The stat is logged under the weapon being left, because CurrentWeapon has not
			// changed yet; for example, 12 kills over 8 throws logs 1.5. Counts of 5 or fewer are
			// discarded without logging.
			double enemiesPerThrown = (double)EnemyManager.instance.bearsKilled/(double)instance.countThrown;
			
			StatsTracking.logEvent("KillsOverThrows", CurrentWeapon.ToString(), StatsTracking.ToRange(enemiesPerThrown, StatsTracking.ratioBuckets));
			
			instance.countThrown = 0;
			EnemyManager.instance.bearsKilled = 0;
		}
		else
		{
			instance.countThrown = 0;
			EnemyManager.instance.bearsKilled = 0;
		}
		
		if (weapon == GrenadeType.Mallet){
			if (MalletManagerFix.instance.UseSpecialMallet())
			{
				KeychainPrefs.SetInt(EQUIPPED_MALLET_KEY, 1);
			}
		}
		else if (weapon == GrenadeType.ElectFence)
		{
			if (ElectricFence.instance.Activate())
			{
				KeychainPrefs.SetInt(EQUIPPED_FENCE_KEY, 1);
			}
			// The mission message is sent whether or not the fence activation succeeded.
			MissionManager.Singleton.BroadcastMessage("OnItemUsed", new ItemUsedMission.ItemUsed(){Amount = 1 , Type = GrenadeType.ElectFence},SendMessageOptions.DontRequireReceiver);
		}
		else if(weapon == GrenadeType.Nuke || weapon == GrenadeType.RepairKit || weapon == GrenadeType.BossNuke)
		{
			if(Hud.instance != null)
			{
				Hud.instance.RightToolBoxTapped(weapon);
			}
		}
		else
		{
			if(Hud.instance != null){
				Hud.instance.UpdateCurrentWeapon(weapon);
			}
			
			CurrentWeapon = weapon;
			
			LaunchBombs.instance.SwitchWeapon();
		}
	}
	
	public Grenade PrepNextGrenade(){
		return PrepNextGrenade(CurrentWeapon);
	}
	
	/// <summary>
	/// Calls Init if Start has not run yet. It returns null when the type has no pool or no free
	/// instance, so callers must check.
	/// </summary>
	public Grenade PrepNextGrenade(GrenadeType type)
	{
		if(!inited)
		{
			Init();
		}
		
		if(!grenadesAvail.ContainsKey(type)) { return null; }
		if(grenadesAvail[type].Count == 0){ return null; }
		
		// Update TNT tutorial progress, only for a TNT actually handed out
		if (type == GrenadeType.TNTs
				&& KeychainPrefs.GetInt(TNT_USED_KEY, 0) < 21) { // only count while still in tutorial
			// The counter stops rising at 21, which keeps it past the below-20 test in
			// SwitchToDefault.
			KeychainPrefs.SetInt(TNT_USED_KEY, KeychainPrefs.GetInt(TNT_USED_KEY, 0) + 1);
		}
		
		Grenade retval = grenadesAvail[type][0];
		if(type == GrenadeType.Plunger)
		{
			// A plunger is a random free instance rather than the first one.
			retval = grenadesAvail[type][Random.Range(0, grenadesAvail[type].Count)];	
		}
		grenadesInUse[type].Add(retval);
		grenadesAvail[type].Remove(retval);
		
		retval.UpdateMesh();
		
		retval.explosionKey = type.ToString();
		retval.transform.parent = Truck.instance.grenadeSpawnPoint;
		retval.transform.localPosition = new Vector3(0,0,0);
		retval.transform.localScale = Vector3.one;
		retval.transform.localEulerAngles = retval.initialAngle;
		retval.SetActive(true);
		retval.rigidbody.isKinematic = false;
		
		// Velocities are cleared while the body is non-kinematic; it is then made kinematic so it
		// rests at the spawn point until thrown.
		retval.rigidbody.angularVelocity = Vector3.zero;
		retval.rigidbody.velocity = Vector3.zero;
		retval.rigidbody.isKinematic = true;
		
		// The collider stays off while the grenade is held.
		retval.collider.enabled = false;
		
		retval.StartFuse();
		retval.ArmBomb();
		
		activeGrenades.Add(retval);
		
		return retval;
	}
	
	/// <summary>
	/// Like PrepNextGrenade, but it places the instance at a world position with zero scale and a
	/// fixed tilt. It starts no fuse, does not count TNT use and does not add to activeGrenades.
	/// </summary>
	public Grenade PrepGrenadeForCrateDrop(GrenadeType type, Vector3 worldSpawnPos)
	{
		if(!inited)
		{
			Init();
		}		
		
		if(!grenadesAvail.ContainsKey(type))
		{ 
			Debug.Log("No grenade of type " + type.ToString() + " exist");
			return null; 
		}
		if(grenadesAvail[type].Count == 0){ 
			Debug.Log("No grenade of type " + type.ToString() + " available");
			return null; 
		}
		
		Grenade retval = grenadesAvail[type][0];
		grenadesInUse[type].Add(retval);
		grenadesAvail[type].Remove(retval);
		
		retval.explosionKey = type.ToString();
		retval.transform.parent = Truck.instance.grenadeSpawnPoint;
		retval.transform.position = worldSpawnPos;
		retval.transform.localScale = Vector3.zero;
		
		// Only the copy comes from initialAngle; all three axes are overwritten, so the tilt is
		// always (8,30,-10).
		Vector3 tmpEulers = retval.initialAngle;
		tmpEulers.z = -10f;
		tmpEulers.y = 30f;
		tmpEulers.x = 8f;
		
		retval.transform.localEulerAngles = tmpEulers;
		retval.SetActive(true);
		retval.rigidbody.isKinematic = false;
		
		retval.rigidbody.angularVelocity = Vector3.zero;
		retval.rigidbody.velocity = Vector3.zero;
		retval.rigidbody.isKinematic = true;
		
		retval.collider.enabled = false;
		retval.UpdateMesh();

		return retval;
	}
	
	
	/// <summary>
	/// Returns an instance to its pool. The alreadyCollected flag turns a second call into a no-op.
	/// Indexing the pools throws if the grenade's weaponType has no pool.
	/// </summary>
	public void CollectGrenade(Grenade grenade){
		
		if(grenade == null || grenade.alreadyCollected){ return; }
		
		if (activeGrenades.Contains(grenade)) {
			activeGrenades.Remove(grenade);
		}
		

		LaunchBombs.instance.EnsureGrenadeIsReloaded(grenade); // DO THIS FIRST!
		
		grenade.collider.enabled = false;
		grenade.rigidbody.isKinematic = true;
		grenade.alreadyCollected = true;
		grenade.StopFuse();
		
		if(grenade.Trail){ grenade.Trail.Deactivate(); }
		CollabDiffusion.instance.RemovePursuingAgent(grenade.gameObject);
		
		grenade.SetActive(false);
		// Reparenting puts it back under the manager, where the pooled instances live.
		grenade.transform.parent = this.transform;
		
		// The Contains checks keep the move between lists from creating duplicates.
		if (grenadesInUse[grenade.weaponType].Contains(grenade)){
			grenadesInUse[grenade.weaponType].Remove(grenade);
		}
		
		if (!grenadesAvail[grenade.weaponType].Contains(grenade)){
			grenadesAvail[grenade.weaponType].Add(grenade);
		}
	}
	
	public void EnableSounds(bool enabl) {
		foreach (Grenade active in activeGrenades) 
		{
			active.EnableSounds(enabl);
		}
	}
	
	/// <summary>
	/// Set by BossDrapNuke and cleared on a hit, a dismissal or Reset; while it is null,
	/// dealBossThrown only handles the spark.
	/// </summary>
	public GameObject bossThrown;
	public GameObject jiutong;
	/// <summary>
	/// One live copy of jiutong; BossDrapNuke reuses it while it exists.
	/// </summary>
	private GameObject jiutongInstance;
	/// <summary>
	/// Copies each in-use list because CollectGrenade removes from the list being walked. The boss's
	/// thrown object goes too, so the next boss throw starts afresh.
	/// </summary>
	public void Reset(){
	
		Destroy(jiutongInstance);
		jiutongInstance = null;
		bossThrown = null;
		foreach (KeyValuePair<GrenadeType, List<Grenade>> pair in grenadesInUse) {
			List<Grenade> tempList = new List<Grenade>();
			tempList.AddRange(grenadesInUse[pair.Key]);
			foreach (Grenade grenade in tempList) {
				CollectGrenade(grenade);
			}
		}
	}
	
	/// <summary>
	/// A value of -1 means no nuke has launched yet.
	/// </summary>
	[HideInInspector] public float timeOfLastNuke = -1;
	
	/// <summary>
	/// Records the launch time, then plays the alarm on the first source and the drop sound on the
	/// second. Each sound is skipped if its source is missing, so arrays of 0 or 1 sources are
	/// fine. The drop itself happens later in DropNuke.
	/// </summary>
	public void LaunchNuke(GrenadeManager.GrenadeType nukeType){

		timeOfLastNuke = Time.time;
		
		// Play launch/alarm sounds
		if (NukeSources != null) {
			if (NukeSources.Length > 0) 
				SoundManager.instance.PlaySoundFromResources("Sounds/Game/SndGame_nuke_alarm_loop", NukeSources[0], false, 1f, false);
			if (NukeSources.Length > 1) 
				SoundManager.instance.PlaySoundFromResources("Sounds/Game/SndGame_nuke_drop", NukeSources[1], false, 1f,true);
		}
		
		StartCoroutine(DropNuke(nukeType));
	}
	
	/// <summary>
	/// On reuse it only reactivates the existing copy and keeps that copy's position and velocity.
	/// </summary>
	public void BossDrapNuke()
	{
		GameObject nuke = null;
		if(jiutongInstance == null)
		{
			jiutongInstance = NGUITools.AddChild(Truck.instance.grenadeSpawnPoint.gameObject, jiutong);
			
			nuke = jiutongInstance;
			if(CoinGoblin.bossInstance.isActive)
			{
				nuke.transform.position = CoinGoblin.bossInstance.transform.position + new Vector3(5, 0, 0);
			}
			else
			{
				nuke.transform.localPosition = new Vector3(-17,14,0);
			}
			nuke.rigidbody.isKinematic = false;
			nuke.collider.enabled = true;
			// With gravity off, the object moves only by the velocity set below.
			nuke.rigidbody.useGravity = false;
			
			float bossToTruckZ = Truck.instance.gameObject.transform.position.z - CoinGoblin.bossInstance.transform.position.z;
			
			// Yaw scales with the z gap between truck and boss; a gap of 3 gives -20 degrees.
			nuke.transform.localEulerAngles = new Vector3(0, - 20 * bossToTruckZ / 3, 0);
			
			nuke.rigidbody.AddRelativeTorque(SYNONIAGameParameters.BossSkillRoationSpeed,0,0, ForceMode.Acceleration);
			nuke.transform.position = CoinGoblin.bossInstance.transform.position + new Vector3(5, 0.2f, 0);
			
			// For example, a z gap of 5 gives a z speed of 0.8, which closes that gap in about
			// 6.25 seconds.
			float velocityZ = (Truck.instance.gameObject.transform.position.z - CoinGoblin.bossInstance.transform.position.z) * 0.16f;

			nuke.rigidbody.velocity = new Vector3(SYNONIAGameParameters.BossSkillSpeed,0,velocityZ);
		}
		else
		{
			nuke = jiutongInstance;
		}
		NGUITools.SetActive(nuke, true);
		
		bossThrown = nuke;
		// A new throw restarts the swipe count.
		currentInSideNum = 0;
	}
	
	/// <summary>
	/// Drops nothing when PrepNextGrenade has no nuke of the type to hand out.
	/// </summary>
	IEnumerator DropNuke(GrenadeType nukeType){
		yield return new WaitForSeconds(GameController.timeScale);
		
		Grenade nuke = PrepNextGrenade(nukeType);
		if(nuke == null)
		{
			yield break;
		}
		
		if(CoinGoblin.bossInstance.isActive)
		{
			// Local positions are relative to the truck's spawn point, because PrepNextGrenade
			// parents the nuke there.
			nuke.transform.localPosition = new Vector3(-7,14,0);
		}
		else
		{
			nuke.transform.localPosition = new Vector3(-17,14,0);
		}
		// Unlike a held grenade, the nuke is made non-kinematic with its collider on, so physics
		// moves it.
		nuke.rigidbody.isKinematic = false;
		
		nuke.collider.enabled = true;
		nuke.transform.localEulerAngles = Vector3.zero;
	}

	/// <summary>
	/// Reads the factors from the first free instance. It returns null when every instance of the
	/// type is in use, even though the type exists.
	/// </summary>
	public Grenade.ExplosionInfo GetExplosionInfoForType(GrenadeType grenadeType)
	{
		if(grenadesAvail.ContainsKey(grenadeType) && grenadesAvail[grenadeType].Count > 0)
		{
			Grenade tmp = grenadesAvail[grenadeType][0];
			
			return new Grenade.ExplosionInfo{power = tmp.defaultPowerFactor, radius=tmp.radiusFactor, radiusPercentCharLive=tmp.radiusPercentCharLive, radiusPercentExplode=tmp.radiusPercentExplode, radiusPercentSwerveDie=tmp.radiusPercentSwerveDie};
		}
		
		return null;
	}
}
