/*
 * On each enable, hides every control layout and shows the one at the saved controls index, which
 * must lie within ListControls.
 */
using System.Collections.Generic;
using UnityEngine;

public class ContolsCrossMenu : MonoBehaviour
{
    public List<GameObject> ListControls = new List<GameObject>();

    private void OnEnable()
    {
        var save = ProgressCokies.progressGame.controls;

		for (int i = 0; i < ListControls.Count; i++)
	    {
	        ListControls[i].SetActive(false);
	    }

		ListControls[save].SetActive(true);
    }
}
