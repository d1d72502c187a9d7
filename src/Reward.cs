using System;

/// <summary>
/// One prize: its type name (e.g. "Money", "BluePrintArmor"), the amount, and its sort order
/// among the chests.
/// </summary>
[Serializable]
public class Reward
{
    public string TypeReward;
    public int Suma;
    public int StartValues;
}
