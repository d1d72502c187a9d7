using UnityEngine;

public class GUIGarageRenderTexture : MonoBehaviour 
{
	public RenderTexture texture;

	private void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		// Keeps the camera's source image without blitting it to destination.
		texture = source;
	}
}
