/*
 * Scatters scenery over one terrain chunk when it starts. It seeds Unity's random generator from
 * the chunk position and walks the PoissonDiscSampler points. For each point it gets the biome and
 * height from the sibling TerrainGenerator, folds the biome into one of three groups and picks one
 * of four outcomes. Each outcome places objects through ComponentGenerator as children of this
 * transform.
 */
using UnityEngine;

public class Balanced_Generation : MonoBehaviour
{
    private void Start()
    {
        // Seed plus truncated x and z makes the layout repeatable, so the same chunk always gets
        // the same scenery.
        Random.InitState(TerrainManager.Instance.seed + (int)this.transform.position.x + (int)this.transform.position.z);
        TerrainGenerator terrainGenerator = GetComponent<TerrainGenerator>();
        PoissonDiscSampler sampler = new PoissonDiscSampler(TerrainManager.Instance.chunkSize - 20, TerrainManager.Instance.chunkSize - 20, 20);

        foreach (Vector2 sample in sampler.Samples())
        {
            // Samples are floored to whole units and shifted by 5, e.g. (12.7, 3.2) becomes (17,
            // 8).
            Vector2 sampleCoord = new Vector2(Mathf.Floor(sample.x) + 5, Mathf.Floor(sample.y) + 5);
            int biome = terrainGenerator.GetBiome(sampleCoord);

            // Codes -1 and 0 get nothing. Codes 2 and 3 become 1, 4 and 5 become 2, and 6 becomes
            // 3; code 1 and any other value pass through unchanged.
            if (biome != -1 && biome != 0)
            {
                if (biome == 2)
                {
                    biome = 1;
                }

                if (biome == 3)
                {
                    biome = 1;
                }

                if (biome == 4)    
                {
                    biome = 2;
                }

                if (biome == 5)
                {
                    biome = 2;
                }

                if (biome == 6)
                {
                    biome = 3;
                }
                
                float height = terrainGenerator.GetHeight(sampleCoord);
                // Integer Random.Range excludes its upper bound, so number is 1 to 4, each equally
                // likely.
                int number = Random.Range(1, 5);
           
                if (number == 1)
                {
                    ComponentGenerator.GenerateRocks(sampleCoord.x, height, sampleCoord.y, biome, transform);
                }

                if (number == 2)
                {
                    // Places two to five flowers, each offset 0 to 4 units in x and y from the
                    // sample, with its own terrain height.
                    int i = Random.Range(2, 6);
                    for (int a = 0; a < i; a++)
                    {
                        Vector2 sampleFlowerCoord = new Vector2(sampleCoord.x + Random.Range(0, 5), sampleCoord.y + Random.Range(0, 5));
                        height = terrainGenerator.GetHeight(sampleFlowerCoord);
                        ComponentGenerator.GenerateFlower(sampleFlowerCoord.x, height, sampleFlowerCoord.y, biome, transform);
                    }
                }

                if (number == 3)
                {
                    ComponentGenerator.GenerateTree(sampleCoord.x, height, sampleCoord.y, biome, transform);
                }

                if (number == 4)
                {
                    if (biome == 1)
                    {
                        ComponentGenerator.GenerateBush(sampleCoord.x, height, sampleCoord.y, transform);
                    }

                    if (biome == 2)
                    {
                        ComponentGenerator.GenerateCarcass(sampleCoord.x, height, sampleCoord.y, transform);
                    }

                    if (biome == 3)
                    {
                        ComponentGenerator.GenerateSnow(sampleCoord.x, height, sampleCoord.y, transform);
                    }
                }
            }
        }
    }
}
