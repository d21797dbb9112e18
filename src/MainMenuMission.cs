using System.Collections;
using UnityEngine;

/// <summary>
/// Menu card of one mission slot: the mission's description, progress and a finished mark. A
/// refresh credits a finished mission, draws the slot's next one and pops it in; isIniting stays
/// set until the card has settled.
/// </summary>
public class MainMenuMission : MonoBehaviour
{
	/// <summary>
	/// Slot in MissionManager.ActiveMissions, 0..2.
	/// </summary>
	public int missionIndex;
	public UILabel descriptionLabel;
	public UILabel progressLabel;
	public GameObject finishedMark;
	public float finishedShowTime = 0.8f;
	public float popInTime = 0.3f;

	public bool isIniting;

	private Vector3 shownScale = Vector3.one;

	void Awake()
	{
		shownScale = transform.localScale;
	}

	void Start()
	{
		Init(false);
	}

	private Mission CurrentMission
	{
		get { return MissionManager.Singleton.ActiveMissions[missionIndex]; }
	}

	/// <summary>
	/// Shows the slot's mission; animate pops the card in, and isIniting clears when it is in.
	/// </summary>
	public void Init(bool animate)
	{
		Mission mission = CurrentMission;
		descriptionLabel.text = mission != null ? mission.Description : string.Empty;
		progressLabel.text = mission != null ? mission.CurAmount + "/" + mission.GoalAmount : string.Empty;
		if (finishedMark != null)
		{
			finishedMark.SetActive(mission != null && mission.IsFinished());
		}
		if (animate)
		{
			isIniting = true;
			MissionManager.Singleton.StartCoroutine(PopIn());
		}
		else
		{
			isIniting = false;
		}
	}

	private IEnumerator PopIn()
	{
		transform.localScale = Vector3.zero;
		TweenScale.Begin(gameObject, popInTime, shownScale);
		yield return new WaitForSeconds(popInTime);
		transform.localScale = shownScale;
		isIniting = false;
	}

	/// <summary>
	/// A finished mission is shown done, credited and replaced by the slot's next mission;
	/// otherwise the card is just brought up to date.
	/// </summary>
	public void RefreshMission()
	{
		isIniting = true;
		MissionManager.Singleton.StartCoroutine(RefreshRoutine());
	}

	private IEnumerator RefreshRoutine()
	{
		Init(false);
		Mission mission = CurrentMission;
		if (mission == null || !mission.IsFinished())
		{
			yield break;
		}
		isIniting = true;
		MissionManager.Singleton.CompleteMission(missionIndex);
		yield return new WaitForSeconds(finishedShowTime);
		MissionManager.Singleton.RequestNewMission(missionIndex);
		Init(true);
	}

	/// <summary>
	/// Completes the slot's mission outright, as when it is skipped.
	/// </summary>
	public void ForceFinish()
	{
		Mission mission = CurrentMission;
		if (mission != null && !mission.IsFinished())
		{
			mission.MakeFinished();
			mission.Save();
		}
	}
}
