using System;
using SmartLocalization.Editor;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One mega pack card: its contents, store price, buy button and what remains of the offer, as a
/// countdown (isTimer) or a falling count (isValue).
/// </summary>
public class GUISlotMegapack : MonoBehaviour
{
    public Text Price;
    public Text MoneyTxt;
    public Text PremTxt;
    public Text FuelTxt;
    public Image infinutyFuel;
    public Text BluePrintArmor;
    public Text BluePrintEngine;
    public Text BluePrintFuel;
    public Text BluePrintDamage;
    public Text BluePrintCar;
    public Text TimeRemains;
    // Its key holds the "remains" text, with "*" for the count.
    public LocalizedText localization;
    public Button BuyPrem;
    public GameObject SelectedmegaPack;

    [HideInInspector] public bool isTimer;
    [HideInInspector] public bool isValue;
    [HideInInspector] public bool isInfinity;
    [HideInInspector] public int value;
    [HideInInspector] public DateTime prevUpdate;
}
