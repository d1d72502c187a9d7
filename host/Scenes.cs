using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The scenes that the code loads, each with the root objects it holds. What the roots reference
// is filled by the engine stand-in; lists and animator graphs that a scene would wire are set here.
public static partial class Scenes
{
    public static void Register()
    {
        SceneManager.RegisterScene("Preloader", BuildPreloader);
        SceneManager.RegisterScene("CrossMenu", BuildCrossMenu);
        SceneManager.RegisterScene("GarageScene", BuildGarage);
        SceneManager.RegisterScene("HUD", BuildHUD);
        RegisterLevels();
    }

    static void BuildPreloader()
    {
        var splash = new GameObject("SplashScreen").AddComponent<GUISplashScreenTap>();
        splash.fbScreen = HiddenWindow("fbScreen", splash.transform).AddComponent<FBWindowNice>();
        splash.FbFail = HiddenWindow("FbFail", splash.transform);
        HideWindows();
    }

    // The hub: the tappable hub objects, its windows, the settings, and the shop, map and saloon.
    static void BuildCrossMenu()
    {
        new GameObject("UpperPanel").AddComponent<GUIUpperPanel>();
        AddShop();
        AddMap();
        AddSaloon();
        GameObject realMap = HubRootWith<MissionLoadMultiTasks>(), bar = HubRootWith<SaloonMan>();
        // The mission card's task line for kill missions, whose "*" the map fills with the count.
        PrototypeScript card = realMap.GetComponentInChildren<MissionLoadMultiTasks>(true).Prototype.GetComponent<PrototypeScript>();
        card.tasks = new[] { new PrototypeScript.TaskText { typeTask = MANTaskManager.eTypeTask.KillEnemies, textTask = card.GetComponentsInChildren<Text>(true).First(t => t.name == "KillTask") } };

        // The UI's event system, which the hub asks whether a finger is over its windows.
        new GameObject("EventSystem").AddComponent<EventSystem>();
        var camera = new GameObject("HubCamera");
        camera.tag = "MainCamera";
        var mainCamera = camera.AddComponent<Camera>();

        var hub = new GameObject("Hub");
        var logic = hub.AddComponent<LogicCrossMenu>();
        var view = hub.AddComponent<VisibleCrossMenu>();
        logic.ViewObjectCrossmenu = view;
        logic.MyCamera = mainCamera;
        HubObject(logic, "MapObject", LogicCrossMenu.EventWork.LoadMap);
        HubObject(logic, "GarageObject", LogicCrossMenu.EventWork.Garage);
        HubObject(logic, "SaloonObject", LogicCrossMenu.EventWork.Bar);
        HubObject(logic, "VideoObject", LogicCrossMenu.EventWork.Advertising);
        HubObject(logic, "TasksObject", LogicCrossMenu.EventWork.Daily);
        HubObject(logic, "ChestObject", LogicCrossMenu.EventWork.DailyReward);

        logic.dialogue = HiddenWindow("Dialogue", hub.transform).AddComponent<GUIDialogueController>();
        logic.crossmenuTutorial = HiddenWindow("TutorialPointers", hub.transform).AddComponent<GUITutorialCrossmenu>();
        logic.crossmenuTutorial.steps = Enumerable.Range(0, 4).Select(i => SceneChild(logic.crossmenuTutorial.gameObject, "Step" + i)).ToArray();
        logic.FbNice = HiddenWindow("FbNice", hub.transform).AddComponent<FBWindowNice>();
        logic.FbConfirm = HiddenWindow("FbConfirm", hub.transform).AddComponent<FBWindowNice>();
        logic.dailyRewardNew = HiddenWindow("DailyReward", hub.transform).AddComponent<GUIDailyRewards>();
        logic.timerBox = HiddenWindow("NextChestTimer", hub.transform).AddComponent<GUITimerOpenNextBox>();
        logic.FamilyPortrait = HiddenWindow("FamilyPortrait", hub.transform);
        logic.FamilyPortrait.AddComponent<Animator>();
        var rate = HiddenWindow("RateUs", hub.transform).AddComponent<GUIRateUs>();
        rate.toggles = Enumerable.Range(1, 5).Select(i => SceneChild<Toggle>(rate.gameObject, "Star" + i)).ToArray();
        logic.RateUsWindows = rate.gameObject;

        view.AreYouSure = HiddenWindow("AreYouSure", hub.transform);
        view.OKExitButton = SceneChild<Button>(view.AreYouSure, "OKExitButton");
        view.CancelExitButton = SceneChild<Button>(view.AreYouSure, "CancelExitButton");
        view.connectionFailed = HiddenWindow("connectionFailed", hub.transform);
        view.connectionSuccess = HiddenWindow("connectionSuccess", hub.transform);
        view.TintSallon = HiddenWindow("TintSallon", hub.transform);
        view.cloudSave = HiddenWindow("CloudSave", hub.transform).AddComponent<GUICloudSave>();
        view.rewardVideo = HiddenWindow("RewardVideo", hub.transform).AddComponent<GUIRewardVideoWindow>();
        view.weekMission = HiddenWindow("WeekTasks", hub.transform).AddComponent<GUIWeekGameTasks>();
        view.SettingPanel = AddSettings(hub.transform);
        view.RealMap = realMap;
        view.BarElement = bar;
        HideWindows();
    }

