using System.Collections;
using System.Collections.Generic;
using DWTD4;
using UnityEngine;

/// <summary>
/// The walking character. It stands still until the level starts, then walks right while the
/// level runs, and dies on anything tagged Kill, or FallingKill hitting it hard enough.
/// </summary>
public class Player : PooledObject
{
    public Rigidbody2D rb;
    public float walkSpeed = 2;
    [Tooltip("Below this speed the player counts as blocked and the death countdown runs.")]
    public float minMovingSpeed = 0.1f;
    public float fallingKillImpulse = 0.1f;
    public float deathRestartDelay = 1;
    public BloodSplat bloodSplatPrefab;

    public CharacterArt CurrentArt { get; private set; }

    static List<BloodSplat> bloodSplats = new List<BloodSplat>();

    LevelSegment level;

    /// <summary>
    /// Readies the player at its spawn point in the given level, wearing the level's art.
    /// </summary>
    public void Restart(LevelSegment segment)
    {
        level = segment;
        gameObject.SetActive(true);
        StopAllCoroutines();

        rb.simulated = false;
        rb.velocity = Vector2.zero;
        rb.angularVelocity = 0;
        transform.rotation = Quaternion.identity;

        if (CurrentArt)
        {
            Pooling.Recycle(CurrentArt);
        }
        CurrentArt = Pooling.Spawn(segment.CharacterArt.gameObject, transform, transform.position, Quaternion.identity) as CharacterArt;
    }

    void FixedUpdate()
    {
        if (Game.LevelStarted && !Game.Paused && !level.staticLevel)
        {
            rb.velocity = new Vector2(walkSpeed, rb.velocity.y);
        }
    }

    public void StartBlockedCheck()
    {
        StartCoroutine(BlockedCheckCr());
    }

    /// <summary>
    /// Counts down on the HUD while the player is stuck and kills it when countdownTime runs out;
    /// moving again cancels the countdown.
    /// </summary>
    IEnumerator BlockedCheckCr()
    {
        var countdownText = PNL_HUD.Inst.countdownText;
        float blockedTime = 0;

        while (true)
        {
            // Checked from the next frame, after the first physics step has set the walk going.
            yield return null;

            if (!Game.LevelStarted)
            {
                countdownText.enabled = false;
                yield break;
            }

            if (!Game.Paused && rb.velocity.magnitude < minMovingSpeed)
            {
                blockedTime += Time.deltaTime;
                if (blockedTime >= Game.Inst.countdownTime)
                {
                    countdownText.enabled = false;
                    Kill(null);
                    yield break;
                }
                countdownText.enabled = true;
                countdownText.text = Mathf.CeilToInt(Game.Inst.countdownTime - blockedTime).ToString();
            }
            else if (blockedTime > 0)
            {
                blockedTime = 0;
                countdownText.enabled = false;
            }
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (!Game.LevelStarted)
            return;

        var other = collision.gameObject;
        if (other.CompareTag("Kill"))
        {
            Kill(other.transform);
        }
        else if (other.CompareTag("FallingKill"))
        {
            for (int i = 0; i < collision.contactCount; i++)
            {
                if (collision.GetContact(i).normalImpulse > fallingKillImpulse)
                {
                    Kill(other.transform);
                    break;
                }
            }
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (Game.LevelStarted && collision.CompareTag("Kill"))
        {
            Kill(collision.transform);
        }
    }

    /// <summary>
    /// A death: the drawn lines go, killer (null for a reset or a timeout) gets blood, and plays its
    /// death scene if it has one; otherwise the level restarts after deathRestartDelay.
    /// </summary>
    public void Kill(Transform killer)
    {
        Game.LevelStarted = false;
        Game.levelDeaths++;
        AnalyticsManager.LogDeath();

        StopAllCoroutines();
        DrawingManager.Inst.enabled = false;
        DrawingManager.Inst.DestroyLines();
        rb.simulated = false;
        CurrentArt.gameObject.SetActive(false);

        if (killer)
        {
            var splat = Pooling.Spawn(bloodSplatPrefab.gameObject, killer, transform.position, Quaternion.identity) as BloodSplat;
            splat.Init(killer);
            bloodSplats.Add(splat);
        }

        if (Game.Inst.ShouldPromptHint)
        {
            PNL_HUD.Inst.SetHintNotification(true);
        }

        var deathScene = killer ? killer.GetComponentInParent<DeathSceneObject>() : null;
        if (deathScene)
        {
            deathScene.TriggerDeathScene();
        }
        else
        {
            Game.Inst.DelayedRestart(deathRestartDelay);
        }
    }

    public static void ClearAllBlood()
    {
        for (int i = 0; i < bloodSplats.Count; i++)
        {
            // Splats go with the level they were left on when it is destroyed.
            if (bloodSplats[i] && bloodSplats[i].InUse)
            {
                Pooling.Recycle(bloodSplats[i]);
            }
        }
        bloodSplats.Clear();
    }
}
