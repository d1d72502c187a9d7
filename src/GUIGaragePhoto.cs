using UnityEngine;
using UnityEngine.UI;

public class GUIGaragePhoto : MonoBehaviour 
{
	public GUIGarageRenderTexture render;

	private RawImage image;

	// Use this for initialization
	void Start () 
	{
		image = GetComponent<RawImage>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// The render texture reference is re-read every frame, so whatever the render component
		// last captured is shown.
		image.texture = render.texture;
	}
}
