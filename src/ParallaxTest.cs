/*
 * Resets the object's world rotation to identity every frame, in edit mode too.
 */
using UnityEngine;
[ExecuteInEditMode]
public class ParallaxTest : MonoBehaviour {

	void Update () {
        transform.rotation = Quaternion.identity;
	}
 
}
