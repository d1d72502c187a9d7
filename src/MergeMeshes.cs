using UnityEngine;

/// <summary>
/// Gives every child renderer of the car part the first one's material; the meshes are not merged.
/// </summary>
public class MergeMeshes : MonoBehaviour
{
    public void Merge()
    {
        var renderers = GetComponentsInChildren<MeshRenderer>();
        for (int i = 1; i < renderers.Length; i++)
        {
            renderers[i].sharedMaterial = renderers[0].sharedMaterial;
        }
    }
}
