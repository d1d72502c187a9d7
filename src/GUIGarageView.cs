/*
 * Runs the garage screen: it holds the widgets for four stat rows (Damage, Armor, Speed, Fuel),
 * the blueprint and build panel, the buy panels and a pool of timed-upgrade slots. Button presses
 * go to GUIGarageModel, either directly or through the upgradeButton and boostButton events. The
 * model then pushes state back through the public Set methods. Init must run once before any
 * method that indexes upItems. Whenever GUIGarageModel.ShowTutorial equals upgradeCar at call
 * time, the tutorial copies of the panels, slots and bricks are used instead of the normal ones.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

public class GUIGarageView : MonoBehaviour {
	 
	/// <summary>
	/// Maps each stat key to its widget row. Only Init fills it, so a method that indexes a key
	/// before Init throws KeyNotFoundException, and a second Init call throws on the duplicate Add.
	/// </summary>
	private Dictionary<string, GarageUpgradeItem> upItems = new Dictionary<string, GarageUpgradeItem>();

	public delegate void OnButtonEvent(string key);
	/// <summary>
	/// UpgradeClicked raises this with the row's key. The null check there means having no
	/// subscriber is fine.
	/// </summary>
	public event OnButtonEvent upgradeButton;
	public event OnButtonEvent setButton;
	/// <summary>
	/// Raised through OnBoostButton when any slot in either pool reports a boost press.
	/// </summary>
	public event OnButtonEvent boostButton; 

	[Header("Texts")]
	public Text CounterBl;

	[Header("Buttons")]
	public Button previewButton;

	[System.Serializable]
	public class GarageUpgradeItem {
		public Image progressBar;
		public Image progressGet; 
		public Button button;
		public Button buttonTutorial;
		public Slider border;
		public GUIGarageBricks bricks;
		public GUIGarageBricks bricksTutorial;
		public Text progressText;
	}
	[Header("GameObject")]
	public GameObject progresses;
	public GameObject NameCars;
	public GameObject FamilyPortrateParent;
	public GameObject TapToContinueParent;
	public GameObject WindowSuccess;
	public GameObject[] ChildsUpgrades;
	public GameObject SwipeObject;

	/// <summary>
	/// Root of the upgrade rows. SetBluePrintProgress hides it while blueprints are shown, and
	/// ActiveUpgrades reads and sets it directly.
	/// </summary>
	[SerializeField]private GameObject _upgrades;
	public GameObject UpgradeTutorials;
	public GameObject TutorialArrow;

	[Header("Scrits")]
	public GUIGarageModel model;
	public GUIGarageBayPrem premWindow;
	public BluePrintSection[] blueprint;
	[System.Serializable]
	public class BluePrintSection
	{
		public GameObject mainGo;
		public Transform arts;
	}

	/// <summary>
	/// Pool of timed-upgrade slots. A slot counts as free while it is not Activated. infosTutorial
	/// is the matching pool used in tutorial mode.
	/// </summary>
	[SerializeField]private GUIGarageBuyInfo[] infos;
	[SerializeField]private GUIGarageBuyInfo[] infosTutorial;

	[SerializeField]private GUIGarageCarSelect _garageSelect; 
	[SerializeField]private GUIGarageBuyPanel _buyPanel;
	[SerializeField]private GUIGarageBuyPanel _buyPanelTutorial;
	public GUIGarageStar Stars;
	public GUIDialogueController dialogue;
	public GUIRateUs rateusWindow;
	 

	public bool BlockAnim = false;
	public GUIDataTutorial tutorialData;

	[Header("Others")]
	[SerializeField]private ParticleSystem _system;
	[SerializeField]private CanvasGroup canvasUpgrades;
	public CanvasGroup alphaPortrate;
	public CanvasGroup alphaTutorial;
	public ParticleSystem _upgParticle;

	[Header("Upgrade item")]
	[SerializeField]private Text fuelCost;
	
	[SerializeField]private GarageUpgradeItem _damageUpgrade;
	[SerializeField]private GarageUpgradeItem _armorUpgrade;
	[SerializeField]private GarageUpgradeItem _speedUpgrade;
	[SerializeField]private GarageUpgradeItem _fuelUpgrade;

	[Header("Animator")]
	public Animator FamilyPortrate;
	public Animator _animatorTutorial;

	[Header("New BluePrint")]
	public Image[] CarsCard;
	public Button constructBtn;
	public Button BuyBtn;
	public Button buildBtn;
	public Button shopBluePrint;
	public Image Bar;
	public Image TimerBar;
	public Text BarText;
	public Text CounterText;
	public Text PriceText;
	public GameObject ParentBl;
	public GameObject ParentBar;
	public GameObject ParentCounter;
	public GameObject SimpleCard;
	public GameObject GoldCard;
	public GameObject blueprintGO;
	public GameObject[] CarNames;

	/// <summary>
	/// Handles of the running bar coroutines, kept so the next SetProgress or SetBordersProgress
	/// call can stop the previous animation before starting its own.
	/// </summary>
	private IEnumerator progressBarRoutine;
	private IEnumerator progressBarGetRoutine;

	/// <summary>
	/// Does nothing once the current car has at least its configured blueprint count. Otherwise car
	/// index 1 to 4 maps to BlueCar2 to BlueCar5; for example, car 3 opens BlueCar4. Any other
	/// index keeps the default BlueCar2.
	/// </summary>
	private void OpenBluePrintShop ()
	{
		int currentCarInd = GUIGarageModel.currentCar;
		if (ProgressCokies.shop.cars [currentCarInd].BluePrint >= ConfigLoader.CarUpgrade.Cars [currentCarInd].CountBluePrint)
			return;
		
		SCRShopMagazine.eTypeShopBuy _typeBuy = SCRShopMagazine.eTypeShopBuy.BlueCar2;
		switch (currentCarInd) {
		case 1:
			_typeBuy = SCRShopMagazine.eTypeShopBuy.BlueCar2;
			break;
		case 2:
			_typeBuy = SCRShopMagazine.eTypeShopBuy.BlueCar3;
			break;
		case 3:
			_typeBuy = SCRShopMagazine.eTypeShopBuy.BlueCar4;
			break;
		case 4:
			_typeBuy = SCRShopMagazine.eTypeShopBuy.BlueCar5;
			break;
		}
		GUIUpperPanel.Instance.OpenWindowShop (GUIShopPanel.eTypePanel.CarsBluePrints, 1, _typeBuy);
	}

	public void Init(GameObject[] cars) {
		upItems.Add("Damage", _damageUpgrade);
		upItems.Add("Armor", _armorUpgrade);
		upItems.Add("Speed", _speedUpgrade);
		upItems.Add("Fuel", _fuelUpgrade);

		foreach (var key in upItems.Keys) {
			// Each listener captures its own copy of the key, so a click reports the row that was
			// actually pressed.
			var localKey = key;
			upItems [key].button.onClick.AddListener (() => {
				UpgradeClicked(localKey);				
			});

			// Only the Armor tutorial button gets a listener, and only if the tutorial is already
			// active when Init runs.
			if (GUIGarageModel.ShowTutorial == GUIDataTutorial.eTypeTurorial.upgradeCar && key == "Armor")
			{
				upItems [key].buttonTutorial.onClick.AddListener (() => {
					UpgradeClicked(localKey);				
				});
			}
		}


		// Slots start hidden. Both pools send set and boost presses to the same handlers, so the
		// model cannot tell them apart.
		foreach (var item in infos) {
			item.OnSetPressed += OnSetUpgrade;
			item.OnBoostPressed+=OnBoostButton;
			item.gameObject.SetActive (false);
		}

		foreach (var item in infosTutorial)
		{
			item.OnSetPressed += OnSetUpgrade;
			item.OnBoostPressed+=OnBoostButton;
			item.gameObject.SetActive (false);
		}

		_garageSelect.Init (cars);
		// SkinnerCars comes from _garageSelect, which is filled by the Init call just above, so
		// that order matters. Any exception in this loop is swallowed, so the wiring below still
		// runs.
		try{
		for (int i = 0; i < cars.Length; i++) {
			if (i < ProgressCokies.shop.cars.Length) {
				if (ProgressCokies.shop.cars[i].bought == false) {
					// Only cars marked as bought keep the Animator on their second child enabled.
					SkinnerCars [i].transform.GetChild (1).GetComponent<Animator> ().enabled = false;
				} else
					SkinnerCars [i].transform.GetChild (1).GetComponent<Animator> ().enabled = true;
			}
		}
		}
		catch{}
		_garageSelect.scrollSnap.OnChange += Changed;
		_buyPanel.OnBuy += OnBought;

		_buyPanelTutorial.OnBuy += OnBought;
		// Plain assignment replaces any earlier onClose handlers, then the alpha reset is
		// appended, so ClosedBuy runs before the rows become visible again. The tutorial panel
		// only gets ClosedBuy.
		_buyPanel.onClose = model.ClosedBuy;
		_buyPanel.onClose += SetAlphaUpgradeStats;

		_buyPanelTutorial.onClose += model.ClosedBuy;

		// Construct and build pass null to the model. Boost build time takes no argument.
		constructBtn.onClick.AddListener (()=>{
			model.BluePrintCheck(null);
		});
		BuyBtn.onClick.AddListener (()=>{
			model.BoostBuildTime();
		});
		buildBtn.onClick.AddListener (()=>{
			model.SetCarBought(null);
		});

		previewButton.onClick.AddListener (()=>{
			model.PreviewModeChange(true);
		});

		shopBluePrint.onClick.AddListener (OpenBluePrintShop);
	}

	

	public void SetFuelCost(int cost) {
		fuelCost.text = cost.ToString();
	}


	public void GoToCar(int car) {
		_garageSelect.scrollSnap.SetPositionImmediate(car);
	}

	public void SetAlphaUpgradeStats()
	{
		canvasUpgrades.alpha = 1;
	}

	/// <summary>
	/// Indexes at or beyond the skinner count are ignored. When enabling, y is raised relative to
	/// its current value, so repeated calls add up: y 2 with plusPosition 0.5 becomes 2.5, then 3.
	/// </summary>
	public void ActiveCarInGarage(int index, bool state, float plusPosition = 0)
	{
        if(index < _garageSelect.carSkinners.Count)
		{
            _garageSelect.carSkinners[index].gameObject.SetActive(state);
            if (state)
            {
                _garageSelect.carSkinners[index].gameObject.transform.localPosition = new Vector3(_garageSelect.carSkinners[index].gameObject.transform.localPosition.x, _garageSelect.carSkinners[index].gameObject.transform.localPosition.y + plusPosition, _garageSelect.carSkinners[index].gameObject.transform.localPosition.z);
            }
        }
	}

	private void OnBought(int needB, int currentB, int current, string key, string name) {
		model.Bought(needB, currentB, current, key, name);
	}

	private void OnBoostButton(string key) {
		if (boostButton != null) {
			boostButton (key);
		}
	}

	/// <summary>
	/// Each row shows "current/max"; for example, damage 3 and maxDamage 10 give "3/10".
	/// </summary>
	public void SetTextProgress(float damage, float maxDamage, float armor, float maxArmor, float speed,float maxSpeed, float fuel,float maxFuel){
		upItems ["Damage"].progressText.text = String.Format ("{0}/{1}", damage, maxDamage);
		upItems ["Armor"].progressText.text = String.Format ("{0}/{1}", armor, maxArmor);
		upItems ["Speed"].progressText.text = String.Format ("{0}/{1}", speed, maxSpeed);
		upItems ["Fuel"].progressText.text = String.Format ("{0}/{1}", fuel, maxFuel);
	}

	public void SetProgress(float damage, float armor, float speed, float fuel, float time) {
		// A time of zero sets the bars at once. Otherwise the bars animate. The running animation
		// is stopped first either way, so two writers never set the same bars.
		if (progressBarRoutine != null) {
			StopCoroutine (progressBarRoutine);
		}
		if (time == 0) {
			upItems ["Damage"].progressBar.fillAmount = damage;
			upItems ["Armor"].progressBar.fillAmount = armor;
			upItems ["Speed"].progressBar.fillAmount = speed;
			upItems ["Fuel"].progressBar.fillAmount = fuel;


		} else {
			// The handle is stored so the next call can stop this animation.
			progressBarRoutine = ProgressTime(damage, armor, speed, fuel, time);
			StartCoroutine(progressBarRoutine);
		}
	}

	/// <summary>
	/// Same stop-then-set-or-animate pattern as SetProgress, applied to the border sliders with its
	/// own coroutine handle.
	/// </summary>
	public void SetBordersProgress(float damage, float armor, float speed, float fuel, float time) {
		if (progressBarGetRoutine != null) {
			StopCoroutine (progressBarGetRoutine);
		}
		if (time == 0) {
			upItems ["Damage"].border.value = damage;
			upItems ["Armor"].border.value = armor;
			upItems ["Speed"].border.value = speed;
			upItems ["Fuel"].border.value = fuel;
		} else {
			progressBarGetRoutine = ProgressBorderTime(damage, armor, speed, fuel, time);
			StartCoroutine(progressBarGetRoutine);
		}
	}
	/// <summary>
	/// Shows the overlay only on the row whose key matches and hides the rest. An unknown key hides
	/// every overlay and sets no fill.
	/// </summary>
	public void SetProgressGet(string key, float value) {
		foreach (var k in upItems.Keys) {
			upItems [k].progressGet.gameObject.SetActive (key == k);
		}

		if (upItems.ContainsKey (key)) {
			upItems [key].progressGet.fillAmount = value;
		}
	}

	/// <summary>
	/// Unlike SetProgressGet, this leaves the other rows' overlays as they are, so several can be
	/// visible at once.
	/// </summary>
	public void SetModeProgressGet(string key, float value) {
		if (upItems.ContainsKey (key)) {
			Debug.Log ("active key " + key);
			upItems [key].progressGet.gameObject.SetActive (true);
			upItems [key].progressGet.fillAmount = value;
		}
	}

	public void ClearProgressSet()
	{
		foreach (var k in upItems.Keys) {
			upItems [k].progressGet.gameObject.SetActive (false);
		}
	}
	public void SetTutorialArrowBack()
	{
		TutorialArrow.gameObject.SetActive (true);
	}

	/// <summary>
	/// Each frame lerps from the slider's current value toward the target with t equal to elapsed
	/// time divided by duration. Because the start point moves, the motion eases out. On the last
	/// frame t is at least 1, and Mathf.Lerp clamps it, so the slider lands exactly on the target.
	/// </summary>
	private IEnumerator ProgressBorderTime(float damage, float armor, float speed, float fuel, float time) {
		float currentTime = 0;

		while (currentTime < time) {
			currentTime += Time.deltaTime;

			upItems ["Damage"].border.value = Mathf.Lerp (upItems ["Damage"].border.value, damage, currentTime / time);
			upItems ["Armor"].border.value = Mathf.Lerp (upItems ["Armor"].border.value, armor, currentTime / time);
			upItems ["Speed"].border.value = Mathf.Lerp (upItems ["Speed"].border.value, speed, currentTime / time);
			upItems ["Fuel"].border.value = Mathf.Lerp (upItems ["Fuel"].border.value, fuel, currentTime / time);

			yield return new WaitForEndOfFrame ();
		}
	}

	/// <summary>
	/// Same eased approach as ProgressBorderTime, applied to the fill amounts. The final frame sets
	/// each bar exactly to its target.
	/// </summary>
	private IEnumerator ProgressTime(float damage, float armor, float speed, float fuel, float time) {
		float currentTime = 0;

		while (currentTime < time) {
			currentTime += Time.deltaTime;

			upItems ["Damage"].progressBar.fillAmount = Mathf.Lerp (upItems ["Damage"].progressBar.fillAmount, damage, currentTime / time);
			upItems ["Armor"].progressBar.fillAmount = Mathf.Lerp (upItems ["Armor"].progressBar.fillAmount, armor, currentTime / time);
			upItems ["Speed"].progressBar.fillAmount = Mathf.Lerp (upItems ["Speed"].progressBar.fillAmount, speed, currentTime / time);
			upItems ["Fuel"].progressBar.fillAmount = Mathf.Lerp (upItems ["Fuel"].progressBar.fillAmount, fuel, currentTime / time);

			yield return new WaitForEndOfFrame ();
		}
	}

	/// <summary>
	/// Fades the particle start colour over 0.2 seconds, from a fixed start colour to the target.
	/// The target takes the old alpha, so only the RGB channels change.
	/// </summary>
	private IEnumerator ColorParticle(Color c) {
		Color oldColor = _system.startColor;
		c.a = oldColor.a;

		float time = 0;
		float maxTime = 0.2f;

		while (time < maxTime) {
			time += Time.deltaTime;
			_system.startColor = Color.Lerp (oldColor, c, time / maxTime);
			yield return new WaitForEndOfFrame ();
		}
	}

	/// <summary>
	/// Switches the panel from the blueprint bar to the build timer: it hides the bar and construct
	/// button and shows the timer and the speed-up button.
	/// </summary>
	public void SetBuilding(){
		Bar.gameObject.SetActive (false);
		constructBtn.gameObject.SetActive (false);
		TimerBar.gameObject.SetActive (true);
		BuyBtn.gameObject.SetActive (true);
	}

	public void SetReadyToBuild(){
		BuyBtn.gameObject.SetActive (false);
		buildBtn.gameObject.SetActive (true);
	}

	/// <summary>
	/// The cast happens before the modulo, and hours are not wrapped. For example, 3725 seconds
	/// shows "01:02:05", and 100000 seconds shows "27:46:40".
	/// </summary>
	public void SetBuildTime(float time, float progress, float currentCost){  
		int seconds = (int) time % 60;
		int minutes = (int) (time / 60) % 60;
		int hours = (int) (time / 3600);

		PriceText.text = currentCost.ToString ();
		BarText.text = string.Format ("{0:D2}:{1:D2}:{2:D2}", hours, minutes, seconds);
		TimerBar.fillAmount = progress;
	}

	/// <summary>
	/// Coroutine that first resets the panel to the blueprint-bar state. For a car above index 0 it
	/// shows that car's card and name at position carIndex - 1, using the gold card only for car 3.
	/// For example, 4 of 10 blueprints gives the text "4/10" and a fill of 0.4. After one frame it
	/// clears the car's show counters, and BlockAnim stays true until then. CarNames must be at
	/// least as long as CarsCard.
	/// </summary>
	public IEnumerator SetBluePrintProgress(bool show, int carIndex,int blueprints, int showBlueprint, bool showBuyBtn,bool showUpgrades = true) {
		constructBtn.gameObject.SetActive (showBuyBtn);
		Bar.gameObject.SetActive (true);
		BuyBtn.gameObject.SetActive (false);
		buildBtn.gameObject.SetActive (false);
		TimerBar.gameObject.SetActive (false);

		// Uses the hologram colour while blueprints are shown and white when they are hidden.
		StartCoroutine (ColorParticle (!show? Color.white : ConfigLoader.SkinnerConfig.hologramColor));
		ParentBl.SetActive (show);
		// With showUpgrades false, the upgrade rows keep whatever visibility they already had.
		if(showUpgrades) _upgrades.SetActive (!show);

		if (show && carIndex > 0) {

			Debug.Log ("COUNT BLUE: " + blueprints);
			BlockAnim = true;
			if (carIndex == 3) {
				GoldCard.gameObject.SetActive(true);
				SimpleCard.gameObject.SetActive(false);
			} else {
				SimpleCard.gameObject.SetActive(true);
				GoldCard.gameObject.SetActive(false);
			}

			for (int j = 0; j < CarsCard.Length; j++) {
				CarsCard [j].gameObject.SetActive (j == (carIndex - 1));
				CarNames [j].gameObject.SetActive (j == (carIndex - 1));
			}

			int needBl = ConfigLoader.CarUpgrade.Cars [carIndex].CountBluePrint;

			CounterText.text = string.Format ("{0}", blueprints);
			BarText.text = string.Format ("{0}/{1}", blueprints, needBl);
			Bar.fillAmount = (float)blueprints / (float)needBl;

			BuyBtn.gameObject.SetActive(false);
			yield return new WaitForEndOfFrame();
			ProgressCokies.shop.cars [carIndex].bluePrintShow = 0;
			ProgressCokies.shop.cars [carIndex].showPrint = 0;
			BlockAnim = false;
		} else {
			if(CounterBl != null) CounterBl.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Reads and writes the upgrade root's own active flag.
	/// </summary>
	public bool ActiveUpgrades {
		get{
			return _upgrades.activeSelf;
		}
		set{
			_upgrades.SetActive (value);
		}
	}

	/// <summary>
	/// Scroll-snap change handler. It hides the construct button before the model recomputes the
	/// state for the new car index.
	/// </summary>
	private void Changed(int obj) {
		constructBtn.gameObject.SetActive (false); 
		model.ChangedCar(obj, true);
	}

	private void OnSetUpgrade(string key) {
		model.UpgradeSet(key);	
	}

	/// <summary>
	/// The tutorial brick counters are written only while the upgradeCar tutorial is active.
	/// </summary>
	public void SetToAllParameters(int damage, int armor, int speed, int fuel) {
		upItems ["Damage"].bricks.CurrentUpgrade = damage;
		upItems ["Armor"].bricks.CurrentUpgrade = armor;
		upItems ["Speed"].bricks.CurrentUpgrade = speed;
		upItems ["Fuel"].bricks.CurrentUpgrade = fuel;

		if (GUIGarageModel.ShowTutorial == GUIDataTutorial.eTypeTurorial.upgradeCar) {
			upItems ["Damage"].bricksTutorial.CurrentUpgrade = damage;
			upItems ["Armor"].bricksTutorial.CurrentUpgrade = armor;
			upItems ["Speed"].bricksTutorial.CurrentUpgrade = speed;
			upItems ["Fuel"].bricksTutorial.CurrentUpgrade = fuel;
		}
	}

	/// <summary>
	/// Raises the event first, then advances the tutorial dialogue one step if that tutorial is
	/// active.
	/// </summary>
	public void UpgradeClicked(string key) {

		Debug.Log ("ckick update");

		if (upgradeButton != null) {
			upgradeButton (key);
		} 

		if(GUIGarageModel.ShowTutorial == GUIDataTutorial.eTypeTurorial.upgradeCar) tutorialData.dialog.NextStep ();
	}

	/// <summary>
	/// Setting alpha to zero hides the rows visually. The panel opened is chosen by the tutorial
	/// mode at call time, and HideBuyStatistics must see the same mode to close the same panel.
	/// </summary>
	public void SetBuyStatistics(string key, string prev, float time, int countBlue, int currentMoney, JSONBundle[] bundles, Texture texture) {
		
		canvasUpgrades.alpha = 0f;

		if (GUIGarageModel.ShowTutorial != GUIDataTutorial.eTypeTurorial.upgradeCar) {
			_buyPanel.SetBuyWindow (key, countBlue, bundles, time, currentMoney, texture);
		} else {
			_buyPanelTutorial.SetBuyWindow (key, countBlue, bundles, time, currentMoney, texture);
		}
	}

	public void HideBuyStatistics() {
		canvasUpgrades.alpha = 1f;

		if (GUIGarageModel.ShowTutorial != GUIDataTutorial.eTypeTurorial.upgradeCar) {
			_buyPanel.Close ();
		} else {
			_buyPanelTutorial.Close ();
		}
	}

	/// <summary>
	/// Hides every slot, then fills slots in order with only the entries for car id. j counts
	/// matches only, so more matches than slots throws IndexOutOfRangeException. The first loop
	/// runs over infos.Length but indexes infosTutorial in tutorial mode, so both pools must be the
	/// same length.
	/// </summary>
	public void SetAllNewStatistics(GUIGarageModel.TimeInfo[] times, int id) {
		for (int a = 0; a < infos.Length; a++) {

			if (GUIGarageModel.ShowTutorial != GUIDataTutorial.eTypeTurorial.upgradeCar) {
				infos [a].Hide ();
			} else {
				infosTutorial [a].Hide ();
			}
		}
        
		for (int i = 0, j = 0; i < times.Length; i++) {
            
			if (id != times[i].currentCar) continue;

			if (GUIGarageModel.ShowTutorial != GUIDataTutorial.eTypeTurorial.upgradeCar) {
				infos [j].RegisterInfo (times [i].name, times [i].startTime, 0f, times[i].pricePrem);
				// An entry that is not ready starts its countdown from startTime. A ready entry
				// goes straight to the pressed state.
				if (!times [i].ready) {
					infos [j].SetBought (times [i].startTime);
				} else {
					infos [j].SetPressed ();
				}
			} else {
				infosTutorial [j].RegisterInfo (times [i].name, times [i].startTime, 0f, times[i].pricePrem);
				if (!times [i].ready) {
					infosTutorial [j].SetBought (times [i].startTime);
				} else {
					infosTutorial [j].SetPressed ();
				}
			}
            
			j++;
		}
	}

	/// <summary>
	/// Takes the first free slot. When every slot is Activated, FreeItemInfo returns null and the
	/// next line throws NullReferenceException.
	/// </summary>
	public void SetBought(string key, float startTime, float pricePrem) {
		GUIGarageBuyInfo info1 = FreeItemInfo;
		info1.RegisterInfo (key, startTime, 0f, pricePrem);
		info1.SetBought (startTime);

		if (GUIGarageModel.ShowTutorial != GUIDataTutorial.eTypeTurorial.upgradeCar) {
			_buyPanel.Close ();
		} else {
			_buyPanelTutorial.Close ();
		}
	}

	/// <summary>
	/// Prefers the active slot for this key. If none exists, it marks the first free slot as
	/// pressed without registering the key.
	/// </summary>
	public void SetReady(string key) {
		GUIGarageBuyInfo info;

		if (FindByKeyInfo (key, out info)) {
			info.SetPressed ();
		} else {
			info = FreeItemInfo;
			info.SetPressed ();
		}
	}

	/// <summary>
	/// Does nothing when no active slot holds this key; SetPriceTo and HideItem follow the same
	/// rule.
	/// </summary>
	public void SetTimeTo(string key, float time) {
		GUIGarageBuyInfo info;

		if (FindByKeyInfo (key, out info)) {
			info.Time = time;
		}
	}

	public void SetPriceTo(string key, float price) {
		GUIGarageBuyInfo info;

		if (FindByKeyInfo (key, out info)) {
			info.Price = price;
		}
	}

	public void HideItem(string key) {
		GUIGarageBuyInfo info;

		if (FindByKeyInfo (key, out info)) {
			info.Hide ();
		}
	}

	/// <summary>
	/// Returns the first Activated slot whose upKey matches, searching the pool chosen by the
	/// current tutorial mode. Inactive slots with the same key are skipped.
	/// </summary>
	public bool FindByKeyInfo(string key, out GUIGarageBuyInfo info) {

		if (GUIGarageModel.ShowTutorial != GUIDataTutorial.eTypeTurorial.upgradeCar) {
			info = Array.Find (infos, w => w.upKey == key && w.Activated);
		} else {
			info = Array.Find (infosTutorial, w => w.upKey == key && w.Activated);
		}

		return info != null;
	}

	/// <summary>
	/// Returns the first slot that is not Activated, or null when every slot in the chosen pool is
	/// in use.
	/// </summary>
	public GUIGarageBuyInfo FreeItemInfo {
		get {
			if (GUIGarageModel.ShowTutorial != GUIDataTutorial.eTypeTurorial.upgradeCar) {
				return Array.Find (infos, w => !w.Activated);
			} else {
				return Array.Find (infosTutorial, w => !w.Activated);
			}
		}
	}


	/// <summary>
	/// Returns the car-select list itself, so Init and any caller see the same skinners.
	/// </summary>
	public List<CONSkinnerController> SkinnerCars { 
		get {
			return _garageSelect.carSkinners;
		}
	}


	/// <summary>
	/// Passes straight through to the scroll snap's blockChange flag.
	/// </summary>
	public bool BlockChange {
		get {
			return _garageSelect.scrollSnap.blockChange;
		}
		set {
			_garageSelect.scrollSnap.blockChange = value;
		}
	}

	public void DisableInterface(GUIDataTutorial.eTypeTurorial type)
	{
		if(type == GUIDataTutorial.eTypeTurorial.upgradeCar){
		}
	}
}
