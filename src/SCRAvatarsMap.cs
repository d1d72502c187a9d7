using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The portrait of each task giver, by giver slot.
/// </summary>
public class SCRAvatarsMap : ScriptableObject
{
    public List<Texture2D> avatars = new List<Texture2D>();

    public Texture2D FindTexture(int taskGiver)
    {
        return taskGiver >= 0 && taskGiver < avatars.Count ? avatars[taskGiver] : null;
    }
}
