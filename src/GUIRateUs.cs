/*
 * Runs a two-window rating prompt. Star toggles set a rate from 1 up to the toggle count, and the
 * rate button appears only after a star is picked. Enabling resets the stars, shows window one,
 * blocks the cross menu and registers Later as the back action. The rate, later and never buttons
 * each call DestroyLast with Later, then hide the prompt.
 */
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class GUIRateUs : MonoBehaviour {

	public Toggle[] toggles;
	public Button rateBtn;
	public GameObject deactiveBtn;
	public Button closeBtn;
	public Button laterBtn;
	public Button neverBtn;
	public GameObject window1;
	public GameObject window2;

	int rate;
	// Use this for initialization
	void Start () {
		rateBtn.onClick.AddListener(() => RateClick());
		laterBtn.onClick.AddListener(() => Later());
		neverBtn.onClick.AddListener(() => NeverAsk());
		closeBtn.onClick.AddListener(() => SecondPhase());
	}
	
	 void AddListeners() {
		for(int i = 0; i < toggles.Length; i++) {
			int index = i;
			toggles[i].onValueChanged.AddListener((change) => {
				// ToggleChangeValue changes isOn on every toggle, so the listeners are removed
				// first to stop re-entry, then added again.
				RemoveListeners();
				ToggleChangeValue(index);
				AddListeners();
			});
		}
	}

	void RemoveListeners() {
		for(int i = 0; i < toggles.Length; i++) {
			toggles[i].onValueChanged.RemoveAllListeners();
		}
	}

	void SecondPhase() {
		window2.SetActive(true);
		window1.SetActive(false);
	}

	void Rate() {
		Application.OpenURL(SCRLinkSettings.Instance.androidLink);
		GlobalGame.Instance.LogEvent("Clicked Rate Us", new Dictionary<string, object> { { "Value", rate } });
	}

	void MessagePls() {
		RateFeedback.EmailUs ("FEEDBACK/SUGGESTION", string.Empty);
	}
	void RateClick() {
		ProgressCokies.progressGame.rated = true;
		MANInputBackManager.Instance.DestroyLast(Later);
		// A rate of 3 or less opens a feedback email; a higher rate opens the configured Android
		// link and logs the value.
		if(rate <= 3) {
			MessagePls();
		} else {
			Rate();
		}
		gameObject.SetActive(false);
	}
	void NeverAsk() {
		ProgressCokies.progressGame.rated = true;
		MANInputBackManager.Instance.DestroyLast(Later);
		gameObject.SetActive(false);
	}
	void Later() {
		MANInputBackManager.Instance.DestroyLast(Later);
		gameObject.SetActive(false);
	}

	void OnEnable() {
		if(LogicCrossMenu.Instance != null) {
			LogicCrossMenu.Instance.Block();
		}
		ToggleChangeValue(-1);
		window1.SetActive(true);
		MANInputBackManager.Instance.RegisterAction(Later);
		window2.SetActive(false);
		AddListeners();
	}

	void OnDisable() {
		if(LogicCrossMenu.Instance != null) {
			LogicCrossMenu.Instance.UnBlock();
		}
		ToggleChangeValue(-1);
		RemoveListeners();
	}

	private void ToggleChangeValue(int index) {

		for(int i = 0; i < toggles.Length; i++) {
			// Toggles up to index are turned on: index 2 lights three and gives rate 3, while -1
			// clears all and shows the inactive button.
			toggles[i].isOn = i <= index;
		}
		rate = index + 1;
		deactiveBtn.SetActive(rate <= 0);
		rateBtn.gameObject.SetActive(rate > 0);
	}
}
