using UnityEngine;

/// <summary>
/// Holds the world rotation it had at Start, whatever the parent does.
/// </summary>
public class FixedRotation : MonoBehaviour
{
    private Quaternion rotation;
    // Use this for initialization
    void Start()
    {
        // Captured once, so a later rotation change to this object is undone on the next frame.
        rotation = transform.rotation;
    }

    // Update is called once per frame
    void Update()
    {
        transform.rotation = rotation;
    }
}
