/*
 * Unity UI references for one achievement entry: name and description texts, an image, a progress
 * text and btn.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class AchievementItem : MonoBehaviour {
	public Text NameAchivment;
	public RawImage ImageAchivment;
	public Text DescriptionAchivment;
	public Text Progress;
	public Button btn;
}
