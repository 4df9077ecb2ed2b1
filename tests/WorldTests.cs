/*
 * Every test that builds a world calls World.Build, which clears the shared Scene. Tests then
 * either query the terrain directly or run frames with Scene.RunFrame and inspect each chunk's
 * children, PigManager.Instance.pigsList and the pigs' Rigidbody values. Because Scene, the
 * managers' Instance fields and the chunks field are static, these tests share state and depend on
 * World.Build to reset it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests
{
    private static float Distance(float x, float z) => Mathf.Sqrt(x * x + z * z);

    //The biome under a chunk's child
    private static int Biome(Transform child)
    {
        // Subtracting the chunk's origin from the child's world position gives the chunk-local x
        // and z that GetBiome takes.
        Vector3 local = child.position - child.parent.position;
        return child.parent.GetComponent<TerrainGenerator>().GetBiome(new Vector2(local.x, local.z));
    }

    [Fact]
    public void BiomeIsOutsideTheChunkOrAgreesWithTheSea()
    {
        // Index 6 is the chunk at world (200, 0, 0), because 6 / 3 * 100 = 200 and 6 % 3 * 100 =
        // 0.
        TerrainGenerator terrain = World.Build(7)[6].GetComponent<TerrainGenerator>();
        // x = -1 and z = 101 each fall just outside the 0 to 100 square, so each call returns -1
        // and the sum is -2.
        Assert.Equal(-2, terrain.GetBiome(new Vector2(-1, 50)) + terrain.GetBiome(new Vector2(50, 101)));
        // 10201 = 101 x 101 points, so 0 to 100 inclusive is covered on both axes, with i % 101 as
        // x and i / 101 as z.
        bool[] sea = Enumerable.Range(0, 10201).Select(i => terrain.GetBiome(new Vector2(i % 101, i / 101)) == 0).ToArray();
        // Adding 200 to x moves the same points into world space for the chunk at x = 200.
        Assert.Equal(sea, Enumerable.Range(0, 10201).Select(i => TerrainManager.Instance.IsSea(new Vector2(200 + i % 101, i / 101))));
        // Requiring both sea and land in the chunk ensures the comparison covers both answers.
        Assert.True(sea.Contains(true) && sea.Contains(false));
    }

    [Fact]
    public void ChunksAreDecoratedByBiomeAndTheSameForTheSameSeed()
    {
        string[] first = Decorate(42);
        Assert.True(first.Length > 50);
        Assert.Equal(first, Decorate(42));
    }

    private static string[] Decorate(int seed)
    {
        List<GameObject> chunks = World.Build(seed);
        Scene.RunFrame();
        return chunks.SelectMany(c => c.transform.Cast<Transform>()).Where(c => !c.gameObject.name.StartsWith("Pig")).Select(child =>
        {
            string name = child.gameObject.name;
            // Biome 0 maps to group 0, biomes 1 to 3 to group 1, 4 and 5 to group 2, and 6 to
            // group 3. A child outside its chunk gives biome -1, and that index throws.
            int group = new[] { 0, 1, 1, 1, 2, 2, 3 }[Biome(child)];
            // Flowers pass in any biome. Bush, Carcass and Snow are allowed only in groups 1 to 3,
            // because group > 0 guards them. Rocks and trees must carry the group number, not the
            // raw biome.
            Assert.True(name.StartsWith("Flower") || group > 0 && name == new[] { "", "Bush", "Carcass", "Snow" }[group] || name == "Rocks " + group || name == "Tree " + group, name);
            return name + child.position;
        }).ToArray();
    }

    [Fact]
    public void SamplesStayInBoundsApartAndFillTheArea()
    {
        Random.InitState(1);
        Vector2[] samples = new PoissonDiscSampler(80, 60, 10).Samples().ToArray();
        // Every sample must lie in [0, 80) x [0, 60), and the only point within 10 of it must be
        // itself.
        Assert.All(samples, a => Assert.True(a.x >= 0 && a.x < 80 && a.y >= 0 && a.y < 60 && samples.Count(b => Distance(a.x - b.x, a.y - b.y) < 10) == 1));
        // A grid of 300 points, 20 columns 4 apart (x 0 to 76) and 15 rows (y 0 to 56), must each
        // have a sample within 11, which shows the area was filled.
        Assert.All(Enumerable.Range(0, 300), i => Assert.Contains(samples, s => Distance(s.x - i % 20 * 4, s.y - i / 20 * 4) < 11));
    }

    //The world of seed 7 after two frames: its pigs near the viewer shown and started
    private static List<GameObject> chunks;

    private static List<PigManager.Pig> Pigs()
    {
        chunks = World.Build(7);
        Scene.RunFrame();
        Scene.RunFrame();
        return PigManager.Instance.pigsList;
    }

    [Fact]
    public void HerdSpawnsOnGrasslandAndNowhereElse()
    {
        Transform[] pigs = Pigs().Select(p => p.gameObject.transform).ToArray();
        // This checks that pigsList holds exactly the chunk children whose names start with "Pig",
        // in chunk order.
        Assert.Equal(pigs, chunks.SelectMany(c => c.transform.Cast<Transform>()).Where(c => c.gameObject.name.StartsWith("Pig")));
        int barren = 0;
        foreach (GameObject chunk in chunks)
        {
            Transform[] herd = pigs.Where(p => p.parent == chunk.transform).ToArray();
            bool grassland = Enumerable.Range(0, 10201).Any(i => chunk.GetComponent<TerrainGenerator>().GetBiome(new Vector2(i % 101, i / 101)) == 2);
            Assert.True(grassland || herd.Length == 0);
            barren += grassland ? 0 : 1;
            for (int i = 0; i < herd.Length; i++)
            {
                PigGenerator pig = herd[i].GetComponent<PigGenerator>();
                // A herd's leader comes first as "Pig L", followed by its members "Pig 0", "Pig 1"
                // and so on.
                Assert.Equal(i == 0 ? "Pig L" : "Pig " + (i - 1), herd[i].gameObject.name);
                Assert.True(i == 0 ? pig.pigRotationSpeed >= 0.4f && pig.pigRotationSpeed <= 1f : pig.leader == herd[0]);
                Assert.Equal(2, Biome(herd[i]));
            }
        }
        // barren > 0 ensures that at least one chunk without grassland was checked for having no
        // herd.
        Assert.True(pigs.Length > 0 && barren > 0);
    }

    [Fact]
    public void PigWalksTurnsBackAtTheSeaJumpsBoxedInAndFreezesHidden()
    {
        Transform[] pigs = Pigs().Where(p => p.IsVisible()).Select(p => p.gameObject.transform).ToArray();
        Transform boxed = pigs[0], walker = pigs[1], swimmer = pigs[^1];
        Assert.Equal(18, walker.Cast<Transform>().Count());
        Assert.NotNull(walker.GetComponent<OutOfView>());
        // The swimmer is moved over sea at world (175, 55), which the next line confirms.
        swimmer.position = new Vector3(175, 30, 55);
        Assert.True(TerrainManager.Instance.IsSea(new Vector2(175, 55)));
        for (int a = 0; a < 360; a += 10)
        {
            // This places a ring of 36 Rigidbody objects, 10 degrees apart, 2.5 out and 0.45 up
            // around the boxed pig.
            new GameObject("Pig").AddComponent<Rigidbody>().transform.position = boxed.position + Quaternion.Euler(new Vector3(0, a, 0)) * new Vector3(0, 0.45f, 2.5f);
        }
        Vector3 from = walker.position;
        Quaternion heading = swimmer.rotation;
        Scene.RunFrame();
        Assert.NotEqual(from, walker.position);
        Assert.NotEqual(heading, swimmer.rotation);
        Assert.Equal(new Vector3(175, 30, 55), swimmer.position);
        // Vertical velocities are rounded to three places: the walker's must be 0, and the
        // swimmer's and the boxed pig's must be 2.
        Assert.Equal(new[] { 0f, 2f, 2f }, new[] { walker, swimmer, boxed }.Select(p => (float)System.Math.Round(p.GetComponent<Rigidbody>().velocity.y, 3)));

        walker.gameObject.SetActive(false);
        Assert.Equal(RigidbodyConstraints.FreezeAll, walker.GetComponent<Rigidbody>().constraints);
        walker.gameObject.SetActive(true);
        Assert.Equal(RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ, walker.GetComponent<Rigidbody>().constraints);
    }

    [Fact]
    public void ManagerShowsPigsInViewAndDropsFallenOnes()
    {
        List<PigManager.Pig> pigs = Pigs();
        // The viewer is never moved, so a pig must be shown exactly when its horizontal distance
        // from the origin is at most 200, the maxViewDistance.
        Assert.All(pigs, p => Assert.Equal(Distance(p.gameObject.transform.position.x, p.gameObject.transform.position.z) <= 200, p.IsVisible()));
        Assert.Contains(pigs, p => !p.IsVisible());
        GameObject fallen = pigs.First(p => p.IsVisible()).gameObject;
        fallen.transform.position = new Vector3(50, -1, 50);
        Scene.RunFrame();
        Scene.RunFrame();
        // The overloaded == is true for a destroyed object, even though the reference itself is
        // not null.
        Assert.True(fallen == null);
        // ReferenceEquals is used because == would treat any destroyed object as equal to fallen.
        Assert.DoesNotContain(pigs, p => ReferenceEquals(p.gameObject, fallen));
    }
}
