using System.Collections;
using UnityEngine;

/// <summary>
/// The killed boss's portrait with its death animation, shown for a moment over the race.
/// </summary>
public class GUIDeadAnimationBoss : MonoBehaviour
{
    public GameObject[] bossesPortraits;
    public Animator animator;
    public float showTime = 2f;

    /// <summary>
    /// boss is the 0-based boss order; a value outside the portraits shows none.
    /// </summary>
    public void StartDeadBoss(int boss)
    {
        gameObject.SetActive(true);
        for (int i = 0; i < bossesPortraits.Length; i++)
        {
            bossesPortraits[i].SetActive(i == boss);
        }
        animator.SetTrigger("DeadBoss");
        StartCoroutine(Hide());
    }

    IEnumerator Hide()
    {
        yield return new WaitForSecondsRealtime(showTime);
        gameObject.SetActive(false);
    }
}
