/*
 * Lays out the three dedicated powerup buttons in up to three slots. InitializeButtons rewinds
 * their position tweens and assigns slots in a fixed order: nukes, repair kits, then boss nukes.
 * Each stocked type gets the first free slot, has its count set, is shown, and is tweened to that
 * slot's y. MoveToEmptySlot and BackToPool both rebuild the whole layout this way, so the slot
 * fields are recomputed from inventory each time. Throb plays a button's scale tween, which
 * PowerupActive stops on click.
 */
using UnityEngine;

public class PowerupManager : MonoBehaviour {

    /// <summary>
    /// Set in Awake, so it refers to the last manager awoken.
    /// </summary>
    public static PowerupManager instance;

    public Transform slot1;
	public Transform slot2;
	public Transform slot3;

	public PowerupActive healthButton;
	public PowerupActive nukeButton;
	public PowerupActive bossNukeButton;
	
	/// <summary>
	/// Public, but Awake overwrites these with each button's own TweenPosition.
	/// </summary>
	public TweenPosition healthButtonTween;
	public TweenPosition nukeButtonTween;
	public TweenPosition bossNukeButtonTween;

    /// <summary>
    /// The type in each slot, or None when free. Only InitializeButtons reads them, to pick the
    /// next free slot.
    /// </summary>
    InventoryManager.ComsumableType slot1Type;
    InventoryManager.ComsumableType slot2Type;
    InventoryManager.ComsumableType slot3Type;

    void Awake() {
        instance = this;
        healthButtonTween = healthButton.GetComponent<TweenPosition>();
        nukeButtonTween = nukeButton.GetComponent<TweenPosition>();
        bossNukeButtonTween = bossNukeButton.GetComponent<TweenPosition>();
    }

    public void Throb(InventoryManager.ComsumableType conType) {
        if (conType == InventoryManager.ComsumableType.Nukes) {
            nukeButton.GetComponent<TweenScale>().Play();
        } else if (conType == InventoryManager.ComsumableType.RepairKits) {
            healthButton.GetComponent<TweenScale>().Play();
        } else if (conType == InventoryManager.ComsumableType.BossNuke) {
            bossNukeButton.GetComponent<TweenScale>().Play();
        }
    }

    public void InitializeButtons()
    {
        // Rewinding first makes each Play move from the tween's start to the new target y.
        healthButtonTween.ResetToBeginning();
        nukeButtonTween.ResetToBeginning();
        bossNukeButtonTween.ResetToBeginning();

        slot1Type = InventoryManager.ComsumableType.None;
        slot2Type = InventoryManager.ComsumableType.None;
        slot3Type = InventoryManager.ComsumableType.None;
        // Nukes, when stocked, always take slot 1.
        if (InventoryManager.GetConsumableCount(InventoryManager.ComsumableType.Nukes) > 0)
        {
            slot1Type = InventoryManager.ComsumableType.Nukes;
            nukeButton.UpdateInventory(InventoryManager.GetConsumableCount(InventoryManager.ComsumableType.Nukes));
            NGUITools.SetActive(nukeButton.gameObject, true);
            nukeButtonTween.to.y = slot1.localPosition.y;
            nukeButtonTween.Play();
        }

        if (InventoryManager.GetConsumableCount(InventoryManager.ComsumableType.RepairKits) > 0)
        {
            // Repair kits take slot 1 when nukes have no stock, and slot 2 otherwise.
            if (slot1Type == InventoryManager.ComsumableType.None)
            {
                slot1Type = InventoryManager.ComsumableType.RepairKits;
                healthButtonTween.to.y = slot1.localPosition.y;
            }
            else {
                slot2Type = InventoryManager.ComsumableType.RepairKits;
                healthButtonTween.to.y = slot2.localPosition.y;
            }
            healthButton.UpdateInventory(InventoryManager.GetConsumableCount(InventoryManager.ComsumableType.RepairKits));
            NGUITools.SetActive(healthButton.gameObject, true);
            healthButtonTween.Play();
        }

        if (InventoryManager.GetConsumableCount(InventoryManager.ComsumableType.BossNuke) > 0)
        {
            // Boss nukes take the first free slot; with nukes and kits both stocked, they land in
            // slot 3.
            if (slot1Type == InventoryManager.ComsumableType.None)
            {
                slot1Type = InventoryManager.ComsumableType.BossNuke;
                bossNukeButtonTween.to.y = slot1.localPosition.y;
            }
            else if (slot2Type == InventoryManager.ComsumableType.None)
            {
                slot2Type = InventoryManager.ComsumableType.BossNuke;
                bossNukeButtonTween.to.y = slot2.localPosition.y;
            }
            else {
                slot3Type = InventoryManager.ComsumableType.BossNuke;
                bossNukeButtonTween.to.y = slot3.localPosition.y;
            }
            bossNukeButton.UpdateInventory(InventoryManager.GetConsumableCount(InventoryManager.ComsumableType.BossNuke));
            NGUITools.SetActive(bossNukeButton.gameObject, true);
            bossNukeButtonTween.Play();
        }
    }

    public void MoveToEmptySlot(InventoryManager.ComsumableType type)
    {
        // The whole layout is rebuilt from current stock, so type ends up wherever
        // InitializeButtons places it.
        InitializeButtons();
    }

    public void BackToPool(InventoryManager.ComsumableType type)
    {
        // Clears the slot assignments and rebuilds the layout; a type with no stock is given no
        // slot.
        slot1Type = InventoryManager.ComsumableType.None;
        slot2Type = InventoryManager.ComsumableType.None;
        slot3Type = InventoryManager.ComsumableType.None;

        InitializeButtons();
    }
}
