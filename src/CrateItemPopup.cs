using UnityEngine;
using System.Collections;

/// <summary>
/// HUD popup for a reward picked up in play: the item's icon pops up over the spot where it was won
/// (after the HUD crate, PopupCrate, bursts open when there is one), hangs there, then flies to the
/// toolbox or currency counter it belongs to, and the items are added to the inventory on arrival.
/// </summary>
public class CrateItemPopup : MonoBehaviour
{
	public UISprite itemSprite;
	public UILabel countLabel;

	public float crateTime = 0.4f;
	public float popTime = 0.3f;
	public float showTime = 0.8f;
	public float flyTime = 0.5f;

	private Vector3 restPosition;
	private bool restKnown;
	private GrenadeManager.GrenadeType pendingWeapon;
	private InventoryManager.ComsumableType pendingItem;
	private int pendingCount;

	/// <summary>
	/// Where the popup sits in the HUD when idle: its position before it was first moved.
	/// </summary>
	private Vector3 RestPosition
	{
		get
		{
			if (!restKnown)
			{
				restPosition = transform.localPosition;
				restKnown = true;
			}
			return restPosition;
		}
	}

	/// <summary>
	/// Ends any popup still showing, adding its items at once, and hides the popup.
	/// </summary>
	public void Reset()
	{
		StopAllCoroutines();
		GrantPending();
		transform.localPosition = RestPosition;
		transform.localScale = Vector3.one;
		gameObject.SetActive(false);
	}

	/// <summary>
	/// The icon rises from worldPos to crateSpriteOrigPos and then flies to its toolbox (the right one
	/// for a super weapon), or to endPos when the HUD has no target for it.
	/// </summary>
	public void MoveCrateSprite(GrenadeManager.GrenadeType weaponType, int numWeaponsToAdd, Vector3 worldPos, Vector3 crateSpriteOrigPos, Vector3 endPos, bool isSuperWeapon, InventoryManager.ComsumableType weaponConsumableToAdd)
	{
		Begin(weaponType, numWeaponsToAdd, weaponConsumableToAdd, worldPos, crateSpriteOrigPos, Target(weaponConsumableToAdd, isSuperWeapon), endPos, false);
	}

	/// <summary>
	/// Like MoveCrateSprite, with the HUD crate shown and burst first; toRightToolbox picks the toolbox.
	/// </summary>
	public void MoveCrate3DObj(GrenadeManager.GrenadeType weaponType, bool isSuperWeapon, int numWeaponsToAdd, Vector3 worldPos, bool toRightToolbox, InventoryManager.ComsumableType weaponConsumableToAdd)
	{
		Begin(weaponType, numWeaponsToAdd, weaponConsumableToAdd, worldPos, RestPosition, Target(weaponConsumableToAdd, toRightToolbox), RestPosition, true);
	}

	/// <summary>
	/// A reward with no crate to open, such as the gems a boss leaves.
	/// </summary>
	public void Move3DObjNoCrate(GrenadeManager.GrenadeType weaponType, bool isSuperWeapon, int count, Vector3 worldPos, bool toRightToolbox, InventoryManager.ComsumableType consumableToAdd)
	{
		Begin(weaponType, count, consumableToAdd, worldPos, RestPosition, Target(consumableToAdd, toRightToolbox), RestPosition, false);
	}

	private void Begin(GrenadeManager.GrenadeType weaponType, int count, InventoryManager.ComsumableType consumable, Vector3 worldPos, Vector3 holdPos, Transform target, Vector3 endPos, bool withCrate)
	{
		Reset();
		pendingWeapon = weaponType;
		pendingItem = consumable;
		pendingCount = count;

		gameObject.SetActive(true);
		if (itemSprite != null)
		{
			itemSprite.spriteName = GrenadeManager.IconFor(weaponType);
		}
		if (countLabel != null)
		{
			countLabel.text = "+" + count;
		}
		StartCoroutine(Fly(worldPos, holdPos, target, endPos, withCrate));
	}

	private IEnumerator Fly(Vector3 worldPos, Vector3 holdPos, Transform target, Vector3 endPos, bool withCrate)
	{
		transform.localScale = Vector3.one * 0.1f;
		if (GameController.instance != null && GameController.instance.mainGameCamera != null && Hud.instance.hudCamera != null)
		{
			Vector3 uiPos = Hud.instance.hudCamera.ViewportToWorldPoint(GameController.instance.mainGameCamera.WorldToViewportPoint(worldPos));
			uiPos.z = transform.position.z;
			transform.position = uiPos;
		}
		else
		{
			transform.localPosition = holdPos;
		}

		if (withCrate && PopupCrate.instance != null)
		{
			PopupCrate.instance.Show();
			yield return new WaitForSeconds(crateTime);
			PopupCrate.instance.Explode();
		}

		TweenScale.Begin(gameObject, popTime, Vector3.one);
		TweenPosition.Begin(gameObject, popTime, holdPos);
		yield return new WaitForSeconds(popTime + showTime);

		Vector3 end = endPos;
		if (target != null)
		{
			end = transform.parent != null ? transform.parent.InverseTransformPoint(target.position) : target.position;
		}
		TweenScale.Begin(gameObject, flyTime, Vector3.one * 0.5f);
		TweenPosition.Begin(gameObject, flyTime, end);
		yield return new WaitForSeconds(flyTime);

		Reset();
	}

	/// <summary>
	/// Where the reward flies: gems to the gem counter, coins to the coin counter, others to a toolbox.
	/// </summary>
	private Transform Target(InventoryManager.ComsumableType item, bool rightToolbox)
	{
		Hud hud = Hud.instance;
		if (item == InventoryManager.ComsumableType.Bucks)
		{
			return hud.rubyWidget != null ? hud.rubyWidget.transform : null;
		}
		if (item == InventoryManager.ComsumableType.Coins)
		{
			return hud.coinsLabel != null ? hud.coinsLabel.transform : null;
		}
		return rightToolbox ? hud.rightToolbox : hud.leftToolbox;
	}

	/// <summary>
	/// Adds the reward to the inventory and marks the weapon as seen in a crate.
	/// </summary>
	private void GrantPending()
	{
		if (pendingCount <= 0)
		{
			return;
		}
		int count = pendingCount;
		pendingCount = 0;

		InventoryManager.TransactionType transaction = Singleton<SceneManager>.GetInstance.GetCurrentScene() == SceneType.SceneType_Boss
			? InventoryManager.TransactionType.EarnedBossLevel
			: InventoryManager.TransactionType.EarnedLevel;
		if (pendingItem != InventoryManager.ComsumableType.None)
		{
			InventoryManager.instance.AddItemCount(pendingItem, count, transaction);
		}
		else
		{
			InventoryManager.instance.AddItemCount(pendingWeapon, count, transaction);
		}
		KeychainPrefs.SetInt(GrenadeManager.IconFor(pendingWeapon) + "_seenCrateDrop", 1);
	}
}
