/*
 * Runs the top bar of the game UI. It shows coin, premium, fuel and blueprint counts read from
 * ProgressCokies, swaps the header title and the back and settings buttons for the current screen,
 * and sends the currency buttons into the shop. Awake fills the title dictionary and wires every
 * button and shop callback, so the other methods rely on it having run. Opening the shop saves the
 * current screen in lastTypePanel, pauses audio and switches to Shop, usually inside
 * MANGameManager.Transition. ClickBackShop and ClickBackShopInstantly undo this by restoring that
 * screen's title and music. Update polls the balances each frame and refreshes the texts when they
 * change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Lorvizo.Audio;


public class GUIUpperPanel : MonoBehaviour
{
	/// <summary>
	/// Cached instance, filled lazily by Instance and cleared in OnDestroy.
	/// </summary>
	private static GUIUpperPanel _instance;
	
	/// <summary>
	/// Shop section requested before this panel starts. Start checks it, and OpenShopAfterDelay
	/// opens Fuel or Premium and then resets it to None. Any other value except None opens the shop
	/// without choosing a section.
	/// </summary>
	public static GUIShopPanel.eTypePanel OpenInAwake = GUIShopPanel.eTypePanel.None;
	
	[SerializeField]
	UpperBarTexts _texts;
	
	[SerializeField]
	UpperBarAnimation _animation;
	
	[SerializeField]
	GameObject[] PlusObjects;
	
	[SerializeField]
	Image _fuelImage;
	
	
	//magazine
	public GUINotCoinsWindow CoinsWindow;
	public GUIShopPanel _shopPanel;
	public GUIShopMagazine _newShopPanel;
	public GUISpecialOfferWindow specialOffer;

	
	
	
	/// <summary>
	/// Raised when either close button of _shopPanel is clicked. The handlers null-check it because
	/// it may have no subscribers.
	/// </summary>
	public event ClosedShop closedShop;
	public delegate void ClosedShop();
	
	public static GUIUpperPanel Instance
	{
		get
		{
			if (_instance==null) {
				// Searches the scene only while the cache is empty, so later calls reuse the
				// result until OnDestroy clears it. It still returns null if no panel exists.
				_instance=FindObjectOfType<GUIUpperPanel>();			
			}
			
			return _instance;
		}
		
	}
	
	
	public static bool TextFuel;
	
	
	
	public Button backButton;
	public Button backShopButton;
	public Button settingsButton;
	
	[SerializeField]
	Button _fuelButton;
	
	[SerializeField]
	Button _premButton;
	
	[SerializeField]
	Button _coinsButton;
	
	[SerializeField]
	Button _bluePrintsButton;
	
	[SerializeField]
	Button _btnGarage;
	
	[SerializeField]
	Button _specialShop;
	
	[SerializeField]
	GameObject _garageUpgrade;
	
	[SerializeField]
	GameObject _fuelInfinity;
	
	
	
	
	/// <summary>
	/// Screen currently shown in the bar; only ChangeTypePanel assigns it.
	/// </summary>
	[HideInInspector]
	public eTypePanel typePanel;
	
	
	
	
	/// <summary>
	/// Manual visibility for the special-offer button. UpdatePanel overwrites it from ConfigLoader
	/// each time it runs.
	/// </summary>
	public bool SpecialButton {
		get { return _specialShop.gameObject.activeSelf; }
		set { _specialShop.gameObject.SetActive(value); }
	}
	
	public Action OnBackGarage;
	public Action OnBackCrossmenu;
	
	/// <summary>
	/// Screen to return to when the shop closes. Every opener assigns it only while typePanel is
	/// not Shop, so opening again from inside the shop keeps the screen it was opened from.
	/// </summary>
	eTypePanel lastTypePanel;
	/// <summary>
	/// Balances seen at the last refresh in Update. They start at zero, so the first Update
	/// refreshes if any balance is non-zero.
	/// </summary>
	int lastPrem;
	int lastCoins;
	int lastFuel;
	
	/// <summary>
	/// Header title per screen, filled in Awake. ChangeTypePanel shows only the entry matching the
	/// new screen.
	/// </summary>
	Dictionary<eTypePanel,Text> textDictionary = new Dictionary<eTypePanel, Text>();
	
	#region Main functions
	/// <summary>
	/// Switches the bar to a screen. For example, with Map the back button is shown and the
	/// shop-back and settings buttons are hidden. With Shop only shop-back is shown, and with
	/// Crossmenu only settings is shown.
	/// </summary>
	public void ChangeTypePanel(eTypePanel panel)
	{


		
		foreach (eTypePanel pan in textDictionary.Keys)
		{
			// Titles not assigned in the Inspector are stored as null and skipped here.
			if (textDictionary[pan] != null)
			{
				textDictionary[pan].gameObject.SetActive(panel == pan);
			}
		}


		if (panel == eTypePanel.Crossmenu)
		{
			// GetActiveWindow is read before SetActiveWindow runs, so the offer window's
			// visibility reflects the state before this call. goToShop makes the window open the
			// MegaPack section through SetSpecialOffer.
			specialOffer.gameObject.SetActive(ConfigLoader.ShowMegapacksLevels.GetActiveWindow());
			ConfigLoader.ShowMegapacksLevels.SetActiveWindow();
			specialOffer.goToShop = SetSpecialOffer;
		}
		
		typePanel = panel;
		
		backButton.gameObject.SetActive(panel != eTypePanel.Crossmenu && panel != eTypePanel.Shop);
		backShopButton.gameObject.SetActive(panel == eTypePanel.Shop);
		settingsButton.gameObject.SetActive(panel == eTypePanel.Crossmenu);
	}
	
	/// <summary>
	/// Hides both back buttons without touching typePanel; the next ChangeTypePanel shows them
	/// again.
	/// </summary>
	public void DisableButton()
	{
		backButton.gameObject.SetActive(false);
		backShopButton.gameObject.SetActive(false);
	}
	
	#endregion
	
	
	
	#region MonoFunctions
	void Awake()
	{
		// Disabled while the bar exists and re-enabled in OnDestroy.
		Input.multiTouchEnabled = false;
		// Dictionary.Add throws on a duplicate key, so this setup must run only once per instance.
		textDictionary.Add(eTypePanel.Crossmenu,_texts._crossmenuTxt);
		textDictionary.Add(eTypePanel.Map, _texts._mapTxt);
		textDictionary.Add(eTypePanel.Garage, _texts._garageTxt);
		textDictionary.Add(eTypePanel.Saloon, _texts._saloonTxt);
		textDictionary.Add(eTypePanel.Shop, _texts._shopText);
		
		_newShopPanel.OnBuyProduct += () =>
		{
			UpdatePanel();
		};
		
		// Plain assignment, so any earlier SomethingBought handler is replaced, unlike the += used
		// above.
		_shopPanel.SomethingBought = () => 
		{
			UpdatePanel();
		};
		
		_premButton.onClick.AddListener( () => 
		{
			// The player counts as in a level in the BriefGame, Pause, Game and Revive states; the
			// other currency buttons and SetSpecialOffer use the same test.
			bool playingLevel = MANGameManager.CurrentState == MANGameManager.eStates.BriefGame
				|| MANGameManager.CurrentState == MANGameManager.eStates.Pause
				|| MANGameManager.CurrentState == MANGameManager.eStates.Game
				|| MANGameManager.CurrentState == MANGameManager.eStates.Revive;
			
			if (LogicCrossMenu.Instance != null && LogicCrossMenu.Instance.IsTutorial)
				return;
			
			// From a menu screen the shop opens through a transition. If the shop is already open,
			// or a level is running, only the shop section changes and the title and audio are
			// left alone.
			if (typePanel != eTypePanel.Shop && !playingLevel)
			{
				MANGameManager.Transition(() => 
				{
					// Checked again inside the callback because typePanel is read when the
					// callback runs, and this keeps Shop out of lastTypePanel.
					if (typePanel != eTypePanel.Shop)
						lastTypePanel = typePanel;

					ActiveSoundEffectShop(false);
					
					ChangeTypePanel(eTypePanel.Shop);
					_newShopPanel.SetPanel(SCRShopMagazine.eTypePurchases.Prem);
				});
				
				
			}
			else
			{
				_newShopPanel.SetPanel(SCRShopMagazine.eTypePurchases.Prem);
			}
			
		});
		
		_bluePrintsButton.onClick.AddListener(() => 
		{
			bool playingLevel = MANGameManager.CurrentState == MANGameManager.eStates.BriefGame
				|| MANGameManager.CurrentState == MANGameManager.eStates.Pause
				|| MANGameManager.CurrentState == MANGameManager.eStates.Game
				|| MANGameManager.CurrentState == MANGameManager.eStates.Revive;
			
			
			if (LogicCrossMenu.Instance != null && LogicCrossMenu.Instance.IsTutorial)
				return;
			
			if (typePanel != eTypePanel.Shop && !playingLevel)
			{
				MANGameManager.Transition(() => 
				{
					if (typePanel != eTypePanel.Shop)
						lastTypePanel = typePanel;

					ActiveSoundEffectShop(false);
					
					ChangeTypePanel(eTypePanel.Shop);
					_newShopPanel.SetPanel(SCRShopMagazine.eTypePurchases.BluePrint);
				});
				

			}
			else
			{
				_newShopPanel.SetPanel(SCRShopMagazine.eTypePurchases.BluePrint);
			}
			
			
		});
		
		_btnGarage.onClick.AddListener(() => 
		{
			bool playingLevel = MANGameManager.CurrentState == MANGameManager.eStates.BriefGame
				|| MANGameManager.CurrentState == MANGameManager.eStates.Pause
				|| MANGameManager.CurrentState == MANGameManager.eStates.Game
				|| MANGameManager.CurrentState == MANGameManager.eStates.Revive;
			
			// Unlike the currency buttons, the garage button does nothing at all during a level.
			if ((LogicCrossMenu.Instance != null && LogicCrossMenu.Instance.IsTutorial) || playingLevel)
				return;
			
			if (MANGameManager.CurrentState == MANGameManager.eStates.CrossMenu) 
			{
			
			    // Every branch stops all music, whatever the current state.
			    MusicManager.StopAllMusic();
				
			}
			else if (MANGameManager.CurrentState == MANGameManager.eStates.Saloon)
			{
				MusicManager.StopAllMusic();
			}
			else
			{
					MusicManager.StopAllMusic();
			}
			
			if (_newShopPanel.Active)
			{
				// Closes the shop with no transition, so its title and audio are restored before
				// the garage scene loads.
				ClickBackShopInstantly();
			}			
			
			MANGameManager.StateChange(MANGameManager.eStates.Garage,true);
			MANGameManager.LoadScene(MANGameManager.eScenes.GarageScene, true);
			
			// Records the garage entry on LogicCrossMenu's screen stack.
			LogicCrossMenu.Enters.Push(GUIUpperPanel.eTypePanel.Garage);
			
		});
		
		_coinsButton.onClick.AddListener( () => 
			{
				bool playingLevel = MANGameManager.CurrentState == MANGameManager.eStates.BriefGame
					|| MANGameManager.CurrentState == MANGameManager.eStates.Pause
					|| MANGameManager.CurrentState == MANGameManager.eStates.Game
					|| MANGameManager.CurrentState == MANGameManager.eStates.Revive;
				
				if (LogicCrossMenu.Instance != null && LogicCrossMenu.Instance.IsTutorial)
					return;
				
				
					if (typePanel != eTypePanel.Shop && !playingLevel)
					{
						MANGameManager.Transition(() => 
						{
							if (typePanel != eTypePanel.Shop)
								lastTypePanel = typePanel;

							ActiveSoundEffectShop(false);
						
							ChangeTypePanel(eTypePanel.Shop);
							
						
							_newShopPanel.SetPanel(SCRShopMagazine.eTypePurchases.Coins);
						});
						

					}
					else
					{
						_newShopPanel.SetPanel(SCRShopMagazine.eTypePurchases.Coins);
					}
					
					
			
			
			});
		
		_fuelButton.onClick.AddListener( () => 
			                                {
					bool playingLevel = MANGameManager.CurrentState == MANGameManager.eStates.BriefGame
					|| MANGameManager.CurrentState == MANGameManager.eStates.Pause
					|| MANGameManager.CurrentState == MANGameManager.eStates.Game
					|| MANGameManager.CurrentState == MANGameManager.eStates.Revive;
		
			if (LogicCrossMenu.Instance != null && LogicCrossMenu.Instance.IsTutorial)
				return;
			if (typePanel != eTypePanel.Shop && !playingLevel)
			{
				MANGameManager.Transition(() => 
				{
					if (typePanel != eTypePanel.Shop)
						lastTypePanel = typePanel;

					ActiveSoundEffectShop(false);
					
					ChangeTypePanel(eTypePanel.Shop);
					_newShopPanel.SetPanel(SCRShopMagazine.eTypePurchases.Fuel);
				});
			}
			else
			{
				_newShopPanel.SetPanel(SCRShopMagazine.eTypePurchases.Fuel);
			}
			
				
			
			
		});
		
		_specialShop.onClick.AddListener( () => 
		{
			SetSpecialOffer();		
		});
		
		// Initial visibility comes from the megapack config; UpdatePanel re-applies it on every
		// refresh.
		_specialShop.gameObject.SetActive(ConfigLoader.ShowMegapacksLevels.GetActiveUpperMarker());
		
		_shopPanel.closeButton.onClick.AddListener( () => {if(closedShop!=null)closedShop();	});
		_shopPanel.closeButtonTab.onClick.AddListener( () => {if(closedShop!=null)closedShop();	});

		// Purchases in the old shop play the counting-up animation here.
		_shopPanel.AnimationPlayDelegate+= _shopPanelAnimationUpPlay;
		
		UpdatePanel();
		
		
		backShopButton.onClick.AddListener( () => 
		{
			ClickBackShop();
		});
		
		
		_shopPanel.onClose +=CloseShop;
		
		
		
		
	}


	/// <summary>
	/// Opens the shop on the MegaPack section. Inside the transition it looks up the megapacks for
	/// the number of won levels and selects the last one. For example, three entries select card 2.
	/// An empty list keeps the shop's default card. In the shop or during a level it only switches
	/// the section, without choosing a card.
	/// </summary>
	void SetSpecialOffer()
	{
		bool playingLevel = MANGameManager.CurrentState == MANGameManager.eStates.BriefGame
			|| MANGameManager.CurrentState == MANGameManager.eStates.Pause
			|| MANGameManager.CurrentState == MANGameManager.eStates.Game
			|| MANGameManager.CurrentState == MANGameManager.eStates.Revive;
			
		if (LogicCrossMenu.Instance != null && LogicCrossMenu.Instance.IsTutorial)
			return;
			
		if (typePanel != eTypePanel.Shop && !playingLevel)
		{
			MANGameManager.Transition(() => 
			{
				if (typePanel != eTypePanel.Shop)
					lastTypePanel = typePanel;
				
				ActiveSoundEffectShop(false);
				
				ChangeTypePanel(eTypePanel.Shop);
				_newShopPanel.SetPanel(SCRShopMagazine.eTypePurchases.MegaPack);

				List<int> arrIndex = ConfigLoader.ShowMegapacksLevels.GetShowMegapack
					(ProgressCokies.levels.CountWonLevels);

				if (arrIndex.Count == 0) return;

				_newShopPanel.SetIndexMegaCards(arrIndex.Count-1);
			});
			
			
		}
		else
		{
			_newShopPanel.SetPanel(SCRShopMagazine.eTypePurchases.MegaPack);
		}
	}
	
	
	/// <summary>
	/// The getter reads only the coins button. The setter changes the blueprint, fuel, premium and
	/// coins buttons, but not the garage or special buttons.
	/// </summary>
	public bool ButtonsInteractable
	{
		get
		{
			return _coinsButton.interactable;
		}
		set
		{
			_bluePrintsButton.interactable = _fuelButton.interactable = _premButton.interactable = _coinsButton.interactable = value;
		}
	}
	
	
	/// <summary>
	/// Picks the shop card to preselect for a shortfall of needValue. Blueprint and car types
	/// return fixed indices without reading any balance. Coins, Fuel and Prem read the current
	/// balance. Any other typeBuy leaves the balance at 0.
	/// </summary>
	public int IndexBuyProduct(SCRShopMagazine.eTypePurchases  typePurchase, int needValue, SCRShopMagazine.eTypeShopBuy typeBuy)
	{
		int value = 0;
		int mayNeed = 0;	
		
		SCRShopMagazine.PuschasesType purchases = ConfigLoader.NewShop.values.Find((SCRShopMagazine.PuschasesType w) => w.typeBuy == typePurchase );
		
		
		switch (typeBuy)
		{
		case SCRShopMagazine.eTypeShopBuy.Coins:
			value = ProgressCokies.shop.money;
			break;
		case SCRShopMagazine.eTypeShopBuy.Fuel:
			value = ProgressCokies.progressGame.CountFuel;
			break;
		case SCRShopMagazine.eTypeShopBuy.Prem:
			value = ProgressCokies.shop.premMoney;
			break;
		case SCRShopMagazine.eTypeShopBuy.BluePrintArmor:
			return 1;
		case SCRShopMagazine.eTypeShopBuy.BluePrintEngine:
			return 2;
		case SCRShopMagazine.eTypeShopBuy.BluePrintFuel:
			return 3;
		case SCRShopMagazine.eTypeShopBuy.BluePrintRocket:
			return 0;
		case SCRShopMagazine.eTypeShopBuy.BlueCar2:
			return 0;
		case SCRShopMagazine.eTypeShopBuy.BlueCar3:
			return 1;
		case SCRShopMagazine.eTypeShopBuy.BlueCar4:
			return 2;
		case SCRShopMagazine.eTypeShopBuy.BlueCar5:
			return 3;
		}
		
		// Shortfall: for example, needing 500 coins while holding 200 gives 300.
		mayNeed = needValue - value;
		
		
		if (typeBuy != SCRShopMagazine.eTypeShopBuy.Prem)
		{
			// Finds the first card whose first amount exceeds the shortfall. With card amounts
			// 100, 250 and 600 and a shortfall of 300, this returns 2 for coins, or 3 for fuel
			// because fuel indices are shifted by one.
			for (int i = 0; i < purchases.values.Count; i++)
			{
				if (mayNeed < purchases.values[i].TypeAndValue[0].value)
				{
					return (typePurchase == SCRShopMagazine.eTypePurchases.Fuel) ? i+1 : i;
				}
			}
		}
		else
		{
			// Premium scans from the last card down and returns the highest card whose amount
			// exceeds the shortfall. Card 0 becomes 1 once the player has any recorded purchases.
			for (int i = purchases.values.Count-1; i >= 0; i--)
			{
				
				if (mayNeed < purchases.values[i].TypeAndValue[0].value)
				{
					return (i == 0 && ProgressCokies.progressGame.countBuys>0) ? i+1 : i;
				}
				
			}
		}

		// No card covers the shortfall: returns the last index, or the card count for fuel because
		// of the same one-card shift.
		return (typePurchase != SCRShopMagazine.eTypePurchases.Fuel) ? purchases.values.Count-1 : purchases.values.Count;

	}
	
	public void SetShopIndexCard(int index)
	{	
		_newShopPanel.SetIndexCards(index);
		
	}
	
	
	
	
	/// <summary>
	/// Counts a text from startValue to startValue+plusMoney over time seconds of unscaled time, so
	/// it also runs when the timescale is zero. Each frame lerps from the current shown value,
	/// which eases the count. For example, 100 plus 50 after a first 0.1 s frame of 0.7 s shows
	/// 107. On the last pass the fraction reaches 1 or more, Lerp clamps it, and the exact target
	/// is written.
	/// </summary>
	IEnumerator SetNumberTexts(Text text, int startValue, int plusMoney, float time, bool isFuel = false)
	{
		float currentTime = 0;
		int mymoney = startValue;
		while (currentTime<time)
		{
			currentTime+= Time.unscaledDeltaTime;
			
			mymoney= (int)Mathf.Lerp(mymoney,startValue+plusMoney,currentTime/time);
			
			text.text = mymoney.ToString();
			
			
			yield return new WaitForEndOfFrame();
		}
		
	}
	
	#region oldMagazine
	/// <summary>
	/// With false, pauses all audio. With true, starts the music of lastTypePanel and resumes. Shop
	/// has no case, so nothing resumes if lastTypePanel is Shop.
	/// </summary>
	void ActiveSoundEffectShop(bool active)
	{
		if (active)
		{
			switch (lastTypePanel)
			{
			case eTypePanel.Crossmenu:
	
				MusicManager.SetInterfaceMusic();
				MusicManager.OnFireCrossmenu();
				AudioManager.instance.Resume();
				break;
				
			case eTypePanel.Garage:
				MusicManager.GarageBackMusic();			
				AudioManager.instance.Resume();
				break;
				
			case eTypePanel.Map:
				MusicManager.MapBackMusic();
				AudioManager.instance.Resume();
				break;
				
			case eTypePanel.Saloon:
				MusicManager.SaloonMusicBack();
				AudioManager.instance.Resume();
				break;
				
			}
		}
		else
			AudioManager.instance.Pause();
	}
	
	
	/// <summary>
	/// For each entry, plays the decrease animation and counts down from balance+count to the
	/// balance, since ProgressCokies already holds the reduced value. Premium only animates. Fuel
	/// skips the count while fuel is infinite. UpdatePanel writes the final values at once, and the
	/// coroutines then redraw the count over 0.7 s, ending at the same numbers.
	/// </summary>
	public void	_shopPanelAnimationDownPlay(List<GUIShopPanel.UpAnimation> _downList)
	{
		for (int i = 0; i < _downList.Count; i++)
		{
			switch (_downList[i].type) 
			{
			case GUIShopPanel.eTypePanel.BlArror:
				_animation._armorAdd.SetTrigger("MinusValue");		
				StartCoroutine(SetNumberTexts(_texts._blueArmorTxt,ProgressCokies.shop.bluePrintArmor+_downList[i].count,-_downList[i].count,0.7f));
				break;
				
			case GUIShopPanel.eTypePanel.BlDamege:
				_animation._damageAdd.SetTrigger("MinusValue");	
				StartCoroutine(SetNumberTexts(_texts._blueDamageTxt,ProgressCokies.shop.bluePrintDamage+_downList[i].count,-_downList[i].count,0.7f));
				break;
				
			case GUIShopPanel.eTypePanel.BlEngine:
				_animation._engineAdd.SetTrigger("MinusValue");	
				StartCoroutine(SetNumberTexts(_texts._blueEngineTxt,ProgressCokies.shop.bluePrintSpeed+_downList[i].count,-_downList[i].count,0.7f));
				break;
				
			case GUIShopPanel.eTypePanel.BlFuel:
				_animation._blfuelAdd.SetTrigger("MinusValue");	
				StartCoroutine(SetNumberTexts(_texts._blueFuelTxt,ProgressCokies.shop.bluePrintFuel+_downList[i].count,-_downList[i].count,0.7f));
				break;
				
			case GUIShopPanel.eTypePanel.Coins:
				_animation._coinsAdd.SetTrigger("MinusValue");	
				StartCoroutine(SetNumberTexts(_texts._moneyTxt,ProgressCokies.shop.money+_downList[i].count,-_downList[i].count,0.7f));
				break;
				
			case GUIShopPanel.eTypePanel.Fuel:
				_animation._fuelAdd.SetTrigger("MinusValue");	
				if (!ProgressCokies.progressGame.InfinityFuel)
					StartCoroutine(SetNumberTexts(_texts._fuelTxt,ProgressCokies.progressGame.CountFuel+_downList[i].count,-_downList[i].count,0.7f,true));
				break;
				
			case GUIShopPanel.eTypePanel.Premium:
				_animation._premAdd.SetTrigger("MinusValue");	
				break;
				
			}
			
			
		}
		UpdatePanel();
	}
	
	/// <summary>
	/// Mirror of the decrease handler: counts up from balance-count to the balance that already
	/// includes the added amount.
	/// </summary>
	public void _shopPanelAnimationUpPlay(List<GUIShopPanel.UpAnimation> _uplist)
	{
		for (int i = 0; i < _uplist.Count; i++)
		{
			switch (_uplist[i].type) 
			{
			case GUIShopPanel.eTypePanel.BlArror:
				_animation._armorAdd.SetTrigger("AddValue");		
				StartCoroutine(SetNumberTexts(_texts._blueArmorTxt,ProgressCokies.shop.bluePrintArmor-_uplist[i].count,_uplist[i].count,0.7f));
				break;
				
			case GUIShopPanel.eTypePanel.BlDamege:
				_animation._damageAdd.SetTrigger("AddValue");	
				StartCoroutine(SetNumberTexts(_texts._blueDamageTxt,ProgressCokies.shop.bluePrintDamage-_uplist[i].count,_uplist[i].count,0.7f));
				break;
				
			case GUIShopPanel.eTypePanel.BlEngine:
				_animation._engineAdd.SetTrigger("AddValue");	
				StartCoroutine(SetNumberTexts(_texts._blueEngineTxt,ProgressCokies.shop.bluePrintSpeed-_uplist[i].count,_uplist[i].count,0.7f));
				break;
				
			case GUIShopPanel.eTypePanel.BlFuel:
				_animation._blfuelAdd.SetTrigger("AddValue");	
				StartCoroutine(SetNumberTexts(_texts._blueFuelTxt,ProgressCokies.shop.bluePrintFuel-_uplist[i].count,_uplist[i].count,0.7f));
				break;
				
			case GUIShopPanel.eTypePanel.Coins:
				_animation._coinsAdd.SetTrigger("AddValue");	
				StartCoroutine(SetNumberTexts(_texts._moneyTxt,ProgressCokies.shop.money-_uplist[i].count,_uplist[i].count,0.7f));
				break;
				
			case GUIShopPanel.eTypePanel.Fuel:
				_animation._fuelAdd.SetTrigger("AddValue");	
				if (!ProgressCokies.progressGame.InfinityFuel)
					StartCoroutine(SetNumberTexts(_texts._fuelTxt,ProgressCokies.progressGame.countFuel-_uplist[i].count,_uplist[i].count,0.7f));
				break;
				
			case GUIShopPanel.eTypePanel.Premium:
				_animation._premAdd.SetTrigger("AddValue");	
				StartCoroutine(SetNumberTexts(_texts._premiumTxt,ProgressCokies.shop.premMoney-_uplist[i].count,_uplist[i].count,0.7f));
				break;
				
			}
			
			
		}
		
		UpdatePanel();
	}
	#endregion
	
	
	
	/// <summary>
	/// Leaves the shop through a transition, restoring the saved screen's music and title before
	/// the shop closes.
	/// </summary>
	public void ClickBackShop()
	{
		MANGameManager.Transition(() => 
		{	
			ActiveSoundEffectShop(true);

			ChangeTypePanel(lastTypePanel);
	
			
			_newShopPanel.CloseShop();
		});
	}
	
	
	
	/// <summary>
	/// Same steps as ClickBackShop with no transition, for callers that change scene right after,
	/// such as the garage button.
	/// </summary>
	public void ClickBackShopInstantly()
	{		
		ActiveSoundEffectShop(true);

		ChangeTypePanel(lastTypePanel);


		_newShopPanel.CloseShop();
		
	}
	
	// MONITORING
	void Update()
	{
		// Polls the three balances so changes made elsewhere reach the texts. Blueprint counts are
		// refreshed only when one of these changes or a shop callback fires.
		if (lastPrem!=ProgressCokies.shop.premMoney || lastCoins!=ProgressCokies.shop.money || lastFuel!=ProgressCokies.progressGame.CountFuel)
		{
			lastCoins = ProgressCokies.shop.money;
			lastPrem = ProgressCokies.shop.premMoney;
			lastFuel = ProgressCokies.progressGame.CountFuel;
			UpdatePanel();
		}
		
		// The fuel gauge fill is copied every frame, whether or not the balances changed.
		_fuelImage.fillAmount = GlobalGame.Instance.ProggressFill;



	}
	
	/// <summary>
	/// Waits 0.2 s of unscaled time, then opens the shop with the same steps as the buttons. The
	/// last two lines index TextFuel 0 and 1, so that array needs at least two entries.
	/// </summary>
	IEnumerator OpenShopAfterDelay()
	{
		float currentTime = 0;
		float maxTime = 0.2f;
		
		while(currentTime < maxTime)
		{
			currentTime+= Time.unscaledDeltaTime;
			
			yield return new WaitForEndOfFrame();
		}


		if (typePanel != eTypePanel.Shop)
			lastTypePanel = typePanel;


		ActiveSoundEffectShop(false);

		ChangeTypePanel(eTypePanel.Shop);
		
		
		if (OpenInAwake == GUIShopPanel.eTypePanel.Fuel)
		{
			_newShopPanel.SetPanel(SCRShopMagazine.eTypePurchases.Fuel);
		}
		else if (OpenInAwake == GUIShopPanel.eTypePanel.Premium)
		{
			_newShopPanel.SetPanel(SCRShopMagazine.eTypePurchases.Prem);
		}
		
		OpenInAwake = GUIShopPanel.eTypePanel.None;
		
		_shopPanel.TextFuel[0].gameObject.SetActive(false);
		_shopPanel.TextFuel[1].gameObject.SetActive(true);
		
		
		
	}
	
	void Start()
	{
		// Only a request stored in OpenInAwake before this object starts opens the shop
		// automatically.
		if (OpenInAwake != GUIShopPanel.eTypePanel.None)
		{
			StartCoroutine(OpenShopAfterDelay());
		}
	}
	
	
	public void SetGarageView(bool show, bool up)
	{
		_btnGarage.gameObject.SetActive(show);
		_garageUpgrade.SetActive(up);
	}
	
	/// <summary>
	/// Writes every counter from ProgressCokies. When fuel is infinite it hides the fuel number and
	/// shows the infinity marker instead.
	/// </summary>
	public void UpdatePanel()
	{
		_texts._moneyTxt.text = ProgressCokies.shop.Money.ToString();
		_texts._premiumTxt.text = ProgressCokies.shop.premMoney.ToString();
		_texts._fuelTxt.text = ProgressCokies.progressGame.CountFuel.ToString();
		_texts._blueArmorTxt.text = ProgressCokies.shop.bluePrintArmor.ToString();
		_texts._blueDamageTxt.text = ProgressCokies.shop.bluePrintDamage.ToString();
		_texts._blueEngineTxt.text = ProgressCokies.shop.bluePrintSpeed.ToString();
		_texts._blueFuelTxt.text = ProgressCokies.shop.bluePrintFuel.ToString();
		_texts._fuelTxt.gameObject.SetActive(!ProgressCokies.progressGame.InfinityFuel);
		
		_fuelInfinity.SetActive(ProgressCokies.progressGame.InfinityFuel);
		
		_specialShop.gameObject.SetActive(ConfigLoader.ShowMegapacksLevels.GetActiveUpperMarker());
		
	}
	
	void CloseShop()
	{
		UpdatePanel();
	}
	
	/// <summary>
	/// Entry point for other code to open the shop at a section. A needValue of 0 leaves the card
	/// unchosen. Otherwise IndexBuyProduct picks the card, using the caller's typeBuy for blueprint
	/// sections and the matching currency for the rest. Unlike the buttons, it has no tutorial or
	/// level check.
	/// </summary>
	public void OpenWindowShop (GUIShopPanel.eTypePanel pan, int needValue = 0, SCRShopMagazine.eTypeShopBuy typeBuy = SCRShopMagazine.eTypeShopBuy.Coins)
	{
		Debug.Log("ololo is open " + pan);
		
		MANGameManager.Transition(() => 
		{
			if (typePanel != eTypePanel.Shop)
				lastTypePanel = typePanel;
			
			ActiveSoundEffectShop(false);
			
			ChangeTypePanel(eTypePanel.Shop);
			
			switch (pan)
			{
			case GUIShopPanel.eTypePanel.Blueprints:
				_newShopPanel.SetPanel(SCRShopMagazine.eTypePurchases.BluePrint);
				
				if (needValue!=0)
					_newShopPanel.SetIndexCards(IndexBuyProduct(SCRShopMagazine.eTypePurchases.BluePrint, needValue, typeBuy));
				break;
				
			case GUIShopPanel.eTypePanel.Coins:
				_newShopPanel.SetPanel(SCRShopMagazine.eTypePurchases.Coins);
				
				if (needValue!=0)
					_newShopPanel.SetIndexCards(IndexBuyProduct(SCRShopMagazine.eTypePurchases.Coins, needValue, SCRShopMagazine.eTypeShopBuy.Coins));
				break;
				
			case GUIShopPanel.eTypePanel.Fuel:
				_newShopPanel.SetPanel(SCRShopMagazine.eTypePurchases.Fuel);
				
				if (needValue!=0)
					_newShopPanel.SetIndexCards(IndexBuyProduct(SCRShopMagazine.eTypePurchases.Fuel, needValue, SCRShopMagazine.eTypeShopBuy.Fuel));
				break;
				
			case GUIShopPanel.eTypePanel.Premium:
				_newShopPanel.SetPanel(SCRShopMagazine.eTypePurchases.Prem);
				
				if (needValue!=0)
					_newShopPanel.SetIndexCards(IndexBuyProduct(SCRShopMagazine.eTypePurchases.Prem, needValue, SCRShopMagazine.eTypeShopBuy.Prem));
				break;
				
			case GUIShopPanel.eTypePanel.CarsBluePrints:
				_newShopPanel.SetPanel(SCRShopMagazine.eTypePurchases.CarsBluePrints);
				
				if (needValue!=0)
					_newShopPanel.SetIndexCards(IndexBuyProduct(SCRShopMagazine.eTypePurchases.CarsBluePrints, needValue, typeBuy));
				break;
			}

		});
	}
	
	#endregion
	public bool ActivePlus
	{
		set
		{
			// Shows or hides every plus marker at once; the property cannot be read.
			for (int i = 0; i < PlusObjects.Length; i++)
			{
				PlusObjects[i].gameObject.SetActive(value); 
			}
		}
	}
	


	void OnDestroy()
	{
		// Clearing the cache makes Instance search again, which matters when a new scene brings
		// its own bar.
		_instance = null;
		Input.multiTouchEnabled = true;
	}
#region UpperBarInfo
	/// <summary>
	/// Animators assigned in the Inspector. The handlers above fire AddValue or MinusValue triggers
	/// on them.
	/// </summary>
	[Serializable]
	public struct UpperBarAnimation
	{
		public Animator _coinsAdd;
		public Animator _premAdd;
		public Animator _fuelAdd;
		public Animator _damageAdd;
		public Animator _armorAdd;
		public Animator _engineAdd;
		public Animator _blfuelAdd;

	}
	
	/// <summary>
	/// Text references assigned in the Inspector. The first five are the screen titles keyed in
	/// Awake; the rest show balances.
	/// </summary>
	[Serializable]
	public struct UpperBarTexts
	{	
		public Text _saloonTxt;
		public Text _mapTxt;
		public Text _crossmenuTxt;
		public Text _garageTxt;
		public Text _shopText;
		public Text _moneyTxt;
		public Text _premiumTxt;
		public Text _fuelTxt;
		public Text _blueArmorTxt;
		public Text _blueFuelTxt;
		public Text _blueEngineTxt;
		public Text _blueDamageTxt;
	}

	/// <summary>
	/// Screens the bar can show. Shop is used while the shop is open, and lastTypePanel keeps the
	/// screen to return to.
	/// </summary>
	public enum eTypePanel
	{
		Saloon,
		Map,
		Crossmenu,
		Garage,
		Shop,
	}

	/// <summary>
	/// These setters write text directly without touching ProgressCokies, so the next UpdatePanel
	/// replaces what they show.
	/// </summary>
	public float Money { set { _texts._moneyTxt.text = value.ToString(); } }
	public float Premium { set { _texts._premiumTxt.text = value.ToString(); } }
	public int BlArmor { set { _texts._blueArmorTxt.text = value.ToString(); } }
	public int BlDamage { set { _texts._blueDamageTxt.text = value.ToString(); } }
	public int BlFuel { set { _texts._blueFuelTxt.text = value.ToString(); } }
	public int BlEngine { set { _texts._blueEngineTxt.text = value.ToString(); } }
	
	
	#endregion

}
