using UnityEngine;

/// <summary>
/// Merges the car part's child meshes into one drawn with one material: after Merge every child
/// renderer shares the first one's material.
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
