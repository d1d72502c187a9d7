/*
 * Runs a Unity shop window. Tab buttons pick a purchase category, and five cloned slot cards are
 * filled from the ConfigLoader.NewShop entry for that category. A click on a card or on the
 * best-offer card either spends premium money or starts an InAppManager purchase, and the rewards
 * are then credited to ProgressCokies. SetTypePanel and InitShopProduct store the current config
 * entry in ActiveBuyWindow and the best offer in ActiveBestOfferWindow. ClickHadler, BuyBestOffer
 * and both grant methods read these fields, so a tab has to be selected before any buy runs.
 * Car-blueprint gains are summed in analistickBuy and logged when the window is disabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Lorvizo.Analytics;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using GameWrapperPlatform;

/// <summary>
/// The MonoBehaviour behind the shop window. Its own activation state, set through Active, drives
/// OnEnable and OnDisable.
/// </summary>
public class GUIShopMagazine : MonoBehaviour
{
    private const int IndexGunTrack = 3;
    
    /// <summary>
    /// One tab button in the inspector list. typePanel is the category it opens, ArrowClick marks
    /// the selected tab, and IcoMegaPack is a marker icon that UpdateStatistics and UpdateBuyPanel
    /// hide.
    /// </summary>
    [Serializable]
    public class ShopTypeButton
    {
        public SCRShopMagazine.eTypePurchases typePanel;
        public Button btnType;
        public GameObject ArrowClick;
        public GameObject IcoMegaPack;
    }

    [Serializable]
    public struct ShopTypeBuyObject
    {
        public List<GameObject> viewObjectBuy;
    }

    /// <summary>
    /// Raised when premium money runs short and GUIUpperPanel.Instance is null, so there is no tab
    /// to redirect to.
    /// </summary>
    public Action noMoney = null;
    /// <summary>
    /// Raised after a purchase's rewards are credited and before the upper panel's gain animation
    /// plays.
    /// </summary>
    public Action OnBuyProduct = null;
    /// <summary>
    /// Raised from OnDisable each time the window is deactivated.
    /// </summary>
    public Action OnClose = null;

    public GUIShopMegapack MegaPack;
    public GameObject ShopLayout;
    public List<ShopTypeButton> typeButton = new List<ShopTypeButton>();
    [Header("No Connection Window")]
    public GameObject noConnectionWindow;
    public Button loginButton;
    [Header("Best Offer")]
    public List<ShopTypeBuyObject> showVisibleType = new List<ShopTypeBuyObject>();
    public GameObject BestOfferTextObject;
    public Button BestOfferBuyButton;
    public GUISlotMagazine BestOfferWindow;
    
    /// <summary>
    /// Reset to 0 on every tab switch.
    /// </summary>
    private int indexChoiceUser = 0;

    [SerializeField] private GameObject showDisableAds;
    [SerializeField] private GUISlotMagazine prototype;

    /// <summary>
    /// The NewShop config entry for the current tab, set by InitShopProduct. It is null when the
    /// config has no entry of that type, because List.Find returns null on no match.
    /// </summary>
    private SCRShopMagazine.PuschasesType ActiveBuyWindow = null;
    /// <summary>
    /// The best offer for the current tab and game day, set by SetTypePanel. When it is null the
    /// best-offer card is hidden and BuyBestOffer returns at once.
    /// </summary>
    private SCRShopMagazine.PurchasesBase ActiveBestOfferWindow = null;

    /// <summary>
    /// Running total of blueprints granted for one car type. The grant methods keep at most one
    /// entry per type in analistickBuy, and OnDisable logs and clears them.
    /// </summary>
    private class AnaliticksBuyPrem
    {
        public SCRShopMagazine.eTypeShopBuy type;
        public int values;
    }
    
    private List<AnaliticksBuyPrem> analistickBuy = new List<AnaliticksBuyPrem>();

    /// <summary>
    /// The five clones of prototype made in Awake. Position i in this list is the slot index that
    /// ClickHadler receives.
    /// </summary>
    private List<GUISlotMagazine> slots = new List<GUISlotMagazine>();
    /// <summary>
    /// Reused between grants. Each grant method clears it first, then fills it with one entry per
    /// animated reward.
    /// </summary>
    private List<GUIShopPanel.UpAnimation> _upList = new List<GUIShopPanel.UpAnimation>();

    private IEnumerator BlockTest()
    {
        yield return new WaitForSecondsRealtime(2f);
        LogicCrossMenu.Instance.Block();
    }
    
    /// <summary>
    /// Listeners are wired before SetTypePanel(0), so the first tab is fully built before
    /// UpdateStatistics may switch to the car tab.
    /// </summary>
    private void Awake()
    {
        for (int i = 0; i < 5; i++)
        {
            // Each clone is parented next to the prototype. The prototype is then hidden, so only
            // the five clones show.
            slots.Add(Instantiate(prototype, prototype.transform.parent));
        }
        prototype.gameObject.SetActive(false);
        
        for (int i = 0; i < typeButton.Count; i++)
        {
            // The loop variable is copied because a C# for-loop variable is shared by every
            // lambda. Without the copy, every button would call SetTypePanel(typeButton.Count).
            int index = i;
            typeButton[i].btnType.onClick.AddListener(() => SetTypePanel(index));
        }
        for (int i = 0; i < slots.Count; i++)
        {
            int index = i;
            slots[i].buyProduct.onClick.AddListener(() => ClickHadler(index));
        }
        // The megapack indices allowed at the player's count of won levels. A card is shown only
        // if its own index is in that list.
        var showMegapacksIndex = ConfigLoader.ShowMegapacksLevels.GetShowMegapack(ProgressCokies.levels.CountWonLevels);
        for (int i = 0; i < MegaPack.megapacks.Count; i++)
        {
            int j = i;
            MegaPack.megapacks[i].gameObject.SetActive(showMegapacksIndex.FindIndex(w=>w==j) != -1);
            var megapacks = ConfigLoader.NewShop.values.Find(w => w.typeBuy == SCRShopMagazine.eTypePurchases.MegaPack);
            int index = i;
            // The purchase callback marks the pack as bought and credits it through
            // BuyInAppProduct(index). That method reads ActiveBuyWindow, which InitShopProduct
            // sets to the MegaPack entry while this panel is open.
            MegaPack.megapacks[i].BuyPrem.onClick.AddListener(() =>
            {
                InAppManager.instance.Purchase(megapacks.values[index].typePurchases, () =>
                {
                    ProgressCokies.progressGame.countBuyMegapack++;
                    AnalyticsManager.Log_Event("premium_shop", "mega_pack_" + (index + 1), ConfigLoader.TaskRelations.Task(ProgressCokies.progressGame.lastid).indexMission.ToString(), -1);
                    MusicManager.OnBayShop(0);
                    ProgressCokies.progressGame.buyMegaPacks[index] = true;
                    BuyInAppProduct(index);
                    UpdateStatistics();
                });
            });
        }

        // The disable-ads card is visible only while the player has made no purchase.
        showDisableAds.SetActive(ProgressCokies.progressGame.countBuys <= 0);
        SetTypePanel(0);
        UpdateStatistics();
        // The best-offer card is one shared GUISlotMagazine, so it gets its own handler instead of
        // ClickHadler.
        BestOfferWindow.buyProduct.onClick.AddListener(BuyBestOffer);
        UpdateBuyPanel();
        // Pressing login only starts listening for the platform's player-state change. The shop
        // rebuilds when that event fires.
        loginButton.onClick.AddListener(CheckLogin);
    }

    /// <summary>
    /// The handler is removed before it is added, so repeated presses leave exactly one
    /// subscription.
    /// </summary>
    private void CheckLogin()
    {
        GameWrapper.onPlayerStateChanged -= PlayerStateChange;
        GameWrapper.onPlayerStateChanged += PlayerStateChange;
    }

    /// <summary>
    /// Runs once: it unsubscribes, then rebuilds the current tab so its content reflects the new
    /// player state. ActiveBuyWindow must be non-null at this point.
    /// </summary>
    private void PlayerStateChange(bool obj)
    {
        GameWrapper.onPlayerStateChanged -= PlayerStateChange;
        SetPanel(ActiveBuyWindow.typeBuy);
    }

    /// <summary>
    /// onPlayerStateChanged is a static event, so the handler is removed here to keep the event
    /// from calling a destroyed component.
    /// </summary>
    private void OnDestroy()
    {
        GameWrapper.onPlayerStateChanged -= PlayerStateChange;
    }

    /// <summary>
    /// Refreshes megapack card visibility for the current won-level count. If the config reports
    /// the shop marker as off while the megapack tab's icon is still on, it hides the icon and
    /// switches to the car-blueprint tab. For example, an index list [0,2] shows cards 0 and 2 and
    /// hides the others.
    /// </summary>
    private void UpdateStatistics()
    {
        var showMegapacksIndex = ConfigLoader.ShowMegapacksLevels.GetShowMegapack(ProgressCokies.levels.CountWonLevels);
        int shownIndex = 0;
        for (int i = 0; i < MegaPack.megapacks.Count; i++)
        {
            shownIndex = showMegapacksIndex.FindIndex(w => w == i);
            MegaPack.megapacks[i].gameObject.SetActive(shownIndex != -1);
        }
        // The tab list must contain a MegaPack button, because the Find result is dereferenced
        // without a check.
        var showmegashopbutton = typeButton.Find(w => w.typePanel == SCRShopMagazine.eTypePurchases.MegaPack);
        if (!ConfigLoader.ShowMegapacksLevels.GetActiveMarkerShop() && showmegashopbutton.IcoMegaPack.activeSelf)
        {
            showmegashopbutton.IcoMegaPack.SetActive(ConfigLoader.ShowMegapacksLevels.GetActiveMarkerShop());
            SetPanel(SCRShopMagazine.eTypePurchases.CarsBluePrints);
        }
    }

    /// <summary>
    /// Buys the best offer shown for the current tab. Both the offer and the tab entry must be set,
    /// which SetTypePanel ensures.
    /// </summary>
    private void BuyBestOffer()
    {
        if(ActiveBestOfferWindow == null)
            return;
        if(ActiveBuyWindow == null)
            return;

        int price = ActiveBestOfferWindow.Price;
        SCRShopMagazine.eTypePurchases typepanel = SCRShopMagazine.eTypePurchases.Coins;
        // The car-blueprint and megapack tabs fall under the BluePrint rules. For example, on
        // CarsBluePrints typepanel becomes BluePrint, so the offer is paid with premium money.
        typepanel = ActiveBuyWindow.typeBuy == SCRShopMagazine.eTypePurchases.CarsBluePrints || ActiveBuyWindow.typeBuy == SCRShopMagazine.eTypePurchases.MegaPack
            ? SCRShopMagazine.eTypePurchases.BluePrint
            : ActiveBuyWindow.typeBuy;
       
        // Only Prem offers cost real money. Every other offer needs enough premium money,
        // otherwise the player is sent to the Prem tab, or noMoney is raised when there is no
        // upper panel.
        if (ProgressCokies.shop.premMoney < price && typepanel != SCRShopMagazine.eTypePurchases.Prem)
        {
            MusicManager.SetButtonMusic();
            if (GUIUpperPanel.Instance != null)
                SetTypePanel(typeButton.FindIndex(w => w.typePanel == SCRShopMagazine.eTypePurchases.Prem));
            else if (noMoney != null)
                noMoney();
            return;
        }
            
        if (typepanel == SCRShopMagazine.eTypePurchases.Prem)
        {
            
            // The Prem offer is looked up again by the day that GetDayBestOffer returns. The
            // reward itself is still credited from ActiveBestOfferWindow in BuyInAppProductPrem.
            int day = ConfigLoader.NewShop.GetDayBestOffer(ProgressCokies.gamesMission.gameDays, SCRShopMagazine.eTypePurchases.Prem);
            var offer = ConfigLoader.NewShop.GetBestOffer(day, SCRShopMagazine.eTypePurchases.Prem);
            
            InAppManager.instance.Purchase(offer.typePurchases, () =>
            {
                AnalyticsManager.Log_Event("premium_shop", "gold_pack_best_offer_" + day, ConfigLoader.TaskRelations.Task(ProgressCokies.progressGame.lastid).indexMission.ToString(), -1);
                MusicManager.OnBayShop(0);
                BuyInAppProductPrem();
            });
        }
        else
        {
            // The price is deducted before the rewards are granted, with a reason string that
            // names the tab type.
            ProgressCokies.shop.AddPremMoney(-price, "Buy item " + ActiveBuyWindow.typeBuy, "Shop Panel Window");
            MusicManager.OnBayShop(0);
            BuyInAppProductPrem();
        }
    }
    
    /// <summary>
    /// Public entry for opening a tab by category. It logs a "Shop visited" event with the tab id,
    /// then switches tabs.
    /// </summary>
    public void SetPanel(SCRShopMagazine.eTypePurchases type)
    {
        GlobalGame.Instance.LogEvent("Shop visited", new Dictionary<string, object>
        {
            {"tab_id", type.ToString()}
        });
        // The enum value is used directly as a position in typeButton. It opens the right tab only
        // while the inspector list follows the enum's order.
        SetTypePanel((int) type);
    }

    /// <summary>
    /// Blocks the cross menu and registers the shop's back action while the window is open. The
    /// blueprint tab is shown only in the cross-menu, map, saloon and garage states. This needs
    /// MANInputBackManager.Instance and GUIUpperPanel.Instance to exist.
    /// </summary>
    public void OnEnable()
    {
	    if (LogicCrossMenu.Instance != null)
	    {
		    LogicCrossMenu.Instance.Block();
	    }

        MANInputBackManager.Instance.RegisterAction(GUIUpperPanel.Instance.ClickBackShop);
        MusicManager.SetShopMusic();
        var blueprintButton = typeButton.Find(w => w.typePanel == SCRShopMagazine.eTypePurchases.BluePrint);
        blueprintButton.btnType.gameObject.SetActive(StateCrossmenu);
    }

    /// <summary>
    /// Removes the same back action that OnEnable registered. OnDisable does this too.
    /// </summary>
    public void DestroyBackClick()
    {
        MANInputBackManager.Instance.DestroyLast(GUIUpperPanel.Instance.ClickBackShop);
    }

    /// <summary>
    /// Switches to the tab at position index, activating the window first if needed, which runs
    /// OnEnable. It then rebuilds the slots and picks the best offer. index must be a valid
    /// position in typeButton.
    /// </summary>
    private void SetTypePanel(int index)
    {
	    if (!Active)
	    {
		    Active = true;
	    }
	    
        // noConnection is false here, so the no-connection window stays hidden and InitShopProduct
        // is told to show the normal layout.
        bool noConnection = false;
        noConnectionWindow.gameObject.SetActive(noConnection);
        
        indexChoiceUser = 0;
        for (int i = 0; i < typeButton.Count; i++)
        {
            // Only the selected tab shows its arrow.
            typeButton[i].ArrowClick.SetActive(i == index);
        }
        
        InitShopProduct(typeButton[index].typePanel, noConnection);
        // The car-blueprint tab has no best-offer type of its own, so it shows the BluePrint
        // offer.
        var typepanel = typeButton[index].typePanel != SCRShopMagazine.eTypePurchases.CarsBluePrints 
            ? typeButton[index].typePanel
            : SCRShopMagazine.eTypePurchases.BluePrint;
        // The offer depends on the player's game-day count and the tab type. A null result hides
        // the card below.
        ActiveBestOfferWindow = ConfigLoader.NewShop.GetBestOffer(
            ProgressCokies.gamesMission.gameDays,
            typepanel);
        
        if (ActiveBestOfferWindow != null)
        {
            BestOfferWindow.InitBestOffer(typepanel, ActiveBestOfferWindow);
            BestOfferWindow.Active = true;
        }
        else
        {
            BestOfferWindow.Active = false;
        }
    }

    /// <summary>
    /// Sets ActiveBuyWindow and fills either the five slots or the megapack panel for type. On
    /// non-megapack tabs nothing is filled when the config has no entry for type.
    /// </summary>
    public void InitShopProduct( SCRShopMagazine.eTypePurchases type, bool noConnection)
    {
        var buyWindow = ConfigLoader.NewShop.values.Find(w => w.typeBuy == type);
        ActiveBuyWindow = buyWindow;
        if (type != SCRShopMagazine.eTypePurchases.MegaPack)
        {          
            // The layout is toggled only when its state disagrees with the connection state. For
            // example, coming back from the megapack tab, ShopLayout is inactive and noConnection
            // is false, so the layout turns on and the megapack panel turns off.
            if (ShopLayout.activeSelf == noConnection)
            {
                ShopLayout.SetActive(!noConnection);
                MegaPack.Active = false;
            }
            
            if (buyWindow != null)
            {
                // Slot-to-entry mapping: on the fuel tab, slot 0 is the fuel tank card and slot i
                // shows entry i-1. On every other tab, slot i shows entry i. With four fuel
                // entries, slots 1 to 4 show entries 0 to 3.
                for (int i = 0; i < slots.Count; i++)
                {
                    slots[i].Selector.SetActive(false);
                    if (i == 0 && type == SCRShopMagazine.eTypePurchases.Fuel)
                    {
                        slots[i].InitFuel();
                    }
                    else
                    {
                        // The count check skips slots that have no config entry. Such a slot keeps
                        // its old card data but is hidden by the next assignment.
                        if(buyWindow.values.Count > (type == SCRShopMagazine.eTypePurchases.Fuel ? i -1 : i))
                            slots[i].InitCard(buyWindow.typeBuy, buyWindow.values[type == SCRShopMagazine.eTypePurchases.Fuel ? i -1 : i], type == SCRShopMagazine.eTypePurchases.Fuel ? i -1 : i);
                        
                        if (type != SCRShopMagazine.eTypePurchases.CarsBluePrints)
                        {
                            // A slot is visible only when its entry exists. On the Prem tab the
                            // last slot is also hidden once the player has bought anything. For
                            // example, with five Prem entries and countBuys 1, slots 0 to 3 show
                            // and slot 4 is hidden.
                            slots[i].Active = (type == SCRShopMagazine.eTypePurchases.Fuel ? i - 1 : i) < buyWindow.values.Count && !(type == SCRShopMagazine.eTypePurchases.Prem &&
                                i == slots.Count - 1 && ProgressCokies.progressGame.countBuys > 0);
                        }
                        else
                        {
                            // Car-blueprint slot i also needs IsCarOpen(i), so a slot disappears
                            // once car i+1 has all its blueprints.
                            slots[i].Active =
                                i < buyWindow.values.Count && IsCarOpen(i);
                        }
                    }
                }
            }    
        }
        else
        {
	        // Opening the megapack tab clears the upper panel's special-button flag.
	        if (GUIUpperPanel.Instance != null && GUIUpperPanel.Instance.SpecialButton)
	        {
		        GUIUpperPanel.Instance.SpecialButton = false;
	        }
	        var showMegapacksIndex = ConfigLoader.ShowMegapacksLevels.GetShowMegapack(ProgressCokies.levels.CountWonLevels);
	        int shownIndex = 0;
	        // Every active megapack, and every megapack allowed at the current level, is marked as
	        // tapped. showTapMegapack must be at least as long as ActiveMegapacks, since it is
	        // indexed by the same i.
	        for (int i = 0; i < ProgressCokies.progressGame.ActiveMegapacks.Count; i++)
	        {
		        if (ProgressCokies.progressGame.ActiveMegapacks[i])
		        {
			        ProgressCokies.progressGame.showTapMegapack[i] = true;
		        }
	        }
	        for (int i = 0; i < ProgressCokies.progressGame.showTapMegapack.Count; i++)
	        {
		        shownIndex = showMegapacksIndex.FindIndex(w => w == i);
		        if (ProgressCokies.progressGame.showTapMegapack[i] == false &&
		            shownIndex != -1)
		        {
			        ProgressCokies.progressGame.showTapMegapack[i] = true;
		        }
	        }
            // The megapack tab hides the slot layout and passes the whole MegaPack config list to
            // the panel.
            ShopLayout.SetActive(false);
            if(!noConnection)
                MegaPack.Init(ActiveBuyWindow.values);
        }
    }

    /// <summary>
    /// Highlights one slot until the next touch or mouse press. A negative index only clears all
    /// highlights and does not start the watcher.
    /// </summary>
    public void SetIndexCards(int index)
    {
        if (slots.Count < index || slots.Count == 0)
            return;
        
        for (int i = 0; i < slots.Count; i++)
        {
            slots[i].Selector.SetActive(false);
        }
     
        if(index >= 0)
        {
            slots[index].Selector.SetActive(true);
            StartCoroutine(CheckOnTouch());
        }
    }
    
    /// <summary>
    /// Same as SetIndexCards, for the megapack cards' SelectedmegaPack highlight.
    /// </summary>
    public void SetIndexMegaCards(int index)
    {
        if (MegaPack.megapacks.Count < index || MegaPack.megapacks.Count == 0)
            return;
        
        for (int i = 0; i < MegaPack.megapacks.Count; i++)
        {
            MegaPack.megapacks[i].SelectedmegaPack.SetActive(false);
        }
     
        if(index >= 0)
        {
            MegaPack.megapacks[index].SelectedmegaPack.SetActive(true);
            StartCoroutine(CheckOnTouch(true));
        }
    }
    
    /// <summary>
    /// Checks once per frame until a touch exists or the left mouse button is held, then clears the
    /// highlight by calling back with -1. The first check runs as soon as the coroutine starts.
    /// </summary>
    private IEnumerator CheckOnTouch(bool isMegapack = false)
    {
        while (Input.touchCount == 0 && !Input.GetMouseButton(0))
        {
	        yield return new WaitForEndOfFrame();
        }
        if (!isMegapack)
            SetIndexCards(-1);
        else
        {
            SetIndexMegaCards(-1);
        }
    }

    /// <summary>
    /// Slot i is tied to car i+1, because car 0 is never sold here. The method returns true while
    /// that car still has fewer blueprints than its config requires, and false past the last car.
    /// For example, with five cars, i = 4 gives false.
    /// </summary>
    public bool IsCarOpen(int i)
    {
        if (i + 1 >= ConfigLoader.CarUpgrade.Cars.Count)
        {
            return false;
        }

        if (ProgressCokies.shop.cars[i+1].BluePrint < ConfigLoader.CarUpgrade.Cars[i+1].CountBluePrint)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Handles a click on slot index for the current tab, using the same fuel shift as
    /// InitShopProduct. If the click is out of range or there is no tab entry, nothing happens.
    /// </summary>
    public void ClickHadler(int index)
    {
        var isFuel = ActiveBuyWindow != null && ActiveBuyWindow.typeBuy == SCRShopMagazine.eTypePurchases.Fuel;
        if (ActiveBuyWindow != null)
        {
            // On the fuel tab the clicked slot index is one higher than the config entry index,
            // matching how InitShopProduct laid the slots out. The shift is applied to price,
            // reward and the bounds check alike; slot 0 there is the fuel tank, with no entry.
            if ((isFuel ? index -1 : index) >= 0 && ActiveBuyWindow.values.Count > (isFuel ? index -1 : index))
            {
                // Price and item come from the shifted config index.
                int price = ActiveBuyWindow.values[isFuel ? index -1 : index].Price;
                bool isprem = ActiveBuyWindow.values[isFuel ? index -1 : index].isPrem;
                // Every tab except Prem is paid in premium money. When it runs short, the player
                // is redirected exactly as in BuyBestOffer.
                if (ProgressCokies.shop.premMoney < price && ActiveBuyWindow.typeBuy != SCRShopMagazine.eTypePurchases.Prem)
                {
                    MusicManager.SetButtonMusic();
                    if (GUIUpperPanel.Instance != null)
                        SetTypePanel(typeButton.FindIndex(w => w.typePanel == SCRShopMagazine.eTypePurchases.Prem));
                    else if (noMoney != null)
                        noMoney();
                    return;
                }
                else if(ActiveBuyWindow.typeBuy == SCRShopMagazine.eTypePurchases.Prem)
                {
                    // The Prem tab is never fuel, so index is used unshifted. The analytics name
                    // counts from the end of the list: with five entries, index 0 is logged as
                    // gold_pack_5.
                    InAppManager.instance.Purchase(ActiveBuyWindow.values[index].typePurchases, () =>
                    {
                        AnalyticsManager.Log_Event("premium_shop", "gold_pack_" + (ActiveBuyWindow.values.Count - index), ConfigLoader.TaskRelations.Task(ProgressCokies.progressGame.lastid).indexMission.ToString(), -1);
                        MusicManager.OnBayShop(0);
                        BuyInAppProduct(index);
                    });
                }
                else
                {
                    // Plays the premium-money decrease, deducts the price, then grants the shifted
                    // entry.
                    List<GUIShopPanel.UpAnimation> Ups = new List<GUIShopPanel.UpAnimation>();
                    MusicManager.OnBayShop(0);
                    Ups.Add(new GUIShopPanel.UpAnimation(GUIShopPanel.eTypePanel.Premium, price));
                    GUIUpperPanel.Instance._shopPanelAnimationDownPlay(Ups);
                    ProgressCokies.shop.AddPremMoney(-price, "Buy item " + ActiveBuyWindow.typeBuy, "Shop Panel Window");
                    BuyInAppProduct(isFuel ? index - 1 : index);
                }

                // Switching the effect off and on restarts it. This also runs right after an
                // in-app purchase starts, before its callback fires.
                slots[index].effect.gameObject.SetActive(false);
                slots[index].effect.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Unblocks the cross menu, removes the back action and raises OnClose. It then sends one
    /// analytics event per car type with the blueprints summed over this session, and clears the
    /// totals.
    /// </summary>
    void OnDisable()
    {
	    if (LogicCrossMenu.Instance != null)
	    {
		    LogicCrossMenu.Instance.UnBlock();
	    }
	    MANInputBackManager.Instance.DestroyLast(GUIUpperPanel.Instance.ClickBackShop);
        if (OnClose != null)
            OnClose();
        
        // For example, two BlueCar3 grants of 10 and 5 log a single "BlueCar3_15" event.
        if (analistickBuy.Count != 0)
        {
            for (int i = 0; i < analistickBuy.Count; i++)
            {
                AnalyticsManager.Log_Event("premium_shop", analistickBuy[i].type.ToString() + "_" + analistickBuy[i].values, "", -1);
            }
            analistickBuy.Clear();
        }
    }

    /// <summary>
    /// Deactivating the GameObject runs OnDisable.
    /// </summary>
    public void CloseShop()
    {
        Active = false;
    }

    /// <summary>
    /// Grants every reward in the current best offer. Currencies and generic blueprints get a gain
    /// animation. Car blueprints BlueCar2 to BlueCar5 go to cars[1] to cars[4] and are only
    /// totalled for analytics. ActiveBestOfferWindow must be non-null.
    /// </summary>
    public void BuyInAppProductPrem()
    {
        List<SCRShopMagazine.ValuesShop> values = ActiveBestOfferWindow.TypeAndValue;
        _upList.Clear();
        AnaliticksBuyPrem analistick = null;
        for (int i = 0; i < values.Count; i++)
        {
            switch (values[i].type)
            {
                case SCRShopMagazine.eTypeShopBuy.Coins:
                    {
                        ProgressCokies.shop.SetMoney(values[i].value, "Bought by Prem", "Shop Panel Window");
                        _upList.Add(new GUIShopPanel.UpAnimation(GUIShopPanel.eTypePanel.Coins , values[i].value));
                        break;
                    }
                case SCRShopMagazine.eTypeShopBuy.Fuel:
                    {
                        // Fuel is added to the stored count and also reported through DPPrices
                        // with the same reason strings.
                        ProgressCokies.progressGame.CountFuel += values[i].value;
                        DPPrices.AddFuelPack(values[i].value, "Bought by Prem", "Shop Panel Window");
                        _upList.Add(new GUIShopPanel.UpAnimation(GUIShopPanel.eTypePanel.Fuel, values[i].value));
                        break;
                    }
                case SCRShopMagazine.eTypeShopBuy.Prem:
                    {
                        ProgressCokies.shop.AddPremMoney(values[i].value, "Bought prem money", "Shop Panel Window");
                        _upList.Add(new GUIShopPanel.UpAnimation(GUIShopPanel.eTypePanel.Premium, values[i].value));
                        break;
                    }
                case SCRShopMagazine.eTypeShopBuy.BluePrintArmor:
                    {
                        ProgressCokies.shop.bluePrintArmor += values[i].value;
                        _upList.Add(new GUIShopPanel.UpAnimation(GUIShopPanel.eTypePanel.BlArror , values[i].value));
                        break;
                    }
                case SCRShopMagazine.eTypeShopBuy.BluePrintEngine:
                    {
                        ProgressCokies.shop.bluePrintSpeed += values[i].value;
                        _upList.Add(new GUIShopPanel.UpAnimation(GUIShopPanel.eTypePanel.BlEngine , values[i].value));
                        break;
                    }
                case SCRShopMagazine.eTypeShopBuy.BluePrintFuel:
                    {
                        ProgressCokies.shop.bluePrintFuel += values[i].value;
                        _upList.Add(new GUIShopPanel.UpAnimation(GUIShopPanel.eTypePanel.BlFuel, values[i].value));
                        break;
                    }
                case SCRShopMagazine.eTypeShopBuy.BluePrintRocket:
                    {
                        ProgressCokies.shop.bluePrintDamage += values[i].value;
                        _upList.Add(new GUIShopPanel.UpAnimation(GUIShopPanel.eTypePanel.BlDamege , values[i].value));
                        break;
                    }
                case SCRShopMagazine.eTypeShopBuy.BlueCar2:
                    {
                        ProgressCokies.shop.cars[1].BluePrint += values[i].value;
                        // Reuses the entry for this car type, so repeated grants add to one
                        // analytics total.
                        analistick = analistickBuy.Find(w => w.type == SCRShopMagazine.eTypeShopBuy.BlueCar2);
                        if (analistick == null)
                        {
                            analistick = new AnaliticksBuyPrem();
                            analistick.type = SCRShopMagazine.eTypeShopBuy.BlueCar2;
                            analistickBuy.Add(analistick);
                        }
                        analistick.values += values[i].value;
                        break;
                    }
                case SCRShopMagazine.eTypeShopBuy.BlueCar3:
                {
                    ProgressCokies.shop.cars[2].BluePrint += values[i].value;
                    analistick = analistickBuy.Find(w => w.type == SCRShopMagazine.eTypeShopBuy.BlueCar3);
                    if (analistick == null)
                    {
                        analistick = new AnaliticksBuyPrem();
                        analistick.type = SCRShopMagazine.eTypeShopBuy.BlueCar3;
                        analistickBuy.Add(analistick);
                    }
                    analistick.values += values[i].value;
                    break;
                }
                case SCRShopMagazine.eTypeShopBuy.BlueCar4:
                {
                    ProgressCokies.shop.cars[3].BluePrint += values[i].value;
                    analistick = analistickBuy.Find(w => w.type == SCRShopMagazine.eTypeShopBuy.BlueCar4);
                    if (analistick == null)
                    {
                        analistick = new AnaliticksBuyPrem();
                        analistick.type = SCRShopMagazine.eTypeShopBuy.BlueCar4;
                        analistickBuy.Add(analistick);
                    }
                    analistick.values += values[i].value;
                    break;
                }
                case SCRShopMagazine.eTypeShopBuy.BlueCar5:
                {
                    ProgressCokies.shop.cars[4].BluePrint += values[i].value;
                    analistick = analistickBuy.Find(w => w.type == SCRShopMagazine.eTypeShopBuy.BlueCar5);
                    if (analistick == null)
                    {
                        analistick = new AnaliticksBuyPrem();
                        analistick.type = SCRShopMagazine.eTypeShopBuy.BlueCar5;
                        analistickBuy.Add(analistick);
                    }
                    analistick.values += values[i].value;
                    break;
                }
            }
        }
        // Refreshes the disable-ads card, since a purchase may have changed countBuys.
        showDisableAds.SetActive(ProgressCokies.progressGame.countBuys <= 0);
        if (OnBuyProduct != null)
            OnBuyProduct();
        // Plays all collected gains together once every reward is credited.
        GUIUpperPanel.Instance._shopPanelAnimationUpPlay( _upList);
    }

    /// <summary>
    /// Grants config entry index of the current tab. Callers pass the already-shifted index on the
    /// fuel tab, and the card index on the megapack tab.
    /// </summary>
    public void BuyInAppProduct(int index)
    {
        List<SCRShopMagazine.ValuesShop> values = ActiveBuyWindow.values[index].TypeAndValue;
        _upList.Clear();
        bool iscar = false;
        AnaliticksBuyPrem analistick = null;
        bool ismegapack = ActiveBuyWindow.typeBuy == SCRShopMagazine.eTypePurchases.MegaPack;
        for (int i = 0; i < values.Count; i++)
        {
            switch (values[i].type)
            {
                case SCRShopMagazine.eTypeShopBuy.Coins:
                    {
                        ProgressCokies.shop.SetMoney(values[i].value, "Bought by Prem", "Shop Panel Window");
                        _upList.Add(new GUIShopPanel.UpAnimation(GUIShopPanel.eTypePanel.Coins , values[i].value));
                        break;
                    }
                case SCRShopMagazine.eTypeShopBuy.Fuel:
                    {
                        // A value of -1 switches on infinite fuel instead of adding fuel. The -1
                        // is still passed to AddFuelPack and to the animation.
                        if (values[i].value == -1)
                        {
                            ProgressCokies.progressGame.InfinityFuel = true;
                        }
                        else
                        {
                            ProgressCokies.progressGame.CountFuel += values[i].value;
                        }
                        DPPrices.AddFuelPack(values[i].value, "Bought by Prem", "Shop Panel Window");
                        _upList.Add(new GUIShopPanel.UpAnimation(GUIShopPanel.eTypePanel.Fuel, values[i].value));
                        break;
                    }
                case SCRShopMagazine.eTypeShopBuy.Prem:
                    {
                        ProgressCokies.shop.AddPremMoney(values[i].value, "Bought prem money", "Shop Panel Window");
                        _upList.Add(new GUIShopPanel.UpAnimation(GUIShopPanel.eTypePanel.Premium, values[i].value));
                        break;
                    }
                case SCRShopMagazine.eTypeShopBuy.BluePrintArmor:
                    {
                        ProgressCokies.shop.bluePrintArmor += values[i].value;
                        _upList.Add(new GUIShopPanel.UpAnimation(GUIShopPanel.eTypePanel.BlArror , values[i].value));
                        break;
                    }
                case SCRShopMagazine.eTypeShopBuy.BluePrintEngine:
                    {
                        ProgressCokies.shop.bluePrintSpeed += values[i].value;
                        _upList.Add(new GUIShopPanel.UpAnimation(GUIShopPanel.eTypePanel.BlEngine , values[i].value));
                        break;
                    }
                case SCRShopMagazine.eTypeShopBuy.BluePrintFuel:
                    {
                        ProgressCokies.shop.bluePrintFuel += values[i].value;
                        _upList.Add(new GUIShopPanel.UpAnimation(GUIShopPanel.eTypePanel.BlFuel, values[i].value));
                        break;
                    }
                case SCRShopMagazine.eTypeShopBuy.BluePrintRocket:
                    {
                        ProgressCokies.shop.bluePrintDamage += values[i].value;
                        _upList.Add(new GUIShopPanel.UpAnimation(GUIShopPanel.eTypePanel.BlDamege , values[i].value));
                        break;
                    }
                case SCRShopMagazine.eTypeShopBuy.BlueCar2:
                    {
                        ProgressCokies.shop.cars[1].BluePrint += values[i].value;
                        analistick = analistickBuy.Find(w => w.type == SCRShopMagazine.eTypeShopBuy.BlueCar2);
                        if (analistick == null)
                        {
                            analistick = new AnaliticksBuyPrem();
                            analistick.type = SCRShopMagazine.eTypeShopBuy.BlueCar2;
                            analistickBuy.Add(analistick);
                        }
                        analistick.values += values[i].value;
                        break;
                    }
                case SCRShopMagazine.eTypeShopBuy.BlueCar3:
                {
                    ProgressCokies.shop.cars[2].BluePrint += values[i].value;
                    analistick = analistickBuy.Find(w => w.type == SCRShopMagazine.eTypeShopBuy.BlueCar3);
                    if (analistick == null)
                    {
                        analistick = new AnaliticksBuyPrem();
                        analistick.type = SCRShopMagazine.eTypeShopBuy.BlueCar3;
                        analistickBuy.Add(analistick);
                    }
                    analistick.values += values[i].value;
                    break;
                }
                case SCRShopMagazine.eTypeShopBuy.BlueCar4:
                {
                    ProgressCokies.shop.cars[3].BluePrint += values[i].value;
                    analistick = analistickBuy.Find(w => w.type == SCRShopMagazine.eTypeShopBuy.BlueCar4);
                    if (analistick == null)
                    {
                        analistick = new AnaliticksBuyPrem();
                        analistick.type = SCRShopMagazine.eTypeShopBuy.BlueCar4;
                        analistickBuy.Add(analistick);
                    }
                    analistick.values += values[i].value;
                    break;
                }
                case SCRShopMagazine.eTypeShopBuy.BlueCar5:
                {
                    ProgressCokies.shop.cars[4].BluePrint += values[i].value;
                    // The car-5 total is capped at its required count here. For example, with 100
                    // required, 95 owned and +20 granted, it ends at 100. The flag records that
                    // this pack contained car-5 blueprints.
                    ProgressCokies.shop.cars[4].BluePrint = Mathf.Clamp(ProgressCokies.shop.cars[4].BluePrint, 0, ConfigLoader.CarUpgrade.Cars[4].CountBluePrint);
                    analistick = analistickBuy.Find(w => w.type == SCRShopMagazine.eTypeShopBuy.BlueCar5);
                    if (analistick == null)
                    {
                        analistick = new AnaliticksBuyPrem();
                        analistick.type = SCRShopMagazine.eTypeShopBuy.BlueCar5;
                        analistickBuy.Add(analistick);
                    }
                    analistick.values += values[i].value;
                    iscar = true;
                    break;
                }
            }
        }
        
        showDisableAds.SetActive(ProgressCokies.progressGame.countBuys <= 0);

        // On the car tab, slot position equals config index. A completed car's slot is hidden and
        // CheckGarage may load the garage. When every car is complete and the tab's marker was on,
        // the shop moves to the BluePrint tab.
        if (ActiveBuyWindow.typeBuy == SCRShopMagazine.eTypePurchases.CarsBluePrints)
        {
            slots[index].Active = IsCarOpen(index);
            if (IsCarOpen(index) == false)
            {
                CheckGarage();
            }
            if (UpdateBuyPanel())
            {
                SetPanel(SCRShopMagazine.eTypePurchases.BluePrint);
            }
        }

        // IsCarOpen(3) checks cars[4], so the garage check runs when this megapack gave car-5
        // blueprints and that car is now complete.
        if (ismegapack)
        {
            if (iscar && !IsCarOpen(3))
            {
                CheckGarage();
            }
        }
        
        if (OnBuyProduct != null)
            OnBuyProduct();
        
        GUIUpperPanel.Instance._shopPanelAnimationUpPlay( _upList);
    }

    /// <summary>
    /// Counts car-blueprint entries whose car is complete. When all are complete and the tab marker
    /// is still visible, it hides the marker and returns true. For example, with four entries all
    /// complete, the count reaches 4 and the result is true. Any later call returns false because
    /// the marker is already hidden.
    /// </summary>
    public bool UpdateBuyPanel()
    {
        int ResultActiveCar = 0;
        // NewShop must contain a CarsBluePrints entry, since the result is used without a null
        // check.
        var cars = ConfigLoader.NewShop.values.Find(w => w.typeBuy == SCRShopMagazine.eTypePurchases.CarsBluePrints);
        for (int i = 0;  i < cars.values.Count ; i++)
        {
            if (IsCarOpen(i) == false)
            {
                ResultActiveCar++;
            }
        }
        var carsButton = typeButton.Find(w => w.typePanel == SCRShopMagazine.eTypePurchases.CarsBluePrints);
        if (ResultActiveCar == cars.values.Count && carsButton.IcoMegaPack.activeSelf)
        {
            carsButton.IcoMegaPack.SetActive(false);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Loads the garage scene for the first car in the loop whose blueprints reach its requirement.
    /// The collect-car tutorial is queued only the first time this happens.
    /// </summary>
    private void CheckGarage()
    {
        for (int i = 0; i < ProgressCokies.shop.cars.Length; i++)
        {
            bool iscollect = ProgressCokies.shop.cars[i].BluePrint >= ConfigLoader.CarUpgrade.Cars[i].CountBluePrint;
            if (iscollect)
            {
                if (ProgressCokies.progressGame.showCollectCar == false)
                {
                    ProgressCokies.progressGame.showCollectCar = true;
                    GUIGarageModel.ShowTutorial = GUIDataTutorial.eTypeTurorial.collectCar;
                }
                MANGameManager.LoadScene(MANGameManager.eScenes.GarageScene, true);
                return;
            }
        }
    }

    /// <summary>
    /// True in the cross-menu, map, saloon and garage states. OnEnable uses it to show the
    /// blueprint tab.
    /// </summary>
    public bool StateCrossmenu
    {
        get
        {
            return (MANGameManager.CurrentState == MANGameManager.eStates.CrossMenu || MANGameManager.CurrentState == MANGameManager.eStates.Map || MANGameManager.CurrentState == MANGameManager.eStates.Saloon || MANGameManager.CurrentState == MANGameManager.eStates.Garage);
        }
    }

    /// <summary>
    /// Reads and sets the GameObject's own active flag. Setting it runs OnEnable or OnDisable.
    /// </summary>
    public bool Active
    {
        get
        {
            return gameObject.activeSelf;
        }
        set
        {
            gameObject.SetActive(value);
        }
    }
}
