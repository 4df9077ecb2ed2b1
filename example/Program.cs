using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Console = System.Console;

//The start: plays Unity's part, builds the scene, runs its frames and prints the world
int seed = args.Length > 0 ? int.Parse(args[0]) : 0;
int frames = args.Length > 1 ? int.Parse(args[1]) : 100;

List<GameObject> chunks = World.Build(seed);
// The first frame runs the Starts. Spawn points are taken after it, so the loop runs frames - 1
// more frames, and at least one frame runs even when frames is 0.
Scene.RunFrame();
// Each pig is keyed by its own object. A Pig L that joins pigsList after the first frame has no
// entry, and spawned[leader] throws for it.
Dictionary<PigManager.Pig, Vector3> spawned = PigManager.Instance.pigsList.ToDictionary(p => p, p => p.gameObject.transform.position);
for (int frame = 1; frame < frames; frame++)
{
    Scene.RunFrame();
}

Console.WriteLine($"Seed {seed}, {frames} frames");
foreach (GameObject chunk in chunks)
{
    // A chunk's children are grouped by name and sorted, as in "Bush x3, Flower 2 x5".
    Console.WriteLine(chunk.name + ": " + string.Join(", ", chunk.transform.Cast<Transform>().GroupBy(c => c.gameObject.name).OrderBy(g => g.Key).Select(g => g.Key + " x" + g.Count())));
}

List<PigManager.Pig> pigs = PigManager.Instance.pigsList;
Console.WriteLine($"Pigs: {pigs.Count} in PigManager, {pigs.Count(p => p.IsVisible())} shown, {pigs.Count(p => !p.IsVisible())} hidden");
foreach (PigManager.Pig leader in pigs.Where(p => p.gameObject.name == "Pig L"))
{
    Console.WriteLine($"Pig L of {leader.gameObject.transform.parent.gameObject.name}: from {spawned[leader]} to {leader.gameObject.transform.position}");
}

//The scene that Unity's editor would hold
public static class World
{
    //A TerrainManager, a PigManager with its viewer, the pig prefab, and a 3x3 block of chunks
    public static List<GameObject> Build(int seed)
    {
        // Each build starts from an empty scene, so repeated builds in one process do not mix
        // objects.
        Scene.Clear();
        // AddComponent runs Awake at once on an active object, so Instance is set before seed and
        // chunkSize. Those fields are read only later, in GetTerrain.
        TerrainManager terrainManager = new GameObject("Terrain").AddComponent<TerrainManager>();
        terrainManager.seed = seed;
        // This matches the 100 spacing of the chunks below.
        terrainManager.chunkSize = 100;

        PigManager pigManager = new GameObject("Pigs").AddComponent<PigManager>();
        pigManager.viewer = new GameObject("Viewer").transform;
        pigManager.maxViewDistance = 200;

        GameObject pig = Template("Pig");
        // The template is already inactive, so the components added here get no Awake.
        pig.AddComponent<Rigidbody>();
        PigGenerator generator = pig.AddComponent<PigGenerator>();
        // Every public GameObject field of PigGenerator gets its own blank template, named after
        // the field.
        foreach (FieldInfo part in typeof(PigGenerator).GetFields().Where(f => f.FieldType == typeof(GameObject)))
        {
            part.SetValue(generator, Template(part.Name));
        }

        List<GameObject> chunks = new List<GameObject>();
        for (int i = 0; i < 9; i++)
        {
            GameObject chunk = new GameObject($"Chunk ({i / 3 * 100}, {i % 3 * 100})");
            // i / 3 gives x and i % 3 gives z. For example, i = 5 gives (100, 0, 200), so the
            // chunks span 0 to 200 on each axis.
            chunk.transform.position = new Vector3(i / 3 * 100, 0, i % 3 * 100);
            chunk.AddComponent<TerrainGenerator>();
            chunk.AddComponent<Balanced_Generation>();
            // Pig is set after PigGen's Awake has already run. Start is the first lifecycle call
            // that sees it.
            chunk.AddComponent<PigGen>().Pig = pig;
            chunks.Add(chunk);
        }
        return chunks;
    }

    //A runtime template, inactive so that it does not play; the art is missing, so it is blank
    private static GameObject Template(string name)
    {
        GameObject template = new GameObject(name);
        template.SetActive(false);
        return template;
    }
}
