/// <summary>
/// An achievement as the store sees it: items unlock when their unlockWithAchievement code matches.
/// </summary>
[System.Serializable]
public class Achievement
{
	public string code;
}
