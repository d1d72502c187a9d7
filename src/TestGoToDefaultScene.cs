/*
 * Loads the CrossMenu scene when started with no MANBaseManager instance.
 */
using UnityEngine;

public class TestGoToDefaultScene : MonoBehaviour {

	void Start () {
	    if (MANBaseManager.Instance == null)
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(MANGameManager.eScenes.CrossMenu.ToString());
        }
	}
}
