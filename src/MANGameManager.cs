/*
 * Persistent static manager that moves between scenes and menu states. Scene loads run as
 * coroutines on a lazily created instance behind the preloader screen, and a static transiting
 * flag makes other requests return during a load. Back input is blocked for the length of a
 * transition and then restored to its earlier value. State changes record the previous state and
 * set pause from the new one.
 */
using UnityEngine;
using System.Collections;
using Lorvizo.GameManager;
using UnityEngine.SceneManagement;

public class MANGameManager : GameBase
{
    public enum eStates
    {
        None, Preloader, CrossMenu, Garage, Map, Saloon, Game, Pause, FinishWin, Settings, Brief, Shop, Dialog, BriefGame, Revive
    }

    public enum eScenes
    {
        None, Preloader, Menu, GarageScene, CrossMenu, AchievementScene, Achievements,
    }

    private static MANGameManager _game;
    private static eStates _currentState;
    private static eStates _prevState;

    private static eScenes _prevScene;
    private static eScenes _currentScene;

    private static Coroutine _transition;

    private static bool transiting;

    /// <summary>
    /// Creates the manager on first access and keeps it across scene loads.
    /// </summary>
    private static MANGameManager instance
    {
        get
        {
            if (_game == null)
            {
                var go = new GameObject("_gameManager");
                _game = go.AddComponent<MANGameManager>();
                DontDestroyOnLoad(go);
            }
            return _game;
        }
    }

    public static bool Init()
    {
        // The Unity object converts to bool, so this returns true while the instance exists.
        return instance;
    }

    /// <summary>
    /// With checkTransition set, a request during a transition is dropped. Without it, running
    /// transitions are stopped and the load goes ahead.
    /// </summary>
    public static void LoadScene(eScenes scenes, bool checkTransition = true)
    {
        if (checkTransition)
        {
            if (transiting)
                return;
        }
        else
        {
            StopPrevTransition();
        }

        _prevScene = _currentScene;
        _currentScene = scenes;
        instance.StartCoroutine(LoadLevelAsync(scenes.ToString()));
    }

    /// <summary>
    /// Returns true during a transition without loading anything. Otherwise it returns whether the
    /// fuel check passed.
    /// </summary>
    public static bool LoadLevelScene(string scenes, bool decreaseFuel = true)
    {
        if (transiting)
            return true;

        var countFuel = DPGameConfig.GetNeedFuel(ProgressCokies.progressGame.choosenCar);

        // Short-circuit order: SetFuel is only called, and fuel only spent, when a decrease is
        // wanted and fuel is not infinite.
        bool setFuel = !decreaseFuel || ProgressCokies.progressGame.InfinityFuel ||
                       GlobalGame.Instance.SetFuel(-countFuel, "Begin Race", "Map");

        if (setFuel)
        {
            _prevScene = _currentScene;
            instance.StartCoroutine(LoadLevelAsync(scenes, true, true));
            MusicManager.OnDeactiveMarkerMap();
        }
        else
        {
            if (GUIUpperPanel.Instance)
                GUIUpperPanel.Instance.OpenWindowShop(GUIShopPanel.eTypePanel.Fuel,
                    10, SCRShopMagazine.eTypeShopBuy.Coins);
            GlobalGame.Instance.LogEvent("Not_Enough_Fuel");
        }

        return setFuel;
    }

    public static bool IsNeedFuel(MANTaskManager.eTypeTask task)
    {
        // Returns true unless the task type is in the configured no-fuel list.
        return !ConfigLoader.GameConfig.noFuel.Contains(task);
    }

    /// <summary>
    /// Matches the saved car array to the configured car count. Existing entries are copied as far
    /// as they fit, and extra slots get new Car objects.
    /// </summary>
    public static void SetSizeCarSave()
    {
        if (ProgressCokies.shop.cars.Length != ConfigLoader.CarUpgrade.Cars.Count)
        {
            var resized = new ProgressCokies.Shop.Car[ConfigLoader.CarUpgrade.Cars.Count];
            System.Array.Copy(ProgressCokies.shop.cars, resized, Mathf.Min(ProgressCokies.shop.cars.Length, resized.Length));

            for (int i = ProgressCokies.shop.cars.Length; i < resized.Length; i++)
                resized[i] = new ProgressCokies.Shop.Car();

            ProgressCokies.shop.cars = resized;
        }
    }

