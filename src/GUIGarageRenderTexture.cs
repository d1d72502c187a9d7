using UnityEngine;

public class GUIGarageRenderTexture : MonoBehaviour 
{
	public RenderTexture texture;

	private void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		// The camera's source image is temporary: it is copied into texture, which the photo shows,
		// and passed on to destination.
		Graphics.Blit(source, texture);
		Graphics.Blit(source, destination);
	}
}
