/*
 * Shows the image and text of one blueprint at a time, and writes a blueprint count into a text
 * field.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIGarageBlueprint : MonoBehaviour {

    [System.Serializable]
    public struct GarageBlueprint {
        public GameObject image;
        public GameObject text;
    }

    public GarageBlueprint[] blueprints;
    
	public void SetIndex(int index) {
        // An index outside the array, for example -1, hides every pair.
        for (int i = 0; i < blueprints.Length; i++) {
            blueprints[i].image.SetActive(i == index);
            blueprints[i].text.SetActive(i == index);
        }
    }

    public Text countBlueprints;

    public void GetCount(int count) {
        countBlueprints.text = count.ToString();
    }
}
