/*
 * Adds a click listener that passes the configured language name to SaveNextAvailableLanguage on
 * the localization manager.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class GUIButtonLanguage : MonoBehaviour {

	public string language;

	void Start() {
		var button = GetComponent<Button>();
		button.onClick.AddListener(() => MANLocalizationManager.Instance.SaveNextAvailableLanguage(language));
	}
}
