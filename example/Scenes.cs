using UnityEngine;

// The scenes the host builds by name, in build order ("Menu" is scene 0).
public static class Scenes
{
    public static void Register()
    {
        Host.RegisterScene("Menu", MenuScene.Build);
        Host.RegisterScene("Level", LevelScene.Build);
    }
}
