using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Asks whether to load the progress saved in the cloud. Loading reads the saved progress again
/// and reopens the hub with it.
/// </summary>
public class GUICloudSave : MonoBehaviour
{
    public Button loadButton;
    public Button cancelButton;

    public Action OnClose;

    void Awake()
    {
        loadButton.onClick.AddListener(Load);
        cancelButton.onClick.AddListener(Close);
    }

    public void Show()
    {
        gameObject.SetActive(true);
        MANInputBackManager.Instance.RegisterAction(Close);
    }

    void Load()
    {
        Close();
        ProgressCokies.Reload();
        MANGameManager.LoadScene(MANGameManager.eScenes.CrossMenu, false);
    }

    void Close()
    {
        MANInputBackManager.Instance.DestroyLast(Close);
        gameObject.SetActive(false);
        if (OnClose != null)
            OnClose();
    }
}
