using UnityEngine;
using UnityEngine.SceneManagement;

// The scenes that the code loads, each with the root objects it holds. What the roots reference
// is filled by the engine stand-in; lists and animator graphs that a scene would wire are set here.
public static partial class Scenes
{
    public static void Register()
    {
        SceneManager.RegisterScene("Preloader", BuildPreloader);
        SceneManager.RegisterScene("Menu", BuildMenu);
        SceneManager.RegisterScene("CrossMenu", BuildCrossMenu);
        SceneManager.RegisterScene("GarageScene", BuildGarage);
        SceneManager.RegisterScene("AchievementScene", BuildAchievementScene);
        SceneManager.RegisterScene("Achievements", BuildAchievements);
        SceneManager.RegisterScene("HUD", BuildHUD);
        RegisterLevels();
    }

    static void BuildPreloader()
    {
        new GameObject("SplashScreen").AddComponent<GUISplashScreenTap>();
    }

    static void BuildMenu()
    {
    }

    static void BuildCrossMenu()
    {
        AddShop();
        AddMap();
        AddSaloon();
    }

    static void BuildAchievementScene()
    {
    }

    static void BuildAchievements()
    {
    }
}
