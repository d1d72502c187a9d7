using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The advert overlay: a loading tint while an advert is asked for, and the one-time "sorry
/// guys" note after the first interstitial, closed by its button.
/// </summary>
public class GUIAdvertWindow : MonoBehaviour
{
    public GameObject loadTint;
    public GameObject sorryGuys;
    public Button okButton;

    void Awake()
    {
        sorryGuys.SetActive(false);
        okButton.gameObject.SetActive(false);
        okButton.onClick.AddListener(() =>
        {
            sorryGuys.SetActive(false);
            okButton.gameObject.SetActive(false);
            Active = false;
        });
    }

    public bool Active
    {
        get { return gameObject.activeSelf; }
        set { gameObject.SetActive(value); }
    }

    public void SetLoadTint()
    {
        loadTint.SetActive(true);
    }

    public void SetSorryGuys()
    {
        loadTint.SetActive(false);
        sorryGuys.SetActive(true);
        okButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Removes the tint; the overlay closes unless the note is showing.
    /// </summary>
    public void DisableTint()
    {
        loadTint.SetActive(false);
        if (!sorryGuys.activeSelf)
            Active = false;
    }
}
