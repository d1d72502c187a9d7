using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The upper bar's "not enough gold" window, opened when a rush wants more gold than the player
/// has. It closes on its button and on back.
/// </summary>
public class GUINotCoinsWindow : MonoBehaviour
{
    public Text messageText;
    public Button okButton;

    void Awake()
    {
        okButton.onClick.AddListener(Close);
    }

    void OnEnable()
    {
        messageText.text = MANLocalizationManager.Instance.GetWord("not_enough_gold");
        MANInputBackManager.Instance.RegisterAction(Close);
    }

    void Close()
    {
        MANInputBackManager.Instance.DestroyLast(Close);
        gameObject.SetActive(false);
    }
}
