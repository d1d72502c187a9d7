/*
 * Shows a frame-rate readout on its own canvas that survives scene loads. The text starts hidden
 * until Show(true).
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lorvizo.DebugModule
{
    /// <summary>
    /// Frames per second shown on screen, over every scene.
    /// </summary>
    public class FPSMetter : MonoBehaviour
    {
        private static FPSMetter _instance;

        public static FPSMetter instance
        {
            get
            {
                if (_instance == null)
                {
                    var go = new GameObject("FPSMetter");
                    DontDestroyOnLoad(go);
                    go.AddComponent<Canvas>();
                    _instance = go.AddComponent<FPSMetter>();
                    _instance._text = ModalWindow.CreateText(go.transform, "FPS", string.Empty);
                    _instance._text.gameObject.SetActive(false);
                }
                return _instance;
            }
        }

        private Text _text;

        public void Show(bool show)
        {
            _text.gameObject.SetActive(show);
        }

        private void Update()
        {
            // Uses unscaled time so the readout still works when the time scale is zero, and skips
            // a zero delta to avoid dividing by it. A delta of 0.02 shows "FPS 50".
            if (_text != null && _text.gameObject.activeSelf && Time.unscaledDeltaTime > 0f)
                _text.text = "FPS " + Mathf.RoundToInt(1f / Time.unscaledDeltaTime);
        }
    }
}
