/*
 * Makes a level object disappear when something tagged Kill or FallingKill hits it hard enough,
 * optionally spawning a break effect. The object is re-enabled when its level segment calls Init.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class Breakable : ResettableObject
{
    public List<string> effectedTags = new List<string>() { "Kill", "FallingKill" };
    public float impactToBreak = 0.1f;
    public TimedDestroy destructionPfx;

    public override void Init(LevelSegment ls)
    {
        gameObject.SetActive(true);
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (effectedTags.Contains(collision.gameObject.tag))
        {
            for (int i = 0; i < collision.contactCount; i++)
            {
                // Breaks on the first contact whose normal impulse exceeds impactToBreak. The
                // break statement stops the loop, so one hit spawns at most one effect.
                if (collision.GetContact(i).normalImpulse > impactToBreak)
                {
                    if (destructionPfx)
                        (Pooling.Spawn(destructionPfx.gameObject, null) as TimedDestroy).Destroy(3);

                    gameObject.SetActive(false);
                    break;
                }
            }
        }
    }
}
