/// <summary>
/// What an ItemCollectMission counts: CollectType_Item adds the amount of each pickup.
/// </summary>
public enum CollectType
{
	CollectType_Item
}
