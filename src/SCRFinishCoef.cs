using UnityEngine;

/// <summary>
/// Finish bonuses: coins per rocket, fuel and health share left, and per combo kill.
/// </summary>
public class SCRFinishCoef : ScriptableObject
{
    public float coefRocketWin;
    public float coefFuelWin;
    public float coefHealthWin;
    public float rewardForComboKill;
}
