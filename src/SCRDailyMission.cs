using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game missions and the week plan of them: each day lists the missions to do.
/// </summary>
public class SCRDailyMission : ScriptableObject
{
    public enum eTypeTask
    {
        KillEnemis,
        MissionPassed,
        Upgrade,
        FuelUsed,
        AssembleMoney,
        BoxOpenWood,
        BoxOpenSilver,
        BoxOpenGold,
        KillBoss,
        WinConvoi,
        KomboKills,
        CompliteFBFriend,
        Exactor
    }

    [Serializable]
    public class DailyMission
    {
        public eTypeTask typeTask;
        // The target for each completion in turn: needValue[CountComplited].
        public List<int> needValue = new List<int>();
        // Localization key of the mission text ("*" stands for the target) and its prize.
        public string description;
        public Reward reward;
    }

    [Serializable]
    public class Day
    {
        public List<DailyMission> missions = new List<DailyMission>();
    }

    public List<DailyMission> missions = new List<DailyMission>();
    public List<Day> days = new List<Day>();

    /// <summary>
    /// The mission at that index of the list, wrapping past its end.
    /// </summary>
    public DailyMission GetMission(int index)
    {
        return missions[index % missions.Count];
    }
}
