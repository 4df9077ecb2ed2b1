using System.Collections.Generic;
using UnityEngine;

//Poisson-disc sampling by dart throwing: random points of width x height, each kept when no sample lies within radius,
//until so many miss in a row that the area is full
public class PoissonDiscSampler
{
    private const int maxMisses = 1000;
    private float width;
    private float height;
    private float radius;

    public PoissonDiscSampler(float width, float height, float radius)
    {
        this.width = width;
        this.height = height;
        this.radius = radius;
    }

    public IEnumerable<Vector2> Samples()
    {
        List<Vector2> samples = new List<Vector2>();
        int misses = 0;
        // This stops after 1000 rejections in a row, so full only means that no free spot was
        // found. With a radius of 0 or less, nothing is rejected and the sequence never ends.
        while (misses < maxMisses)
        {
            Vector2 candidate = new Vector2(Random.value * width, Random.value * height);
            // Squared distances are compared, so a candidate exactly radius away is kept.
            if (samples.Exists(s => Mathf.Pow(s.x - candidate.x, 2) + Mathf.Pow(s.y - candidate.y, 2) < radius * radius))
            {
                misses++;
            }
            else
            {
                misses = 0;
                samples.Add(candidate);
                // The samples are lazy: stopping the enumeration early draws fewer numbers from
                // the shared Random.
                yield return candidate;
            }
        }
    }
}
