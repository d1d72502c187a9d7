using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// General settings: task types that cost no fuel, booster advert cooldowns, tutorial backdrop.
/// </summary>
public class SCRGameConfig : ScriptableObject
{
    [Serializable]
    public class AdvertCd
    {
        // The cooldown applies from countWon won levels on; the first entry reached wins.
        public int countWon;
        public int cdMinutes;
    }

    public List<MANTaskManager.eTypeTask> noFuel = new List<MANTaskManager.eTypeTask>();
    public List<AdvertCd> advertCds = new List<AdvertCd>();
    public string tutorialBack;
}