    // The settings window: sub-panels (each with its CanvasGroup), control schemes, language
    // buttons, the reset confirmation, and the credits' logo that turns cheats on.
    static GameObject AddSettings(Transform parent)
    {
        var go = HiddenWindow("Settings", parent);
        var settings = go.AddComponent<SettingCrossMenu>();
        settings.AnimationPlay = go.AddComponent<Animator>();
        settings.ControlsPanel = HubPanel("ControlsPanel", go);
        var controls = settings.ControlsPanel.AddComponent<ContolsCrossMenu>();
        for (int i = 0; i < 3; i++)
        {
            var scheme = SceneChild(settings.ControlsPanel, "Controls" + i);
            scheme.AddComponent<Text>().text = "Scheme " + (i + 1);
            settings.ListControls.Add(scheme);
            controls.ListControls.Add(scheme);
        }
        settings.NextControls = SceneChild<Button>(settings.ControlsPanel, "NextControls");
        // The Facebook button's labels, one shown at a time.
        settings.FaceBookLogout = SceneChild<Button>(go, "FaceBookLogout");
        foreach (string label in new[] { "SingIn", "Logout" })
        {
            var text = SceneChild<Text>(settings.FaceBookLogout.gameObject, label);
            text.text = label == "SingIn" ? "Log in to Facebook" : "Log out of Facebook";
            SceneSet(settings, label, text);
        }
        settings.LanguagePanel = HubPanel("LanguagePanel", go);
        foreach (string code in new[] { "en", "ru" })
        {
            var button = SceneChild(settings.LanguagePanel, code);
            button.AddComponent<Button>();
            button.AddComponent<GUIButtonLanguage>().language = code;
        }
        settings.TutorialPanel = HubPanel("TutorialPanel", go);
        settings.CreditsPanel = HubPanel("CreditsPanel", go);
        var logo = SceneChild(settings.CreditsPanel, "Logo");
        logo.AddComponent<Button>();
        logo.AddComponent<CheatActivator>();
        // The credits' link to the game's store page.
        var link = SceneChild(settings.CreditsPanel, "StoreLink");
        link.AddComponent<Button>();
        link.AddComponent<LinkButton>().url = SCRLinkSettings.Instance.androidLink;
        settings.AudioPanel = HubPanel("AudioPanel", go);
        settings.ProgressResetPanel = HubPanel("ResetPanel", go);
        settings.ResetProgress = settings.ProgressResetPanel.AddComponent<GUIResetProgress>();
        return go;
    }

    // A hub object the player taps: its EventTrigger calls ClickObjectCrossmenu as the scene wires it.
    static GameObject HubObject(LogicCrossMenu logic, string name, LogicCrossMenu.EventWork work)
    {
        var go = SceneChild(logic.gameObject, name);
        go.AddComponent<BoxCollider>();
        var click = go.AddComponent<ClickObjectCrossmenu>();
        click._object = go;
        var trigger = go.AddComponent<EventTrigger>();
        HubTrigger(trigger, EventTriggerType.PointerClick, click.ClickHandlerTouchObject);
        HubTrigger(trigger, EventTriggerType.Drag, click.ClickHandlerDrag);
        HubTrigger(trigger, EventTriggerType.PointerExit, click.ClickHandlerPointExit);
        logic.ListObjectCollider.Add(new LogicCrossMenu.ObjectWork { Obj = go, WorkClick = work });
        return go;
    }

    static void HubTrigger(EventTrigger trigger, EventTriggerType id, System.Action call)
    {
        var entry = new EventTrigger.Entry { eventID = id };
        entry.callback.AddListener(data => call());
        trigger.triggers.Add(entry);
    }

    // A child UI object of the scene's object.
    static GameObject SceneChild(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.AddComponent<RectTransform>();
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    static T SceneChild<T>(GameObject parent, string name) where T : Component
    {
        return SceneChild(parent, name).AddComponent<T>();
    }

    // A serialized field the scene wires, private ones included.
    static void SceneSet(object target, string field, object value)
    {
        target.GetType().GetField(field, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(target, value);
    }

    static readonly System.Collections.Generic.List<GameObject> hiddenWindows = new System.Collections.Generic.List<GameObject>();

    // A window that starts hidden in the scene: hidden once the build has added its parts, so
    // that the engine fills their references.
    static GameObject HiddenWindow(string name, Transform parent)
    {
        var go = SceneChild(parent.gameObject, name);
        hiddenWindows.Add(go);
        return go;
    }

    static void HideWindows()
    {
        foreach (var go in hiddenWindows)
            go.SetActive(false);
        hiddenWindows.Clear();
    }

    static GameObject HubPanel(string name, GameObject parent)
    {
        var go = SceneChild(parent, name);
        go.AddComponent<CanvasGroup>();
        return go;
    }

    // The root object, built by this scene so far, that holds a T.
    static GameObject HubRootWith<T>() where T : Component
    {
        return SceneManager.GetActiveScene().GetRootGameObjects().FirstOrDefault(g => g.GetComponentsInChildren<T>(true).Length > 0);
    }
}
