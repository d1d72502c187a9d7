/*
 * Component holding inspector settings for a map image, two Vector3 points and a scale.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapController : MonoBehaviour {
	public bool EditorMapStart;
	public Image MapImage;
	public Vector3 SpamStartPosition;
	public Vector3 SpamPoint;
	/// <summary>
	/// Starts at (1, 1, 1) unless changed in the inspector.
	/// </summary>
	public Vector3 Scale = Vector3.one;
	bool Resultal;
	RectTransform rec;
}
