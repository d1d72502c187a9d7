using System;
using GameWrapperPlatform;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Asks whether to load the progress saved in the cloud. Loading puts the cloud's progress in
/// place of the local one and reopens the hub with it.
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
        GameWrapper.RestoreFetchedSave();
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
