/*
 * Adds the chunk's world x and z to a chunk-local point and asks TerrainManager.Instance for the
 * height or biome, so that manager must have run Awake before either method is called.
 */
using UnityEngine;

public class TerrainGenerator : MonoBehaviour
{
    //coord is local to the chunk, 0 to chunkSize on x and z
    public float GetHeight(Vector2 coord)
    {
        return TerrainManager.Instance.GetTerrain(new Vector2(transform.position.x + coord.x, transform.position.z + coord.y), out _);
    }

    public int GetBiome(Vector2 coord)
    {
        int chunkSize = TerrainManager.Instance.chunkSize;
        // Both ends are inclusive: with chunkSize 100, x = 100 is inside, and x = 101 or -1 gives
        // -1.
        if (coord.x < 0 || coord.y < 0 || coord.x > chunkSize || coord.y > chunkSize)
        {
            return -1;
        }

        TerrainManager.Instance.GetTerrain(new Vector2(transform.position.x + coord.x, transform.position.z + coord.y), out int biome);
        return biome;
    }
}