    /// <summary>
    /// Unloads the active scene by its name.
    /// </summary>
    public static void SceneUnload()
    {
        var nameScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(nameScene);
    }

    private static void StopPrevTransition()
    {
        Debug.Log("Stopped all transitions");
        instance.StopAllCoroutines();
        // A stopped transition no longer gives back the back input that it blocked.
        if (transiting)
            MANInputBackManager.Instance.blockBacks = false;
    }


    public static void LoadLevel(int pack, int level)
    {
        if (transiting)
            return;

        // Pads both numbers to two digits, so pack 3 and level 7 load "Lvl_03_07".
        string levelId = string.Format("Lvl_{0:D2}_{1:D2}", pack, level);
        instance.StartCoroutine(LoadLevelAsync(levelId, true, true));
    }

    /// <summary>
    /// Deactivate preloader if false
    /// </summary>
    private static IEnumerator LoadLevelAsync(string scene, bool deactivatePreloader = false, bool ico = false)
    {
        PreloaderGUI.Instance.StopAllCoroutines();
        transiting = true;
        // Saves the back-input block so that it can be restored when the load ends.
        var wasBlock = MANInputBackManager.Instance.blockBacks;
        MANInputBackManager.Instance.blockBacks = true;
        // The preloader is fully shown before loading starts.
        yield return instance.StartCoroutine(PreloaderGUI.Instance.Activating(true, ico));
        AsyncOperation async = SceneManager.LoadSceneAsync(scene);
        // Activation is held back and then released after one frame at most if the load has not
        // reached 0.9.
        async.allowSceneActivation = false;
        if (async.progress < 0.9f)
        {
            yield return null;
        }
        async.allowSceneActivation = true;

        yield return async;

        async.allowSceneActivation = true;

        if (!deactivatePreloader)
            yield return instance.StartCoroutine(PreloaderGUI.Instance.Activating(false, false));
        transiting = false;

        MANInputBackManager.Instance.blockBacks = wasBlock;
    }

    public static eStates CurrentState
    {
        get { return _currentState; }
    }

    public static eStates PrevState
    {
        get { return _prevState; }
    }

    public static eScenes CurrentScene
    {
        get { return _currentScene; }
    }

    public static void ToPrevState()
    {
        // Goes through StateChange, so the previous state becomes the current state and the two
        // swap.
        StateChange(_prevState);
    }

    public static void StateChange(eStates state, bool applyTimeScale = true)
    {
        // Setting the same state again does nothing, which keeps the previous state unchanged.
        if (_currentState == state) return;


        _prevState = _currentState;
        _currentState = state;
        if (applyTimeScale)
        {
            if (PauseState)
                TogglePause(true);
            else TogglePause(false);
        }
    }

    /// <summary>
    /// Ignored while another transition runs. The action runs while the preloader covers the
    /// screen.
    /// </summary>
    public static void Transition(System.Action action)
    {
        if (!transiting)
            _transition = instance.StartCoroutine(instance.SetTransition(action));
    }

    private IEnumerator SetTransition(System.Action action)
    {
        transiting = true;
        var wasBlock = MANInputBackManager.Instance.blockBacks;
        MANInputBackManager.Instance.blockBacks = true;

        yield return StartCoroutine(PreloaderGUI.Instance.Activating(true));
        if (action != null)
            action();
        yield return StartCoroutine(PreloaderGUI.Instance.Activating(false));
        transiting = false;
        MANInputBackManager.Instance.blockBacks = wasBlock;
    }

    /// <summary>
    /// These states count as paused; any other state unpauses when time scale is applied.
    /// </summary>
    private static bool PauseState
    {
        get
        {
            return (_currentState == eStates.FinishWin || _currentState == eStates.Pause ||
                    _currentState == eStates.Settings || _currentState == eStates.BriefGame);
        }
    }
}
