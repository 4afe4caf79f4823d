using UnityEngine;

public static class SceneHelper
{
    public static readonly string MainMenu = "MainMenu";
    public static readonly string GameView = "GameView";
    public static readonly string Credits = "Credits";
    public static readonly string Comic = "Comic";

    /// <summary>Loads the scene; it loads at once, so showLoading needs no loading screen in between.</summary>
    public static void Load(string scene, bool showLoading = false)
    {
        Application.LoadLevel(scene);
    }
}
