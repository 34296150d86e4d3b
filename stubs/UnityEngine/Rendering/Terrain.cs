// Stand-in for the Unity engine: Terrain and TerrainData. The terrain is flat at its transform's height; the alphamap is kept as an array. Not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
    public class TerrainData : Object, IArtAsset
    {
        int m_AlphamapResolution = 512;
        float[,,] alphamaps;

        public Vector3 size { get; set; } = new Vector3(1000f, 600f, 1000f);
        public int alphamapWidth => m_AlphamapResolution;
        public int alphamapHeight => m_AlphamapResolution;

        // Stand-in: one layer, fully weighted everywhere until something else is stored.
        public float[,,] GetAlphamaps(int x, int y, int width, int height)
        {
            if (alphamaps == null)
            {
                alphamaps = new float[m_AlphamapResolution, m_AlphamapResolution, 1];
                for (int i = 0; i < m_AlphamapResolution; i++)
                    for (int j = 0; j < m_AlphamapResolution; j++) alphamaps[i, j, 0] = 1f;
            }
            int layers = alphamaps.GetLength(2);
            var r = new float[height, width, layers];
            for (int i = 0; i < height; i++)
                for (int j = 0; j < width; j++)
                {
                    int sy = Mathf.Clamp(y + i, 0, alphamaps.GetLength(0) - 1), sx = Mathf.Clamp(x + j, 0, alphamaps.GetLength(1) - 1);
                    for (int l = 0; l < layers; l++) r[i, j, l] = alphamaps[sy, sx, l];
                }
            return r;
        }
    }

    public class Terrain : Behaviour
    {
        public static Terrain activeTerrain
        {
            get
            {
                foreach (var t in LiveObjects<Terrain>()) if (t.isActiveAndEnabled) return t;
                return null;
            }
        }

        public static Terrain[] activeTerrains
        {
            get
            {
                var list = new List<Terrain>();
                foreach (var t in LiveObjects<Terrain>()) if (t.isActiveAndEnabled) list.Add(t);
                return list.ToArray();
            }
        }

        TerrainData m_Data;

        // Stand-in: a terrain without data gets a blank one, as a terrain in a scene has.
        public TerrainData terrainData { get { if ((object)m_Data == null) m_Data = new TerrainData(); return m_Data; } set => m_Data = value; }
        public float heightmapPixelError { get; set; } = 5f;

        // Height relative to the terrain's own position; the stand-in terrain is flat.
        public float SampleHeight(Vector3 worldPosition) => 0f;
    }
}
