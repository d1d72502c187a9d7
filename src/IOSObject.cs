/*
 * Hides its own GameObject when the component first starts, so Update stops running.
 */
using UnityEngine.UI;
using UnityEngine;



public class IOSObject : MonoBehaviour {
    
    void Start () {
        this.gameObject.SetActive(false);
    }
    
    void Update () {
    
    }
}
