// Part of a plain headless stand-in for the Unity engine (not the real engine): textures, sprites, materials, renderers, animators. Nothing is drawn; each holds its state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureWrapMode { Repeat, Clamp }
    public enum FilterMode { Point, Bilinear }
    public enum SpriteMeshType { FullRect, Tight }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public TextureWrapMode wrapMode { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
    }

    /// <summary>A texture with a real pixel array (row by row from the bottom left), made on first use.</summary>
    public class Texture2D : Texture
    {
        private Color[] pixels;

        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        private Color[] Pixels { get { return pixels ?? (pixels = new Color[width * height]); } }

        /// <summary>The stand-in for art that is not here: a blank 100x100 texture named after its path.</summary>
        internal static Texture2D Placeholder(string name) { return new Texture2D(100, 100) { name = name }; }

        private int Wrap(int v, int size)
        {
            if (wrapMode == TextureWrapMode.Repeat) return ((v % size) + size) % size;
            return v < 0 ? 0 : v >= size ? size - 1 : v;
        }

        public Color GetPixel(int x, int y) { return Pixels[Wrap(y, height) * width + Wrap(x, width)]; }
        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) Pixels[y * width + x] = color;
        }
        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length != width * height) throw new ArgumentException("SetPixels needs width*height colours");
            Array.Copy(colors, Pixels, colors.Length);
        }
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }
    }

    public class Sprite : Object
    {
        private Sprite() { }
        private Vector2 pivotPixels;   // from the rect's bottom left

        public Texture2D texture { get; private set; }
        public Rect textureRect { get; private set; }
        public float pixelsPerUnit { get; private set; }
        public bool packed { get { return false; } }

        /// <summary>Local bounds in world units, around the pivot.</summary>
        public Bounds bounds
        {
            get
            {
                var size = new Vector2(textureRect.width, textureRect.height);
                var center = (size * 0.5f - pivotPixels) / pixelsPerUnit;
                return new Bounds(new Vector3(center.x, center.y, 0), new Vector3(size.x / pixelsPerUnit, size.y / pixelsPerUnit, 0));
            }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f, uint extrude = 0, SpriteMeshType meshType = SpriteMeshType.Tight)
        {
            return new Sprite
            {
                texture = texture,
                textureRect = rect,
                pivotPixels = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                pixelsPerUnit = pixelsPerUnit,
            };
        }

        /// <summary>The stand-in for art that is not here: 100x100 px at 100 px per unit, centred, named after its path.</summary>
        internal static Sprite Placeholder(string name)
        {
            var s = Create(Texture2D.Placeholder(name), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f), 100f);
            s.name = name;
            return s;
        }
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        public static Shader Find(string name)
        {
            if (!found.TryGetValue(name, out var s)) found[name] = s = new Shader { name = name };
            return s;
        }
    }

    /// <summary>Named textures and floats, as a shader would read them.</summary>
    public class Material : Object
    {
        private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material(Shader shader) { }

        public Texture mainTexture { get { return textures.TryGetValue("_MainTex", out var t) ? t : null; } set { SetTexture("_MainTex", value); } }
        public void SetTexture(string name, Texture value) { textures[name] = value; }
        public void SetFloat(string name, float value) { floats[name] = value; }
    }

    public class Mesh : Object
    {
        private Vector3[] m_vertices = new Vector3[0];
        private Vector2[] m_uv = new Vector2[0];
        private int[] m_triangles = new int[0];

        // The engine hands out copies: changing the array changes the mesh only when it is set back.
        public Vector3[] vertices { get { return (Vector3[])m_vertices.Clone(); } set { m_vertices = (Vector3[])value.Clone(); } }
        public Vector2[] uv { get { return (Vector2[])m_uv.Clone(); } set { m_uv = (Vector2[])value.Clone(); } }
        public int[] triangles { get { return (int[])m_triangles.Clone(); } set { m_triangles = (int[])value.Clone(); } }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public class Renderer : Component
    {
        private Material m_material;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        /// <summary>A renderer always has a material: a default one is made on first use.</summary>
        public Material material
        {
            get { return m_material ?? (m_material = new Material(Shader.Find("Sprites/Default"))); }
            set { m_material = value; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class LineRenderer : Renderer { }

    /// <summary>Plays and stops; nothing is emitted.</summary>
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    /// <summary>Remembers the state it was told to play; nothing is animated.</summary>
    public class Animator : Behaviour
    {
        internal string playingState;
        public void Play(string stateName) { playingState = stateName; }
        public void StopPlayback() { }
    }

    /// <summary>Remembers the clip it was told to play; nothing is animated.</summary>
    public class Animation : Behaviour
    {
        internal string playingClip;
        public bool Play() { return Play("(default)"); }
        public bool Play(string animation) { playingClip = animation; return true; }
        public bool IsPlaying(string name) { return playingClip == name; }
    }
}

namespace UnityEngine.Rendering
{
    /// <summary>Here so that `using UnityEngine.Rendering;` in the game resolves; it orders sprites together, which nothing here draws.</summary>
    public class SortingGroup : Behaviour { }
}
