/*
 * Drives one timed upgrade slot. RegisterInfo fills the slot with a key, a start time and prices,
 * then shows it. SetBought switches the slot to a running state with a boost button, and
 * SetPressed switches it back to a set button. Callers push the remaining seconds through Time,
 * which updates a clock text and a progress fill. Both buttons raise events that carry the slot's
 * key, and the set button also plays an upgrade sound chosen by that key.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class GUIGarageBuyInfo : MonoBehaviour
{

    #region OnEventInfo

    /// <summary>
    /// Listeners receive upKey, which is the key last passed to RegisterInfo.
    /// </summary>
    public delegate void OnEventInfo(string key);

    public event OnEventInfo OnSetPressed;
    public event OnEventInfo OnBoostPressed;


    #endregion
    #region Prefields
    [SerializeField] private Text _time;
    [SerializeField] private Image _progressImg;

    [SerializeField] private Button _setButton;
    [SerializeField] private Button _boostButton;
    [SerializeField] private Text nameText;
    [SerializeField] private Text priceMoney;

    [HideInInspector] public string upKey;
    #endregion
    #region Fields

    private float startTime;
    private float _pricePrem, _priceMoney;
    private bool _isActive;
    private bool _bought;
    private bool _activated;
    #endregion


    private void Start()
    {
        _setButton.onClick.AddListener
        (() =>
        {
            if (OnSetPressed != null)
            {
                OnSetPressed(upKey);
            }
            // The sound plays even when no listener is attached, and after any listener has run.
            MusicPlay (upKey);
        }
        );
        _boostButton.onClick.AddListener
        (() =>
        {
            if (OnBoostPressed != null)
            {
                OnBoostPressed(upKey);

            }
        }
       );


    }

    private void MusicPlay(string key)
    {
        // Any key other than these four plays nothing.
        switch (key)
        {
            case "Armor":
                MusicManager.SetUpgrade(1);
                break;
            case "Damage":
                MusicManager.SetUpgrade(0);
                break;
            case "Speed":
                MusicManager.SetUpgrade(2);
                break;
            case "Fuel":
                MusicManager.SetUpgrade(3);
                break;

        }
    }

    /// <summary>
    /// The money price is only stored. The premium price is the one SetBought later writes to the
    /// price text.
    /// </summary>
    public void RegisterInfo(string key, float time, float price, float pricePrem)
    {
        _activated = true;
        _priceMoney = price;
        _pricePrem = pricePrem;
        startTime = time;
        upKey = key;
        nameText.text = SmartLocalization.MANLocalizationManager.Instance.GetWord(key);
        gameObject.SetActive(true);

    }

    public void Hide()
    {
        _activated = false;
        gameObject.SetActive(false);
    }

    public void SetPressed()
    {
        _boostButton.gameObject.SetActive(false);
        _setButton.gameObject.SetActive(true);
        _bought = false;
    }

    /// <summary>
    /// The new start time becomes the full span for the progress fill, and the premium price
    /// replaces the price text.
    /// </summary>
    public void SetBought(float startTime)
    {
        this.startTime = startTime;
        priceMoney.text = _pricePrem.ToString();
        _boostButton.gameObject.SetActive(true);
        _setButton.gameObject.SetActive(false);
        _bought = true;
    }

    public bool Bought
    {
        get
        {
            return _bought;
        }
    }

    public float Time
    {
        set
        {
            // Hours wrap at 60. For example, 3725 seconds shows as 01:02:05.
            int hours = (int)value / 3600 % 60;
            int minutes = (int)value / 60 % 60;
            int seconds = (int)value % 60;
            _time.text = string.Format("{0:D2}:{1:D2}:{2:D2}", hours, minutes, seconds);
            // The fill grows as time runs down: 30 seconds left of a 120-second start gives 0.75.
            // A start time of zero shows an empty bar instead of dividing by zero.
            if (startTime > 0)
            {
               _progressImg.fillAmount = 1f - value / startTime;
            }
            else
            {
                _progressImg.fillAmount = 0;
            }
            
        }
    }

    public float Price
    {
        set
        {
            priceMoney.text = value.ToString();
            // This also replaces the premium price, so a later SetBought shows this value.
            _pricePrem = value;
        }
    }

    public bool Activated
    {
        get { return _activated; }
    }
}
