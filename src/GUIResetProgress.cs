/*
 * Dialog for wiping progress. Yes resets saved progress, loads the tutorial, calls
 * DisableAudioEfectToFinish and raises IsReset(true). No hides the dialog and raises
 * IsReset(false).
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class GUIResetProgress : MonoBehaviour {

	public Button YesReset;
	public Button NoReset;
	public GameObject TextParent;
	public delegate void CancelReset(bool res);
	public event CancelReset IsReset;

	void Start() {
		YesReset.onClick.AddListener(() => ClickHandlerYesReset());
		// NoReset is optional; without it, only the Yes path is wired.
		if(NoReset != null) {
			NoReset.onClick.AddListener(() => ClickHandlerNoReset());
		}
	}

	void ClickHandlerYesReset() {
		ProgressCokies.ResetProgress();
		MANLevelBuilder.LoadTutorial();
		MusicManager.DisableAudioEfectToFinish();
		if(IsReset != null) {
			IsReset(true);
		}
	}

	void ClickHandlerNoReset() {
		gameObject.SetActive(false);
		if(IsReset != null) {
			IsReset(false);
		}
	}
}
