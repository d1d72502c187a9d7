/*
 * Drives the garage upgrade dialog for one car stat (Damage, Armor, Speed or Fuel). SetBuyWindow
 * fills every label from the stat level, the two price bundles and the player's money. It caches
 * the needed and owned blueprints, the price, the key and the currency name, then activates the
 * panel, which makes OnEnable register Close with the back-button manager. The buy button only
 * raises OnBuy with those cached values. The find button either sends the player to the map, when
 * an open level still offers a matching blueprint reward, or opens the blueprint shop; closing
 * deactivates the panel, and OnDisable then raises onClose.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using Object = UnityEngine.Object;

public class GUIGarageBuyPanel : MonoBehaviour
{
    /// <summary>
    /// Pairs an icon object with a stat key; the icon lists below are searched or filtered by key,
    /// so keys must match the names passed to SetBuyWindow.
    /// </summary>
    [Serializable]
    public class BluePrintIco
    {
        public GameObject go;
        public string key;
    }

    /// <summary>
    /// Receives needed blueprints, owned blueprints, price, stat key and currency name in that
    /// order, exactly as cached by the last SetBuyWindow call.
    /// </summary>
    public delegate void OnNeedBuy(int needB, int currentB, int current, string key, string type);

    public event OnNeedBuy OnBuy;

    public Action onClose;
    [SerializeField] private Text _nameText;
    [SerializeField] private Text _blueprints;
    [SerializeField] private Text _countBlueprints;
    [SerializeField] private Text _giveYou;
    [SerializeField] private Text _timeText;
    [SerializeField] private Text _price;
    [SerializeField] private Text _priceCoinsUp;
    [SerializeField] private Text _priceGoldUp;
    [SerializeField] private Text BuyCoins;
    [SerializeField] private Text BuyPrem;
    [SerializeField] private Text BuyBluePrint;
    [SerializeField] private RawImage _texture;
    [SerializeField] private GameObject GoldParent;
    [SerializeField] private GameObject CoinsParent;
    [Header("Color blueprint text")]
    [SerializeField] private Color canBuyBluePrint = Color.green;
    [SerializeField] private Color cantBuyBluePrint = Color.red;
    [SerializeField] private Color DefaultColor = Color.yellow;
    [SerializeField] private List<BluePrintIco> bluePrintIcons = new List<BluePrintIco>();
    [SerializeField] private List<BluePrintIco> bluePrintButtonIcons = new List<BluePrintIco>();
    [SerializeField] private List<BluePrintIco> bluePrintIcoBuy = new List<BluePrintIco>();
    private Color defaultColor = Color.clear;
    /// <summary>
    /// These cached values are written only by SetBuyWindow and read by Bought and the find button,
    /// so clicks before the first SetBuyWindow pass zeros and nulls.
    /// </summary>
    private int _needBlue;
    private int _currentBlue;
    private int _currentPrice;
    private string _key;
    private string _buy;
    public Button buyButton;
    public Button closeButton;
    public Button closeBtnTab;
    public Button btnFindBl;
    [Header("Prem/Gold Objects")] public GameObject coinObj;
    public GameObject goldObj;
    public GameObject blueObj;
    /// <summary>
    /// Reward type searched by IsFindBluePrintInReward; it is set only by the find button's switch,
    /// so a key outside the four cases keeps the value from the previous click.
    /// </summary>
    private string find;


    private void Start()
    {
        this.closeButton.onClick.AddListener((() => { Close(); }));
        this.closeBtnTab.onClick.AddListener((() => { Close(); }));
        buyButton.onClick.AddListener((() => { Bought(); }));
        btnFindBl.onClick.AddListener((() =>
        {
            // Armor is the shop tab used when _key matches none of the cases.
            SCRShopMagazine.eTypeShopBuy eTypeShopBuy = SCRShopMagazine.eTypeShopBuy.BluePrintArmor;
            switch (this._key)
            {
                case "Armor":
                    find = "BluePrintArmor";
                    eTypeShopBuy = SCRShopMagazine.eTypeShopBuy.BluePrintArmor;
                    break;
                case "Fuel":
                    find = "BluePrintFuel";
                    eTypeShopBuy = SCRShopMagazine.eTypeShopBuy.BluePrintFuel;
                    break;
                case "Damage":
                    find = "BluePrintDamage";
                    eTypeShopBuy = SCRShopMagazine.eTypeShopBuy.BluePrintRocket;
                    break;
                case "Speed":
                    find = "BluePrintEngine";
                    eTypeShopBuy = SCRShopMagazine.eTypeShopBuy.BluePrintEngine;
                    break;
            }

            // The map is preferred when a blueprint can still be earned there; the shop is the
            // fallback.
            if (IsFindBluePrintInReward())
            {
                // The viewed car becomes the chosen car only when it is owned; otherwise the
                // previous choice stays.
                if (ProgressCokies.shop.cars[GUIGarageModel.currentCar].bought)
                {
                    ProgressCokies.progressGame.choosenCar = GUIGarageModel.currentCar;
                }

                // Stored in a static field so the stat key outlives this panel across the scene
                // change that follows.
                LogicCrossMenu.MapLoadBlFind = this._key;
                MANGameManager.StateChange(MANGameManager.eStates.Map, true);
                MANGameManager.LoadScene(MANGameManager.eScenes.CrossMenu, true);
            }
            else
            {
                GUIUpperPanel.Instance.OpenWindowShop(GUIShopPanel.eTypePanel.Blueprints, 1, eTypeShopBuy);
            }
        }));
    }

    /// <summary>
    /// Returns true at the first open level whose rewards, scanned from index rewardBluePrint
    /// onward, include one whose TypeReward equals find. Closed levels and entries before that
    /// index are skipped. This depends on the find button having set find beforehand.
    /// </summary>
    public bool IsFindBluePrintInReward()
    {
        foreach (var itemTask in ConfigLoader.TaskRelations.tasks)
        {
            var taskProgress = ProgressCokies.levels.GetLevelByID(itemTask.id);

            if (taskProgress.isOpen)
            {
                for (int i = taskProgress.rewardBluePrint; i < itemTask.rewards.Length; i++)
                {
                    if (itemTask.rewards[i].TypeReward == find)
                    {
                        return true;
                    }
                }
            }
        }
        
        return false;
    }

    private void OnEnable()
    {
        // Paired with DestroyLast in Close, so each activation adds one back action and each Close
        // removes it.
        MANInputBackManager.Instance.RegisterAction(Close);
        closeBtnTab.gameObject.SetActive(true);
    }

    private void Bought()
    {
        OnBuy?.Invoke(_needBlue, _currentBlue, _currentPrice, _key, _buy);
    }

    public void Close()
    {
        this.gameObject.SetActive(false);
        this.closeBtnTab.gameObject.SetActive(false);
        MANInputBackManager.Instance.DestroyLast(Close);
    }

    private void OnDisable()
    {
        // Fires on every deactivation, whether through Close or because other code hides the
        // object.
        onClose?.Invoke();
    }

    /// <summary>
    /// Precondition: bundles holds at least two entries, each with a first price. bundles[0] gives
    /// the upgrade price and its currency, and bundles[1] the required blueprint count. curMoney is
    /// compared against the price in whichever currency bundles[0] names.
    /// </summary>
    public void SetBuyWindow(string name, int countBlueprints, JSONBundle[] bundles, float needTime, int curMoney,
        Texture texture)
    {
        var lvl = 0;
        // Every conditional label and icon is reset first, because the panel is reused across
        // stats and states.
        BuyCoins.gameObject.SetActive(false);
        BuyPrem.gameObject.SetActive(false);
        BuyBluePrint.gameObject.SetActive(false);
        for (int i = 0; i < bluePrintIcons.Count; i++)
        {
            bluePrintIcons[i].go.SetActive(false);
        }

        for (int i = 0; i < bluePrintButtonIcons.Count; i++)
        {
            bluePrintButtonIcons[i].go.SetActive(false);
        }

        // The shown level is the stored progress plus one: progress 2 displays the localized name
        // followed by 3, and an unrecognised name shows 1.
        switch (name)
        {
            case "Damage":
                lvl = ProgressCokies.shop.cars[GUIGarageModel.currentCar].damageProgress;
                break;
            case "Armor":
                lvl = ProgressCokies.shop.cars[GUIGarageModel.currentCar].armorProgress;
                break;
            case "Speed":
                lvl = ProgressCokies.shop.cars[GUIGarageModel.currentCar].speedProgress;
                break;
            case "Fuel":
                lvl = ProgressCokies.shop.cars[GUIGarageModel.currentCar].fuelProgress;
                break;
        }


        var ico = bluePrintIcons.Find(w => w.key == name);
        if (ico != null)
            ico.go.SetActive(true);

        var icoButton = bluePrintButtonIcons.Find(w => w.key == name);
        if (icoButton != null)
            icoButton.go.SetActive(true);

        var res = MANLocalizationManager.Instance.GetWord(name);
        _nameText.text = _giveYou.text = res + " " + (lvl + 1)
            ;

        _countBlueprints.text = string.Format("{0}/{1}", countBlueprints, bundles[1].prices[0].value);
        // Formats seconds as hh:mm:ss, so 3725 gives 01:02:05.
        _timeText.text = string.Format("{0:D2}:{1:D2}:{2:D2}",
            (int) (needTime / 3600) % 60,
            (int) (needTime / 60) % 60,
            (int) needTime % 60);

        _price.text = bundles[0].prices[0].value.ToString();
        var hasCost = false;
        // The currency name decides which price row and buy label appear; anything other than
        // Coins is treated as the premium currency.
        _buy = DPPrices.CurrencyId2Name(bundles[0].prices[0].currencyId);
        if (_buy == "Coins")
        {
            CoinsParent.SetActive(true);
            GoldParent.SetActive(false);
            _priceCoinsUp.text = bundles[0].prices[0].value.ToString();
            _priceCoinsUp.color = curMoney >= bundles[0].prices[0].value ? DefaultColor : cantBuyBluePrint;
        }
        else
        {
            GoldParent.SetActive(true);
            CoinsParent.SetActive(false);
            _priceGoldUp.text = bundles[0].prices[0].value.ToString();
            _priceGoldUp.color = curMoney >= bundles[0].prices[0].value ? DefaultColor : cantBuyBluePrint;
        }

        // When money falls short, the plain price is hidden and the buy label for the matching
        // currency shows instead.
        if (curMoney < bundles[0].prices[0].value)
        {
            hasCost = true;
            _price.color = cantBuyBluePrint;
            _price.gameObject.SetActive(false);
            if (_buy == "Coins")
            {
                BuyCoins.gameObject.SetActive(true);
            }
            else
            {
                BuyPrem.gameObject.SetActive(true);
            }
        }
        else
        {
            _price.color = DefaultColor;
            _price.gameObject.SetActive(true);
            BuyCoins.gameObject.SetActive(false);
            BuyPrem.gameObject.SetActive(false);
        }

        _texture.texture = texture;
        var blueprintCost = false;
        // With blueprints short, the find button appears. The blueprint buy label replaces the
        // price only when money suffices, so a money shortfall takes display priority.
        if (countBlueprints >= bundles[1].prices[0].value)
        {
            btnFindBl.gameObject.SetActive(false);
            BuyBluePrint.gameObject.SetActive(false);
        }
        else
        {
            btnFindBl.gameObject.SetActive(true);

            if (!hasCost)
            {
                blueprintCost = true;
                _price.gameObject.SetActive(false);
                BuyBluePrint.gameObject.SetActive(true);
            }
        }

        _countBlueprints.color = _blueprints.color =
            (countBlueprints >= bundles[1].prices[0].value ? canBuyBluePrint : cantBuyBluePrint);

        _needBlue = bundles[1].prices[0].value;
        _currentBlue = countBlueprints;
        _key = name;
        _currentPrice = bundles[0].prices[0].value;
        
        // Provisional; SetIco below overrides both objects.
        coinObj.SetActive(_buy == "Coins");
        goldObj.SetActive(_buy != "Coins");

        this.gameObject.SetActive(true);

        // A money shortfall shows the currency icon; otherwise a blueprint shortfall shows this
        // stat's blueprint icon; otherwise the currency icon shows. Example: a Coins price of 500,
        // curMoney 800 and 3 of 5 blueprints give SetIco(2, name).
        if (hasCost || blueprintCost)
        {
            if (hasCost)
            {
                int value;
                if (_buy == "Coins")
                {
                    value = 0;
                }
                else
                {
                    value = 1;
                }

                SetIco(value);
            }
            else
            {
                SetIco(2, name);
            }
        }
        else
        {
            int value;
            if (_buy == "Coins")
            {
                value = 0;
            }
            else
            {
                value = 1;
            }

            SetIco(value);
        }
    }

    /// <summary>
    /// Index 0 shows the coin icon, 1 the gold icon and 2 neither; each blueprint buy icon is shown
    /// only when its key equals name.
    /// </summary>
    private void SetIco(int index, string name = "")
    {
        coinObj.SetActive(index == 0);
        goldObj.SetActive(index == 1);
        for (int i = 0; i < bluePrintIcoBuy.Count; i++)
        {
            bluePrintIcoBuy[i].go.SetActive(bluePrintIcoBuy[i].key == name);
        }
    }
}
