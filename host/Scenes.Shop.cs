using System.Collections.Generic;
using System.Linq;
using System.Reflection;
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
        GameObject panel = new GameObject("ShopPanel");
        panel.AddComponent<GUIShopPanel>();
        panel.SetActive(false);
        GameObject coins = new GameObject("CoinsWindow");
        coins.AddComponent<GUINotCoinsWindow>();
        coins.SetActive(false);

        GameObject root = new GameObject("Shop");
        GUIShopMagazine shop = root.AddComponent<GUIShopMagazine>();
        // The tabs in the order of eTypePurchases: SetPanel indexes them by that value.
        Transform tabs = ShopNode(root.transform, "Tabs");
        foreach (SCRShopMagazine.eTypePurchases type in System.Enum.GetValues(typeof(SCRShopMagazine.eTypePurchases)))
        {
            Transform tab = ShopNode(tabs, type.ToString());
            shop.typeButton.Add(new GUIShopMagazine.ShopTypeButton
            {
                typePanel = type,
                btnType = tab.gameObject.AddComponent<Button>(),
                ArrowClick = ShopNode(tab, "Selected").gameObject,
                IcoMegaPack = ShopNode(tab, "New").gameObject
            });
        }
        // The mega pack tab's "New" marker shows only while a mega pack on show is unseen.
        shop.typeButton[(int)SCRShopMagazine.eTypePurchases.MegaPack].IcoMegaPack.SetActive(ConfigLoader.ShowMegapacksLevels.GetActiveMarkerShop());
        shop.ShopLayout = ShopNode(root.transform, "ShopLayout").gameObject;
        // The card the shop clones five times beside itself.
        GUISlotMagazine card = ShopNode(shop.ShopLayout.transform, "Card").gameObject.AddComponent<GUISlotMagazine>();
        ShopSet(shop, "prototype", card);
        // The card's blueprint counters of cars 2 to 5.
        card.bluePrints = new GUIShopItemBluePrint[4];
        for (int i = 0; i < 4; i++)
        {
            card.bluePrints[i] = ShopNode(card.transform, "BluePrintsCar" + (i + 2)).gameObject.AddComponent<GUIShopItemBluePrint>();
            ShopSet(card.bluePrints[i], "_indexBluePrint", i + 1);
        }
        shop.BestOfferWindow = ShopNode(root.transform, "BestOffer").gameObject.AddComponent<GUISlotMagazine>();
        shop.BestOfferWindow.buyProduct = ShopNode(shop.BestOfferWindow.transform, "buyProduct").gameObject.AddComponent<Button>();
        shop.BestOfferBuyButton = shop.BestOfferWindow.buyProduct;
        shop.noConnectionWindow = ShopNode(root.transform, "NoConnection").gameObject;
        shop.loginButton = ShopNode(shop.noConnectionWindow.transform, "Login").gameObject.AddComponent<Button>();

        shop.MegaPack = ShopNode(root.transform, "MegaPacks").gameObject.AddComponent<GUIShopMegapack>();
        shop.MegaPack.megapacks = new List<GUISlotMegapack>();
        for (int i = 0; i < 3; i++)
        {
            GUISlotMegapack pack = ShopNode(shop.MegaPack.transform, "Pack" + (i + 1)).gameObject.AddComponent<GUISlotMegapack>();
            pack.localization = ShopNode(pack.transform, "Remains").gameObject.AddComponent<SmartLocalization.Editor.LocalizedText>();
            pack.localization.localizedKey = "megapack_remains";
            shop.MegaPack.megapacks.Add(pack);
        }
        root.SetActive(false);
        return shop;
    }

    // The mission map (side list of mission cards, a marker for each mission) and the briefing.
    static void AddMap()
    {
        GameObject brief = new GameObject("Briefing");
        GUIBriefingWindow briefing = brief.AddComponent<GUIBriefingWindow>();
        GUIFriendList friends = ShopNode(brief.transform, "Friends").gameObject.AddComponent<GUIFriendList>();
        ShopSet(briefing, "friendList", friends);
        // A friend's row shows the car the friend drives.
        friends.prototype = ShopNode(friends.transform, "Friend").gameObject.AddComponent<GUIFriendObject>();
        friends.prototype.cars = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            friends.prototype.cars[i] = ShopNode(friends.prototype.transform, "Car" + (i + 1)).gameObject;
            friends.prototype.cars[i].AddComponent<Text>().text = "Car" + (i + 1);
        }
        GameObject tutorial = ShopNode(brief.transform, "TutorialMap").gameObject;
        tutorial.SetActive(false);
        ShopSet(briefing, "TutorialMapObject", tutorial);
        brief.SetActive(false);

        mapRoot = new GameObject("Map");
        Transform missions = ShopNode(mapRoot.transform, "Missions");
        MissionLoadMultiTasks map = missions.gameObject.AddComponent<MissionLoadMultiTasks>();
        // Child 0 the side list, child 1 the scrolled map with the markers (the map reads it by index).
        map.MissionArea = ShopNode(missions, "MissionArea").gameObject;
        ScrollRect scroll = ShopNode(missions, "MapScroll").gameObject.AddComponent<ScrollRect>();
        scroll.content = (RectTransform)ShopNode(scroll.transform, "Markers");
        map.PointMap = scroll.content.gameObject.AddComponent<MissionPointsList>();
        map.PointMap.ListNameScene = new List<SpamPosition>();
        map.Prototype = Resources.Load<GameObject>("Prefabs/UI/MissionCard");
        // The card's marks start hidden in its description, which cannot wire them: wired here.
        PrototypeScript card = map.Prototype.GetComponent<PrototypeScript>();
        foreach (string mark in new[] { "BoxImage", "ActiveMission", "ClickMission" })
            ShopSet(card, mark, card.GetComponentsInChildren<Transform>(true).First(t => t.name == mark).gameObject);
        SCRTasksRelations.TaskItem[] tasks = ConfigLoader.TaskRelations.tasks;
        for (int i = 0; i < tasks.Length; i++)
        {
            Transform marker = ShopNode(scroll.content, tasks[i].name);
            ((RectTransform)marker).anchoredPosition = new Vector2(120f * i, 60f * (i % 3));
            SpamPosition point = marker.gameObject.AddComponent<SpamPosition>();
            point.button = marker.gameObject.AddComponent<Button>();
            point.AnimatorEffect = marker.gameObject.AddComponent<Animator>();
            point.NameScene = tasks[i].sceneLoad;
            point.ListMission.Add(tasks[i].name);
            point.CountMission = 1;
            point.diffItem = ShopNode(marker, "Difficulty").gameObject.AddComponent<GUIDifficultyIndicator>();
            List<Image> marks = new List<Image>();
            for (int j = 0; j < 3; j++)
                marks.Add(ShopNode(point.diffItem.transform, "Mark" + (j + 1)).gameObject.AddComponent<Image>());
            ShopSet(point.diffItem, "difficulties", marks);
            map.PointMap.ListNameScene.Add(point);
        }
        mapRoot.SetActive(false);
        ShopLinkMapAndSaloon();
    }

    // The saloon: four mission givers and the daily blueprint giver in a row, and their dialogue.
    static void AddSaloon()
    {
        saloonRoot = new GameObject("Saloon");
        SaloonMan saloon = saloonRoot.AddComponent<SaloonMan>();
        saloon.transformLayout = ShopNode(saloonRoot.transform, "Givers").gameObject.AddComponent<GUITransformLayout>();
        saloon.transformLayout.spacing = 150f;
        ShopSet(saloon.transformLayout, "RewardObject", ShopNode(saloonRoot.transform, "RewardObject").gameObject);
        saloon.parentGO = saloon.transformLayout.transform;
        // A giver's children: 0 the new-mission mark, 1 the prize mark, last the tutorial pointer.
        for (int i = 0; i < 4; i++)
            ShopGiver(saloon.parentGO, "Giver" + (i + 1), "NewMission");
        saloon.TaskGiver = ShopGiver(saloon.parentGO, "DailyGiver", "Goal").gameObject;

        saloon.dialogWindow = ShopNode(saloonRoot.transform, "Dialog").gameObject;
        Transform dialog = saloon.dialogWindow.transform;
        ShopSet(saloon, "missionName", ShopNode(dialog, "MissionName").gameObject.AddComponent<Text>());
        saloon.dialogPack = ShopNode(dialog, "Lines");
        for (int i = 0; i < 2; i++)
            ShopNode(saloon.dialogPack, "Line" + (i + 1)).gameObject.AddComponent<Text>();
        ShopNode(saloon.dialogPack, "Frame");
        List<GameObject> prizeLines = new List<GameObject>();
        for (int i = 0; i < 2; i++)
            prizeLines.Add(ShopNode(dialog, "PrizeLine" + (i + 1)).gameObject.AddComponent<Text>().gameObject);
        ShopSet(saloon, "ListDialog", prizeLines);
        GameObject prizes = ShopNode(dialog, "Prizes").gameObject;
        GameObject prizeTexts = ShopNode(dialog, "PrizeTexts").gameObject;
        for (int i = 0; i < 3; i++)
        {
            ShopNode(ShopNode(prizes.transform, "Prize" + (i + 1)), "Icon").gameObject.AddComponent<RawImage>();
            ShopNode(prizeTexts.transform, "Prize" + (i + 1)).gameObject.AddComponent<Text>();
        }
        ShopSet(saloon, "PrizeZone", prizes);
        ShopSet(saloon, "TextReward", prizeTexts);
        saloon.accept = ShopNode(dialog, "Accept").gameObject.AddComponent<Button>();
        saloon.accept.gameObject.AddComponent<CanvasGroup>();
        saloon.AcceptTxt = ShopLabel(saloon.accept.transform, "AcceptTxt", "Accept", true);
        saloon.RewardTxt = ShopLabel(saloon.accept.transform, "RewardTxt", "Take the prize", false);
        saloon.TakeTxt = ShopLabel(saloon.accept.transform, "TakeTxt", "Take", false);
        saloon.ContinueTxt = ShopLabel(saloon.accept.transform, "ContinueTxt", "Continue", false);
        saloon.skipText = ShopNode(dialog, "Skip").gameObject.AddComponent<Button>();
        saloon.skipText.gameObject.SetActive(false);
        saloon.closeBtn = ShopNode(dialog, "Close").gameObject.AddComponent<Button>();
        saloon.dialogWindow.SetActive(false);

        saloon.SelectedWindow = ShopNode(saloonRoot.transform, "Allies").gameObject;
        saloon.SelectedWindow.SetActive(false);
        foreach (string hidden in new[] { "ParentTutorial", "TutorialSaloonReward", "TutorialSaloonMission" })
        {
            GameObject go = ShopNode(saloonRoot.transform, hidden).gameObject;
            go.SetActive(false);
            ShopSet(saloon, hidden, go);
        }
        saloonRoot.SetActive(false);
        ShopLinkMapAndSaloon();
    }

    // The map opens the saloon while no mission is open, the saloon opens the map on accepting.
    static void ShopLinkMapAndSaloon()
    {
        if (mapRoot == null || saloonRoot == null)
            return;
        mapRoot.GetComponentInChildren<MissionLoadMultiTasks>(true).Saloon = saloonRoot;
        saloonRoot.GetComponent<SaloonMan>().Map = mapRoot;
    }

    static Transform ShopGiver(Transform row, string name, string mark)
    {
        Transform giver = ShopNode(row, name);
        giver.gameObject.AddComponent<Image>();
        giver.gameObject.AddComponent<CanvasGroup>();
        giver.gameObject.AddComponent<Button>();
        ShopNode(giver, mark).gameObject.AddComponent<Text>().text = mark == "Goal" ? "blueprint mission" : "new mission";
        ShopNode(giver, "Prize").gameObject.AddComponent<Text>().text = "prize ready";
        ShopNode(giver, "Pointer").gameObject.SetActive(false);
        return giver;
    }

    static Text ShopLabel(Transform parent, string name, string text, bool active)
    {
        Transform node = ShopNode(parent, name);
        node.gameObject.AddComponent<Animator>();
        Text label = node.gameObject.AddComponent<Text>();
        label.text = text;
        node.gameObject.SetActive(active);
        return label;
    }

    // A child UI object.
    static Transform ShopNode(Transform parent, string name)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<RectTransform>();
        go.transform.SetParent(parent, false);
        return go.transform;
    }

    // A private serialized field that the scene wires.
    static void ShopSet(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }
}
