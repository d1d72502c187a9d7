/*
 * Keeps an ExplosionCenter's blast centre a quarter of its radius behind the object, on the side
 * away from the main camera, and moves it every frame.
 */
using UnityEngine;

[RequireComponent(typeof(ExplosionCenter))]
public class ExplosionToCamera : MonoBehaviour
{
    private ExplosionCenter expCenter;

    private Camera cam;
    // Use this for initialization
    public void Start()
    {
        expCenter = GetComponent<ExplosionCenter>();
        expCenter.useCustomTransform = true;
        cam = Camera.main;
        SetToCameraTransformation();
    }

    // Update is called once per frame
    public void Update()
    {
        SetToCameraTransformation();
    }

    void SetToCameraTransformation()
    {
        Vector3 pos = (cam.transform.position - transform.position ).normalized;
        // Example: radius 8 puts the centre 2 units past the object along the camera-to-object
        // line, so bodies at the object are pushed toward the camera.
        expCenter.transformation = transform.position - pos * expCenter.radius/4.0f;
        
    }

    void OnDrawGizmos()
    {
        if (!Application.isPlaying)
            return;

        Gizmos.DrawWireSphere(expCenter.transformation, expCenter.radius);
    }
}
