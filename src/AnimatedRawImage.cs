using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a set of pictures in turn on a RawImage, such as the friends' portraits on a map marker.
/// </summary>
[RequireComponent(typeof(RawImage))]
public class AnimatedRawImage : MonoBehaviour
{
    public float interval = 2f;

    private Texture2D[] textures = new Texture2D[0];
    private int index;
    private float time;

    /// <summary>
    /// Starts cycling the textures on the target's RawImage, from the first one.
    /// </summary>
    public static void SetAnimatedTextures(GameObject target, Texture2D[] textures)
    {
        AnimatedRawImage animated = target.GetComponent<AnimatedRawImage>();
        if (animated == null)
            animated = target.AddComponent<AnimatedRawImage>();
        animated.textures = textures;
        animated.index = 0;
        animated.time = 0f;
        animated.Show();
    }

    void Update()
    {
        if (textures.Length < 2)
            return;
        time += Time.unscaledDeltaTime;
        if (time >= interval)
        {
            time = 0f;
            index = (index + 1) % textures.Length;
            Show();
        }
    }

    void Show()
    {
        if (textures.Length > 0)
            GetComponent<RawImage>().texture = textures[index];
    }
}
