/// <summary>
/// Actions of the background character shown by BeiKenShowManager.ShowBeiKenAction.
/// </summary>
public enum BeiKenActionType
{
	BeiKenActionType_JuSang,
}
