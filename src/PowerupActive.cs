/*
 * Drives one HUD powerup button and, through static members, the whole set. Buttons with
 * onlyConsumableType set register themselves in powerupButtons by type. A click uses a nuke, boss
 * nuke or repair kit: it spends one through InventoryManager, starts the cooldown, and hands the
 * layout back to PowerupManager when stock reaches zero. A shared clicksEnabled flag, set again
 * half a second after each use, blocks rapid repeats across all buttons. Refresh clears the HUD
 * powerup indicators, refills them for an active electric fence and big mallet, and rewrites each
 * registered button's count label.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PowerupActive : InventoryListener {

    public UISprite powerupSprite;
    public UILabel remainingLabel;

    /// <summary>
    /// Set true when ActivateButton shows the button, and false when its stock runs out.
    /// </summary>
    private bool pwrUpWasActivated = false;
    /// <summary>
    /// True after SetSprite assigns this indicator, false after Deactivate.
    /// </summary>
    private bool isActive = false;

    /// <summary>
    /// The type this indicator listens to, set by SetSprite. UnregisterListener uses it, and so do
    /// OnClick's mallet and fence branches.
    /// </summary>
    private InventoryManager.ComsumableType currentConsumableType = InventoryManager.ComsumableType.None;
    /// <summary>
    /// Start registers this button in powerupButtons only when this is not None.
    /// </summary>
    public InventoryManager.ComsumableType onlyConsumableType;

    public CooldownProgressBar cooldown;

    static string elecFenceSpriteName = "WeaponSlot_13";
    static string thorHammerSpriteName = "WeaponSlot_11";

    /// <summary>
    /// Static, so entries outlive a scene's buttons. Start adds a key once and replaces it only
    /// after the stored button was destroyed, which Unity reports as == null.
    /// </summary>
    public static Dictionary<InventoryManager.ComsumableType, PowerupActive> powerupButtons = new Dictionary<InventoryManager.ComsumableType, PowerupActive>();

    void Awake() {
        // Repair kits get 30 s, nukes 19 s and boss nukes 78 s. Any other type keeps the
        // cooldown's own period.
        if (onlyConsumableType == InventoryManager.ComsumableType.RepairKits) {//set cooldown period instead
            cooldown.cooldownPeriod = 30f;
        } else if (onlyConsumableType == InventoryManager.ComsumableType.Nukes) {
            cooldown.cooldownPeriod = 19f;
        } else if (onlyConsumableType == InventoryManager.ComsumableType.BossNuke) {
            cooldown.cooldownPeriod = 78f;
        }
    }

    void Start() {
        if (onlyConsumableType != InventoryManager.ComsumableType.None) {
            if (!powerupButtons.ContainsKey(onlyConsumableType)) {
                powerupButtons.Add(onlyConsumableType, this);
            } else if (powerupButtons[onlyConsumableType] == null) {
                powerupButtons[onlyConsumableType] = this;
            }
        }
    }

    void OnClick() {
        // Stops and rewinds any throb started by PowerupManager.Throb before acting.
        gameObject.GetComponent<TweenScale>().enabled = false;
        gameObject.GetComponent<TweenScale>().ResetToBeginning();

        if (onlyConsumableType == InventoryManager.ComsumableType.Nukes) {
            UseNuke();
        } else if (onlyConsumableType == InventoryManager.ComsumableType.BossNuke) {
            UseUberNuke();
        } else if (onlyConsumableType == InventoryManager.ComsumableType.RepairKits) {
            UseRepair();
        }

        // An indicator showing a mallet or fence turns it off on click. The mallet is reset and
        // the default type stored as equipped; the fence is reset and 0 stored.
        if (currentConsumableType == InventoryManager.ComsumableType.Mallets) {
            MalletManagerFix.Reset();
            KeychainPrefs.SetInt(GrenadeManager.instance.EQUIPPED_MALLET_KEY, (int) Mallet.MalletType.Default);
            SoundManager.instance.PlaySoundFromResources("Sounds/Game/SndGame_thor_on_off", false, 1f, true);
        } else if (currentConsumableType == InventoryManager.ComsumableType.ElecFence) {
            ElectricFence.Reset();
            KeychainPrefs.SetInt(GrenadeManager.instance.EQUIPPED_FENCE_KEY, 0);
        }
    }

    /// <summary>
    /// Shared by every button, so one use blocks all of them until ReenableClicks, OnEnable or
    /// Refresh sets it back.
    /// </summary>
    private static bool clicksEnabled = true;
    public void UseUberNuke() {
        // Ignored while the truck's death plays, during cooldown, while clicks are blocked, when
        // time is paused, or with no boss nukes in stock.
        if (Truck.instance.playingDeath || (cooldown && cooldown.isCoolingDown) || !clicksEnabled || Time.timeScale == 0.0f || InventoryManager.GetConsumableCount(InventoryManager.ComsumableType.BossNuke) < 1) {
            return;
        }

        clicksEnabled = false;

        // MissionMessage Stuff
        GrenadeManager.instance.LaunchNuke(GrenadeManager.GrenadeType.BossNuke);
        ItemUsedMission.ItemUsed args;
        args.Amount = 1;
        args.Type = GrenadeManager.GrenadeType.BossNuke;
        // Missions receive an ItemUsed with amount 1 for the boss nuke type; receivers are
        // optional.
        MissionManager.Singleton.BroadcastMessage("OnItemUsed", args, SendMessageOptions.DontRequireReceiver);

        // Spends one, and the returned value is treated as the count left. With 2 in stock, val is
        // 1 and the cooldown starts. With 1, val is 0, the button hides and the slot layout is
        // rebuilt.
        int val = InventoryManager.instance.AddItemCount(onlyConsumableType,  -1, InventoryManager.TransactionType.EarnedLevel, 0, string.Empty);
        if (val > 0) {
            cooldown.gameObject.active = true;
            cooldown.timeOfLast = Time.time;
            UpdateInventory(val);
        } else {
            // The button is about to be hidden and cannot run ReenableClicks, so clicks are
            // enabled again right away.
            clicksEnabled = true;
            cooldown.timeOfLast = Time.time;
            pwrUpWasActivated = false;
            Deactivate();

            PowerupManager.instance.BackToPool(InventoryManager.ComsumableType.BossNuke);
        }
        // A coroutine cannot start on an inactive object, so this check skips it after Deactivate.
        if (gameObject.active) {
            StartCoroutine(ReenableClicks());
        }
    }

    /// <summary>
    /// Same flow as UseUberNuke, applied to the regular nuke type.
    /// </summary>
    public void UseNuke() {
        if (Truck.instance.playingDeath || (cooldown && cooldown.isCoolingDown) || !clicksEnabled || Time.timeScale == 0.0f || InventoryManager.GetConsumableCount(InventoryManager.ComsumableType.Nukes) < 1) {
            return;
        }
    
        clicksEnabled = false;

        // MissionMessage Stuff
        GrenadeManager.instance.LaunchNuke(GrenadeManager.GrenadeType.Nuke);
        ItemUsedMission.ItemUsed args;
        args.Amount = 1;
        args.Type = GrenadeManager.GrenadeType.Nuke;
        MissionManager.Singleton.BroadcastMessage("OnItemUsed", args, SendMessageOptions.DontRequireReceiver);

        int val = InventoryManager.instance.AddItemCount(onlyConsumableType, -1, InventoryManager.TransactionType.EarnedLevel, 0, string.Empty);
        if (val > 0) {
            cooldown.gameObject.active = true;
            cooldown.timeOfLast = Time.time;
            UpdateInventory(val);
        } else {
            clicksEnabled = true;
            cooldown.timeOfLast = Time.time;
            pwrUpWasActivated = false;
            Deactivate();

            PowerupManager.instance.BackToPool(InventoryManager.ComsumableType.Nukes);
        }

        if (gameObject.active) {
            StartCoroutine(ReenableClicks());
        }
    }

    public void UseRepair() {
        if (Truck.instance.playingDeath || (cooldown && cooldown.isCoolingDown) || !clicksEnabled || Time.timeScale == 0.0f || InventoryManager.GetConsumableCount(InventoryManager.ComsumableType.RepairKits) < 1) {
            Debug.Log("Returning from UseRepair?");
            return;
        }

        clicksEnabled = false;

        // A kit is spent only when the truck is below full health. At full health, clicks stay
        // blocked until ReenableClicks runs.
        if (!Truck.instance.IsMaxHealth()) {
            Truck.instance.HealToMax();
            EnemyManager.instance.KillBearsOnTruck();
            int val = InventoryManager.instance.AddItemCount(onlyConsumableType, -1, InventoryManager.TransactionType.EarnedLevel, 0, string.Empty);
            MissionManager.Singleton.BroadcastMessage("OnRepaired", SendMessageOptions.DontRequireReceiver); //  Mission Stuff
            SoundManager.instance.PlaySoundFromResources("Sounds/Game/SndGame_truck_repair", false, 1f, false);

            if (val > 0) {
                cooldown.gameObject.active = true;
                cooldown.timeOfLast = Time.time;
                UpdateInventory(val);
            } else {
                clicksEnabled = true;
                cooldown.timeOfLast = Time.time;
                pwrUpWasActivated = false;
                Deactivate();
                PowerupManager.instance.BackToPool(InventoryManager.ComsumableType.RepairKits);
            }
        }

        if (gameObject.active) {
            StartCoroutine(ReenableClicks());
        }
    }

    /// <summary>
    /// Half a second after a use, every button accepts clicks again.
    /// </summary>
    IEnumerator ReenableClicks() {
        yield return new WaitForSeconds(.5f);
        clicksEnabled = true;
    }

    /// <summary>
    /// A re-shown button unblocks clicks for all buttons.
    /// </summary>
    void OnEnable() {
        clicksEnabled = true;
    }

    /// <summary>
    /// Shows the dedicated buttons for nukes, repair kits and boss nukes, each only when it has
    /// stock.
    /// </summary>
    public static void ActivateAvailButtons() {
        ActivateButton(InventoryManager.ComsumableType.Nukes);
        ActivateButton(InventoryManager.ComsumableType.RepairKits);
        ActivateButton(InventoryManager.ComsumableType.BossNuke);
    }

    public static void ActivateButton(InventoryManager.ComsumableType type) {
        if (powerupButtons.ContainsKey(type)) {
            // For a stocked type with a live button: show it, mark it activated, rebuild the slot
            // layout, then set its count label.
            if (InventoryManager.instance.GetItemCount(type) > 0 && powerupButtons[type] != null) {
                NGUITools.SetActive(powerupButtons[type].gameObject, true);
                powerupButtons[type].GetComponent<PowerupActive>().pwrUpWasActivated = true;
                PowerupManager.instance.MoveToEmptySlot(type);
                powerupButtons[type].GetComponent<PowerupActive>().UpdateInventory(InventoryManager.instance.GetItemCount(type));
            } else if (powerupButtons[type] == null) {
                Debug.Log("Might have caused no bears C");
                Debug.LogError("powerup Button of type: " + type.ToString() + " is null");
            }
        } else {
            Debug.LogWarning("Power button for type " + type.ToString() + " not implemented yet");
        }
    }



    /// <summary>
    /// Writes the count label. At zero on an active button, Refresh runs one frame later through
    /// RefreshDelayed.
    /// </summary>
    public override void UpdateInventory(int count) {
        if (remainingLabel) {
             remainingLabel.text = count.ToString();
        }
        if (count == 0 && gameObject != null && gameObject.active) {
            StartCoroutine(RefreshDelayed());
        }
    }

    IEnumerator RefreshDelayed() {
        yield return null;
        Refresh();
    }

    void UnregisterListener() {
        InventoryManager.instance.UnregisterInventoryListener(currentConsumableType, this);
    }

    /// <summary>
    /// Turns an indicator into a display for consumableType. It registers the indicator as that
    /// type's inventory listener, so later counts reach UpdateInventory, and shows it with the
    /// given sprite.
    /// </summary>
    void SetSprite(string spriteName, InventoryManager.ComsumableType consumableType) {
        isActive = true;
        currentConsumableType = consumableType;
        InventoryManager.instance.RegisterInventoryListener(consumableType, this);
        powerupSprite.spriteName = spriteName;
        NGUITools.SetActive(gameObject, true);
    }

    void Deactivate() {
        // Unity reports a destroyed object as null, so this skips indicators that no longer exist.
        if (gameObject == null) {
            Debug.Log("Might have caused no bears D");
            return;
        }
        isActive = false;
        NGUITools.SetActive(gameObject, false);
    }

    /// <summary>
    /// Unregisters and hides each indicator, then fills them in order: the fence first if active
    /// and stocked, then the big mallet. For example, with both the fence takes indicator 0 and the
    /// mallet 1. The length checks stop at the number of indicators.
    /// </summary>
    public static void Refresh() {
        if (Hud.instance == null) {
            return;
        }
        clicksEnabled = true;
        for (int i = 0; i < Hud.instance.powerupIndicators.Length; i++) {
            Hud.instance.powerupIndicators[i].UnregisterListener();
            Hud.instance.powerupIndicators[i].Deactivate();
		}

        //set active push
        int powerupCount = 0;
        if (ElectricFence.instance.IsActive() && Hud.instance.powerupIndicators.Length >= powerupCount + 1 && InventoryManager.instance.GetItemCount(InventoryManager.ComsumableType.ElecFence) > 0) {
            Hud.instance.powerupIndicators[powerupCount].SetSprite(elecFenceSpriteName, InventoryManager.ComsumableType.ElecFence);
            powerupCount++;
        }

        if (MalletManagerFix.instance.currMalletType == Mallet.MalletType.Big && Hud.instance.powerupIndicators.Length >= powerupCount + 1 && InventoryManager.instance.GetItemCount(InventoryManager.ComsumableType.Mallets) > 0) {
            Hud.instance.powerupIndicators[powerupCount].SetSprite(thorHammerSpriteName, InventoryManager.ComsumableType.Mallets);
            powerupCount++;
        }

        foreach (KeyValuePair<InventoryManager.ComsumableType, PowerupActive> entry in powerupButtons) {
            // A null entry is skipped, so the buttons after it still get their labels.
            if (entry.Value == null) {
                continue;
            }

            PowerupActive buttonActive = entry.Value.GetComponent<PowerupActive>();

            if (buttonActive.remainingLabel != null)
                buttonActive.remainingLabel.text = InventoryManager.instance.GetItemCount(entry.Key).ToString();
        }
    }

    /// <summary>
    /// Hides every HUD indicator, then runs Refresh to show again those that still apply.
    /// </summary>
    public static void Reset(bool onGameOver) {
        if (Hud.instance != null) {
            foreach (PowerupActive indicator in Hud.instance.powerupIndicators) {
                NGUITools.SetActive(indicator.gameObject, false);
            }
        }

        Refresh();
    }
}
