/*
 * Spawns at most one herd of pigs per chunk on start. Using a seed derived from the chunk
 * position, it rolls whether a herd appears and searches random local points for biome 2. It then
 * creates a leader and followers that reference it, and registers each pig with PigManager.
 */
using UnityEngine;

public class PigGen : MonoBehaviour
{
    public GameObject Pig;
    private int seed;
    private int chunkSize;
    private TerrainGenerator terrainGenerator;

    void Start()
    {
        seed = TerrainManager.Instance.seed;
        chunkSize = TerrainManager.Instance.chunkSize;
        terrainGenerator = this.gameObject.GetComponent<TerrainGenerator>();
        generatePigs();
    }

    private void generatePigs()
    {
        Random.InitState(seed + (int)transform.position.x + (int)transform.position.z);
        float probability = Random.value;

        // Random.value lies in [0, 1], so a herd is attempted about 70% of the time.
        if (probability >= 0.3f)
        {
            // Yields two to nine followers, in addition to the leader.
            int numberOfPigs = Random.Range(2, 10);

            // Integer Range gives local coordinates with a 10-unit margin, e.g. 10 to 89 for
            // chunkSize 100.
            float x = Random.Range(10, chunkSize - 10);
            float z = Random.Range(10, chunkSize - 10);

            int count = 0;

            while (terrainGenerator.GetBiome(new Vector2(x, z)) != 2 && count < 50)
            {
                x = Random.Range(10, chunkSize - 10);
                z = Random.Range(10, chunkSize - 10);
                count++;
            }

            // The herd is placed only if fewer than 20 retries were needed to land in biome 2.
            if (count < 20)
            {
                float y = terrainGenerator.GetHeight(new Vector2(x, z));

                // Adding the chunk position turns local coordinates into a world spawn point, 2
                // units above the terrain.
                GameObject mainPig = Instantiate(Pig, new Vector3(x + this.transform.position.x, y + 2, z + this.transform.position.z), Quaternion.identity);
                mainPig.GetComponent<PigGenerator>().pigRotationSpeed = Random.Range(0.4f, 1f);
                mainPig.name = "Pig L";
                mainPig.transform.parent = transform;
                PigManager.Instance.AddPig(mainPig);

                for (int i = 0; i < numberOfPigs; i++)
                {
                    x = Random.Range(10, chunkSize - 10);
                    z = Random.Range(10, chunkSize - 10);

                    while (terrainGenerator.GetBiome(new Vector2(x, z)) != 2)
                    {
                        x = Random.Range(10, chunkSize - 10);
                        z = Random.Range(10, chunkSize - 10);
                    }

                    y = terrainGenerator.GetHeight(new Vector2(x, z));
                    GameObject npig = Instantiate(Pig, new Vector3(x + this.transform.position.x, y + 3, z + this.transform.position.z), Quaternion.identity);
                    npig.name = "Pig " + i;
                    npig.transform.parent = transform;
                    // Followers hold the leader's transform; PigGenerator adds its bearing to
                    // their heading choices.
                    npig.GetComponent<PigGenerator>().leader = mainPig.transform;
                    PigManager.Instance.AddPig(npig);
                }
            }




        }



    }
}
