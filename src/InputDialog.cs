using System;
using UnityEngine;

/// <summary>
/// Yes/No dialog with a number field, asking the player which level they had reached.
/// </summary>
public class InputDialog : Dialog
{
	/// <summary>
	/// Label the input field writes the typed text into.
	/// </summary>
	public UILabel inputLabel;

	public void ShowInputDialog(Action okClicked, Action noClicked)
	{
		if (inputLabel != null)
		{
			inputLabel.text = string.Empty;
		}
		ShowYesNo("Your level", "Which level had you reached?", "OK", "Cancel", okClicked, noClicked, false);
	}

	/// <summary>
	/// The typed number, or 0 when the field holds none.
	/// </summary>
	public int GetLevel()
	{
		int level;
		return inputLabel != null && int.TryParse(inputLabel.text.Trim(), out level) ? level : 0;
	}
}
