/// <summary>
/// Level-progress events reported to the analytics SDK through DataLogSDK.ChapterLevelLogFuncForSDK.
/// </summary>
public enum ChapterLevelStatus
{
	Begin,
	Complete,
	Fail
}
