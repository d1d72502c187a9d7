using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// While enabled, turns off every other enabled camera in the scene and turns them back on when
/// disabled.
/// </summary>
public class GUIOtherCameraDeactivator : MonoBehaviour
{
	private Canvas _parentCanvas;
	private Camera _canvasCamera;

	private Stack<Camera> _disabledCameras = new Stack<Camera>();
	private Stack<Canvas> _disabledCanvas = new Stack<Canvas>();

	private void Awake()
	{
		_parentCanvas = transform.GetComponentInParent<Canvas>();
	}

	private void OnEnable()
	{
		// Only a Screen Space Camera canvas has a render camera to spare; otherwise _canvasCamera
		// stays as it was and all cameras are disabled.
		if (_parentCanvas != null && _parentCanvas.renderMode == RenderMode.ScreenSpaceCamera)
		{
			_canvasCamera = _parentCanvas.worldCamera;
		}

		DisableObjects(_canvasCamera, _disabledCameras);
	}

	private void DisableObjects<T> (T original, Stack<T> disabled) where T : Behaviour
	{
		var all = FindObjectsOfType<T>();
		for (var i = 0; i < all.Length; i++)
		{
			// Only cameras enabled now are stored, so OnDisable re-enables just what this
			// component turned off.
			if (all[i].enabled && all[i] != original)
			{
				disabled.Push(all[i]);
				all[i].enabled = false;
			}
		}
	}

	private void OnDisable()
	{
		while (_disabledCameras.Count > 0)
		{
			_disabledCameras.Pop().enabled = true;
		}
		while (_disabledCanvas.Count > 0)
		{
			_disabledCanvas.Pop().enabled = true;
		}
	}
}
