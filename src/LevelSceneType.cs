/// <summary>
/// The worlds a battle can take place in; the first ten are the gates of level select, in gate order.
/// </summary>
public enum LevelSceneType
{
	LevelScene_SenLin,
	LevelScene_ShaTan,
	LevelScene_XueDi,
	LevelScene_CaoYuan,
	LevelScene_ChengShi,
	LevelScene_ErWei,
	LevelScene_KuangDong,
	LevelScene_ShaMo,
	LevelScene_TianKong,
	LevelScene_XuanYa,
	LevelScene_Boss,
	LevelScene_Endless
}
