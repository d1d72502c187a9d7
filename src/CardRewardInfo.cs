/*
 * Shows the one reward card whose Type matches a given string and writes the reward count into
 * TextReward.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class CardRewardInfo : MonoBehaviour
{
	public Text TextReward;
    [HideInInspector]
    public List<CardAndType> rewardImages = new List<CardAndType>();
	
	
	[System.Serializable]
	public struct CardAndType
	{
		public GameObject card;

		public string Type;
	}

    /// <summary>
    /// Every card is toggled, so a type with no match hides them all. With an empty list the text
    /// is left unchanged.
    /// </summary>
    public void SetInfoCard(string type, int countObject)
    {
		for (int i = 0; i < rewardImages.Count; i++)
	    {
	        var item = rewardImages[i];
	        item.card.SetActive(rewardImages[i].Type == type);
			TextReward.text = string.Format("{0}", countObject);
		}
	}
}
