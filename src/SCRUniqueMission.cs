using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The daily blueprint missions, taken in turn by day. They show once countOpenMissionDay game
/// days have passed and the level indexOpenLevel is won.
/// </summary>
public class SCRUniqueMission : ScriptableObject
{
    public int countOpenMissionDay;
    public int indexOpenLevel;
    public List<SCRListUnicMission> listMission = new List<SCRListUnicMission>();

    public SCRListUnicMission GetUniqMissionDay(int day)
    {
        return listMission[day % listMission.Count];
    }
}
