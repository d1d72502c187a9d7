using System;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The briefing at the start of a race: the mission's name and the boosters to take along, each
/// free when one is saved up, else paid in gold. Starting, or the back key, closes it.
/// </summary>
public class GUIBriefingGame : MonoBehaviour
{
    public delegate void BoosterAdd(SCRBoosters.ETypeBossters type, float count);

    public event Action onClose;
    public BoosterAdd BoosterAddValue;

    public GameObject NameParentWindow;
    public Text MissionName;
    public Button startButton;
    public GameObject boosters;
    // In the order of SCRBoosters.ETypeBossters: hp, fuel, rocket.
    public Button hpBooster;
    public Button fuelBooster;
    public Button rocketBooster;
    public Text hpPrice;
    public Text fuelPrice;
    public Text rocketPrice;

    // Gold prices, and how much each booster gives (hp and fuel are a share of the car's own).
    public int[] prices = { 5, 5, 5 };
    public float[] counts = { 0.5f, 0.5f, 3f };

    void Awake()
    {
        startButton.onClick.AddListener(Close);
        hpBooster.onClick.AddListener(() => TakeBooster(SCRBoosters.ETypeBossters.hp));
        fuelBooster.onClick.AddListener(() => TakeBooster(SCRBoosters.ETypeBossters.fuel));
        rocketBooster.onClick.AddListener(() => TakeBooster(SCRBoosters.ETypeBossters.rocket));
    }

    public void Init()
    {
        gameObject.SetActive(true);
        NameParentWindow.SetActive(true);
        MissionName.text = MANLocalizationManager.Instance.GetWord(ConfigLoader.TaskRelations.Task(MANBaseManager.taskId).realNameMission);
        boosters.SetActive(true);
        Button[] buttons = Buttons;
        Text[] texts = { hpPrice, fuelPrice, rocketPrice };
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].gameObject.SetActive(true);
            texts[i].text = ProgressCokies.progressGame.freeBoosters[i] ? MANLocalizationManager.Instance.GetWord("booster_free") : prices[i].ToString();
        }
        MANInputBackManager.Instance.RegisterAction(Close);
    }

    public void DisableBoosters()
    {
        boosters.SetActive(false);
    }

    Button[] Buttons
    {
        get { return new Button[] { hpBooster, fuelBooster, rocketBooster }; }
    }

    /// <summary>
    /// Each booster can be taken once per race.
    /// </summary>
    void TakeBooster(SCRBoosters.ETypeBossters type)
    {
        int i = (int)type;
        if (ProgressCokies.progressGame.freeBoosters[i])
        {
            ProgressCokies.progressGame.freeBoosters[i] = false;
        }
        else if (ProgressCokies.shop.premMoney >= prices[i])
        {
            ProgressCokies.shop.AddPremMoney(-prices[i], "Booster " + type, "Briefing");
        }
        else
        {
            MusicManager.SetButtonMusic();
            return;
        }
        Buttons[i].gameObject.SetActive(false);
        if (BoosterAddValue != null)
            BoosterAddValue(type, counts[i]);
        LogicHUDController.Instance.ActiveTypeBoosterWindow(type);
        if (GUIUpperPanel.Instance != null)
            GUIUpperPanel.Instance.UpdatePanel();
    }

    void Close()
    {
        MANInputBackManager.Instance.DestroyLast(Close);
        gameObject.SetActive(false);
        if (onClose != null)
            onClose();
    }
}
