using System;

/// <summary>
/// The mission's goal: reads the task of the chosen id and reports once, through SetState, whether
/// the mission was won and how it ended.
/// </summary>
public class MANTaskManager
{
    /// <summary>
    /// The first six follow the HUD task bar's children: finish, kills, boss, support, time, kills
    /// by time.
    /// </summary>
    public enum eTypeTask
    {
        ToFinish,
        KillEnemies,
        KillBoss,
        Support,
        Time,
        KillEnemiesByTime,
        RescueFriend,
        TheftAuto,
        Tutorial
    }

    public enum eTypeOver
    {
        Finish,
        Dead,
        Fuel,
        ByTime,
        Support
    }

    public event Action<bool, eTypeOver> SetState;

    public eTypeTask currentTask;
    /// <summary>
    /// True when the task runs against the clock (NeedTime seconds).
    /// </summary>
    public bool needTime;

    private float _needTime;
    private int _needKills;
    private int _killedEnemies;
    private bool _bossDead;
    private bool _over;

    public float NeedTime
    {
        get { return _needTime; }
    }

    public void Init(int id)
    {
        var task = ConfigLoader.TaskRelations.Task(id);
        currentTask = task.task;
        _needKills = task.needValue;
        _needTime = task.needTime;
        needTime = _needTime > 0 && (currentTask == eTypeTask.Time || currentTask == eTypeTask.KillEnemiesByTime);
        if (LogicHUDController.Instance != null)
        {
            LogicHUDController.Instance.SetStateTimer(needTime);
        }
    }

    /// <summary>
    /// The mission time, written every frame. Running out loses a timed task, except a kills task
    /// whose goal is already met.
    /// </summary>
    public float TimeSet
    {
        set
        {
            if (!needTime || value < _needTime)
            {
                return;
            }
            if (currentTask != eTypeTask.KillEnemiesByTime || _killedEnemies < _needKills)
            {
                Over(false, eTypeOver.ByTime);
            }
        }
    }

    /// <summary>
    /// Killing the boss wins a boss task at once.
    /// </summary>
    public bool bossDead
    {
        get { return _bossDead; }
        set
        {
            _bossDead = value;
            if (value && currentTask == eTypeTask.KillBoss)
            {
                Over(true, eTypeOver.Finish);
            }
        }
    }

    /// <summary>
    /// Reaching the goal wins a kills-by-time task at once; a plain kills task is judged at the
    /// finish.
    /// </summary>
    public int killedEnemies
    {
        get { return _killedEnemies; }
        set
        {
            _killedEnemies = value;
            if (currentTask == eTypeTask.KillEnemiesByTime && _killedEnemies >= _needKills)
            {
                Over(true, eTypeOver.Finish);
            }
        }
    }

    public void OnPlayerFinish()
    {
        Over(true, eTypeOver.Finish);
    }

    public void OnPlayerDead(eTypeOver type)
    {
        Over(false, type);
    }

    /// <summary>
    /// Judged again after the finishing delay, so kills and a boss death that land in it count:
    /// reaching the finish wins a kills task only with the kills, and a boss task only with the boss
    /// dead.
    /// </summary>
    public eTypeOver GetFinishResultal(ref bool won, eTypeOver type)
    {
        if (type == eTypeOver.Finish)
        {
            switch (currentTask)
            {
                case eTypeTask.KillEnemies:
                case eTypeTask.KillEnemiesByTime:
                    won = _killedEnemies >= _needKills;
                    break;
                case eTypeTask.KillBoss:
                    won = _bossDead;
                    break;
            }
        }
        return type;
    }

    /// <summary>
    /// Only the first ending of a mission is reported.
    /// </summary>
    private void Over(bool won, eTypeOver type)
    {
        if (_over)
        {
            return;
        }
        _over = true;
        if (SetState != null)
        {
            SetState(won, type);
        }
    }
}
