/*
 * Serializable container of four float values: Hp, Dmg, Fuel and Speed.
 */
using UnityEngine;
using System;
using Newtonsoft.Json;
using SmartLocalization;
using UnityEngine.SceneManagement;

[Serializable]
public class MaxValuesCar
{
	public float Hp;
	public float Dmg;
	public float Fuel;
	public float Speed;
}
