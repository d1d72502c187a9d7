using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The revive window's "no video available" note; onClose is raised when the player closes it.
/// </summary>
public class GUINoVideoAvailable : MonoBehaviour
{
    public Text noVideoText;
    public Text noConnectionText;
    public Button okButton;

    public event Action onClose;

    void Awake()
    {
        okButton.onClick.AddListener(Close);
    }

    /// <summary>
    /// noConnection picks the note about a missing connection instead of the one about videos.
    /// </summary>
    public void Open(bool noConnection)
    {
        gameObject.SetActive(true);
        noVideoText.gameObject.SetActive(!noConnection);
        noConnectionText.gameObject.SetActive(noConnection);
        MANInputBackManager.Instance.RegisterAction(Close);
    }

    void Close()
    {
        MANInputBackManager.Instance.DestroyLast(Close);
        gameObject.SetActive(false);
        if (onClose != null)
            onClose();
    }
}
