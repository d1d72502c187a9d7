using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class Scenes
{
    // Every level scene that the mission config names, and the tutorial level.
    static void RegisterLevels()
    {
    }

    static void BuildHUD()
    {
    }
}
