/*
 * Keeps a world position in three serialized floats, seeded from the transform in Awake, and
 * reapplies it every LateUpdate, also in edit mode, overriding earlier movement that frame.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PositionComponent : MonoBehaviour
{

    [SerializeField]
    float x;
    [SerializeField]
    float y;
    [SerializeField]
    float z;

    public Vector3 Position
    {

        get
        {
            return new Vector3(x, y, z);
        }
        set
        {
            x = value.x;
            y = value.y;
            z = value.z;
        }

    }

    void Awake()
    {

        x = transform.position.x;
        y = transform.position.y;
        z = transform.position.z;
    }

    void LateUpdate()
    {
        transform.position = new Vector3(x, y, z);
    }

}
