// The scenes the game loads by name, and the builder of each.
using UnityEngine;

public static class Scenes
{
    public const string Title = "LoadScene";

    public static void Register()
    {
        Engine.RegisterScene(Title, TitleScene.Build);
        Engine.RegisterScene(SceneManager.LevelSelectScene, LevelSelectScene.Build);
        Engine.RegisterScene(SceneManager.ChaseScene, ChaseScene.Build);
    }
}
