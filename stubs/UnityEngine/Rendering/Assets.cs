// Stand-in for the Unity engine: Material, Shader, Texture, Texture2D, RenderTexture, Mesh, CombineInstance, Sprite, Gradient. They keep their data; nothing is drawn. Not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, Default = 7 }
    public enum RenderTextureReadWrite { Default = 0, Linear = 1 }

    public class Shader : Object, IArtAsset
    {
        // Stand-in id: 32-bit FNV-1a of the name, the same in every run.
        public static int PropertyToID(string name)
        {
            uint h = 2166136261;
            unchecked { foreach (char c in name ?? "") { h ^= c; h *= 16777619; } }
            return (int)h;
        }
    }

    public class Material : Object, IArtAsset
    {
        static readonly int ColorId = Shader.PropertyToID("_Color");
        readonly Dictionary<int, Color> colors = new Dictionary<int, Color>();
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        readonly Dictionary<int, int> ints = new Dictionary<int, int>();
        int m_RenderQueue = -1;
        internal Renderer m_Owner; // the renderer whose .material made this copy

        public Material() { }

        public Material(Material source)
        {
            if (source == null) return;
            name = source.name;
            m_RenderQueue = source.m_RenderQueue;
            foreach (var kv in source.colors) colors[kv.Key] = kv.Value;
            foreach (var kv in source.floats) floats[kv.Key] = kv.Value;
            foreach (var kv in source.ints) ints[kv.Key] = kv.Value;
        }

        public Color color { get => GetColor(ColorId); set => SetColor(ColorId, value); }

        // -1 means "the shader's queue"; the stand-in shader's queue is 2000 (opaque geometry).
        public int renderQueue { get => m_RenderQueue < 0 ? 2000 : m_RenderQueue; set => m_RenderQueue = value; }

        public void SetColor(string name, Color value) => SetColor(Shader.PropertyToID(name), value);
        public void SetColor(int nameID, Color value) => colors[nameID] = value;
        public Color GetColor(string name) => GetColor(Shader.PropertyToID(name));
        public Color GetColor(int nameID) => colors.TryGetValue(nameID, out var c) ? c : Color.white;
        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);
        public void SetFloat(int nameID, float value) => floats[nameID] = value;
        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));
        public float GetFloat(int nameID) => floats.TryGetValue(nameID, out var f) ? f : 0f;
        public void SetInt(string name, int value) => SetInt(Shader.PropertyToID(name), value);
        public void SetInt(int nameID, int value) => ints[nameID] = value;
        public int GetInt(string name) => GetInt(Shader.PropertyToID(name));
        public int GetInt(int nameID) => ints.TryGetValue(nameID, out var i) ? i : 0;
    }

    public class Texture : Object, IArtAsset
    {
        int m_Width = 1, m_Height = 1; // stand-in: a blank texture is 1x1
        public virtual int width { get => m_Width; set => m_Width = value; }
        public virtual int height { get => m_Height; set => m_Height = value; }
    }

    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        // Stand-in: nothing is rendered, so the pixels stay transparent black.
        public void ReadPixels(Rect source, int destX, int destY) { }
        /// <summary>
        /// Does nothing here; Unity uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply() { }

        // A real PNG (8-bit RGBA) of the texture's transparent black pixels.
        public byte[] EncodeToPNG()
        {
            var ms = new System.IO.MemoryStream();
            ms.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var ihdr = new System.IO.MemoryStream();
            WriteBE(ihdr, (uint)width); WriteBE(ihdr, (uint)height);
            ihdr.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
            Chunk(ms, "IHDR", ihdr.ToArray());
            var raw = new System.IO.MemoryStream();
            using (var z = new System.IO.Compression.ZLibStream(raw, System.IO.Compression.CompressionLevel.Fastest, true))
            {
                var row = new byte[1 + width * 4];
                for (int y = 0; y < height; y++) z.Write(row, 0, row.Length);
            }
            Chunk(ms, "IDAT", raw.ToArray());
            Chunk(ms, "IEND", new byte[0]);
            return ms.ToArray();
        }

        static void Chunk(System.IO.Stream s, string type, byte[] data)
        {
            var body = new byte[4 + data.Length];
            System.Text.Encoding.ASCII.GetBytes(type).CopyTo(body, 0);
            data.CopyTo(body, 4);
            WriteBE(s, (uint)data.Length);
            s.Write(body, 0, body.Length);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            WriteBE(s, ~crc);
        }

        static void WriteBE(System.IO.Stream s, uint v)
        {
            s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v);
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public int antiAliasing { get; set; } = 1;

        public RenderTexture() { }
        /// <summary>
        /// The depth argument is dropped here; Unity keeps it as the depth buffer size.
        /// </summary>
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        /// <summary>
        /// Format and readWrite are ignored here, unlike Unity, which creates the texture with
        /// them.
        /// </summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite) : this(width, height, depth) { }

        /// <summary>
        /// Always returns a new texture here; Unity hands out pooled textures and reuses released
        /// ones.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0) => new RenderTexture(width, height, depthBuffer);
        /// <summary>
        /// Does nothing here, so nothing returns to a pool; Unity frees the texture for reuse.
        /// </summary>
        public static void ReleaseTemporary(RenderTexture temp) { }
        public void Release() { }
    }

    public class Mesh : Object, IArtAsset
    {
        Vector3[] m_Vertices = new Vector3[0];
        int[] m_Triangles = new int[0];

        public Vector3[] vertices { get => (Vector3[])m_Vertices.Clone(); set => m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        public int[] triangles { get => (int[])m_Triangles.Clone(); set => m_Triangles = value == null ? new int[0] : (int[])value.Clone(); }
        public int vertexCount => m_Vertices.Length;

        public Bounds bounds
        {
            get
            {
                if (m_Vertices.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
                var b = new Bounds(m_Vertices[0], Vector3.zero);
                for (int i = 1; i < m_Vertices.Length; i++) b.Encapsulate(m_Vertices[i]);
                return b;
            }
        }

        public void Clear() { m_Vertices = new Vector3[0]; m_Triangles = new int[0]; }

        /// <summary>
        /// mergeSubMeshes is ignored here: every instance's triangles always go into one list,
        /// whereas Unity keeps one submesh per instance when it is false.
        /// </summary>
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            var v = new List<Vector3>();
            var t = new List<int>();
            foreach (var ci in combine)
            {
                if (ci.mesh == null) continue;
                int offset = v.Count;
                foreach (var p in ci.mesh.m_Vertices) v.Add(useMatrices ? ci.transform.MultiplyPoint3x4(p) : p);
                foreach (var i in ci.mesh.m_Triangles) t.Add(i + offset);
            }
            m_Vertices = v.ToArray();
            m_Triangles = t.ToArray();
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public class Sprite : Object, IArtAsset
    {
        // Stand-in: a blank sprite is one unit square around its pivot.
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f));
    }

    public struct GradientColorKey
    {
        public Color color;
        public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    public struct GradientAlphaKey
    {
        public float alpha, time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    [System.Serializable]
    public class Gradient
    {
        [SerializeField] GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        [SerializeField] GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        // Linear blend between the keys either side of time; outside the keys the end key holds.
        public Color Evaluate(float time)
        {
            Color c = Color.white;
            float a = 1f;
            if (m_ColorKeys != null && m_ColorKeys.Length > 0)
            {
                var k = (GradientColorKey[])m_ColorKeys.Clone();
                System.Array.Sort(k, (x, y) => x.time.CompareTo(y.time));
                c = k[0].color;
                for (int i = 0; i < k.Length; i++)
                {
                    if (time >= k[i].time) c = k[i].color;
                    else { if (i > 0) c = Color.Lerp(k[i - 1].color, k[i].color, (time - k[i - 1].time) / (k[i].time - k[i - 1].time)); break; }
                }
            }
            if (m_AlphaKeys != null && m_AlphaKeys.Length > 0)
            {
                var k = (GradientAlphaKey[])m_AlphaKeys.Clone();
                System.Array.Sort(k, (x, y) => x.time.CompareTo(y.time));
                a = k[0].alpha;
                for (int i = 0; i < k.Length; i++)
                {
                    if (time >= k[i].time) a = k[i].alpha;
                    else { if (i > 0) a = Mathf.Lerp(k[i - 1].alpha, k[i].alpha, (time - k[i - 1].time) / (k[i].time - k[i - 1].time)); break; }
                }
            }
            return new Color(c.r, c.g, c.b, a);
        }
    }
}
