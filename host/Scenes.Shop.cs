/*
 * Builds the hub's shop, mission map and saloon as object trees, using SceneChild to add
 * RectTransform children and SceneSet to fill fields by reflection. AddShop returns its hidden
 * root. AddMap and AddSaloon keep their roots in the static mapRoot and saloonRoot fields, and
 * each then calls LinkMapAndSaloon, so the two get linked whichever is built second. Each builder
 * deactivates its root only after adding all components and children.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // The roots a hub scene shows as its map and its saloon; they open each other.
    static GameObject mapRoot, saloonRoot;

    // The shop, the old shop panel and the not-enough-gold window of the top bar, in every scene
    // that shows them. All start hidden; the top bar opens the shop on a tab.
    static GUIShopMagazine AddShop()
    {
        // The panel and the coins window have no parent, so they sit at the scene root beside the
        // shop rather than inside it.
        GameObject panel = new GameObject("ShopPanel");
        panel.AddComponent<GUIShopPanel>();
        panel.SetActive(false);
        GameObject coins = new GameObject("CoinsWindow");
        coins.AddComponent<GUINotCoinsWindow>();
        coins.SetActive(false);

        GameObject root = new GameObject("Shop");
        GUIShopMagazine shop = root.AddComponent<GUIShopMagazine>();
        // The tabs in the order of eTypePurchases: SetPanel indexes them by that value.
        Transform tabs = SceneChild(root, "Tabs").transform;
        // Enum.GetValues returns values sorted by value, so the list index equals the cast enum
        // value only while the values run 0, 1, 2 without gaps.
        foreach (SCRShopMagazine.eTypePurchases type in System.Enum.GetValues(typeof(SCRShopMagazine.eTypePurchases)))
        {
            Transform tab = SceneChild(tabs.gameObject, type.ToString()).transform;
            shop.typeButton.Add(new GUIShopMagazine.ShopTypeButton
            {
                typePanel = type,
                btnType = tab.gameObject.AddComponent<Button>(),
                ArrowClick = SceneChild(tab.gameObject, "Selected"),
                IcoMegaPack = SceneChild(tab.gameObject, "New")
            });
        }
        // The mega pack tab's "New" marker shows only while a mega pack on show is unseen.
        shop.typeButton[(int)SCRShopMagazine.eTypePurchases.MegaPack].IcoMegaPack.SetActive(ConfigLoader.ShowMegapacksLevels.GetActiveMarkerShop());
        shop.ShopLayout = SceneChild(root, "ShopLayout");
        // The card the shop clones five times beside itself.
        GUISlotMagazine card = SceneChild<GUISlotMagazine>(shop.ShopLayout, "Card");
        // SceneSet goes through reflection, which also reaches non-public fields; a field name
        // that does not exist makes GetField return null and the call throw.
        SceneSet(shop, "prototype", card);
        // The card's blueprint counters of cars 2 to 5.
        card.bluePrints = new GUIShopItemBluePrint[4];
        // For example, i = 0 builds BluePrintsCar2 with _indexBluePrint 1, and i = 3 builds
        // BluePrintsCar5 with index 4.
        for (int i = 0; i < 4; i++)
        {
            card.bluePrints[i] = SceneChild<GUIShopItemBluePrint>(card.gameObject, "BluePrintsCar" + (i + 2));
            SceneSet(card.bluePrints[i], "_indexBluePrint", i + 1);
        }
        shop.BestOfferWindow = SceneChild<GUISlotMagazine>(root, "BestOffer");
        shop.BestOfferWindow.buyProduct = SceneChild<Button>(shop.BestOfferWindow.gameObject, "buyProduct");
        // Both fields hold the same Button, so wiring either one wires the best offer's buy
        // action.
        shop.BestOfferBuyButton = shop.BestOfferWindow.buyProduct;
        shop.noConnectionWindow = SceneChild(root, "NoConnection");
        shop.loginButton = SceneChild<Button>(shop.noConnectionWindow, "Login");

        shop.MegaPack = SceneChild<GUIShopMegapack>(root, "MegaPacks");
        shop.MegaPack.megapacks = new List<GUISlotMegapack>();
        // Pack1 to Pack3 are added in order, and each shows its remaining count under the shared
        // localization key.
        for (int i = 0; i < 3; i++)
        {
            GUISlotMegapack pack = SceneChild<GUISlotMegapack>(shop.MegaPack.gameObject, "Pack" + (i + 1));
            pack.localization = SceneChild<SmartLocalization.Editor.LocalizedText>(pack.gameObject, "Remains");
            pack.localization.localizedKey = "megapack_remains";
            shop.MegaPack.megapacks.Add(pack);
        }
        // Only the root is switched off; its children stay active themselves, so showing the root
        // shows the whole shop.
        root.SetActive(false);
        return shop;
    }

    // The mission map (side list of mission cards, a marker for each mission) and the briefing.
    static void AddMap()
    {
        GameObject brief = new GameObject("Briefing");
        GUIBriefingWindow briefing = brief.AddComponent<GUIBriefingWindow>();
        GUIFriendList friends = SceneChild<GUIFriendList>(brief, "Friends");
        SceneSet(briefing, "friendList", friends);
        // A friend's row shows the car the friend drives.
        friends.prototype = SceneChild<GUIFriendObject>(friends.gameObject, "Friend");
        friends.prototype.cars = new GameObject[5];
        // Car1 to Car5 fill indexes 0 to 4, and each gets a Text holding its own name.
        for (int i = 0; i < 5; i++)
        {
            friends.prototype.cars[i] = SceneChild(friends.prototype.gameObject, "Car" + (i + 1));
            friends.prototype.cars[i].AddComponent<Text>().text = "Car" + (i + 1);
        }
        GameObject tutorial = SceneChild(brief, "TutorialMap");
        tutorial.SetActive(false);
        SceneSet(briefing, "TutorialMapObject", tutorial);
        brief.SetActive(false);

        mapRoot = new GameObject("Map");
        Transform missions = SceneChild(mapRoot, "Missions").transform;
        MissionLoadMultiTasks map = missions.gameObject.AddComponent<MissionLoadMultiTasks>();
        // Child 0 the side list, child 1 the scrolled map with the markers (the map reads it by index).
        map.MissionArea = SceneChild(missions.gameObject, "MissionArea");
        ScrollRect scroll = SceneChild<ScrollRect>(missions.gameObject, "MapScroll");
        // The cast holds because SceneChild always adds a RectTransform.
        scroll.content = (RectTransform)SceneChild(scroll.gameObject, "Markers").transform;
        map.PointMap = scroll.content.gameObject.AddComponent<MissionPointsList>();
        map.PointMap.ListNameScene = new List<SpamPosition>();
        map.Prototype = Resources.Load<GameObject>("Prefabs/UI/MissionCard");
        // The card's marks start hidden in its description, which cannot wire them: wired here.
        PrototypeScript card = map.Prototype.GetComponent<PrototypeScript>();
        // The search includes inactive children because the marks start hidden; First throws if a
        // mark name is missing from the card.
        foreach (string mark in new[] { "BoxImage", "ActiveMission", "ClickMission" })
            SceneSet(card, mark, card.GetComponentsInChildren<Transform>(true).First(t => t.name == mark).gameObject);
        SCRTasksRelations.TaskItem[] tasks = ConfigLoader.TaskRelations.tasks;
        // One marker per configured task, in the config's order, each naming one mission and one
        // scene.
        for (int i = 0; i < tasks.Length; i++)
        {
            Transform marker = SceneChild(scroll.content.gameObject, tasks[i].name).transform;
            ((RectTransform)marker).anchoredPosition = new Vector2(120f * i, 60f * (i % 3));
            SpamPosition point = marker.gameObject.AddComponent<SpamPosition>();
            point.button = marker.gameObject.AddComponent<Button>();
            point.AnimatorEffect = marker.gameObject.AddComponent<Animator>();
            point.NameScene = tasks[i].sceneLoad;
            point.ListMission.Add(tasks[i].name);
            point.CountMission = 1;
            point.diffItem = SceneChild<GUIDifficultyIndicator>(marker.gameObject, "Difficulty");
            List<Image> marks = new List<Image>();
            // Mark1 to Mark3 go into the list in that order, before SceneSet stores it as
            // difficulties.
            for (int j = 0; j < 3; j++)
                marks.Add(SceneChild<Image>(point.diffItem.gameObject, "Mark" + (j + 1)));
            SceneSet(point.diffItem, "difficulties", marks);
            map.PointMap.ListNameScene.Add(point);
        }
        // The root is hidden before linking, which is why LinkMapAndSaloon searches inactive
        // children.
        mapRoot.SetActive(false);
        LinkMapAndSaloon();
    }

    // The saloon: four mission givers and the daily blueprint giver in a row, and their dialogue.
    static void AddSaloon()
    {
        saloonRoot = new GameObject("Saloon");
        SaloonMan saloon = saloonRoot.AddComponent<SaloonMan>();
        saloon.transformLayout = SceneChild<GUITransformLayout>(saloonRoot, "Givers");
        // spacing sets the gap between the five givers in the row.
        saloon.transformLayout.spacing = 150f;
        SceneSet(saloon.transformLayout, "RewardObject", SceneChild(saloonRoot, "RewardObject"));
        saloon.parentGO = saloon.transformLayout.transform;
        // A giver's children: 0 the new-mission mark, 1 the prize mark, last the tutorial pointer.
        for (int i = 0; i < 4; i++)
            SaloonGiver(saloon.parentGO, "Giver" + (i + 1), "NewMission");
        saloon.TaskGiver = SaloonGiver(saloon.parentGO, "DailyGiver", "Goal").gameObject;

        saloon.dialogWindow = SceneChild(saloonRoot, "Dialog");
        Transform dialog = saloon.dialogWindow.transform;
        SceneSet(saloon, "missionName", SceneChild<Text>(dialog.gameObject, "MissionName"));
        saloon.dialogPack = SceneChild(dialog.gameObject, "Lines").transform;
        // Line1, Line2 and Frame are only created here; the saloon gets just their parent,
        // dialogPack.
        for (int i = 0; i < 2; i++)
            SceneChild<Text>(saloon.dialogPack.gameObject, "Line" + (i + 1));
        SceneChild(saloon.dialogPack.gameObject, "Frame");
        List<GameObject> prizeLines = new List<GameObject>();
        for (int i = 0; i < 2; i++)
            prizeLines.Add(SceneChild<Text>(dialog.gameObject, "PrizeLine" + (i + 1)).gameObject);
        SceneSet(saloon, "ListDialog", prizeLines);
        GameObject prizes = SceneChild(dialog.gameObject, "Prizes");
        GameObject prizeTexts = SceneChild(dialog.gameObject, "PrizeTexts");
        // Each prize index i gets an icon under Prizes and a text under PrizeTexts with the same
        // name, keeping the two lists parallel.
        for (int i = 0; i < 3; i++)
        {
            SceneChild<RawImage>(SceneChild(prizes, "Prize" + (i + 1)), "Icon");
            SceneChild<Text>(prizeTexts, "Prize" + (i + 1));
        }
        SceneSet(saloon, "PrizeZone", prizes);
        SceneSet(saloon, "TextReward", prizeTexts);
        saloon.accept = SceneChild<Button>(dialog.gameObject, "Accept");
        saloon.accept.gameObject.AddComponent<CanvasGroup>();
        // All four labels are children of the accept button, and only AcceptTxt starts visible.
        saloon.AcceptTxt = SaloonLabel(saloon.accept.transform, "AcceptTxt", "Accept", true);
        saloon.RewardTxt = SaloonLabel(saloon.accept.transform, "RewardTxt", "Take the prize", false);
        saloon.TakeTxt = SaloonLabel(saloon.accept.transform, "TakeTxt", "Take", false);
        saloon.ContinueTxt = SaloonLabel(saloon.accept.transform, "ContinueTxt", "Continue", false);
        saloon.skipText = SceneChild<Button>(dialog.gameObject, "Skip");
        saloon.skipText.gameObject.SetActive(false);
        saloon.closeBtn = SceneChild<Button>(dialog.gameObject, "Close");
        saloon.dialogWindow.SetActive(false);

        saloon.SelectedWindow = SceneChild(saloonRoot, "Allies");
        saloon.SelectedWindow.SetActive(false);
        // Each name serves both as the child's name and as the SaloonMan field it fills, so it
        // must match a field.
        foreach (string hidden in new[] { "ParentTutorial", "TutorialSaloonReward", "TutorialSaloonMission" })
        {
            GameObject go = SceneChild(saloonRoot, hidden);
            go.SetActive(false);
            SceneSet(saloon, hidden, go);
        }
        saloonRoot.SetActive(false);
        LinkMapAndSaloon();
    }

    // The map opens the saloon while no mission is open, the saloon opens the map on accepting.
    static void LinkMapAndSaloon()
    {
        // The first builder to run returns here, and the second call links both roots.
        if (mapRoot == null || saloonRoot == null)
            return;
        // includeInactive is needed because mapRoot is already hidden by the time the link is
        // made.
        mapRoot.GetComponentInChildren<MissionLoadMultiTasks>(true).Saloon = saloonRoot;
        saloonRoot.GetComponent<SaloonMan>().Map = mapRoot;
    }

    /// <summary>
    /// Adds one giver under row as an Image, CanvasGroup and Button. Its children follow the order
    /// given in AddSaloon's comment. The mark text reads "blueprint mission" only when mark is
    /// "Goal" and "new mission" otherwise. The pointer starts hidden.
    /// </summary>
    static Transform SaloonGiver(Transform row, string name, string mark)
    {
        Transform giver = SceneChild(row.gameObject, name).transform;
        giver.gameObject.AddComponent<Image>();
        giver.gameObject.AddComponent<CanvasGroup>();
        giver.gameObject.AddComponent<Button>();
        SceneChild<Text>(giver.gameObject, mark).text = mark == "Goal" ? "blueprint mission" : "new mission";
        SceneChild<Text>(giver.gameObject, "Prize").text = "prize ready";
        SceneChild(giver.gameObject, "Pointer").SetActive(false);
        return giver;
    }

    /// <summary>
    /// Adds a named child under parent with an Animator and a Text holding text, sets it active or
    /// hidden as asked, and returns the Text.
    /// </summary>
    static Text SaloonLabel(Transform parent, string name, string text, bool active)
    {
        Transform node = SceneChild(parent.gameObject, name).transform;
        node.gameObject.AddComponent<Animator>();
        Text label = node.gameObject.AddComponent<Text>();
        label.text = text;
        node.gameObject.SetActive(active);
        return label;
    }
}
