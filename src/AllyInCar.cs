/*
 * Serializable data grouping an int Weapon, a count, a GameObject and a list of DataCarUpgrade
 * entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AllyInCar
{
	public int Weapon;
	public int CountAlly;
	public GameObject Dude;
	/// <summary>
	/// Starts as an empty list rather than null.
	/// </summary>
	public List<DataCarUpgrade> DemageAlly = new List<DataCarUpgrade>();
}
