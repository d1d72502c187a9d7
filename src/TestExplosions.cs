/*
 * Load test for explosions: shows the FPS meter, then every 0.03 seconds turns on one inactive
 * child and places it at a random offset in front of the main camera. Nothing here turns children
 * off, so once all are active the loop just waits.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Lorvizo.DebugModule;

public class TestExplosions : MonoBehaviour {


	// Use this for initialization
	void Start () {
        FPSMetter.instance.Show(true);
        StartCoroutine(testing());
	}

    private IEnumerator testing()
    {
        while(true)
        {
            GameObject go = FreeExp;
            if (go == null)
            {
                yield return new WaitForSeconds(0.03f);
                continue;
            }
            go.gameObject.SetActive(true);
            // The int overload of Random.Range excludes its maximum, so x and y fall in -3..2 and
            // z in 2..5.
            go.transform.position = Camera.main.transform.position + new Vector3(Random.Range(-3, 3), Random.Range(-3, 3), Random.Range(2,6));
            yield return new WaitForSeconds(0.03f);
        }
    }

    private GameObject FreeExp
    {
        get
        {
            // Returns the first inactive child in hierarchy order, or null when all are active.
            for (int i = 0; i < transform.childCount;i++)
            {
                if (!transform.GetChild(i).gameObject.activeSelf)
                    return transform.GetChild(i).gameObject;
            }
            return null;
        }
    }
}
