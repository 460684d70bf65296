// Stand-in for the Unity engine's media: textures, sprites, materials, renderers, audio, particles, gizmos and WWW.
// A renderer and a sound device are not rebuilt: these components hold and record what they were told.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public int ApplyCount { get; private set; }

        /// <summary>
        /// Out-of-range coordinates give Color.clear in this stub, while Unity clamps or repeats
        /// them by the texture's wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) => x < 0 || y < 0 || x >= width || y >= height ? Color.clear : pixels[y * width + x];
        public Color[] GetPixels() => (Color[])pixels.Clone();

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var block = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) block[j * blockWidth + i] = pixels[(y + j) * width + x + i];
            return block;
        }

        public void SetPixel(int x, int y, Color color) => pixels[y * width + x] = color;
        public void SetPixels(Color[] colors) => pixels = (Color[])colors.Clone();
        public void Apply() => ApplyCount++;
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        /// <summary>
        /// The pivot argument is ignored, so the sprite keeps no pivot, unlike Unity's
        /// Sprite.Create.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, name = "" };
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader in this stub, while Unity's Shader.Find returns null when no
        /// shader has that name.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Shader shader;
        public Texture mainTexture;

        public Material(Shader shader) { this.shader = shader; }
    }

    public class Renderer : Component
    {
        Material own;
        public Material sharedMaterial = new Material(Shader.Find("Standard"));

        public Material material
        {
            // Only the shader and mainTexture are copied here, and sharedMaterial keeps the
            // original. In Unity the copy also becomes what sharedMaterial returns from then on.
            get => own ??= new Material(sharedMaterial.shader) { mainTexture = sharedMaterial.mainTexture };
            set => own = value;
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class LineRenderer : Renderer
    {
        readonly List<Vector3> points = new List<Vector3>();
        public bool useWorldSpace = true;
        public Color startColor = Color.white, endColor = Color.white;
        public float startWidth = 1, endWidth = 1;

        public int positionCount
        {
            get => points.Count;
            set
            {
                while (points.Count < value) points.Add(Vector3.zero);
                if (points.Count > value) points.RemoveRange(value, points.Count - value);
            }
        }

        public void SetPosition(int index, Vector3 position) => points[index] = position;
        public Vector3 GetPosition(int index) => points[index];
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public int PlayCount { get; private set; }

        public void Play() { isPlaying = true; PlayCount++; }
        public void Stop() => isPlaying = false;
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        /// <summary>The spheres drawn so far, with their colours.</summary>
        public static readonly List<(Vector3 center, float radius, Color color)> Spheres = new List<(Vector3, float, Color)>();

        public static void DrawSphere(Vector3 center, float radius) => Spheres.Add((center, radius, color));
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;

        public bool isPlaying { get; private set; }
        public int PlayCount { get; private set; }

        public void Play() { isPlaying = true; PlayCount++; }
        public void Pause() => isPlaying = false;
        public void Stop() => isPlaying = false;
    }

    public class Canvas : Behaviour { }

    public class WWWForm
    {
        public readonly Dictionary<string, string> fields = new Dictionary<string, string>();
        public void AddField(string fieldName, string value) => fields[fieldName] = value;
        public byte[] data => System.Text.Encoding.UTF8.GetBytes(string.Join("&", System.Linq.Enumerable.Select(fields, f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value))));
    }

    /// <summary>Really fetches file: and http: URLs in the background; a coroutine waits on it until done.</summary>
    public class WWW
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task<byte[]> fetch;

        public WWW(string url)
        {
            this.url = url;
            fetch = Task.Run(async () =>
            {
                var uri = new Uri(url);
                return uri.IsFile ? await File.ReadAllBytesAsync(uri.LocalPath) : await http.GetByteArrayAsync(uri);
            });
        }

        public string url { get; }
        public bool isDone => fetch.IsCompleted;
        public string error => fetch.IsFaulted ? fetch.Exception.GetBaseException().Message : null;
        public byte[] bytes => fetch.IsCompletedSuccessfully ? fetch.Result : new byte[0];
        public string text => System.Text.Encoding.UTF8.GetString(bytes);
        /// <summary>Nothing native to release here.</summary>
        public void Dispose() { }

        /// <summary>A texture of the image's size (read from a PNG header); decoding the pixels is a renderer's work.</summary>
        public Texture2D texture
        {
            get
            {
                var b = bytes;
                bool png = b.Length >= 24 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G';
                int w = png ? b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19] : 8;
                int h = png ? b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23] : 8;
                return new Texture2D(w, h) { name = url };
            }
        }
    }
}
