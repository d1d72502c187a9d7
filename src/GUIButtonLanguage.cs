using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class GUIButtonLanguage : MonoBehaviour {

	public string language;

	void Start() {
		var oknopki = GetComponent<Button>();
		// Clicking passes this button's language string on to SaveNextAvailableLanguage.
		oknopki.onClick.AddListener(() => MANLocalizationManager.Instance.SaveNextAvailableLanguage(language));
	}
}
