using System;
using System.Collections.Generic;

/// <summary>
/// A level of the pack/level map: its task, target value, rewards and scene.
/// </summary>
[Serializable]
public class Level
{
    public MANTaskManager.eTypeTask task;
    public int _value;
    public List<Reward> _reward = new List<Reward>();
    public string loadedLevel;
}
