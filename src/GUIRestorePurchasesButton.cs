/*
 * Unity component that hides its own GameObject once Start runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIRestorePurchasesButton : MonoBehaviour
{
    public Button btn;
    private void Start()
    {
        // Deactivating it also hides every child of this GameObject.
        gameObject.SetActive(false);
    }
}
