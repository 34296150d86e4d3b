// Stand-in for the Unity engine: Renderer and the renderers the game uses, MeshFilter. They keep their fields; nothing is drawn. Not Unity's code.
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material m_Shared;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }

        // Stand-in: a renderer with no material gets a blank one, as a renderer in a scene has.
        public Material sharedMaterial
        {
            get { if ((object)m_Shared == null) m_Shared = new Material { name = "Default-Material" }; return m_Shared; }
            set => m_Shared = value;
        }

        // Reading gives this renderer its own copy of the shared material, made once (a clone of
        // the renderer makes its own again, as the copy is owned by the original).
        public Material material
        {
            get
            {
                if (m_Shared == null || m_Shared.m_Owner != this)
                {
                    Material src = sharedMaterial;
                    m_Shared = new Material(src) { name = src.name + " (Instance)", m_Owner = this };
                }
                return m_Shared;
            }
            set => sharedMaterial = value;
        }

        public Matrix4x4 localToWorldMatrix => transform.localToWorldMatrix;

        internal virtual Mesh BoundsMesh
        {
            get { var f = GetComponent<MeshFilter>(); return f != null ? f.sharedMesh : null; }
        }

        // World bounds of the mesh if there is one with vertices, else a box at the transform sized by its scale.
        public Bounds bounds
        {
            get
            {
                Transform t = transform;
                Mesh m = BoundsMesh;
                if (m == null || m.vertexCount == 0)
                {
                    Vector3 s = t.lossyScale;
                    return new Bounds(t.position, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
                }
                Bounds lb = m.bounds;
                Vector3 c = lb.center, e = lb.extents;
                var b = new Bounds(t.TransformPoint(c - e), Vector3.zero);
                for (int i = 1; i < 8; i++)
                    b.Encapsulate(t.TransformPoint(c + new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z)));
                return b;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        internal override Mesh BoundsMesh => sharedMesh;

        // Stand-in: nothing is skinned, so the baked mesh is the shared mesh's data.
        public void BakeMesh(Mesh mesh)
        {
            if (mesh == null) return;
            mesh.Clear();
            if (sharedMesh == null) return;
            mesh.vertices = sharedMesh.vertices;
            mesh.triangles = sharedMesh.triangles;
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[0];

        public int positionCount
        {
            get => points.Length;
            set { var p = new Vector3[Mathf.Max(0, value)]; System.Array.Copy(points, p, Mathf.Min(points.Length, p.Length)); points = p; }
        }

        public void SetPositions(Vector3[] positions)
        {
            if (positions == null) return;
            System.Array.Copy(positions, points, Mathf.Min(positions.Length, points.Length));
        }
    }

    public class ParticleSystemRenderer : Renderer
    {
        public float lengthScale { get; set; } = 2f;
        public Mesh mesh { get; set; }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }

        public Mesh mesh
        {
            get { if (sharedMesh == null) sharedMesh = new Mesh(); return sharedMesh; }
            set => sharedMesh = value;
        }
    }
}
