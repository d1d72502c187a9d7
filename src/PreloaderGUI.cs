using System.Collections;
using UnityEngine;

/// <summary>
/// The loading cover shown around every scene load and transition. It is made from its prefab on
/// first use and kept across loads.
/// </summary>
public class PreloaderGUI : MonoBehaviour
{
    private const string PrefabPath = "Prefabs/UI/Preloader";

    private static PreloaderGUI _instance;

    public CanvasGroup cover;
    public GameObject loadingIcon;
    public float fadeTime = 0.3f;

    private bool active;

    public static PreloaderGUI Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<PreloaderGUI>();
                if (_instance == null)
                {
                    _instance = Instantiate(Resources.Load<GameObject>(PrefabPath)).GetComponent<PreloaderGUI>();
                }
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    /// <summary>
    /// True from the moment the cover starts to show until it has faded out completely.
    /// </summary>
    public bool Active
    {
        get { return active; }
    }

    /// <summary>
    /// Fades the cover in or out. Unscaled time keeps it moving while the game is paused. The
    /// loading icon shows only on a cover that comes up with ico set.
    /// </summary>
    public IEnumerator Activating(bool on, bool ico = false)
    {
        if (on)
        {
            active = true;
            cover.gameObject.SetActive(true);
            loadingIcon.SetActive(ico);
        }
        float from = cover.alpha;
        float to = on ? 1f : 0f;
        float time = 0f;
        while (time < fadeTime)
        {
            time += Time.unscaledDeltaTime;
            cover.alpha = Mathf.Lerp(from, to, time / fadeTime);
            yield return null;
        }
        cover.alpha = to;
        if (!on)
        {
            cover.gameObject.SetActive(false);
            loadingIcon.SetActive(false);
            active = false;
        }
    }

    /// <summary>
    /// Shows or hides the cover, fading when smooth is set and at once otherwise.
    /// </summary>
    public void Activate(bool on, bool smooth)
    {
        StopAllCoroutines();
        if (smooth)
        {
            StartCoroutine(Activating(on));
            return;
        }
        active = on;
        cover.alpha = on ? 1f : 0f;
        cover.gameObject.SetActive(on);
        if (!on)
            loadingIcon.SetActive(false);
    }
}
