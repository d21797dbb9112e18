/*
 * Keeps the player's inventory in KeychainPrefs as one integer per enum member name, and tracks
 * which equippable store item fills each equip slot. One instance is kept across scenes, and the
 * static helpers go through it. Every count change passes through the private AddItemCount, which
 * writes the new total, reports it to DataLogSDK and fires the consumable and equip delegates. The
 * public overloads also push the new total to registered labels and listeners. Equipped items are
 * rebuilt lazily from StoreManager's product list and saved under per-slot keys, and Start grants
 * first-run items before it initializes equipment.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

using System;

using System.Linq;

public class InventoryManager : MonoBehaviour
{
	/// <summary>
	/// Each member's name is the KeychainPrefs key for its count, because GetItemCount uses
	/// key.ToString(). Renaming a member therefore loses its saved count, and the numeric values
	/// are never what is stored.
	/// </summary>
	public enum ComsumableType
	{
		[Comsumable("未定义", 0, "未定义", ComsumableType.None)]
		None = 0,
		[Comsumable("金币", 101, "金币", ComsumableType.Coins)]
		Coins = 1,
		Spins = 2,
		Resurrects = 3,
		[Comsumable("钻石", 102, "钻石", ComsumableType.Bucks)]
		Bucks = 4,
		[Comsumable("篮球", 17, "免费", ComsumableType.Basketball)]
		Basketball = 5,
		[Comsumable("BBQ燃烧瓶", 1, "金币", ComsumableType.Molotovs)]
		Molotovs = 6,
		[Comsumable("铁皮炸弹", 2, "金币", ComsumableType.Bombs)]
		Bombs = 7,
		[Comsumable("TNT炸弹", 3, "金币", ComsumableType.TNTs)]
		TNTs = 8,
		[Comsumable("暴击电视", 4, "金币", ComsumableType.Grenades)]
		Grenades = 9,
		[Comsumable("导弹", 5, "金币", ComsumableType.Nukes)]
		Nukes = 10,
		[Comsumable("咕叽玩具锤", 11, "钻石", ComsumableType.Mallets)]
		Mallets = 11,
		[Comsumable("医疗箱", 12, "钻石", ComsumableType.RepairKits)]
		RepairKits = 12,
		[Comsumable("电网防护", 13, "钻石", ComsumableType.ElecFence)]
		ElecFence = 13,
		OilBarrel = 14,

		[Comsumable("花盆", 0, "金币", ComsumableType.Wrenches)]
		Wrenches = 15,

		[Comsumable("火焰保龄球", 16, "金币", ComsumableType.FlameBale)]
		FlameBale = 16,

		[Comsumable("保龄球", 15, "金币", ComsumableType.Haybale)]
		Haybale = 17,

		Plunger = 18,

		[Comsumable("美梦针头", 20, "金币", ComsumableType.Darts)]
		Darts = 19,

		[Comsumable("爆炸忍者镖", 22, "钻石", ComsumableType.NinjaStar)]
		NinjaStar = 20,

		[Comsumable("核弹", 23, "钻石", ComsumableType.BossNuke)]
		BossNuke = 21,


		[ComsumableAttribute("经典皮肤", 401, "钻石", ComsumableType.Skin_1)]
		Skin_1 = 401,
		[ComsumableAttribute("漫游太空", 402, "钻石", ComsumableType.Skin_2)]
		Skin_2 = 402,
		[ComsumableAttribute("末日僵尸", 403, "钻石", ComsumableType.Skin_3)]
		Skin_3 = 403,
		[ComsumableAttribute("摔跤冠军", 404, "钻石", ComsumableType.Skin_4)]
		Skin_4 = 404,
		[ComsumableAttribute("黑衣忍者", 405, "钻石", ComsumableType.Skin_5)]
		Skin_5 = 405,
		[ComsumableAttribute("欢乐农夫", 406, "钻石", ComsumableType.Skin_6)]
		Skin_6 = 406,
		[ComsumableAttribute("城市警察", 407, "钻石", ComsumableType.Skin_7)]
		Skin_7 = 407,


		[ComsumableAttribute("体力", 103, "钻石", ComsumableType.Tili)]
		Tili = 99
	}

	public enum NonStoreInventoryItems
	{
		Quarter
	}

	public enum UpgradeableType
	{
		CoinBursts,
		CoinVacuum,
		ShadowMode,
		Invulnerability,
		TripleValueCoins,
		MowerUpgrade,
		PogoUpgrade,
		SkateboardUpgrade,
		TricycleUpgrade
	}

	/// <summary>
	/// The number indicates which element in the list it is.
	/// </summary>
	public sealed class CurrencyType
	{
		private readonly int Value;
		private readonly ComsumableType EnumValue;

		CurrencyType(int val, ComsumableType enumVal)
		{
			Value = val;
			EnumValue = enumVal;
		}

		public static readonly CurrencyType Bucks = new CurrencyType(0, ComsumableType.Bucks);
		public static readonly CurrencyType Coins = new CurrencyType(1, ComsumableType.Coins);

		public static implicit operator int(CurrencyType value)
		{
			return value.Value;
		}

		public static implicit operator ComsumableType(CurrencyType value)
		{
			return value.EnumValue;
		}
	}
	#region 	DataLog
	public enum PurchaseType
	{
		RealCash,
		RestoredPurchase,
		InGameCurrency,
		Achievement,
		Level,
		SpinnerReward,
		Bundle
	}

	public enum TransactionType
    {
		None,
		[TransactionAttribute("第一次登录", TransactionType.FirstLogin)]
		FirstLogin,
		[TransactionAttribute("普通关卡", TransactionType.EarnedLevel)]
		EarnedLevel,
		[TransactionAttribute("boss关卡", TransactionType.EarnedBossLevel)]
		EarnedBossLevel,
		[TransactionAttribute("商城", TransactionType.Spent)]
		Spent,
		[TransactionAttribute("人民币", TransactionType.IAP)]
		IAP,
		[TransactionAttribute("开宝箱", TransactionType.Treasure)]
		Treasure,
		[TransactionAttribute("获得宝箱物品", TransactionType.Treasure_Get)]
		Treasure_Get,
		[TransactionAttribute("关卡任务", TransactionType.Task)]
		Task,
		[TransactionAttribute("每日登陆", TransactionType.LoginTask)]
		LoginTask,
		[TransactionAttribute("礼包", TransactionType.Gift)]
		Gift,
		[TransactionAttribute("皮肤", TransactionType.Skins)]
		Skins,
		[TransactionAttribute("跳关", TransactionType.SkipLevel)]
		SkipLevel,
		[TransactionAttribute("Boss双倍掉落", TransactionType.BossDoubleDrop)]
		BossDoubleDrop,
		[TransactionAttribute("升级", TransactionType.UpGrade)]
		UpGrade,
	}
	#endregion


	/// <summary>
	/// Set by the first Awake. The static helpers dereference it, so calling them before any
	/// InventoryManager has awakened throws NullReferenceException.
	/// </summary>
	public static InventoryManager instance;

	public delegate void OnConsumableChanged();
	public delegate void OnEquipChanged(StoreItem item);

	/// <summary>
	/// These match the currency strings given as the third argument of the ComsumableType
	/// attributes.
	/// </summary>
	public const string Data_Conis = "金币";
	public const string Data_Bucks = "钻石";
	public const string Data_CNY = "人民币";


	/// <summary>
	/// Reads the count stored under the member's name. A key that was never written gives 0.
	/// </summary>
	public static int GetConsumableCount(ComsumableType key)
	{
		
		return instance.GetItemCount(key.ToString());
	}
	public static int GetConsumableCount(GrenadeManager.GrenadeType key)
	{
		return instance.GetItemCount(ReturnComType(key));
	}
	/// <summary>
	/// Maps each grenade type to the inventory member one case at a time. A type with no case is
	/// logged as an error and yields None, so callers then read or write the count stored under
	/// "None".
	/// </summary>
	public static ComsumableType ReturnComType(GrenadeManager.GrenadeType key)
	{
		ComsumableType type = ComsumableType.None;
		switch (key)
		{
			case GrenadeManager.GrenadeType.Coins:
				type = ComsumableType.Coins;
				break;
			case GrenadeManager.GrenadeType.Bucks:
				type = ComsumableType.Bucks;
				break;
			case GrenadeManager.GrenadeType.TiLi:
				type = ComsumableType.Tili;
				break;
			case GrenadeManager.GrenadeType.Wrench:
				type = ComsumableType.Wrenches;
				break;
			case GrenadeManager.GrenadeType.Molotov:
				type = ComsumableType.Molotovs;
				break;
			case GrenadeManager.GrenadeType.Bombs:
				type = ComsumableType.Bombs;
				break;
			case GrenadeManager.GrenadeType.TNTs:
				type = ComsumableType.TNTs;
				break;
			case GrenadeManager.GrenadeType.Grenades:
				type = ComsumableType.Grenades;
				break;
			case GrenadeManager.GrenadeType.Nuke:
				type = ComsumableType.Nukes;
				break;
			case GrenadeManager.GrenadeType.Mallet:
				type = ComsumableType.Mallets;
				break;
			case GrenadeManager.GrenadeType.RepairKit:
				type = ComsumableType.RepairKits;
				break;
			case GrenadeManager.GrenadeType.ElectFence:
				type = ComsumableType.ElecFence;
				break;
			case GrenadeManager.GrenadeType.OilBarrel:
                type = ComsumableType.OilBarrel;
                break;
            case GrenadeManager.GrenadeType.Haybale:
                type = ComsumableType.Haybale;
                break;

            case GrenadeManager.GrenadeType.FlameBale:
                type = ComsumableType.FlameBale;
                break;
            case GrenadeManager.GrenadeType.Darts:
                type = ComsumableType.Darts;
                break;
            case GrenadeManager.GrenadeType.Plunger:
                type = ComsumableType.Plunger;
                break;

            case GrenadeManager.GrenadeType.NinjaStar:
                type = ComsumableType.NinjaStar;
                break;
                case GrenadeManager.GrenadeType.BossNuke:
                    type = ComsumableType.BossNuke;
                    break;
            case GrenadeManager.GrenadeType.Skin_1:
                type = ComsumableType.Skin_1;
                break;
            case GrenadeManager.GrenadeType.Skin_2:
                type = ComsumableType.Skin_2;
                break;
            case GrenadeManager.GrenadeType.Skin_3:
                type = ComsumableType.Skin_3;
                break;
            case GrenadeManager.GrenadeType.Skin_4:
                type = ComsumableType.Skin_4;
                break;
            case GrenadeManager.GrenadeType.Skin_5:
                type = ComsumableType.Skin_5;
                break;
            case GrenadeManager.GrenadeType.Skin_6:
                type = ComsumableType.Skin_6;
                break;
            case GrenadeManager.GrenadeType.Skin_7:
                type = ComsumableType.Skin_7;
                break;
            case GrenadeManager.GrenadeType.Basketball:
                type = ComsumableType.Basketball;
                break;

            default:
				Debug.LogError("this key not find:" + key);
				break;
		}
		return type;
	}

	/// <summary>
	/// Holds a single subscriber: SetEquipChangeDelegate replaces it rather than adding to it. The
	/// private AddItemCount also calls it with null after every count change.
	/// </summary>
	private InventoryManager.OnEquipChanged equipChangeDelegate;

	public List<StoreItem> products;

	/// <summary>
	/// Stays false until a StoreManager exists, so InitializeEquipped keeps retrying until then and
	/// scans the product list only once afterwards.
	/// </summary>
	private bool initialized;

	/// <summary>
	/// Labels for each consumable, rewritten by the public AddItemCount overloads with the new
	/// total.
	/// </summary>
	private Dictionary<ComsumableType, List<UILabel>> consumableDisplaysNGUI 
		= new Dictionary<ComsumableType, List<UILabel>>();

	private Dictionary<ComsumableType, List<InventoryListener>> inventoryListeners
		= new Dictionary<ComsumableType, List<InventoryListener>>();

	/// <summary>
	/// Duplicates are ignored by AddConsumableChangeDelegate, so each delegate runs at most once
	/// per change.
	/// </summary>
	private List<OnConsumableChanged> consumableChangeDelegates = new List<OnConsumableChanged>();

	/// <summary>
	/// Holds the current item per slot, trial equips included. lastEquipped records only non-trial
	/// equips, and defaultEquipment holds the items flagged isDefault.
	/// </summary>
	private Dictionary<StoreManager.EquipType, StoreItem> equipTypeToEquipped = new Dictionary<StoreManager.EquipType, StoreItem>();
	public Dictionary<StoreManager.EquipType, EquipableItem> defaultEquipment = new Dictionary<StoreManager.EquipType, EquipableItem>();
	public Dictionary<StoreManager.EquipType, EquipableItem> lastEquipped = new Dictionary<StoreManager.EquipType, EquipableItem>();

	private static string NO_ADS_KEY = "NoAdsPurcashed";
	private static string PREFS_INITIALIZED_PREFIX = "pRfInit";
	private static string DOUBLE_COINS_KEY = "DoubleCoinsIAP";

	/// <summary>
	/// A second instance destroys its whole GameObject. The first survives scene loads through
	/// DontDestroyOnLoad.
	/// </summary>
	void Awake()
	{
		if (instance != null)
		{
			Destroy(gameObject);
		}
		else
		{
			instance = this;
			UnityEngine.Object.DontDestroyOnLoad(this);
		}
	}


	public void Start()
	{
		// The flag key includes the platform value, so the starting coins and TNT are granted once
		// per platform value.
		if (!KeychainPrefs.HasKey(PREFS_INITIALIZED_PREFIX + GameConstants.app_platform))
		{
			// 初始化玩家,赠送金币
			AddItemCount(ComsumableType.Coins, GameConstants.START_COINS_AMOUNT, InventoryManager.TransactionType.FirstLogin, 0, string.Empty);
			AddItemCount(ComsumableType.TNTs, GameConstants.START_TNT_AMOUNT, InventoryManager.TransactionType.FirstLogin, 0, string.Empty);
			KeychainPrefs.SetInt(PREFS_INITIALIZED_PREFIX + GameConstants.app_platform, 1);
		}

		// Tili is filled to MaxTiLi only when its key is absent. This goes through the private
		// overload, so delegates fire but labels and listeners are not touched.
		if (!KeychainPrefs.HasKey(ComsumableType.Tili.ToString()))
		{
			AddItemCount(ComsumableType.Tili, SYNONIAGameParameters.MaxTiLi, true, InventoryManager.TransactionType.FirstLogin,0,string.Empty);
		}

		// Runs after the grants, so the equip delegate's null calls from those grants happen
		// before slots are loaded.
		InitializeEquipped();

		// Adding 0 leaves the stored value unchanged. It still pushes the current coin total to
		// labels, listeners and delegates, and logs a 0 change with TransactionType.None.
		AddItemCount(ComsumableType.Coins, 0, InventoryManager.TransactionType.None, 0, string.Empty);
	}

	/// <summary>
	/// Initializes the equipped (load previously equipped or load default equiped).
	/// </summary>
	public void InitializeEquipped()
	{
		// Without a StoreManager the error is logged and initialized stays false, so a later call
		// from GetCurrentlyEquipped, EquipDefault or IsEquipped tries again.
		if (StoreManager.instance)
		{
			if (initialized)
			{
				return;
			}

			initialized = true;
			foreach (KeyValuePair<string, StoreItem> kvp in StoreManager.instance.GetProductList())
			{
				StoreItem item = kvp.Value;

				if (item is EquipableItem)
				{
					EquipableItem equipableItem = (EquipableItem)item;

					// If several items share a slot and are flagged default, the last one in the
					// product list wins here.
					if (equipableItem.isDefault)
					{
						defaultEquipment[equipableItem.equipType()] = equipableItem;
					}

					// A saved key for the slot always wins: only the item whose productKey matches
					// is equipped. A default fills the slot only when no key was saved, and a
					// saved key matching no item leaves the slot empty.
					if (KeychainPrefs.HasKey(EquippedKey(equipableItem.equipType())))
					{
						string prodKey = KeychainPrefs.GetString(EquippedKey(equipableItem.equipType()));
						if (prodKey == equipableItem.productKey)
						{
							// Remove before Add, because Dictionary.Add throws ArgumentException
							// on an existing key.
							if (equipTypeToEquipped.ContainsKey(equipableItem.equipType()))
							{
								equipTypeToEquipped.Remove(equipableItem.equipType());
							}

							equipTypeToEquipped.Add(equipableItem.equipType(), item);
						}
					}
					else if (equipableItem.isDefault && !equipTypeToEquipped.ContainsKey(equipableItem.equipType()))
					{
						equipTypeToEquipped.Add(equipableItem.equipType(), item);
					}
				}

			}
		}
		else
		{
			UtilScript.LogError("Couldn't initialize equipped items as i couldn't find a StoreManager instance");
		}
	}

	public void AddConsumableChangeDelegate(OnConsumableChanged del)
	{
		if (!consumableChangeDelegates.Contains(del))
		{
			consumableChangeDelegates.Add(del);
		}
	}

	public void RemoveConsumableChangeDelegate(OnConsumableChanged del)
	{
		if (consumableChangeDelegates.Contains(del))
		{
			consumableChangeDelegates.Remove(del);
		}
	}

	public void SetEquipChangeDelegate(OnEquipChanged del)
	{
		equipChangeDelegate = del;
	}

	public StoreItem GetCurrentlyEquipped(StoreManager.EquipType equipType)
	{
		// Tries to initialize lazily. Once initialized is true, the call returns at once, so a
		// slot that is still missing stays missing.
		if (!equipTypeToEquipped.ContainsKey(equipType))
		{
			InitializeEquipped();
		}

		if (equipTypeToEquipped.ContainsKey(equipType))
		{
			return equipTypeToEquipped[equipType];
		}

		UtilScript.Log("No equipped item of type " + equipType + " found!");
		return null;
	}

	public void EquipDefault(StoreManager.EquipType equipType)
	{
		// Initializes only when no slot is filled at all, not when just this slot is missing.
		if (equipTypeToEquipped.Count == 0)
		{
			InitializeEquipped();
		}

		// Prefers the last non-trial choice over the default. A slot with neither entry throws
		// KeyNotFoundException from the defaultEquipment indexer.
		if (lastEquipped.ContainsKey(equipType))
		{
			EquipItem(lastEquipped[equipType]);
		}
		else
		{
			EquipItem(defaultEquipment[equipType]);
		}
	}

	public bool IsEquipped(StoreItem storeItem)
	{
		if (equipTypeToEquipped.Count == 0)
		{
			InitializeEquipped();
		}

		// Scans every slot's value using StoreItem equality, so the item counts as equipped in
		// whichever slot holds it.
		if (equipTypeToEquipped.ContainsValue(storeItem))
		{
			return true;
		}

		return false;
	}

	public void EquipItem(StoreItem storeItem, bool isTrial = false)
	{
		// Items that are not EquipableItem are ignored: nothing is stored and no delegate fires.
		if (storeItem is EquipableItem)
		{
            EquipableItem equipableItem = (EquipableItem)storeItem;

            if (equipTypeToEquipped.ContainsKey(equipableItem.equipType()))
            {
                equipTypeToEquipped.Remove(equipableItem.equipType());
            }

            equipTypeToEquipped.Add(equipableItem.equipType(), storeItem);

            // A trial equip changes the slot but not lastEquipped, so a later EquipDefault returns
            // to the last non-trial item.
            if (!isTrial)
            {
                if (lastEquipped.ContainsKey(equipableItem.equipType()))
                {
                    lastEquipped.Remove(equipableItem.equipType());
                }
                lastEquipped.Add(equipableItem.equipType(), equipableItem);
            }


            // The key is written for trial equips as well, so InitializeEquipped on a later run
            // restores the trial item.
            KeychainPrefs.SetString(EquippedKey(equipableItem.equipType()), storeItem.productKey);

            if (equipChangeDelegate != null)
            {
                equipChangeDelegate(storeItem);
            }
        }
	}

	private string EquippedKey(StoreManager.EquipType equipType)
	{
		// The key is "EQUIPPED." followed by the slot's enum name, so renaming an EquipType member
		// loses the saved choice.
		return "EQUIPPED." + equipType;
	}

	public int GetItemCount(ComsumableType key)
	{
		return GetItemCount(key.ToString());
	}

	public int GetItemCount(UpgradeableType key)
	{
		return GetItemCount(key.ToString());
	}

	public int GetItemCount(string prodKey)
	{
		// A missing key counts as 0 instead of going to KeychainPrefs.GetInt.
		if (KeychainPrefs.HasKey(prodKey))
		{
			return KeychainPrefs.GetInt(prodKey);
		}

		return 0;
	}

	/// <summary>
	/// True only for a stored value above 0. IsPurchased instead accepts any nonzero value,
	/// negative ones included.
	/// </summary>
	public bool OwnsItem(string prodKey)
	{
		if (KeychainPrefs.HasKey(prodKey))
		{
			return KeychainPrefs.GetInt(prodKey) > 0 ? true : false;
		}

		return false;
	}

	public void RegisterConsumableText(ComsumableType cType, UILabel spriteText)
	{
		// The list for a type is created on first registration, and a label already in it is
		// ignored.
		if (!consumableDisplaysNGUI.ContainsKey(cType))
		{
			consumableDisplaysNGUI.Add(cType, new List<UILabel>());
		}

		if (!consumableDisplaysNGUI[cType].Contains(spriteText))
		{
			consumableDisplaysNGUI[cType].Add(spriteText);
			// The label is filled at once, so it shows the current count without waiting for the
			// next change.
			spriteText.text = GetConsumableCount(cType).ToString();
		}
	}

	public void RegisterInventoryListener(ComsumableType cType, InventoryListener invListener)
	{
		if (!inventoryListeners.ContainsKey(cType))
		{
			inventoryListeners.Add(cType, new List<InventoryListener>());
		}
		// A duplicate listener is ignored. A new one gets the current count immediately through
		// UpdateInventory.
		if (!inventoryListeners[cType].Contains(invListener))
		{
			inventoryListeners[cType].Add(invListener);
			invListener.UpdateInventory(GetConsumableCount(cType));
		}
	}

	public void UnregisterInventoryListener(ComsumableType cType, InventoryListener invListener)
	{
		// An unknown type or listener is a no-op.
		if (!inventoryListeners.ContainsKey(cType))
		{
			return;
		}

		if(inventoryListeners[cType].Contains(invListener))
		{
			inventoryListeners[cType].Remove(invListener);
		}
	}

	public int AddItemCount(GrenadeManager.GrenadeType _key, int count, TransactionType transactionType, int vituralCurrency = 0)
	{
		// Converts through ReturnComType, so an unmapped grenade type changes the count stored
		// under "None".
		ComsumableType key = ReturnComType(_key);
		int amount = AddItemCount(key, count, true,transactionType,vituralCurrency,string.Empty);

		if (consumableDisplaysNGUI.ContainsKey(key))
		{
			foreach (UILabel spriteText in consumableDisplaysNGUI[key])
			{
				spriteText.text = amount.ToString();
			}
		}

		if (inventoryListeners.ContainsKey(key))
		{
			foreach (InventoryListener invListener in inventoryListeners[key])
			{
				// Null entries are skipped, because listeners stay in the list until they are
				// unregistered.
				if (invListener != null)
				{
					invListener.UpdateInventory(amount);
				}
			}
		}

		return amount;
	}
	
	/// <summary>
	/// A negative count spends items, and no lower bound is applied. For example, a stored 50 with
	/// count -20 stores 30, and every label and listener for the type gets 30.
	/// </summary>
	public int AddItemCount(ComsumableType key, int count, TransactionType transactionType, int vituralCurrency = 0,string OtherStr = "")
	{
		int amount = AddItemCount(key, count, true,transactionType,vituralCurrency,OtherStr);

		if (consumableDisplaysNGUI.ContainsKey(key))
		{
			foreach (UILabel spriteText in consumableDisplaysNGUI[key])
			{
				spriteText.text = amount.ToString();
			}
		}

		if (inventoryListeners.ContainsKey(key))
		{
			foreach (InventoryListener invListener in inventoryListeners[key])
			{
				if (invListener != null)
				{
					invListener.UpdateInventory(amount);
				}
			}
		}

		return amount;
	}

	/// <summary>
	/// Writes 0 and notifies listeners only. Labels, consumable delegates, the equip delegate and
	/// DataLogSDK are not updated here.
	/// </summary>
	public void ResetInventory(ComsumableType type)
	{
		KeychainPrefs.SetInt(type.ToString(), 0);

		if (inventoryListeners != null)
		{
			if (inventoryListeners.ContainsKey(type))
			{
				foreach (InventoryListener invListener in inventoryListeners[type])
				{
					invListener.UpdateInventory(0);
				}
			}
		}
	}

	/// <summary>
	/// Reads the old total, writes the sum and returns it. For example, a stored 120 with count 30
	/// writes 150, logs a change of 30 with total 150, and returns 150.
	/// </summary>
	int AddItemCount(ComsumableType inventoryItemType, int count, bool isConsumable, TransactionType Trtype,int vituralCurrency = 0,string OtherStr = "")
	{
		int amount = GetItemCount(inventoryItemType);

		// Among the methods shown, only PurchaseItem calls KeychainPrefs.Save after writes.
		KeychainPrefs.SetInt(inventoryItemType.ToString(), amount + count);

		if (DataLogSDK.Instance != null)
		{
			DataLogSDK.Instance.LogFuncForSDK(inventoryItemType, Trtype, count, amount + count, vituralCurrency, OtherStr);
		}
		else
		{
			UnityEngine.Debug.Log("DatalogSDK is null or not instance");
		}
		
		// there's no list of coins, etc, so we give them special treatment here
		// and not use the whole consumableList thing... at least not yet
		if (isConsumable)
		{
			if (consumableChangeDelegates != null)
			{
				// A delegate must not add or remove delegates while it runs, because that changes
				// the list during foreach and throws InvalidOperationException.
				foreach (OnConsumableChanged del in consumableChangeDelegates)
				{
					del();
				}
			}
		}

		// The equip subscriber receives null for inventory changes, so its handler has to accept a
		// null item.
		if (equipChangeDelegate != null)
		{
            equipChangeDelegate(null);
		}

		return amount + count;
	}

    void SaveNewUpgradeValue(UpgradeableType key, float val)
    {
        // The value is stored under the upgrade's name plus "Value", separate from the level count
        // kept under the bare name.
        KeychainPrefs.SetFloat(key.ToString() + "Value", val);
    }

    public float GetUpgradeValue(UpgradeableType key)
    {
        // Presence is checked on the bare level key, but the suffixed key is read. The result
        // stays 0 until a level has been stored, even if a value was saved.
        if (KeychainPrefs.HasKey(key.ToString()))
        {
            return KeychainPrefs.GetFloat(key.ToString() + "Value");
        }

        return 0;
    }

    public void PurchaseItem(StoreItem item, PurchaseType purchaseType, int vituralCurrency)
    {
        // The checks run in this order, so an item matching several types takes the first branch.
        if (item is EquipableItem)
        {
            KeychainPrefs.SetInt(item.productKey, 1);
        }
        else if (item is ConsumableItem)
        {
            ConsumableItem consumableItem = (ConsumableItem)item;
            TransactionType Trtype = TransactionType.Spent;
			// Only the first add carries vituralCurrency into DataLogSDK.
			AddItemCount(consumableItem.consumableType, consumableItem.numberOfConsumables, Trtype, vituralCurrency);
			// A bundle's second item type is stored too; the price was logged with the first.
			if (consumableItem.numberOfConsumables2 != 0)
			{
				AddItemCount(consumableItem.consumableType2, consumableItem.numberOfConsumables2, Trtype);
			}

			ItemBoughtMission.ItemBought firstBought = new ItemBoughtMission.ItemBought();
			firstBought.Amount = consumableItem.numberOfConsumables;
			firstBought.Type = consumableItem.consumableType;
			MissionManager.Singleton.BroadcastMessage("OnItemBought", firstBought, SendMessageOptions.DontRequireReceiver);

			// This second message is sent even when numberOfConsumables2 is 0.
			ItemBoughtMission.ItemBought secondBought = new ItemBoughtMission.ItemBought();
			secondBought.Amount = consumableItem.numberOfConsumables2;
			secondBought.Type = consumableItem.consumableType2;
			MissionManager.Singleton.BroadcastMessage("OnItemBought", secondBought, SendMessageOptions.DontRequireReceiver);
		}
        else if (item is UpgradeItem)
        {
            // An upgrade's product key holds its level, so no owned flag is set.
        }
        else
        {
            KeychainPrefs.SetInt(item.productKey, 1);
        }

		// The log transaction is committed before the prefs are saved, after all the writes above.
		StatsTracking.CommitLogTransaction();
        KeychainPrefs.Save();
    }

	public bool IsPurchased(string key)
	{
		if (KeychainPrefs.HasKey(key))
		{
			return KeychainPrefs.GetInt(key) == 0? false : true;
		}

		return false;
	}

	public bool IsNoAdsPurchased()
	{
		if (KeychainPrefs.HasKey(NO_ADS_KEY))
		{
			// Only a stored 1 counts. Any other value, including 2, reads as not purchased.
			return KeychainPrefs.GetInt(NO_ADS_KEY) == 1 ? true : false;
		}
		return false;
	}

	public bool IsDoubleEarnedCoinsBought()
	{
		// The GetInt default of 0 covers a missing key, so no HasKey check is needed.
		return KeychainPrefs.GetInt(DOUBLE_COINS_KEY, 0) == 1;
	}

    public void AchievementComplete(StoreItem item)
    {
    }
}
