using UnityEngine;

public class TerrainManager : MonoBehaviour
{
    public int seed;
    public int chunkSize;

    public static TerrainManager Instance;

    private void Awake()
    {
        // The last TerrainManager to wake becomes the Instance.
        Instance = this;
    }

    public bool IsSea(Vector2 position)
    {
        GetTerrain(position, out int biome);
        return biome == 0;
    }

    //Height of a world point (x, z), from 0 up, and its biome: a band of the height, 0 the sea up to 6
    public float GetTerrain(Vector2 position, out int biome)
    {
        // Only seed % 1000 counts, so seeds 7 and 1007 give the same terrain.
        float offset = seed % 1000 * 211.3f;
        float noise = 0.75f * Mathf.PerlinNoise((position.x + offset) * 0.006f, (position.y - offset) * 0.006f)
            + 0.25f * Mathf.PerlinNoise((position.x - offset) * 0.02f, (position.y + offset) * 0.02f);
        // Noise below 0.4 gives 0, the sea (height below 20). For 0.45: (0.05 / 0.035) = 1.43,
        // floored to 1, plus 1 gives 2. Noise from 0.575 gives 6.
        biome = System.Math.Clamp((int)Mathf.Floor((noise - 0.4f) / 0.035f) + 1, 0, 6);
        return noise * 50;
    }
}
