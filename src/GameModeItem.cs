/// <summary>
/// Holds the difficulty modes that the price list describes under "GameModes".
/// </summary>
public class GameModeItem
{
	public enum GameMode
	{
		Normal,
		Experienced,
		Hard,
		Insane
	}
}
