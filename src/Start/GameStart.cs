using UnityEngine;

// The game's start: the scenes of the build, scene 0 first, each made by its builder.
public static class GameStart
{
    public static void RegisterScenes()
    {
        EngineHost.RegisterScene("LoadingScene", LoadingSceneBuilder.Build);
        EngineHost.RegisterScene("LevelSelectScene", LevelSelectSceneBuilder.Build);
        EngineHost.RegisterScene("GameScene", GameSceneBuilder.Build);
    }
}
