/*
 * Serializable record of an int ElementGround and four Vector3 points.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[Serializable]
public class DataGround
{
	public int ElementGround;
	public Vector3 P1;
	public Vector3 P2;
	public Vector3 P3;
	public Vector3 Position;
}
