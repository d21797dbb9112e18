/*
 * Shows a sliding banner for finished missions and SessionM achievements, one at a time. Each
 * public entry point starts a coroutine that polls isShowing every 0.1 s until the banner is free,
 * then claims it, fills the icon and text, plays myTween forward and hands off to
 * WaitAndReverseTween, which plays it back and releases isShowing. myButton.functionName is set
 * only while a SessionM banner is up, so clicks on a mission banner send no message.
 */
using UnityEngine;
using System.Collections;


public class AchievementBanner : MonoBehaviour
{
	
	public UISprite iconBG;
	public UILabel description;
	
	private UIButtonMessage myButton;
	
	private TweenPosition myTween;
	private bool isShowing;
	
	void Awake()
	{
		// Awake needs a TweenPosition and a UIButtonMessage on the same object; starting at
		// myTween.from keeps the banner in its hidden spot until the first Play(true).
		myTween = GetComponent<TweenPosition>();
		transform.localPosition = myTween.from;
		isShowing = false;
		
		myButton = GetComponent<UIButtonMessage>();
		myButton.functionName = string.Empty;

	}
	
	public void MissionComplete(Mission mission, bool beWin)
	{
		StartCoroutine(MissionCompleteRoutine(mission, beWin));
	}
	
	public void MissionComplete(Mission mission)
	{
		StartCoroutine(MissionCompleteRoutine(mission, false));
	}
	
	private IEnumerator MissionCompleteRoutine(Mission mission,bool beWin)
	{
		while(isShowing)
		{
			yield return new WaitForSeconds(0.1f);	
		}
		
		isShowing = true;
		myButton.functionName = string.Empty;
		
		// None disables the background sprite, so a mission with no weapon shows text only.
		GrenadeManager.GrenadeType weaponType = CheckForWeaponMission(mission);
		iconBG.enabled = weaponType != GrenadeManager.GrenadeType.None;
		iconBG.spriteName = GetWeaponMissionIcon(weaponType);
		
		description.text = mission.Description;
		
		myTween.Play(true);
		
		StartCoroutine(WaitAndReverseTween());
	}
	
	public void SessionMComplete(IAchievementData achievement)
	{
		StartCoroutine(SessionMCompleteRoutine(achievement));
	}
	
	private IEnumerator SessionMCompleteRoutine(IAchievementData achievement)
	{
		while (isShowing)
		{
			yield return new WaitForSeconds(0.1f);	
		}
		
		isShowing = true;
		iconBG.enabled = true;
		myButton.functionName = "SessionMButton";
		
		iconBG.spriteName = "Blue_Square_Button";
		
		iconBG.transform.localScale = Vector3.one * 90f;
		description.text = achievement.GetName();
		
		myTween.Play(true);
		
		StartCoroutine(WaitAndReverseTween());
	}
	
	private void DoneTween()
	{
	}
	
	private IEnumerator WaitAndReverseTween()
	{
		// Holds the banner on screen 2.5 s after the slide-in; with a 0.5 s tween the slide-out
		// starts 3 s after Play(true) and isShowing clears at 3.5 s.
		yield return new WaitForSeconds(myTween.duration + 2.5f);
		
		myTween.Play(false);
		
		yield return new WaitForSeconds(myTween.duration);
		
		myButton.functionName = string.Empty;
		isShowing = false;
	}
	
	private void SessionMButton()
	{
	}
	
	private GrenadeManager.GrenadeType CheckForWeaponMission(Mission mission)
	{
		// The checks run in order without else, so a mission matching several types takes the last
		// one; RepairedMission always maps to RepairKit, and an unmatched mission stays None.
		GrenadeManager.GrenadeType weaponType = GrenadeManager.GrenadeType.None;
		
		if(mission is DestroyedWithMission)
		{
			weaponType = ((DestroyedWithMission)mission).Target;
		}		
		
		if(mission is ItemUsedMission)
		{
			weaponType = ((ItemUsedMission)mission).Target;
		}
		

		if(mission is ItemBoughtMission)
		{
			weaponType = GrenadeManager.ConsumableToGrenade(((ItemBoughtMission)mission).Target);
		}
		
		if(mission is RepairedMission)
		{
			weaponType = GrenadeManager.GrenadeType.RepairKit;
		}
		
		return weaponType;
	}
	
	private string GetWeaponMissionIcon(GrenadeManager.GrenadeType type)
	{
		string bg = GrenadeManager.IconFor(type);
		// RepairKit replaces the GrenadeManager icon with "RepairIcon".
		if(type == GrenadeManager.GrenadeType.RepairKit)
			bg = "RepairIcon";
		
		return bg;
	}
}
