using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A Facebook window with one button: connect, or acknowledge a connection and its gift.
/// </summary>
public class FBWindowNice : MonoBehaviour
{
    public Button _btnSing;
}
