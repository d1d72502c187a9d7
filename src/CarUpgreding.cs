using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A car: its prefab, the blueprints that build it and the levels 0..4 of each stat.
/// </summary>
[Serializable]
public class CarUpgreding
{
    public GameObject Car;
    public int CountBluePrint;
    public List<DataCarUpgrade> CarDmg = new List<DataCarUpgrade>();
    public List<DataCarUpgrade> CarFuel = new List<DataCarUpgrade>();
    public List<DataCarUpgrade> CarSpeed = new List<DataCarUpgrade>();
    public List<DataCarUpgrade> CarHp = new List<DataCarUpgrade>();
}
