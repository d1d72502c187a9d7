using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The "no video available" pop-up that adverts show anywhere in the game. It is made from its
/// prefab on first use and kept across loads.
/// </summary>
public class NoVideoAvailable : MonoBehaviour
{
    private const string PrefabPath = "Prefabs/UI/NoVideoAvailable";

    private static NoVideoAvailable _instance;

    public Button okButton;

    void Awake()
    {
        okButton.onClick.AddListener(Close);
    }

    public static void Show()
    {
        bool shown = _instance != null && _instance.gameObject.activeSelf;
        if (_instance == null)
        {
            _instance = Instantiate(Resources.Load<GameObject>(PrefabPath)).GetComponent<NoVideoAvailable>();
            DontDestroyOnLoad(_instance.gameObject);
        }
        if (shown)
            return;
        _instance.gameObject.SetActive(true);
        MANInputBackManager.Instance.RegisterAction(_instance.Close);
    }

    void Close()
    {
        MANInputBackManager.Instance.DestroyLast(Close);
        gameObject.SetActive(false);
    }
}
