/*
 * Runs a pop-up button that previews a newly unlocked or leveled-up weapon. Three public entry
 * points feed ActivateMe, which picks a new, level-up or equip badge, loads the weapon icon and
 * queues the weapon in the enemy manager's pending dialog lists. SetForEquip, or a click that
 * opens the level dialog, takes it off those lists again. An optional lifetime starts a coroutine
 * that shrinks the button and deactivates it. Every instance joins a static list so DeactivateAll
 * can hide them together.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WeaponPreviewButton : MonoBehaviour 
{
	public UILabel tapMeLabel;
	public UISprite weaponSprite, newSprite;
	public UISprite bgNew, bgLevel, bgEquip;
	public UISprite levelupSprite;
	public UITexture weaponTexture;
	private Transform myTransform;
	public TweenScale scaleThrobTween;
    /// <summary>
    /// Entries are only added, in Awake; DeactivateAll skips destroyed ones.
    /// </summary>
    private static List<WeaponPreviewButton> previewButtons = new List<WeaponPreviewButton>();
 
    private void Awake()
    {
        myTransform = transform;
        // Hidden at once, so the button stays out of view until an Activate call.
        Deactivate();
        previewButtons.Add(this);
    }
 
    public static void DeactivateAll()
    {
        foreach (WeaponPreviewButton eachButton in previewButtons)
        {
            if (eachButton != null && eachButton.gameObject != null)
            {
                eachButton.Deactivate();
            }
        } 
    }

	private bool autoEquip;
	private GrenadeManager.GrenadeType equipType;
	public string hudFunctionToCall;
	public bool isForLevelup;
	public bool isForEquip;

	/// <summary>
	/// Leave-up mode passes no lifetime and leaveUp true, so no kill timer runs and the button
	/// stays until clicked or deactivated.
	/// </summary>
	public void ActivateAndLeaveUp(GrenadeManager.GrenadeType weapon, bool shouldAutoEquip, bool leveledUp = false)
	{
		ActivateMe(weapon, shouldAutoEquip, leveledUp, 0, true, false);
	}
	
	/// <summary>
	/// Only the equip badge is set; ActivateMe still clears isForEquip, so clicks go to the level
	/// dialog until SetForEquip is called.
	/// </summary>
	public void ActivateForEquip(GrenadeManager.GrenadeType weapon, bool shouldAutoEquip, bool leveledUp = false, float lifeTime = 0)
	{
		ActivateMe(weapon, shouldAutoEquip, leveledUp, lifeTime, false, true);
	}
	
	public void Activate(GrenadeManager.GrenadeType weapon, bool shouldAutoEquip, bool leveledUp = false, float lifeTime = 0)
	{
		ActivateMe(weapon, shouldAutoEquip, leveledUp, lifeTime, false, false);
	}
	
	private void DoEnable(UISprite s, bool e)
	{
		if (s != null) s.enabled = e;
	}
	private void ActivateMe(GrenadeManager.GrenadeType weapon, bool shouldAutoEquip, bool leveledUp, float lifeTime, bool leaveUp, bool isQuickEquipOnly)
	{
		// Stops any earlier timer and removes its shrink tween, so a re-activation starts from
		// full scale with no pending hide.
		CancelKillTimer();
		
		isForEquip = false;
		isForLevelup = leveledUp;
		equipType = weapon;
		autoEquip = shouldAutoEquip;
		
		NGUITools.SetActive(gameObject, true);
		
		DoEnable(newSprite, false);
		DoEnable(levelupSprite, false);
		DoEnable(bgNew, false);
		DoEnable(bgLevel, false);
		DoEnable(bgEquip, false);
		
		// Exactly one badge set is re-enabled: level-up wins over quick-equip, which wins over
		// new.
		if (leveledUp)
		{
			DoEnable(levelupSprite, true);
			DoEnable(bgLevel, true);
		}
		else if (isQuickEquipOnly)
		{
			DoEnable(bgEquip, true);
		}
		else
		{
			DoEnable(bgNew, true);
			DoEnable(newSprite, true);
		}
		
		string icon = GrenadeManager.IconFor(weapon);
		// A texture target is preferred over the sprite; either is set to its native pixel size,
		// then shrunk to 90 percent.
		if (weaponTexture != null)
		{
			weaponTexture.mainTexture = Resources.Load(icon) as Texture2D;
			weaponTexture.MakePixelPerfect();
			weaponTexture.cachedTransform.localScale = weaponTexture.cachedTransform.localScale * 0.9f;
		}
		else if (weaponSprite != null)
		{
			weaponSprite.spriteName = icon;
			weaponSprite.MakePixelPerfect();
			weaponSprite.cachedTransform.localScale = weaponSprite.cachedTransform.localScale * 0.9f;
		}
		
		if (scaleThrobTween != null)
			scaleThrobTween.Play(true);
		
		
		// A lifetime of 0 or less, or leave-up mode, means no automatic hide.
		if (lifeTime > 0 && !leaveUp)
			StartCoroutine(KillTimer(lifeTime));
		
		// Queues the weapon in the list matching the mode; the Contains check keeps it from being
		// added twice.
		if (isForLevelup && !EnemyManager.instance.pendingWeaponLeveledDialogs.Contains(equipType))
			EnemyManager.instance.AddPendingLeveled(equipType);
		else if (!isForLevelup && !EnemyManager.instance.pendingWeaponUnlockDialogs.Contains(equipType))
			EnemyManager.instance.AddPendingUnlock(equipType);
	}
	
	public void SetForEquip()
	{
		isForEquip = true;
		
		// Marking the button for equip drops the weapon from whichever pending list ActivateMe
		// used.
		if (isForLevelup && EnemyManager.instance.pendingWeaponLeveledDialogs.Contains(equipType))
			EnemyManager.instance.RemovePendingLeveled(equipType);
		else if (!isForLevelup && EnemyManager.instance.pendingWeaponUnlockDialogs.Contains(equipType))
			EnemyManager.instance.RemovePendingUnlock(equipType);
	}
	
	public void Deactivate()
	{
        if (gameObject == null)
        {
            Debug.Log("Might have caused no bears A");
            return;
        }
		NGUITools.SetActive(gameObject, false);
		// Stopping coroutines ends a running kill timer, and the scale reset undoes a partial
		// shrink.
		StopAllCoroutines();
		
		myTransform.localScale = Vector3.one;
	}

	private void CancelKillTimer()
	{
		StopAllCoroutines();
		
		if (ts != null)
		{
			Destroy(ts);
			ts = null;
		}
	}
	
	private TweenScale ts;
	private IEnumerator KillTimer(float lifeTime)
	{
		yield return new WaitForSeconds(lifeTime);
		
		// After the lifetime, a half-second tween scales 1 to 0 and calls Deactivate when
		// finished; the later 0.75 second check deactivates the button if it is still active, then
		// the tween component is removed.
		ts = gameObject.AddComponent<TweenScale>();
		ts.eventReceiver = gameObject;
		ts.from = Vector3.one;
		ts.to = Vector3.zero;
		ts.callWhenFinished = "Deactivate";
		ts.duration = 0.5f;
		ts.Play(true);
		
		yield return new WaitForSeconds(0.75f);
		
		if (gameObject.active) Deactivate();
		
		Destroy(ts);
		ts = null;
	}
	
	private void OnClick()
	{
		// An equip button switches weapon directly; otherwise the level dialog is tried, and if it
		// does not show, the weapon is equipped instead.
		if (isForEquip)
		{
			GrenadeManager.instance.SwitchWeapon(equipType);
			PowerupActive.Refresh();
		}
		else if (Menu.instance.ShowWeaponLevelDialog(equipType, isForLevelup, false))
		{
			// The pending entry is cleared only when the dialog actually opened.
			if (isForLevelup && EnemyManager.instance.pendingWeaponLeveledDialogs.Contains(equipType))
	           EnemyManager.instance.RemovePendingLeveled(equipType);
			else if (!isForLevelup && EnemyManager.instance.pendingWeaponUnlockDialogs.Contains(equipType))
	            EnemyManager.instance.RemovePendingUnlock(equipType);
		}
		else
		{
			GrenadeManager.instance.SwitchWeapon(equipType);
		}
		
		CancelKillTimer();
		
		Deactivate();
	}
}
