/*
 * Fills a row of mega-pack shop slots from purchase definitions, then keeps each slot's timer text
 * and visibility current every frame. Init shows the panel and, for each definition i, writes
 * price and reward texts into slot i and copies its timer, value and infinity flags. Update reads
 * the saved close time and bought flag for the same index i. It refreshes either a shrinking value
 * text or an HH:MM:SS countdown, and hides a slot once it is bought or its close time has passed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class GUIShopMegapack : MonoBehaviour {
    /// <summary>
    /// Slot i matches definition i and the saved progress arrays at index i, so the list needs at
    /// least as many entries as Init is given.
    /// </summary>
    public List<GUISlotMegapack> megapacks;
    public GUIShopMegapack() {
    }

	/// <summary>
	/// Writes texts only for the slots that have a definition, so any extra slots keep whatever
	/// they showed before.
	/// </summary>
	public void Init (List<SCRShopMagazine.PurchasesBase> value) {
        gameObject.SetActive(true);
        if (!Active) {
            Active = true;
        }


        for (int i = 0; i < value.Count; i++) {
            // The price comes from the in-app manager by purchase type and is not localized here.
            megapacks [i].Price.text = string.Format ("{0}", InAppManager.instance.GetPrice(value[i].typePurchases));

            // List.Find returns null when a pack has no reward of this type, and then the slot's
            // text is left as it was.
            SCRShopMagazine.ValuesShop coin = value [i].TypeAndValue.Find (w => w.type == SCRShopMagazine.eTypeShopBuy.Coins);
            if (coin != null) {
                megapacks [i].MoneyTxt.text = string.Format("+{0}", coin.value);
            }
			SCRShopMagazine.ValuesShop prem = value [i].TypeAndValue.Find (w => w.type == SCRShopMagazine.eTypeShopBuy.Prem);
			if (prem != null) {
				megapacks [i].PremTxt.text = string.Format("+{0}", prem.value);
			}
            SCRShopMagazine.ValuesShop fuel = value[i].TypeAndValue.Find(w => w.type == SCRShopMagazine.eTypeShopBuy.Fuel);
            if(fuel !=null)
            {
                // A fuel value of -1 means unlimited fuel, so the slot shows a bare "+" and turns
                // on the infinity icon.
                if (fuel.value == -1)
                {
                    megapacks[i].FuelTxt.text = "+";
                    megapacks[i].infinutyFuel.gameObject.SetActive(true);
                }
                else
                {
                    megapacks[i].infinutyFuel.gameObject.SetActive(false);
                    megapacks[i].FuelTxt.text = string.Format("+{0}", value[i].TypeAndValue.Find(w => w.type == SCRShopMagazine.eTypeShopBuy.Fuel).value);
                }
            }

            SCRShopMagazine.ValuesShop armor = value[i].TypeAndValue.Find(w => w.type == SCRShopMagazine.eTypeShopBuy.BluePrintArmor);
            if (armor != null)
            {
                    // Blueprint counts are written without the "+" prefix that coins, premium and
                    // fuel get.
                    megapacks[i].BluePrintArmor.text = string.Format("{0}", value[i].TypeAndValue.Find(w => w.type == SCRShopMagazine.eTypeShopBuy.BluePrintArmor).value);
            }
            SCRShopMagazine.ValuesShop enginePB = value[i].TypeAndValue.Find(w => w.type == SCRShopMagazine.eTypeShopBuy.BluePrintEngine);
            if (enginePB != null)
            {
                    megapacks[i].BluePrintEngine.text = string.Format("{0}", value[i].TypeAndValue.Find(w => w.type == SCRShopMagazine.eTypeShopBuy.BluePrintEngine).value);
            }
            SCRShopMagazine.ValuesShop fuelPB = value[i].TypeAndValue.Find(w => w.type == SCRShopMagazine.eTypeShopBuy.BluePrintFuel);
            if (fuelPB != null)
            {
                    megapacks[i].BluePrintFuel.text = string.Format("{0}", value[i].TypeAndValue.Find(w => w.type == SCRShopMagazine.eTypeShopBuy.BluePrintFuel).value);
            }
            SCRShopMagazine.ValuesShop damagePB = value[i].TypeAndValue.Find(w => w.type == SCRShopMagazine.eTypeShopBuy.BluePrintRocket);
            if (damagePB != null)
            {
                    megapacks[i].BluePrintDamage.text = string.Format("{0}", value[i].TypeAndValue.Find(w => w.type == SCRShopMagazine.eTypeShopBuy.BluePrintRocket).value);
            }
            SCRShopMagazine.ValuesShop carPB = value[i].TypeAndValue.Find(w => w.type == SCRShopMagazine.eTypeShopBuy.BlueCar5);
            if (carPB != null)
            {
                    megapacks[i].BluePrintCar.text = string.Format("{0}", value[i].TypeAndValue.Find(w => w.type == SCRShopMagazine.eTypeShopBuy.BlueCar5).value);
            }
            // These flags are copied only when true, so a slot already marked stays marked if Init
            // runs again with false.
            if (value [i].isTime) {
                megapacks [i].isTimer = value [i].isTime;
            }
            if (value [i].isValue) {
                DateTime dateLast = ProgressCokies.progressGame.TimeCloseMegaPack[i];
                megapacks [i].prevUpdate = DateTime.UtcNow;
                megapacks [i].isValue = value [i].isValue;
                megapacks [i].value = value [i].startValue;
            }
			if (value [i].isInfinity) {
				megapacks [i].isInfinity = value [i].isInfinity;
			}
        }
    }

    private void Update() {
        for (int i = 0; i < megapacks.Count; i++) {
            if (megapacks [i].isValue && !ProgressCokies.progressGame.buyMegaPacks[i]) {
                SCRShopMagazine.PuschasesType puschaseMegaPack = ConfigLoader.NewShop.values.Find(w => w.typeBuy == SCRShopMagazine.eTypePurchases.MegaPack);
                float timeLeft = puschaseMegaPack.values [i].AddDate;
                // Sets the scale so the value is 1000 when the minutes left equal AddDate*60 and 0
                // at close time. With AddDate 2 the rate is 1000/480 ≈ 2.08, so 60 minutes left
                // gives 60*4*2.08 = 500.
                float value = 1000 / (timeLeft * 60 * 4);

                     DateTime dateLast = ProgressCokies.progressGame.TimeCloseMegaPack[i];
                var localizatString = SmartLocalization.MANLocalizationManager.Instance.GetWord(megapacks [i].localization.localizedKey);
                // The text uses the value from the previous frame, because the new value is
                // computed on the next line.
                megapacks [i].TimeRemains.text = localizatString.Replace("*", megapacks [i].value.ToString());
                megapacks [i].value = (int)((float)(dateLast - DateTime.UtcNow).TotalMinutes * 4 * value);
                
            }

			// The countdown runs only while the close time is still ahead and the pack is
			// unbought.
			if (megapacks [i].isTimer && ProgressCokies.progressGame.TimeCloseMegaPack[i] >= DateTime.UtcNow && !ProgressCokies.progressGame.buyMegaPacks[i]) {

                TimeSpan time = ProgressCokies.progressGame.TimeCloseMegaPack[i] - DateTime.UtcNow;
                // TimeSpan.Hours drops whole days, so 26 hours left shows as 02:00:00.
                megapacks [i].TimeRemains.text = string.Format ("{0:D2}:{1:D2}:{2:D2}", time.Hours, time.Minutes, time.Seconds);

			}
            // A slot stays visible only while it is unbought and its close time has not passed.
            bool equalsState = !(ProgressCokies.progressGame.buyMegaPacks[i] || ProgressCokies.progressGame.TimeCloseMegaPack[i] < DateTime.UtcNow);
            // SetActive is called only when the state changes, not on every frame.
            if (equalsState != megapacks[i].gameObject.activeSelf)
            {
                megapacks[i].gameObject.SetActive(equalsState);
            }
        }
    }

    /// <summary>
    /// Reads and sets the panel's own active flag through activeSelf.
    /// </summary>
    public bool Active {
        get{
            return gameObject.activeSelf;
        }
        set {
            gameObject.SetActive (value);
        }
    }
}
