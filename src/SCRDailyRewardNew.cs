using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The daily chest: the reward of each day in turn and the chest look for each box opened today.
/// </summary>
public class SCRDailyRewardNew : ScriptableObject
{
    public List<Reward> listRewards = new List<Reward>();
    public List<Material> materials = new List<Material>();

    /// <summary>
    /// Past the last look the last one stays.
    /// </summary>
    public Material GetMaterial(int countOpenBox)
    {
        return materials[Mathf.Clamp(countOpenBox, 0, materials.Count - 1)];
    }
}
