using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The daily tasks: what to count, how many, and between which won-level counts each is shown.
/// </summary>
public class SCRDailyTasks : ScriptableObject
{
    public enum eTypeTask
    {
        Upgrade,
        MissionPassed,
        ChestsOpened,
        LaunchedRockets,
        FuelUsed,
        MotorcycleKilled,
        KamikadzeKilled,
        DailyTasks
    }

    [Serializable]
    public class TaskItem
    {
        public eTypeTask type;
        public int needCount;
        // Shown while the won-level count is below closeTo and above opensAfter; 0 is no bound.
        public int closeTo;
        public int opensAfter;
    }

    public List<TaskItem> tasks = new List<TaskItem>();
}
