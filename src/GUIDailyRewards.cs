using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The hub's daily chest: shows the day's prize and gives it. A day has as many chests as the
/// chest has looks; after the last one the chest is claimed for the day.
/// </summary>
public class GUIDailyRewards : MonoBehaviour
{
    public Text rewardText;
    public RawImage rewardImage;
    public Button claimButton;

    private Action onClose;

    void Awake()
    {
        claimButton.onClick.AddListener(Claim);
    }

    public void Init(Action onClose)
    {
        this.onClose = onClose;
        gameObject.SetActive(true);
        // The prize is the window's only way out, so back takes it too.
        MANInputBackManager.Instance.RegisterAction(Claim);
        Reward reward = TodayReward;
        rewardText.text = string.Format("+{0}", reward.Suma);
        RewardType.TypeImage image = ConfigLoader.TypeReward.FindReward(reward.TypeReward);
        rewardImage.texture = image != null ? image.Image : null;
    }

    static Reward TodayReward
    {
        get
        {
            List<Reward> rewards = ConfigLoader.DailyRewardNew.listRewards;
            return rewards[Mathf.Clamp(ProgressCokies.gamesMission.daydailyreward, 0, rewards.Count - 1)];
        }
    }

    void Claim()
    {
        MANInputBackManager.Instance.DestroyLast(Claim);
        Reward reward = TodayReward;
        GiveReward(reward.TypeReward, reward.Suma, "Daily chest");
        ProgressCokies.Daily.chestsOpened.count++;
        ProgressCokies.gamesMission.countOpenBox++;
        ProgressCokies.gamesMission.claimedDayliReward = ProgressCokies.gamesMission.countOpenBox >= ConfigLoader.DailyRewardNew.materials.Count;
        gameObject.SetActive(false);
        Action close = onClose;
        onClose = null;
        if (close != null)
            close();
    }

    /// <summary>
    /// Adds a prize of the given type ("Money", "Prem", "Fuel", "BluePrintArmor",
    /// "BluePrintDamage", "BluePrintFuel", "BluePrintEngine") and plays it on the upper bar.
    /// </summary>
    public static void GiveReward(string type, int suma, string reason)
    {
        const string location = "Crossmenu";
        GUIShopPanel.eTypePanel panel = GUIShopPanel.eTypePanel.None;
        switch (type)
        {
            case "Money":
                ProgressCokies.shop.SetMoney(suma, reason, location);
                panel = GUIShopPanel.eTypePanel.Coins;
                break;
            case "Prem":
                ProgressCokies.shop.AddPremMoney(suma, reason, location);
                panel = GUIShopPanel.eTypePanel.Premium;
                break;
            case "Fuel":
                ProgressCokies.progressGame.CountFuel += suma;
                DPPrices.AddFuelPack(suma, reason, location);
                panel = GUIShopPanel.eTypePanel.Fuel;
                break;
            case "BluePrintArmor":
                ProgressCokies.shop.bluePrintArmor += suma;
                panel = GUIShopPanel.eTypePanel.BlArror;
                break;
            case "BluePrintDamage":
                ProgressCokies.shop.bluePrintDamage += suma;
                panel = GUIShopPanel.eTypePanel.BlDamege;
                break;
            case "BluePrintFuel":
                ProgressCokies.shop.bluePrintFuel += suma;
                panel = GUIShopPanel.eTypePanel.BlFuel;
                break;
            case "BluePrintEngine":
                ProgressCokies.shop.bluePrintSpeed += suma;
                panel = GUIShopPanel.eTypePanel.BlEngine;
                break;
            default:
                Debug.LogWarning("Unknown prize " + type);
                return;
        }
        if (GUIUpperPanel.Instance != null)
        {
            GUIUpperPanel.Instance._shopPanelAnimationUpPlay(new List<GUIShopPanel.UpAnimation> { new GUIShopPanel.UpAnimation(panel, suma) });
        }
    }
}
