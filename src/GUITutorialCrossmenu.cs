using UnityEngine;

/// <summary>
/// The hub tutorial's pointers: one per dialogue step, shown with that step; -1 hides them all.
/// </summary>
public class GUITutorialCrossmenu : MonoBehaviour
{
    public GameObject[] steps;

    public void SetTutorial(int step)
    {
        gameObject.SetActive(step >= 0);
        for (int i = 0; i < steps.Length; i++)
        {
            steps[i].SetActive(i == step);
        }
    }
}
