/*
 * Opens url when the required Button is clicked; url is read at click time, so later changes
 * apply.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class LinkButton : MonoBehaviour
{

    Button _currentButton;
    public string url;

    void Awake()
    {
        _currentButton = GetComponent<Button>();
        _currentButton.onClick.AddListener(() => { Application.OpenURL(url); });
    }
}
