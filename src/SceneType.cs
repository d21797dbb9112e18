/// <summary>
/// The game's top-level scenes; the three battle types share the chase scene.
/// </summary>
public enum SceneType
{
	SceneType_LevelSelect,
	SceneType_NormalLevel,
	SceneType_Boss,
	SceneType_Endless
}
