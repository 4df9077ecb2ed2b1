/*
 * Each public method hands its kind to Place, which makes one empty GameObject with that name
 * under the parent; rocks, flowers and trees also carry the biome number in the name, such as
 * "Tree 3". The x, y and z values are offsets from the parent's position, so callers pass
 * coordinates local to the chunk.
 */
using UnityEngine;

//Places a chunk's decorations; their art is missing, so each is a blank object named after its kind
public static class ComponentGenerator
{
    public static void GenerateRocks(float x, float y, float z, int biome, Transform parent)
    {
        Place("Rocks " + biome, x, y, z, parent);
    }

    public static void GenerateFlower(float x, float y, float z, int biome, Transform parent)
    {
        Place("Flower " + biome, x, y, z, parent);
    }

    public static void GenerateTree(float x, float y, float z, int biome, Transform parent)
    {
        Place("Tree " + biome, x, y, z, parent);
    }

    public static void GenerateBush(float x, float y, float z, Transform parent)
    {
        Place("Bush", x, y, z, parent);
    }

    public static void GenerateCarcass(float x, float y, float z, Transform parent)
    {
        Place("Carcass", x, y, z, parent);
    }

    public static void GenerateSnow(float x, float y, float z, Transform parent)
    {
        Place("Snow", x, y, z, parent);
    }

    private static void Place(string name, float x, float y, float z, Transform parent)
    {
        GameObject decoration = new GameObject(name);
        // The world position is the parent's position plus the offset: a parent at (100, 0, 200)
        // and offsets (5, 3, 7) give (105, 3, 207).
        decoration.transform.position = parent.position + new Vector3(x, y, z);
        decoration.transform.parent = parent;
    }
}
