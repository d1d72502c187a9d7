using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The shop panel under the upper bar: its close buttons, its close and purchase callbacks,
/// and the kinds of counters the upper bar animates.
/// </summary>
public class GUIShopPanel : MonoBehaviour
{
    public enum eTypePanel
    {
        None,
        Coins,
        Premium,
        Fuel,
        Blueprints,
        CarsBluePrints,
        BlArror,
        BlDamege,
        BlEngine,
        BlFuel
    }

    /// <summary>
    /// One counter change for the upper bar: which counter and by how much.
    /// </summary>
    public class UpAnimation
    {
        public eTypePanel type;
        public int count;

        public UpAnimation(eTypePanel type, int count)
        {
            this.type = type;
            this.count = count;
        }
    }

    public Button closeButton;
    public Button closeButtonTab;

    // The normal fuel text and the "not enough fuel" text shown when the shop opens for fuel.
    [SerializeField] private Text _fuelText;
    [SerializeField] private Text _noFuelText;

    public Action onClose;
    public Action SomethingBought;
    public Action<List<UpAnimation>> AnimationPlayDelegate;

    public Text[] TextFuel
    {
        get { return new Text[] { _fuelText, _noFuelText }; }
    }

    void Awake()
    {
        closeButton.onClick.AddListener(Close);
        closeButtonTab.onClick.AddListener(Close);
    }

    void Close()
    {
        gameObject.SetActive(false);
        if (onClose != null)
            onClose();
    }
}
