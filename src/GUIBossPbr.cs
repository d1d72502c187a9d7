/*
 * Mirrors a boss's health on a fill bar each frame. Once that health reads exactly zero, it starts
 * the boss death animation once and hides the bar.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIBossPbr : MonoBehaviour
{
    public GameObject[] bossesPortraits;
    public Image pbr; //health bar
    public GUIDeadAnimationBoss KillBoss;
    
	private bool activeAnimation;

    public CONDamageActor actor; //BOSS


    private void Update()
    {
        if (actor != null)
        {
            pbr.fillAmount = actor.Health / actor.MaxHealth;
        }

        if (actor != null && actor.Health == 0 && !activeAnimation)
        {
            activeAnimation = true;
            // The index passed is one less than the task's bossOrder. activeAnimation stops a
            // repeat if the object is enabled again.
            KillBoss.StartDeadBoss(ConfigLoader.TaskRelations.Task(MANBaseManager.taskId).bossOrder - 1);
            gameObject.SetActive(false);
        }
    }

    public void SetPbr(bool enable)
    {
        gameObject.SetActive(enable);
    }

    public void ProgressHealth(float progress)
    {
		pbr.fillAmount = progress;
	}

	public void SetPortrait(int id)
	{
		for (int i = 0; i < bossesPortraits.Length; i++)
		{
			bossesPortraits[i].SetActive(i == id);
		}
	}
}
