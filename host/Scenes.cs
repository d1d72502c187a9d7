using UnityEngine;
using UnityEngine.SceneManagement;

// The scenes that the code loads, each with the root objects it holds.
public static class Scenes
{
    public static void Register()
    {
        SceneManager.RegisterScene("Preloader", () =>
        {
            new GameObject("SplashScreen").AddComponent<GUISplashScreenTap>();
        });
    }
}
