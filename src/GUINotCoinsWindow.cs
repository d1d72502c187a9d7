using UnityEngine;

/// <summary>
/// The upper bar's "not enough coins" window; nothing opens it any more.
/// </summary>
public class GUINotCoinsWindow : MonoBehaviour
{
}
