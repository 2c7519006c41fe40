// Stand-in for Unity's rendering types (Camera, textures, sprites, renderers, materials, shaders,
// Projector, Animator, Animation, AudioSource, Canvas, Gizmos, LayerMask). Nothing is drawn: a camera
// "renders" by filling its target texture with its background colour; the rest keeps state.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public RenderTexture targetTexture;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;

        // The first active and enabled camera tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                    if (c.isActiveAndEnabled && c.CompareTag("MainCamera"))
                        return c;
                return null;
            }
        }

        // The world point at depth z in front of the camera under a screen point.
        Vector3 ViewPoint(Vector3 screen, float z)
        {
            float aspect = (float)Screen.width / Screen.height;
            float nx = screen.x / Screen.width * 2f - 1f, ny = screen.y / Screen.height * 2f - 1f;
            float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z;
            return transform.position + transform.rotation * new Vector3(nx * h * aspect, ny * h, z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewPoint(position, position.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ViewPoint(position, nearClipPlane);
            Vector3 direction = orthographic ? transform.forward : (ViewPoint(position, 1f) - transform.position).normalized;
            return new Ray(origin, direction);
        }

        public void Render()
        {
            if (targetTexture != null)
                targetTexture.Fill(backgroundColor);
        }
    }

    // Pixels are RGBA bytes, rows from the bottom up as Unity keeps them.
    public class Texture : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }
        internal byte[] pixels;

        protected Texture(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * 4];
        }

        internal static byte ToByte(float v)
        {
            return (byte)Mathf.Round(Mathf.Clamp01(v) * 255f);
        }

        internal void Fill(Color c)
        {
            for (int i = 0; i < pixels.Length; i += 4)
            {
                pixels[i] = ToByte(c.r);
                pixels[i + 1] = ToByte(c.g);
                pixels[i + 2] = ToByte(c.b);
                pixels[i + 3] = ToByte(c.a);
            }
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public int depth;

        public RenderTexture(int width, int height, int depth) : base(width, height)
        {
            this.depth = depth;
        }
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture2D : Texture
    {
        readonly TextureFormat _format;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        /// <summary>
        /// mipChain is ignored and no mip levels are kept, unlike Unity, which builds them when it
        /// is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : base(width, height)
        {
            _format = textureFormat;
        }

        // An RGB24 texture has no alpha: it reads as opaque.
        byte Alpha(int i)
        {
            return _format == TextureFormat.RGB24 ? (byte)255 : pixels[i + 3];
        }

        // Copies the source rectangle of the active RenderTexture to (destX, destY); outside parts are skipped.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture src = RenderTexture.active;
            // With no active RenderTexture this copies nothing, unlike Unity, which then reads
            // from the screen.
            if (src == null)
                return;
            int sx = (int)source.x, sy = (int)source.y, w = (int)source.width, h = (int)source.height;
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    int fx = sx + x, fy = sy + y, tx = destX + x, ty = destY + y;
                    if (fx < 0 || fy < 0 || fx >= src.width || fy >= src.height || tx < 0 || ty < 0 || tx >= width || ty >= height)
                        continue;
                    Array.Copy(src.pixels, (fy * src.width + fx) * 4, pixels, (ty * width + tx) * 4, 4);
                }
        }

        // The pixels live in memory only, so there is nothing to upload.
        public void Apply() { }

        /// <summary>
        /// Coordinates are neither clamped nor wrapped as Unity does by the wrap mode: an x past
        /// the width reads from the next row, and an index outside the array throws.
        /// </summary>
        public Color GetPixel(int x, int y)
        {
            int i = (y * width + x) * 4;
            return new Color(pixels[i] / 255f, pixels[i + 1] / 255f, pixels[i + 2] / 255f, Alpha(i) / 255f);
        }

        // 8-bit RGBA PNG, rows top to bottom, filter 0, one IDAT.
        public byte[] EncodeToPNG()
        {
            var data = new MemoryStream();
            using (var z = new ZLibStream(data, CompressionLevel.Optimal, true))
            {
                var row = new byte[width * 4];
                for (int y = height - 1; y >= 0; y--)
                {
                    Array.Copy(pixels, y * width * 4, row, 0, row.Length);
                    for (int i = 3; i < row.Length; i += 4)
                        row[i] = Alpha(y * width * 4 + i - 3);
                    z.WriteByte(0);
                    z.Write(row, 0, row.Length);
                }
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var header = new byte[13];
            PutInt(header, 0, width);
            PutInt(header, 4, height);
            header[8] = 8;
            header[9] = 6;
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", data.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void PutInt(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24);
            b[at + 1] = (byte)(v >> 16);
            b[at + 2] = (byte)(v >> 8);
            b[at + 3] = (byte)v;
        }

        static void WriteChunk(Stream s, string type, byte[] data)
        {
            var chunk = new byte[data.Length + 12];
            PutInt(chunk, 0, data.Length);
            for (int i = 0; i < 4; i++)
                chunk[4 + i] = (byte)type[i];
            Array.Copy(data, 0, chunk, 8, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < data.Length + 8; i++)
            {
                crc ^= chunk[i];
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            PutInt(chunk, data.Length + 8, (int)~crc);
            s.Write(chunk, 0, chunk.Length);
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        Sprite() { }

        /// <summary>
        /// The pivot is dropped, while Unity keeps it on the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> _found = new Dictionary<string, Shader>();

        Shader() { }

        /// <summary>
        /// Any name gives a shader, made once and reused after that, unlike Unity, which returns
        /// null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader s;
            if (!_found.TryGetValue(name, out s))
                _found[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        public Shader shader;
        Color _color = Color.white;
        Dictionary<string, Color> _colors;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            _color = source._color;
            if (source._colors != null)
                _colors = new Dictionary<string, Color>(source._colors);
        }

        public Color color
        {
            get { return _color; }
            set { _color = value; }
        }

        public void SetColor(string name, Color value)
        {
            if (name == "_Color")
                _color = value;
            else
                (_colors ?? (_colors = new Dictionary<string, Color>()))[name] = value;
        }

        public Color GetColor(string name)
        {
            Color c;
            if (name == "_Color")
                return _color;
            return _colors != null && _colors.TryGetValue(name, out c) ? c : default(Color);
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        [NonSerialized] bool _ownMaterial;

        // Like Unity, the first access gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (!_ownMaterial)
                {
                    sharedMaterial = sharedMaterial != null ? new Material(sharedMaterial) : new Material(Shader.Find("Standard"));
                    _ownMaterial = true;
                }
                return sharedMaterial;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class Projector : Behaviour
    {
        public float orthographicSize;
    }

    public class Animator : Behaviour
    {
        public string lastTrigger { get; private set; }

        /// <summary>
        /// Only the name is kept: unlike Unity, no trigger parameter is set and no transition runs.
        /// </summary>
        public void SetTrigger(string name)
        {
            lastTrigger = name;
        }
    }

    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Always reports success and then stays playing, unlike Unity, which returns false when
        /// there is no default clip.
        /// </summary>
        public bool Play()
        {
            isPlaying = true;
            return true;
        }
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true from here on, whereas in Unity it turns false when the clip ends.
        /// </summary>
        public void Play()
        {
            isPlaying = true;
        }
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
    }

    // Editor-only drawing: nothing to draw outside the editor.
    public static class Gizmos
    {
        public static Color color = Color.white;

        public static void DrawWireSphere(Vector3 center, float radius) { }

        public static void DrawCube(Vector3 center, Vector3 size) { }
    }

    public struct LayerMask
    {
        static readonly Dictionary<string, int> _layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
        };
        static int _next = 8;

        // Built-in layers keep Unity's numbers; any other name gets the next free user layer on first use.
        public static int NameToLayer(string layerName)
        {
            int layer;
            if (!_layers.TryGetValue(layerName, out layer))
                _layers[layerName] = layer = _next++;
            return layer;
        }
    }
}
