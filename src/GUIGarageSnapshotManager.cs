/*
 * On a capture press, photoCam runs for one frame, then the photo window opens for the car last
 * passed to SetSnapshot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GUIGarageSnapshotManager : MonoBehaviour 
{
	public Camera photoCam;
	public Button captureButton;
	public GUIPhotoWindow photoWindow;

	int _currentCar;

	void Start()
	{
		captureButton.onClick.AddListener(()=>{ClickedCapture();});
	}

	public void SetSnapshot(int car)
	{
		_currentCar = car;
	}

	void ClickedCapture()
	{
		StartCoroutine(SetPhoto());
	}

	IEnumerator SetPhoto()
	{
		photoCam.gameObject.SetActive(true);

		// The camera is switched off again only after this frame has rendered.
		yield return new WaitForEndOfFrame();

		photoCam.gameObject.SetActive(false);

		photoWindow.gameObject.SetActive(true);
		photoWindow.SetCapture(_currentCar);
	}
}
