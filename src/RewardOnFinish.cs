using System;

/// <summary>
/// Chest state of a finished level.
/// </summary>
public class RewardOnFinish
{
    [Serializable]
    public class OpenBoxBluePrint
    {
        public bool BoxOne;
        public bool BoxTwo;
        public bool BoxThree;
    }
}
