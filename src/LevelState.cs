/// <summary>
/// Progress of one level: Lock until the level before it is won, Open while its first-clear reward
/// is still to be taken, Success once won. Stored as its number, so the order must stay.
/// </summary>
public enum LevelState
{
	Lock,
	Open,
	Success
}
