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
        model.rewardBlueprint = GaragePart(garage, "RewardBlueprint").AddComponent<GUIGarageBlueprint>();
        model.rewardBlueprint.gameObject.SetActive(false);
        model.MarkerUpgrade = new[] { GaragePart(garage, "MarkerDamage"), GaragePart(garage, "MarkerArmor"), GaragePart(garage, "MarkerSpeed"), GaragePart(garage, "MarkerFuel") };

        // The upgrade bars, each with its own button and texts; hidden while a car is a blueprint.
        var upgrades = GaragePart(view.gameObject, "Upgrades");
        GarageSet(view, "_upgrades", upgrades);
        view.UpgradeTutorials = GaragePart(view.gameObject, "UpgradeTutorials");
        foreach (string key in new[] { "Damage", "Armor", "Speed", "Fuel" })
        {
            var item = new GUIGarageView.GarageUpgradeItem();
            GarageItem(item, GaragePart(upgrades, key), GaragePart(view.UpgradeTutorials, key));
            GarageSet(view, "_" + key.ToLower() + "Upgrade", item);
        }
        // The shown car's name.
        view.NameCars = GaragePart(view.gameObject, "NameCars");
        for (int i = 1; i <= 5; i++)
            GaragePart(view.NameCars, "Car" + i).AddComponent<Text>().text = "Car " + i;
        // Windows that open later.
        view.dialogue = GaragePart(view.gameObject, "Dialogue").AddComponent<GUIDialogueController>();
        view.rateusWindow = GaragePart(view.gameObject, "RateUs").AddComponent<GUIRateUs>();
        view.UpgradeTutorials.SetActive(false);
        view.dialogue.gameObject.SetActive(false);
        view.rateusWindow.gameObject.SetActive(false);
        // The running upgrades (timer, rush and collect buttons), one slot a stat.
        GarageSet(view, "infos", GarageInfos(view.gameObject, "Timer"));
        GarageSet(view, "infosTutorial", GarageInfos(view.gameObject, "TutorialTimer"));
        GarageSet(view, "_buyPanel", GaragePanel(view.gameObject, "BuyPanel"));
        GarageSet(view, "_buyPanelTutorial", GaragePanel(view.gameObject, "TutorialBuyPanel"));

        // The blueprint card of a car not yet owned: build, rush the build, collect; the gold card
        // of the premium car holds its buy window.
        var blueprints = GaragePart(view.gameObject, "Blueprints");
        view.ParentBl = blueprints;
        view.constructBtn = GaragePart(blueprints, "constructBtn").AddComponent<Button>();
        view.BuyBtn = GaragePart(blueprints, "BuyBtn").AddComponent<Button>();
        view.buildBtn = GaragePart(blueprints, "buildBtn").AddComponent<Button>();
        view.shopBluePrint = GaragePart(blueprints, "shopBluePrint").AddComponent<Button>();
        view.BarText = GaragePart(blueprints, "BarText").AddComponent<Text>();
        view.CounterText = GaragePart(blueprints, "CounterText").AddComponent<Text>();
        view.PriceText = GaragePart(view.BuyBtn.gameObject, "PriceText").AddComponent<Text>();
        view.SimpleCard = GaragePart(blueprints, "SimpleCard");
        view.GoldCard = GaragePart(blueprints, "GoldCard");
        view.premWindow = GaragePart(view.GoldCard, "PremiumCar").AddComponent<GUIGarageBayPrem>();

        // The car carousel and the camera that turns around the shown car.
        var camera = new GameObject("GarageCamera");
        camera.AddComponent<Camera>();
        camera.AddComponent<PositionComponent>();
        var cars = new GameObject("Cars");
        var select = cars.AddComponent<GUIGarageCarSelect>();
        select.scrollSnap = cars.AddComponent<HorizontalScrollSnap>();
        select.scrollSnap.ScreenContainer = GaragePart(cars, "Row");
        var rotator = cars.AddComponent<GUIGarageRotator>();
        GarageSet(select, "cam", camera.GetComponent<Camera>());
        GarageSet(rotator, "cam", camera.GetComponent<Camera>());
        GarageSet(view, "_garageSelect", select);

        // The photo: the camera that renders the car, the window with the message and the share
        // button, and the success note that stays after the window closes.
        var photo = new GameObject("Photo");
        var snapshot = photo.AddComponent<GUIGarageSnapshotManager>();
        // The photo camera renders into one render texture, which the window's picture shows.
        var shot = new RenderTexture(512, 512, 24);
        snapshot.photoCam = GaragePart(photo, "PhotoCamera").AddComponent<Camera>();
        snapshot.photoCam.gameObject.AddComponent<GUIGarageRenderTexture>().texture = shot;
        snapshot.photoCam.gameObject.SetActive(false);
        snapshot.captureButton = GaragePart(photo, "captureButton").AddComponent<Button>();
        var window = GaragePart(photo, "PhotoWindow").AddComponent<GUIPhotoWindow>();
        window.gameObject.AddComponent<GUIInputFieldAutoSelect>();
        window.renderTexture = GaragePart(window.gameObject, "Picture").AddComponent<RawImage>();
        window.renderTexture.gameObject.AddComponent<GUIGaragePhoto>();
        window.renderTexture.texture = window.activeRenderTexture = shot;
        window.icoTexture = GaragePart(window.gameObject, "Logo").AddComponent<Image>();
        window.icoTexture.sprite = Resources.Load<Sprite>("UI/GarageLogo");
        window.goSucces = GaragePart(photo, "Success");
        window.OkSuccesBtn = GaragePart(window.goSucces, "OkSuccesBtn").AddComponent<Button>();
        window.CloseSuccesBtn = GaragePart(window.goSucces, "CloseSuccesBtn").AddComponent<Button>();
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

    static GameObject GaragePart(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    // A private serialized field, as the scene file would have set it.
    static void GarageSet(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    // A nested item's references become children named after the fields (its tutorial ones
    // under the tutorial overlay).
    static void GarageItem(object item, GameObject parent, GameObject tutorial)
    {
        foreach (FieldInfo f in item.GetType().GetFields())
        {
            if (typeof(Component).IsAssignableFrom(f.FieldType))
                f.SetValue(item, GaragePart(f.Name.EndsWith("Tutorial") ? tutorial : parent, f.Name).AddComponent(f.FieldType));
        }
    }

    static GUIGarageBuyInfo[] GarageInfos(GameObject parent, string name)
    {
        var infos = new GUIGarageBuyInfo[4];
        for (int i = 0; i < infos.Length; i++)
            infos[i] = GaragePart(parent, name + (i + 1)).AddComponent<GUIGarageBuyInfo>();
        return infos;
    }

    static GUIGarageBuyPanel GaragePanel(GameObject parent, string name)
    {
        var panel = GaragePart(parent, name).AddComponent<GUIGarageBuyPanel>();
        panel.gameObject.SetActive(false);
        return panel;
    }
}
