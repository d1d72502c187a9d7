/*
 * Shows the first N indicator images and hides the rest; difficulty 2 of 5 shows indices 0 and 1.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GUIDifficultyIndicator : MonoBehaviour {

	[SerializeField] private List<Image> difficulties = new List<Image>();

	public void SetDifficulty(int difficulty) {
		for(int i = 0; i < difficulties.Count; i++) {
			difficulties[i].gameObject.SetActive(i < difficulty);
		}
	}
}
