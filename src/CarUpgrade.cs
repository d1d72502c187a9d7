using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's cars in garage order.
/// </summary>
public class CarUpgrade : ScriptableObject
{
    public List<CarUpgreding> Cars = new List<CarUpgreding>();
}
