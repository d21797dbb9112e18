/*
 * Pools the GameDropItem children under this object by key, credits earned coins to the inventory
 * and stats, and shows a drop as HUD counts, sounds and either pooled items or particle
 * explosions. DropCoinHelper is the entry point: it doubles and records the amount, credits it at
 * once or after the HUD popup's timing, then chooses particles or DropItems. Pooled items move
 * from coinsAvail to coinsInUse in PlayIndividualDropItem and back in CollectDropItem. Init also
 * runs lazily, so drops before Start still work.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CoinManager : MonoBehaviour {
    public static CoinManager instance;

    public enum DropItemType
    {
        Coin
    }

    public enum DropStyle
    {
        Phys,
        Script,
        Particles,
    }

    bool inited;
    /// <summary>
    /// Free items per key. coinsInUse gets the same keys, since Init adds both dictionaries
    /// together.
    /// </summary>
    Dictionary<DropItemType, List<GameDropItem>> coinsAvail = new Dictionary<DropItemType, List<GameDropItem>>();
    Dictionary<DropItemType, List<GameDropItem>> coinsInUse = new Dictionary<DropItemType, List<GameDropItem>>();

    public string[] coinDropSounds = new string[1] { "Sounds/Game/SndGame_coin_multi" };

    void Awake() {
        instance = this;
    }

	// Use this for initialization
	void Start () {
        this.Init();
	}

    private void Init() {
        this.inited = true;

        GameDropItem[] items = base.GetComponentsInChildren<GameDropItem>();
        foreach (GameDropItem item in items) {
            if(!this.coinsAvail.ContainsKey(item.key)) {
                this.coinsAvail.Add(item.key, new List<GameDropItem>());
                this.coinsInUse.Add(item.key, new List<GameDropItem>());
            }

            this.coinsAvail[item.key].Add(item);
            item.Inactivate();
            item.gameObject.SetActiveRecursively(false);
        }
    }

    public void AddCoins(int coins) {
        MissionManager.Singleton.BroadcastMessage ("OnCollected", coins, SendMessageOptions.DontRequireReceiver);
        // The cast turns the coin currency into the consumable it stands for.
        InventoryManager.instance.AddItemCount((InventoryManager.ComsumableType)InventoryManager.CurrencyType.Coins, coins, InventoryManager.TransactionType.EarnedBossLevel);
        CoinsStatTracker.instance.AddCoins(coins);
    }

    private IEnumerator AddCoinsAfter(int amt, float wait) {
        yield return new WaitForSeconds(wait);

        this.AddCoins(amt);
    }
    
    public void DropCoinHelper(Vector3 pos, int amt, DropStyle dropStyle = DropStyle.Phys, float scale = 1, AudioSource audioSrc = null, float soundDelay = 0.4f) {
        if (amt <= 0)
            return;

        // Doubling comes before stats, crediting and the visual choice, so 4 coins with the boost
        // count as 8 everywhere below.
        if(InventoryManager.instance.IsDoubleEarnedCoinsBought()) {
            amt *= 2;
        }

        LifetimeStatsTracker.instance.IncrementEarnedCoins(amt);
        RoundStatsTracker.instance.IncrementEarnedCoins(amt);

        if( null != Hud.instance) {
            // Above 5 coins the big HUD count is used; in both cases the coins are credited after
            // the timing the popup returns.
            if (amt > 5)
            {
                float timing = Hud.instance.ShowBigCoinCountWon (pos, amt);
                base.StartCoroutine(AddCoinsAfter (amt, timing));
            } else {
                float timing = Hud.instance.ShowCoinCountWon (pos, amt);
                 base.StartCoroutine(AddCoinsAfter (amt, timing));
            }
        } else {
            this.AddCoins(amt);
        }
  
        if (dropStyle == DropStyle.Particles) {
            // The thresholds apply to the doubled amount: 11 or more plays Coins15, 7 to 10 plays
            // Coins10, and the rest plays Coins5. For example, 8 coins plays Coins10.
            if(amt > 10) {
                this.PlayDropParticles(pos, GrenadeManager.GrenadeType.Coins15, soundDelay);
            } else if (amt > 6) {
                this.PlayDropParticles(pos, GrenadeManager.GrenadeType.Coins10, soundDelay);
            } else {
                this.PlayDropParticles(pos, GrenadeManager.GrenadeType.Coins5, soundDelay);
            }
        } else {
            if (amt < 5)
            {
                // Without a given AudioSource the sound plays at 0.7 volume; with one, at 1.
                SoundManager.instance.PlaySoundFromResourcesDelayed("Sounds/Game/SndGame_coin", audioSrc, soundDelay, true, audioSrc == null ? 0.7f : 1);
            }
            else
            {
                SoundManager.instance.PlaySoundFromResourcesDelayed("Sounds/Game/SndGame_coin_multi", audioSrc, soundDelay, true, audioSrc == null ? 0.7f : 1);
            }

            this.DropItems(pos, DropItemType.Coin, amt, dropStyle, scale);   
        }       
    }

    public void DropItems(Vector3 pos, DropItemType key, int count = 1, DropStyle dropStyle = DropStyle.Phys, float scale = 1) {
        if (!inited)
            Init();

        // Clamp to 1 through 7 amount
        count = Mathf.Clamp(count, 1, 7);

        for (int i = 0; i < count; i++) {
            // Fewer items than count may appear when the pool runs out.
            if (this.coinsAvail[key].Count == 0)
                return; // God forbid one should even see this as possible on a penny, but technically it can occur.

            PlayIndividualDropItem(pos, key, dropStyle, scale);
        }
    }

    public void PlayIndividualDropItem(Vector3 pos, DropItemType key, DropStyle dropStyle = DropStyle.Phys, float scale = 1) {
        // The pool for the key must be non-empty, and the key must come from a child found at
        // Init, or this indexing throws.
        GameDropItem item = this.coinsAvail[key][0];
        this.coinsInUse[key].Add(item);
        this.coinsAvail[key].Remove(item);

        item.Spawn(scale, pos);

        // The Particles style spawns the item with no drop motion.
        if (dropStyle == DropStyle.Phys) {
            item.DropWithForces();
        }
        else if (dropStyle == DropStyle.Script) {
            item.DropWithScript();
        }
    }

    public void CollectDropItem(GameDropItem dropItem) {
        dropItem.Inactivate();

        this.coinsInUse[dropItem.key].Remove(dropItem);
        this.coinsAvail[dropItem.key].Add(dropItem);
    }

    public void PlayDropParticles(Vector3 pos, GrenadeManager.GrenadeType explosionType, float soundDelay = 0) {
        // The grenade type's enum name serves as the explosion key.
        ExplosionManager.instance.ExplodeOne(pos, explosionType.ToString(), 1, soundDelay);
    }
}
