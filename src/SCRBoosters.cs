using UnityEngine;

/// <summary>
/// The race boosters.
/// </summary>
public class SCRBoosters : ScriptableObject
{
    public enum ETypeBossters
    {
        hp,
        fuel,
        rocket
    }
}
