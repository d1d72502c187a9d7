/*
 * Counts clicks on the attached Button, and from the sixteenth click onward every click calls
 * GlobalGame.EnableCheats.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class CheatActivator : MonoBehaviour {

    private int countTicks = 0;
	// Use this for initialization
	void Start () {
        GetComponent<Button>().onClick.AddListener(Tick);
	}

    void Tick()
    {
        countTicks++;
        if(countTicks > 15)
        {
            GlobalGame.EnableCheats();
        }
    }
}
