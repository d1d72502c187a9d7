// Stand-in for Unity's engine: cameras, canvases, renderers, materials, textures and culling as plain
// state; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1
    }

    public enum TextureFormat
    {
        RGBA32 = 4,
        ARGB32 = 5
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;

        public RenderTexture targetTexture { get; set; }

        // The first enabled camera tagged MainCamera, else the first enabled camera.
        public static Camera main
        {
            get
            {
                Camera[] all = Object.FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray();
                // The fallback to an untagged camera is this stub's; Unity returns null when no
                // enabled camera is tagged MainCamera.
                return all.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? all.FirstOrDefault();
            }
        }

        public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
        public float aspect { get { return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; } }

        // Nothing is drawn: when the camera is enabled or told to render, the scripts on it get
        // OnRenderImage once with a blank frame of the camera's size.
        private void OnEnable() { Render(); }
        public void Render()
        {
            RenderTexture source = new RenderTexture(pixelWidth, pixelHeight, 24) { name = name };
            Type[] args = { typeof(RenderTexture), typeof(RenderTexture) };
            foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
            {
                MethodInfo m = mb.GetType().GetMethod("OnRenderImage", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args, null);
                try
                {
                    m?.Invoke(mb, new object[] { source, targetTexture });
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                }
            }
        }

        // Half height of the view at distance 1 (perspective) or in world units (orthographic).
        private float HalfHeight { get { return orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = orthographic ? HalfHeight : HalfHeight * local.z;
            if (Mathf.Abs(h) < 1e-6f) h = 1e-6f;
            return new Vector3(0.5f + local.x / (2f * h * aspect), 0.5f + local.y / (2f * h), local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float h = orthographic ? HalfHeight : HalfHeight * position.z;
            Vector3 local = new Vector3((position.x - 0.5f) * 2f * h * aspect, (position.y - 0.5f) * 2f * h, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z));
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 dir = orthographic ? transform.forward : near - transform.position;
            return new Ray(near, dir);
        }
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
        public Camera worldCamera { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public class Renderer : Component
    {
        private Material shared;
        private bool instanced;

        /// <summary>
        /// These bounds are a box the size of the object's scale at its position, not the mesh or
        /// sprite extent Unity gives.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }

        public Material sharedMaterial { get { return shared; } set { shared = value; instanced = false; } }

        // As in Unity, the first read makes this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (!instanced)
                {
                    shared = shared != null ? new Material(shared) : new Material(Shader.Find("Standard"));
                    instanced = true;
                }
                return shared;
            }
            set { shared = value; instanced = true; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
    }

    public class Shader : Object
    {
        /// <summary>
        /// Find always returns a new shader of that name, never null, whereas Unity returns null
        /// for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
        public static void WarmupAllShaders() { }
    }

    public class Material : Object
    {
        private Dictionary<string, float> floats = new Dictionary<string, float>();
        private Dictionary<string, Color> colors = new Dictionary<string, Color>();
        private Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;

        public Material() { }
        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            renderQueue = source.renderQueue;
            floats = new Dictionary<string, float>(source.floats);
            colors = new Dictionary<string, Color>(source.colors);
            textures = new Dictionary<string, Texture>(source.textures);
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        /// <summary>
        /// This ignores the shader: _Color and _MainTex always count, other names only once set,
        /// while Unity asks the shader.
        /// </summary>
        public bool HasProperty(string name) { return name == "_Color" || name == "_MainTex" || floats.ContainsKey(name) || colors.ContainsKey(name) || textures.ContainsKey(name); }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public void SetColor(string name, Color value) { colors[name] = value; }
        public Color GetColor(string name) { Color c; return colors.TryGetValue(name, out c) ? c : Color.white; }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 4;
        public virtual int height { get; set; } = 4;
    }

    public class Texture2D : Texture
    {
        private Color[] pixels;

        // A placeholder texture (art that is not here) is 4 x 4 and clear.
        internal Texture2D() : this(4, 4) { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        /// <summary>
        /// Format and mipChain are ignored; every texture here is just a grid of colours.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        // Out-of-range coordinates repeat, as with Unity's default wrap mode.
        private int Index(int x, int y) { return (((y % height) + height) % height) * width + ((x % width) + width) % width; }

        public Color GetPixel(int x, int y) { return pixels[Index(x, y)]; }
        public void SetPixel(int x, int y, Color color) { pixels[Index(x, y)] = color; }
        public void Apply() { }

        // Nothing is rendered, so the active render texture reads as clear pixels.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    if (destX + x < width && destY + y < height) SetPixel(destX + x, destY + y, Color.clear);
                }
            }
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        internal RenderTexture() { }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    // Nothing is drawn: a blit copies no pixels.
    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { }
    }

    public class Sprite : Object
    {
        private Texture2D textureField;

        // A placeholder sprite gets a blank texture of its own on first use.
        public Texture2D texture { get { return textureField ?? (textureField = new Texture2D(4, 4) { name = name }); } }
    }

    public class Projector : Behaviour
    {
        public int ignoreLayers;
    }

    public struct BoundingSphere
    {
        /// <summary>
        /// Position and radius are dropped, since nothing is culled.
        /// </summary>
        public BoundingSphere(Vector3 pos, float rad) { }
    }

    public struct CullingGroupEvent
    {
        public int index { get; internal set; }
        public bool isVisible { get; internal set; }
    }

    // Nothing is culled here: every sphere counts as visible, so no state ever changes.
    public class CullingGroup : IDisposable
    {
        public delegate void StateChanged(CullingGroupEvent sphere);

        private int count;

        public Camera targetCamera { get; set; }
        public StateChanged onStateChanged { get; set; }

        public void SetBoundingSpheres(BoundingSphere[] array) { count = array != null ? array.Length : 0; }
        public void SetBoundingSphereCount(int count) { this.count = count; }
        public bool IsVisible(int index) { return index >= 0 && index < count; }
        public void Dispose() { onStateChanged = null; targetCamera = null; }
    }

    public struct TextGenerationSettings
    {
        public int fontSize;
        public float lineSpacing;
    }

    // Plain metrics: a character is half the font size wide, a line is the font size high.
    public class TextGenerator
    {
        public float GetPreferredWidth(string str, TextGenerationSettings settings)
        {
            return (str ?? "").Split('\n').Max(l => l.Length) * settings.fontSize * 0.5f;
        }

        public float GetPreferredHeight(string str, TextGenerationSettings settings)
        {
            return (str ?? "").Split('\n').Length * settings.fontSize * (settings.lineSpacing > 0f ? settings.lineSpacing : 1f);
        }
    }
}
