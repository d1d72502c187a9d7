/*
 * Each time the window is enabled, it registers Close for back and rebuilds the text from the
 * day's config missions and saved progress. Claim pays each ready mission through
 * GUIDailyRewards.GiveReward, moves it to its next stage and refreshes, so the text and the button
 * match the new state.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The hub's list of today's game missions with their progress. Claim gives the prize of every
/// mission that reached its target; a mission then aims at its next target, if it has one.
/// </summary>
public class GUIWeekGameTasks : MonoBehaviour
{
    public Text tasksText;
    public Button claimButton;
    public Button closeButton;

    public Action onClose;

    void Awake()
    {
        claimButton.onClick.AddListener(Claim);
        closeButton.onClick.AddListener(Close);
    }

    void OnEnable()
    {
        MANInputBackManager.Instance.RegisterAction(Close);
        Refresh();
    }

    static List<SCRDailyMission.DailyMission> Today
    {
        get { return ConfigLoader.WeekMission.days[ProgressCokies.gamesMission.dayTask].missions; }
    }

    static bool Ready(SCRDailyMission.DailyMission mission, ProgressCokies.GameMission.GameMissionItem item)
    {
        // CountComplited is the stage index, checked against needValue before indexing. With
        // needValue {10, 20, 40}, CountComplited 1 and MyValues 25, the target is 20, so the
        // mission is ready.
        return !item.isComplete && item.CountComplited < mission.needValue.Count && item.MyValues >= mission.needValue[item.CountComplited];
    }

    /// <summary>
    /// One line a mission, e.g. "Kill 20 enemies: 12/20"; a finished mission shows "done".
    /// </summary>
    void Refresh()
    {
        StringBuilder text = new StringBuilder();
        bool anyReady = false;
        foreach (SCRDailyMission.DailyMission mission in Today)
        {
            ProgressCokies.GameMission.GameMissionItem item = ProgressCokies.gamesMission.GetMission(mission.typeTask);
            if (item.isComplete || item.CountComplited >= mission.needValue.Count)
            {
                // A finished mission shows its last target, so "*" becomes 40 for {10, 20, 40}.
                text.AppendLine(MANLocalizationManager.Instance.GetWord(mission.description).Replace("*", mission.needValue[mission.needValue.Count - 1].ToString()) + ": " + MANLocalizationManager.Instance.GetWord("task_done"));
                continue;
            }
            int need = mission.needValue[item.CountComplited];
            // Progress is capped at the target, so 25 of 20 shows as 20/20.
            text.AppendLine(string.Format("{0}: {1}/{2}", MANLocalizationManager.Instance.GetWord(mission.description).Replace("*", need.ToString()), Mathf.Min(item.MyValues, need), need));
            anyReady |= Ready(mission, item);
        }
        // TrimEnd drops the newline left by the last AppendLine.
        tasksText.text = text.ToString().TrimEnd();
        claimButton.interactable = anyReady;
    }

    void Claim()
    {
        foreach (SCRDailyMission.DailyMission mission in Today)
        {
            ProgressCokies.GameMission.GameMissionItem item = ProgressCokies.gamesMission.GetMission(mission.typeTask);
            if (!Ready(mission, item))
                continue;
            GUIDailyRewards.GiveReward(mission.reward.TypeReward, mission.reward.Suma, "Game mission " + mission.typeTask);
            // Only one stage is paid per claim. With MyValues 45 at stage 0, stage 0 is paid, then
            // Refresh finds stage 1 (20) ready again.
            item.CountComplited++;
            // After the third stage of {10, 20, 40}, CountComplited is 3 and the mission is
            // complete.
            item.isComplete = item.CountComplited >= mission.needValue.Count;
            ProgressCokies.Daily.dailyTasksAchieved.count++;
        }
        Refresh();
    }

    void Close()
    {
        MANInputBackManager.Instance.DestroyLast(Close);
        gameObject.SetActive(false);
        if (onClose != null)
            onClose();
    }
}
