using System;
using UnityEngine;

/// <summary>
/// One upgrade level of a car stat.
/// </summary>
[Serializable]
public class DataCarUpgrade
{
    public Texture2D UpgradeTexture;
}
