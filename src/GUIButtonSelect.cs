/*
 * A Button that counts entering it while the left mouse button is held as a press. onDown fires
 * once on entry, and onPress fires every frame until the pointer leaves.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GUIButtonSelect : Button {

	public delegate void OnPress();
	public event OnPress onPress;
	public event OnPress onDown;

	private bool press = false;

	public override void OnPointerEnter(PointerEventData eventData) {
		base.OnPointerEnter(eventData);
		if(Input.GetMouseButton(0)) {
			Clicked(eventData);
		}
	}

	public override void OnPointerExit(PointerEventData eventData) {
		base.OnPointerExit(eventData);
		press = false;
	}

	void Clicked(PointerEventData eventData) {
		press = true;
		if(onDown != null) {
			onDown();
		}
	}

	void Update() {
		if(press && onPress != null) {
			onPress();
		}
	}
}
