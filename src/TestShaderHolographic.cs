/*
 * Every frame, in edit mode too, sets the color to col and _Glossiness to dot on the shared
 * materials of child mesh renderers. Materials without a _Glossiness property are skipped.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TestShaderHolographic : MonoBehaviour {


    private Renderer[] renderers;

    [Range(-1f,1f)]
    public float dot;
    public Color col = Color.white;

	// Use this for initialization
	void Start () {
        renderers = GetComponentsInChildren<MeshRenderer>();
	}
	
	// Update is called once per frame
	void Update () {
        for (int i = 0; i < renderers.Length; i++)
        {
            if (!renderers[i].sharedMaterial.HasProperty("_Glossiness"))
                continue;
            // This writes sharedMaterial, so every object using the same material changes, not
            // only these children.
            renderers[i].sharedMaterial.color = col;
            renderers[i].sharedMaterial.SetFloat("_Glossiness", dot);
        }
	}
}
