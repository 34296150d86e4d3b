/*
 * Answers ground-height queries, either from a Unity Terrain or from a set of mesh colliders under
 * MeshTerrainParent, as chosen by m_TypeTerrain. OnAwake runs SetSettings, which caches the active
 * terrain or builds per-collider bounds, and then marks the static state ready. Destroy clears
 * that state so a later instance starts fresh. GetHeight samples the terrain and GetMeshHeight
 * raycasts into the collider whose footprint holds the point. The ByRaycast variants then look for
 * anything standing between the point and that ground.
 */
using System;
using UnityEngine;

public class ControllerTerrain : MonoSingleton<ControllerTerrain>
{
    private enum TypeTerrain
    {
        UnityTerrain,
        Meshs
    }

    [SerializeField]
    private TypeTerrain m_TypeTerrain;
    [SerializeField]
    private float PixelError = 200f;
    [SerializeField]
    private Transform MeshTerrainParent;

    /// <summary>
    /// Static so the height methods work without an instance reference; they are read as set up
    /// only while isInit is true.
    /// </summary>
    private static Terrain CurrentTerrain;
    private static bool isInit = false;

    /// <summary>
    /// Per-collider cache built once: the world-space XZ footprint and the top height, so lookups
    /// don't re-read bounds.
    /// </summary>
    private class ColliderInfoContainer
    {
        public Collider Collider;
        public Vector4 ExtremePoints;
        public float MaxHeight;
    }
    private static ColliderInfoContainer[] m_MeshTerrainContainers;
    protected override void OnAwake()
    {
        SetSettings();
        isInit = true;
    }
    protected override void Destroy()
    {
        isInit = false;
        CurrentTerrain = null;
        m_MeshTerrainContainers = null;
    }
    private void SetSettings()
    {
        switch (m_TypeTerrain)
        {
            case TypeTerrain.UnityTerrain:

                // Without any active terrain the method returns before caching, which leaves
                // CurrentTerrain null.
                if (Terrain.activeTerrains.Length == 0)
                {
                    Debug.LogError(GetType() + " error: Terrain is no exist");
                    return;
                }

                CurrentTerrain = Terrain.activeTerrain;

                bool isIntegratedGraphics = false;

                if (!isIntegratedGraphics)
                {
                    // A higher heightmap pixel error lets the terrain render with coarser detail.
                    CurrentTerrain.heightmapPixelError = PixelError;
                }
                break;
            case TypeTerrain.Meshs:
                MeshTerrainInit();
                break;
            default:
                break;
        }
    }
    public static float GetHeight(ref Vector3 pos)
    {
        float h = 0.0f;
        // Before OnAwake has run, this falls back to whatever terrain is active and returns 0 if
        // there is none.
        if (!isInit)
        {
            Terrain t = Terrain.activeTerrain;
            if (t != null)
            {
                h = t.SampleHeight(pos);
            }
        }
        else
        {
            h = CurrentTerrain.SampleHeight(pos);
        }
        return h;
    }
    public static float GetHeightByRaycast(ref Vector3 pos)
    {
        float height = GetHeight(ref pos);
        // The ray is only as long as the vertical gap to the ground, so it hits only objects
        // between the point and the terrain. Example: pos.y 10 and terrain 2 give an 8-unit ray; a
        // roof at y 5 returns 5, and a clear path returns 2.
        float dist = Math.Abs(pos.y - height);

        Ray r = new Ray(pos, TransUtil.V3Down);
        // Mask -1 tests every layer, and triggers are ignored so volumes don't count as ground.
        if (Physics.Raycast(r, out RaycastHit rHit, dist, -1, QueryTriggerInteraction.Ignore))
        {
            height = rHit.point.y;
        }
        return height;
    }

    public static float GetMeshHeightByRaycast(Vector3 pos)
    {
        // Same approach as GetHeightByRaycast, but measured against the cached mesh colliders.
        float height = GetMeshHeight(pos);
        float dist = Math.Abs(pos.y - height);

        if (Physics.Raycast(pos, TransUtil.V3Down, out RaycastHit rHit, dist, -1, QueryTriggerInteraction.Ignore))
        {
            height = rHit.point.y;
        }
        return height;
    }

    public static float GetMeshHeight(Vector3 pos)
    {
        float height = 0.0f;
        // Returns 0 when no mesh colliders were cached, as in UnityTerrain mode.
        if (m_MeshTerrainContainers == null || m_MeshTerrainContainers.Length == 0)
        {
            return height;
        }

        Ray r = new Ray(pos, TransUtil.V3Down);
        {
            RaycastHit rHit;
            Vector4 ExtremePoints;
            // Searches from the last container and stops at the first footprint holding the point,
            // so with overlapping footprints the later collider wins; if none holds it, the result
            // stays 0.
            for (int i = m_MeshTerrainContainers.Length - 1; i >= 0; i--)
            {
                ColliderInfoContainer c = m_MeshTerrainContainers[i];
                ExtremePoints = c.ExtremePoints;

                // Strict test against x = max X, y = min X, z = max Z and w = min Z, so a point
                // exactly on an edge matches nothing.
                if (pos.x < ExtremePoints.x && pos.x > ExtremePoints.y && pos.z < ExtremePoints.z && pos.z > ExtremePoints.w)
                {

                    // The ray starts 1 unit above the collider top and has no length limit, so it
                    // reaches any surface below that top. Example: top at 10 gives a search
                    // from y 11 downwards.
                    pos.y = c.MaxHeight + 1f;
                    r.origin = pos;
                    if (c.Collider.Raycast(r, out rHit, Mathf.Infinity))
                    {
                        height = rHit.point.y;
                    }
                    // Stops after the first matching footprint even when its collider is missed,
                    // which leaves height at 0.
                    break;
                }
            }
        }
        return height;
    }

    private void MeshTerrainInit()
    {
        if (m_TypeTerrain != TypeTerrain.Meshs)
        {
            return;
        }
        // A missing parent or an empty hierarchy leaves m_MeshTerrainContainers unset, so
        // GetMeshHeight returns 0.
        if (MeshTerrainParent == null || MeshTerrainParent.childCount == 0)
        {
            return;
        }

        // true includes colliders on inactive children.
        Collider[] cols = MeshTerrainParent.GetComponentsInChildren<Collider>(true);
        if (cols == null || cols.Length == 0)
        {
            return;
        }

        m_MeshTerrainContainers = new ColliderInfoContainer[cols.Length];
        {
            Vector4 ExPoints;
            Vector4 center;
            Vector4 size;
            Bounds b;
            for (int i = 0; i < m_MeshTerrainContainers.Length; i++)
            {
                // Bounds are world-space AABBs taken now, so a collider moved later keeps its old
                // footprint.
                b = cols[i].bounds;
                center = b.center;
                size = b.extents;

                // Example: center x 5 and extent 2 give x 7 and y 3.
                ExPoints.x = center.x + size.x;
                ExPoints.y = center.x - size.x;
                ExPoints.z = center.z + size.z;
                ExPoints.w = center.z - size.z;

                m_MeshTerrainContainers[i] = new ColliderInfoContainer()
                {
                    Collider = cols[i],
                    ExtremePoints = ExPoints,
                    MaxHeight = center.y + size.y,
                };
            }
        }
    }
}
