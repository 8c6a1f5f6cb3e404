/*
 * Randomizes a pooled line decal on each Init, giving it a gradient-sampled sprite tint and random
 * Z spins.
 */
using UnityEngine;

public class LineDecal : LineEffect
{
    public SpriteRenderer spriteRenderer;
    public Gradient randomColorGradient;
    public Transform[] randomRotationTransforms;


    public override void Init()
    {
        base.Init();
        spriteRenderer.color = randomColorGradient.Evaluate(Random.Range(0f, 1f));
        for (int i = 0; i < randomRotationTransforms.Length; i++)
        {
            // Each transform gets its own angle, from 0 to 360 degrees.
            randomRotationTransforms[i].localRotation = Quaternion.Euler(0, 0, Random.Range(0f, 360f));
        }
    }
}
