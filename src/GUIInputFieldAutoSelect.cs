/*
 * Selects the input field and moves its caret, passing 2, each time this object is enabled.
 */
using UnityEngine;

public class GUIInputFieldAutoSelect : MonoBehaviour {

	[SerializeField] private CustomInputField content;

	void OnEnable() {
		content.SelectAndMoveCaret(2);
	}
}
