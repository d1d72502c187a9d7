/*
 * Looks up which configured entry lists a given mission name, by exact, case-sensitive string
 * comparison.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MissionPointsList : MonoBehaviour
{
    public List<SpamPosition> ListNameScene;

    public SpamPosition FindSpam(string nameMission)
    {
        // Scans the entries in list order and returns the first one whose ListMission holds the
        // name.
        for (int k = 0; k < ListNameScene.Count; k++)
        {
            for(int i = 0; i < ListNameScene[k].ListMission.Count; i++)
            {
                string p = ListNameScene[k].ListMission[i];
                if (p == nameMission)
                {
                    return ListNameScene[k];
                }
            }
        }

        // Reached only when no entry holds the name, so List.Find also finds nothing and returns
        // the type's default.
        return ListNameScene.Find(w => w.ListMission.Contains(nameMission));
    }
}
