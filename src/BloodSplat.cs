/*
 * Grows a pooled blood-splat sprite from almost nothing to a random size over a random time.
 */
using UnityEngine;
using UnityEngine.Scripting;
using System.Collections;
using System.Collections.Generic;

public class BloodSplat : PooledObject
{
    public SpriteRenderer spriteRenderer;
    public float minScale;
    public float maxScale;
    public float minSplatTime;
    public float maxSplatTime;

    IEnumerator splatIe;

    public void Init(Transform target)
    {
        SpriteRenderer targetSpr = target.GetComponent<SpriteRenderer>();

        if (targetSpr)
        {
            // Copies the target's _StencilVal into the splat's material, so both use the same
            // stencil value.
            spriteRenderer.material.SetInt("_StencilVal", targetSpr.material.GetInt("_StencilVal"));
        }

        var splatTime = Random.Range(minSplatTime, maxSplatTime);
        var startScale = Vector3.one * 0.001f;
        // The random size is combined through EdUtils.InverseScale with the parent's lossy scale.
        var endScale = Random.Range(minScale, maxScale) * EdUtils.InverseScale(Vector3.one, transform.parent.lossyScale);
        // The timer runs on Game.Inst, so it continues if this object is deactivated. The this
        // check skips updates once the splat has been destroyed.
        DWTD4.Game.Inst.StartCoroutine(splatIe = EdUtils.TimerLoop(splatTime, (t) =>
        {
            if (this)
                transform.localScale = Vector3.Lerp(startScale, endScale, t);
        }, false));
    }
}
