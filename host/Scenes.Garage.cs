using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // The garage: the screen (model and view), the car carousel with its camera, the photo corner,
    // the top bar and the shop. What the view holds in nested items and private arrays is wired here.
    static void BuildGarage()
    {
        var garage = new GameObject("Garage");
        var model = garage.AddComponent<GUIGarageModel>();
        var view = new GameObject("View").AddComponent<GUIGarageView>();
        view.transform.SetParent(garage.transform, false);
        model.rewardBlueprint = SceneChild<GUIGarageBlueprint>(garage, "RewardBlueprint");
        model.rewardBlueprint.gameObject.SetActive(false);
        model.MarkerUpgrade = new[] { SceneChild(garage, "MarkerDamage"), SceneChild(garage, "MarkerArmor"), SceneChild(garage, "MarkerSpeed"), SceneChild(garage, "MarkerFuel") };

        // The upgrade bars, each with its own button and texts; hidden while a car is a blueprint.
        var upgrades = SceneChild(view.gameObject, "Upgrades");
        SceneSet(view, "_upgrades", upgrades);
        view.UpgradeTutorials = SceneChild(view.gameObject, "UpgradeTutorials");
        foreach (string key in new[] { "Damage", "Armor", "Speed", "Fuel" })
        {
            var item = new GUIGarageView.GarageUpgradeItem();
            GarageItem(item, SceneChild(upgrades, key), SceneChild(view.UpgradeTutorials, key));
            SceneSet(view, "_" + key.ToLower() + "Upgrade", item);
        }
        // The shown car's name.
        view.NameCars = SceneChild(view.gameObject, "NameCars");
        for (int i = 1; i <= 5; i++)
            SceneChild<Text>(view.NameCars, "Car" + i).text = "Car " + i;
        // Windows that open later.
        view.dialogue = SceneChild<GUIDialogueController>(view.gameObject, "Dialogue");
        view.rateusWindow = SceneChild<GUIRateUs>(view.gameObject, "RateUs");
        view.UpgradeTutorials.SetActive(false);
        view.dialogue.gameObject.SetActive(false);
        view.rateusWindow.gameObject.SetActive(false);
        // The running upgrades (timer, rush and collect buttons), one slot a stat.
        SceneSet(view, "infos", GarageInfos(view.gameObject, "Timer"));
        SceneSet(view, "infosTutorial", GarageInfos(view.gameObject, "TutorialTimer"));
        SceneSet(view, "_buyPanel", GaragePanel(view.gameObject, "BuyPanel"));
        SceneSet(view, "_buyPanelTutorial", GaragePanel(view.gameObject, "TutorialBuyPanel"));

        // The blueprint card of a car not yet owned: build, rush the build, collect; the gold card
        // of the premium car holds its buy window.
        var blueprints = SceneChild(view.gameObject, "Blueprints");
        view.ParentBl = blueprints;
        view.constructBtn = SceneChild<Button>(blueprints, "constructBtn");
        view.BuyBtn = SceneChild<Button>(blueprints, "BuyBtn");
        view.buildBtn = SceneChild<Button>(blueprints, "buildBtn");
        view.shopBluePrint = SceneChild<Button>(blueprints, "shopBluePrint");
        view.BarText = SceneChild<Text>(blueprints, "BarText");
        view.CounterText = SceneChild<Text>(blueprints, "CounterText");
        view.PriceText = SceneChild<Text>(view.BuyBtn.gameObject, "PriceText");
        view.SimpleCard = SceneChild(blueprints, "SimpleCard");
        view.GoldCard = SceneChild(blueprints, "GoldCard");
        view.premWindow = SceneChild<GUIGarageBayPrem>(view.GoldCard, "PremiumCar");

        // The car carousel and the camera that turns around the shown car.
        var camera = new GameObject("GarageCamera");
        camera.AddComponent<Camera>();
        camera.AddComponent<PositionComponent>();
        var cars = new GameObject("Cars");
        var select = cars.AddComponent<GUIGarageCarSelect>();
        select.scrollSnap = cars.AddComponent<HorizontalScrollSnap>();
        select.scrollSnap.ScreenContainer = SceneChild(cars, "Row");
        var rotator = cars.AddComponent<GUIGarageRotator>();
        SceneSet(select, "cam", camera.GetComponent<Camera>());
        SceneSet(rotator, "cam", camera.GetComponent<Camera>());
        SceneSet(view, "_garageSelect", select);

        // The photo: the camera that renders the car, the window with the message and the share
        // button, and the success note that stays after the window closes.
        var photo = new GameObject("Photo");
        var snapshot = photo.AddComponent<GUIGarageSnapshotManager>();
        // The photo camera renders into one render texture of the screen's shape, which the
        // window's picture shows.
        var shot = new RenderTexture(Screen.width, Screen.height, 24);
        snapshot.photoCam = SceneChild<Camera>(photo, "PhotoCamera");
        snapshot.photoCam.gameObject.AddComponent<GUIGarageRenderTexture>().texture = shot;
        snapshot.photoCam.gameObject.SetActive(false);
        snapshot.captureButton = SceneChild<Button>(photo, "captureButton");
        var window = SceneChild<GUIPhotoWindow>(photo, "PhotoWindow");
        window.gameObject.AddComponent<GUIInputFieldAutoSelect>();
        window.renderTexture = SceneChild<RawImage>(window.gameObject, "Picture");
        window.renderTexture.gameObject.AddComponent<GUIGaragePhoto>();
        window.renderTexture.texture = window.activeRenderTexture = shot;
        window.icoTexture = SceneChild<Image>(window.gameObject, "Logo");
        window.icoTexture.sprite = Resources.Load<Sprite>("UI/GarageLogo");
        window.goSucces = SceneChild(photo, "Success");
        window.OkSuccesBtn = SceneChild<Button>(window.goSucces, "OkSuccesBtn");
        window.CloseSuccesBtn = SceneChild<Button>(window.goSucces, "CloseSuccesBtn");
        snapshot.photoWindow = window;
        model.snapshotManager = snapshot;
        snapshot.captureButton.gameObject.SetActive(false);
        window.gameObject.SetActive(false);
        window.goSucces.SetActive(false);

        // The shop, then the top bar; made after the garage, which still calls the bar as it closes
        // (as the shop does).
        AddShop();
        new GameObject("UpperPanel").AddComponent<GUIUpperPanel>();
    }

    // A nested item's references become children named after the fields (its tutorial ones
    // under the tutorial overlay).
    static void GarageItem(object item, GameObject parent, GameObject tutorial)
    {
        foreach (FieldInfo f in item.GetType().GetFields())
        {
            if (typeof(Component).IsAssignableFrom(f.FieldType))
                f.SetValue(item, SceneChild(f.Name.EndsWith("Tutorial") ? tutorial : parent, f.Name).AddComponent(f.FieldType));
        }
    }

    static GUIGarageBuyInfo[] GarageInfos(GameObject parent, string name)
    {
        var infos = new GUIGarageBuyInfo[4];
        for (int i = 0; i < infos.Length; i++)
            infos[i] = SceneChild<GUIGarageBuyInfo>(parent, name + (i + 1));
        return infos;
    }

    static GUIGarageBuyPanel GaragePanel(GameObject parent, string name)
    {
        var panel = SceneChild<GUIGarageBuyPanel>(parent, name);
        panel.gameObject.SetActive(false);
        return panel;
    }
}
