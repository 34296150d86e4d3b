/*
 * Samples the active terrain's splatmap at a world position, returning each texture layer's weight
 * or the index of the heaviest layer.
 */
using UnityEngine;

public class TerrainSurface : MonoBehaviour
{
	public static float[] GetTextureMix(Vector3 worldPos)
    {
        Terrain terrain = Terrain.activeTerrain;
        TerrainData terrainData = terrain.terrainData;  
        Vector3 terrainPos = terrain.transform.position;
        // World X becomes a fraction of the terrain width scaled to alphamap cells, e.g. 50 m into
        // a 100 m terrain with width 512 gives 256; outside points clamp to the edge cell.
        int mapX = Mathf.Clamp((int)(((worldPos.x - terrainPos.x) / terrainData.size.x) * terrainData.alphamapWidth), 0, terrainData.alphamapWidth - 1);
        int mapZ = Mathf.Clamp((int)(((worldPos.z - terrainPos.z) / terrainData.size.z) * terrainData.alphamapHeight), 0, terrainData.alphamapHeight - 1);
        float[,,] splatmapData = terrainData.GetAlphamaps(mapX, mapZ, 1, 1);
        float[] textureMix = new float[splatmapData.GetUpperBound(2) + 1];
        for (int n = 0; n < textureMix.Length; ++n)
        {
            textureMix[n] = splatmapData[0, 0, n];
        }
        return textureMix;
    }

    public static int GetMainTexture(Vector3 worldPos)
    {
        var mix = GetTextureMix(worldPos);
        float maxMix = 0;
        int maxIndex = 0;
        // loop through each mix value and find the maximum
        for (int n = 0; n < mix.Length; ++n)
        {
            // The strict comparison keeps the first index on ties and returns 0 when every weight
            // is zero.
            if (mix[n] > maxMix)
            {
                maxIndex = n;
                maxMix = mix[n];
            }
        }
        return maxIndex;
    }
}
