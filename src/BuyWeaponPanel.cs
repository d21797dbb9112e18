/*
 * Slides a three-bundle purchase panel for one weapon's consumable in and out with a
 * TweenPosition, fills its price and quantity labels from the store, and buys a bundle when a slot
 * is clicked. Show hides the opposite panel, loads the matching ConsumableItems and slides in at
 * the given height. A slot click checks funds, purchases, hides the panel and calls the onBuy
 * callback. currentWeapon doubles as the shown flag: it holds a value from Show until the hide
 * finishes, and both Show and Hide branch on it.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuyWeaponPanel : MonoBehaviour
{
    private const float X_OFFSET_FROM_BUTTON = 130;
    private const float X_HIDDEN_OFFSET_FROM_BUTTON = -360;

    public UILabel buyQtyLabel1, buyQtyLabel2, buyQtyLabel3;
    public UILabel buyCostLabel1, buyCostLabel2, buyCostLabel3;

    public enum AnchorSide
    {
        Left,
        Right
    }

    public AnchorSide anchorSide;

    public Vector3 hiddenLocalPosition;
    public Vector3 shownLocalPosition;

    /// <summary>
    /// Show hides this panel first, animated, before opening its own.
    /// </summary>
    public BuyWeaponPanel oppositeBuyWeaponPanel;
    private TweenPosition tween;

	/// <summary>
	/// Null while hidden. Show sets it, and only Hide(false) clears it; an animated Hide reaches
	/// Hide(false) when its tween ends.
	/// </summary>
	private GrenadeManager.GrenadeType? currentWeapon;
    private List<ConsumableItem> storeItems;
    private System.Action onBuy;

    private void Awake() {
        tween = GetComponent<TweenPosition>();
    }

	// Use this for initialization
	private void Start ()
    {
	}

    public void ShowWeaponInfo() {
        // Needs a shown panel, since Value throws while currentWeapon is null.
        Menu.instance.ShowWeaponLevelDialog(this.currentWeapon.Value, false, true);
    }

    public void Show(GrenadeManager.GrenadeType weapon, InventoryManager.ComsumableType consumableType, float yOffset, System.Action onBuyCallback) {
        this.oppositeBuyWeaponPanel.Hide(animated: true);

        // handle transitions whenever triggered on top of an existing BuyWeaponPanel
        if(this.currentWeapon.HasValue) {
            // ignore if weapon is same
            if(this.currentWeapon.Value == weapon) return;

            // clear first and pop back in when done hiding
            this.Hide(completionHandler: () => {
                // This runs after Hide(false) has cleared currentWeapon, so the re-entry skips the
                // transition branch and opens the new weapon.
                this.Show(weapon, consumableType, yOffset, onBuyCallback);
            });
            return;
        }

        this.storeItems = this.GetStoreItems(consumableType);
        this.currentWeapon = weapon;
        this.onBuy = onBuyCallback;
        
        // currentWeapon is already set, so the Hide below takes its slide-out path rather than the
        // already-hidden shortcut.
        if(this.storeItems.Count != 3) {
            Debug.LogError("Attempted to open BuyWeaponPanel with ConsumableType '" + consumableType.ToString() + "' for which 3 ConsumableItems could NOT be found");
            this.Hide();
            return;
        }

        buyCostLabel1.text = storeItems[0].GetCurrentPrice().ToString();
        buyQtyLabel1.text = storeItems[0].numberOfConsumables.ToString();

        buyCostLabel2.text = storeItems[1].GetCurrentPrice().ToString();
        buyQtyLabel2.text = storeItems[1].numberOfConsumables.ToString();

        buyCostLabel3.text = storeItems[2].GetCurrentPrice().ToString();
        buyQtyLabel3.text = storeItems[2].numberOfConsumables.ToString();

        this.UpdatePriceLabelColors();

		GameController.PauseTimeScale();

		gameObject.SetActiveRecursively(true);

        // Only y comes from yOffset, while x and z come from the inspector positions; e.g. a
        // shownLocalPosition of (130, 0, 0) with yOffset 40 gives (130, 40, 0).
        Vector3 hiddenPos = this.hiddenLocalPosition;
        hiddenPos.y = yOffset;

        Vector3 shownPos = this.shownLocalPosition;
        shownPos.y = yOffset;
        
        if(null != this.tween) {
            this.tween.from = hiddenPos;
            this.tween.to = shownPos;
            // Clears any onFinished left by an animated Hide, which would otherwise deactivate the
            // panel when this slide-in ends.
            this.tween.onFinished = null;

            this.tween.Play(true);
        }
    }

    /// <summary>
    /// Each cost label turns red when its price exceeds the player's Coins count and white
    /// otherwise, so a price equal to the count stays white; e.g. a price of 100 against 99 coins
    /// is red.
    /// </summary>
    public void UpdatePriceLabelColors() {
        int coinCount = InventoryManager.GetConsumableCount(InventoryManager.ComsumableType.Coins);

        // Returns early while Show has not yet loaded any items.
        if( null == this.storeItems || null == this.storeItems[0]) {
            return;
        }

        if (this.storeItems[0].GetCurrentPrice() > coinCount) {
            buyCostLabel1.color = Color.red;
        } else {
            buyCostLabel1.color = Color.white;
        }

        if (this.storeItems[1].GetCurrentPrice() > coinCount) {
            buyCostLabel2.color = Color.red;
        } else {
            buyCostLabel2.color = Color.white;
        }

        if (this.storeItems[2].GetCurrentPrice() > coinCount) {
            buyCostLabel3.color = Color.red;
        } else {
            buyCostLabel3.color = Color.white;
        }
    }

    /// <summary>
    /// With animated, the slide-out tween plays and, when it finishes, the panel is hidden at once
    /// as without animated: currentWeapon is cleared, the object deactivated and completionHandler
    /// called.
    /// </summary>
    public void Hide(bool animated = true, System.Action completionHandler = null) {
        if(!this.currentWeapon.HasValue) {
            // already hidden
            if(null != completionHandler) {
                completionHandler();
            }
            return;
        }

        if(animated) {
            Vector3 shownPos = this.shownLocalPosition;
            // Keeps the panel's current height, so the slide-out moves only x and z from wherever
            // Show placed it.
            shownPos.y = this.transform.localPosition.y;

            Vector3 hiddenPos = this.hiddenLocalPosition;
            hiddenPos.y = this.transform.localPosition.y;

            if(this.tween) {
                this.tween.from = shownPos;
                this.tween.to = hiddenPos;
                // When the tween finishes it calls Hide without animation, which clears
                // currentWeapon, deactivates the object and then runs completionHandler.
                this.tween.onFinished = new List<EventDelegate> { new EventDelegate(() => this.Hide(false, completionHandler)) };

                this.tween.Play(true);
            }
        }
        else {
            this.currentWeapon = null;
            this.gameObject.SetActiveRecursively(false);

            if(null != completionHandler) {
                completionHandler();
            }
        }
    }

	private void BuySlot1()
    {
        this.BuyItem(this.storeItems[0]);
	}

    private void BuySlot2()
    {
        this.BuyItem(this.storeItems[1]);
    }

    private void BuySlot3()
    {
        this.BuyItem(this.storeItems[2]);
    }

    private void CloseClicked()
    {
        Hide();
    }

    /// <summary>
    /// Collects every ConsumableItem of the given type, sorts them by their own comparison and
    /// keeps at most the first three. Fewer than three are returned as they are, and Show rejects
    /// that list.
    /// </summary>
    private List<ConsumableItem> GetStoreItems(InventoryManager.ComsumableType consumableType)
    {
        List<StoreItem> allItems = StoreManager.instance.GetStoreItems();

        List<ConsumableItem> consItems = new List<ConsumableItem>(3);

        // find all that match
        foreach(StoreItem item in allItems) {
            ConsumableItem cItem = item as ConsumableItem;

            if(null == cItem) continue; // skip non-ConsumableItems

            if(cItem.consumableType == consumableType) {
                consItems.Add(cItem);
            }
        }
        
        // sort but force 3 (should already only be 3 but no assumptions)
        consItems.Sort();
        while(consItems.Count > 3) {
            consItems.RemoveAt(consItems.Count-1);
        }

        return consItems;
    }

    private bool CanBuyItem(ConsumableItem item)
    {
        // Items not bought with in-game currency pass without a funds check.
        if(!item.usesInGameCurrency) return true;

        InventoryManager.ComsumableType consumableType = item.currencyUsed;
        int inventoryCount = InventoryManager.instance.GetItemCount(consumableType);

        // Equal counts pass: 50 in stock buys a price of 50.
        return inventoryCount >= item.GetCurrentPrice();
    }

    private void BuyItem(ConsumableItem item) {
        // perform standard logic
        if (this.CanBuyItem(item)) {
            StoreManager.instance.purchaseItem(item, InventoryManager.PurchaseType.InGameCurrency);
            LifetimeStatsTracker.instance.IncrementGoodsPurchased ();
                
            // Hide animates here, so the callback below runs while the panel is still sliding out
            // and currentWeapon still holds the weapon.
            this.Hide();

            // CUSTOM share audio with AoE store
            if(item.consumableType == InventoryManager.ComsumableType.Mallets) {
                SoundManager.instance.PlaySoundFromResources ("Sounds/Game/SndGame_thor_on_off", false, 1, true);
            }

            // send off callback
            if(null != this.onBuy) {
                this.onBuy();
            }
        }
    }
}
