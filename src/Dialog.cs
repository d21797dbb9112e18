using System;
using UnityEngine;

/// <summary>
/// Modal message box: a title, a text and OK or Yes/No buttons that hide it and run the given
/// action. Instance is the plain Dialog of the scene; derived panels use the same box themselves.
/// </summary>
public class Dialog : MonoBehaviour
{
	public static Dialog Instance;

	public UILabel titleLabel;
	public UILabel textLabel;
	public GameObject okButton;
	public UILabel okLabel;
	public GameObject yesButton;
	public UILabel yesLabel;
	public GameObject noButton;
	public UILabel noLabel;

	Action onOk;
	Action onYes;
	Action onNo;
	bool pausedGame;
	float timeScaleBefore;

	protected virtual void Awake()
	{
		if (GetType() == typeof(Dialog))
		{
			Instance = this;
		}
		if (okButton != null) UIEventListener.Get(okButton).onClick = delegate { OkClicked(); };
		if (yesButton != null) UIEventListener.Get(yesButton).onClick = delegate { YesClicked(); };
		if (noButton != null) UIEventListener.Get(noButton).onClick = delegate { NoClicked(); };
		gameObject.SetActive(false);
	}

	/// <summary>
	/// pause stops game time until the dialog closes.
	/// </summary>
	public void ShowYesNo(string title, string text, string yes, string no, Action yesClicked, Action noClicked, bool pause)
	{
		Open(title, text, pause, false, true);
		SetLabel(yesLabel, yes);
		SetLabel(noLabel, no);
		onYes = yesClicked;
		onNo = noClicked;
	}

	public void ShowYesNo(string title, string text, string yes, string no, Action yesClicked)
	{
		ShowYesNo(title, text, yes, no, yesClicked, null, false);
	}

	public void ShowOk(string title, string text, string ok, Action okClicked, bool pause)
	{
		Open(title, text, pause, true, false);
		SetLabel(okLabel, ok);
		onOk = okClicked;
	}

	public void ShowNoButtons(string title, string text, bool pause)
	{
		Open(title, text, pause, false, false);
	}

	public void OkClicked()
	{
		Close(onOk);
	}

	public void YesClicked()
	{
		Close(onYes);
	}

	public void NoClicked()
	{
		Close(onNo);
	}

	void Open(string title, string text, bool pause, bool ok, bool yesNo)
	{
		gameObject.SetActive(true);
		SetLabel(titleLabel, title);
		SetLabel(textLabel, text);
		if (okButton != null) okButton.SetActive(ok);
		if (yesButton != null) yesButton.SetActive(yesNo);
		if (noButton != null) noButton.SetActive(yesNo);
		onOk = onYes = onNo = null;
		if (pause && !pausedGame)
		{
			timeScaleBefore = Time.timeScale;
			Time.timeScale = 0f;
		}
		pausedGame |= pause;
	}

	/// <summary>
	/// Hides first, so the action may open another dialog.
	/// </summary>
	void Close(Action action)
	{
		gameObject.SetActive(false);
		if (pausedGame)
		{
			pausedGame = false;
			Time.timeScale = timeScaleBefore;
		}
		if (action != null)
		{
			action();
		}
	}

	static void SetLabel(UILabel label, string text)
	{
		if (label != null) label.text = text;
	}
}
