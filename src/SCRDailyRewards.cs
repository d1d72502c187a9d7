using UnityEngine;

/// <summary>
/// The pool the three daily rewards are drawn from.
/// </summary>
public class SCRDailyRewards : ScriptableObject
{
    [System.Serializable]
    public class RewardType
    {
        public string TypeReward;
        public int Suma;
    }

    public RewardType[] rewards;
}
