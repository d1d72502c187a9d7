using System;
using System.Collections.Generic;

/// <summary>
/// A daily blueprint mission of the saloon: blueprints to bring (the first choice the map can
/// still give is taken) and the prize.
/// </summary>
[Serializable]
public class SCRListUnicMission
{
    [Serializable]
    public class NeedElement
    {
        public string BluePrintNeed;
        public int valueNeed;
    }

    // Localization keys.
    public string NameMission;
    public string DialogMission;
    public string RewardDisalog;
    public List<NeedElement> needElements = new List<NeedElement>();
    public List<Reward> WinPrize = new List<Reward>();
}
