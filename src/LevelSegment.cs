/*
 * Holds one level's bodies frozen, its hint lines and the lead budget they set. Awake records each
 * rigidbody's start pose, each hint line's points, length and widths, and each undrawable area's
 * colour in arrays parallel to their sources, then stops physics and hides hints. Init puts hints
 * and colours back and returns the lead budget; SetPhysicsEnabled and StartTimers then run the
 * level. While hints are on, HintCr draws the current line in and pulses it, and CheckHint
 * measures a drawn line against it.
 */
using System.Collections;
using System.Collections.Generic;
using DWTD4;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Root of a level prefab: its look, its hint lines and the lead budget they give, and the freezing
/// and resetting of its bodies. The level stays frozen from load until Game.StartLevel.
/// </summary>
public class LevelSegment : MonoBehaviour
{
    /// <summary>
    /// StartTimers starts every entry at once; each onElapsed fires once, delay seconds after that
    /// call.
    /// </summary>
    [System.Serializable]
    public class LevelTimer
    {
        public float delay;
        public UnityEvent onElapsed = new UnityEvent();
    }

    [Header("Look")]
    public DWTD4.Environment environment;
    public Vector3 playerSpawnPos;
    public ScratchiePickup scratchiePickup;
    public SpriteRenderer[] undrawableAreas;
    /// <summary>
    /// This and the next two are audio ids for PlayAudio, which skips null or empty ones. Init
    /// starts the ambience and the music, and StartTimers starts the obstacle loop.
    /// </summary>
    public string audioAmbience;
    public string audioMusic;
    public string audioObstacleLoop;

    [Header("Play")]
    public bool noDeathCountdown;
    /// <summary>
    /// Player.FixedUpdate does not set the walk velocity while this is set.
    /// </summary>
    public bool staticLevel;
    public LevelTimer[] timers;

    [Header("Hints")]
    [Tooltip("Shown one at a time, in order; their points are in the space of the drawn lines.")]
    public LineRenderer[] hintLines;
    public bool showTutorialHint;
    public int numDeathsForHint = 3;
    public GameObject additionalHintPrompt;
    public int numDeathsForAdditionalHintPrompt = 5;

    /// <summary>
    /// One closest hint point per drawn vertex, filled by CheckHint.
    /// </summary>
    public static List<Vector3> ClosestHintVerts { get; private set; } = new List<Vector3>(DrawnLine.MaxVerts);

    public bool PhysicsEnabled { get; private set; }
    public bool HintEnabled { get; private set; }
    public bool HintUsed { get; set; }
    /// <summary>
    /// Indexes hintLines and every hint array, so it must stay below hintLines.Length; Init sets it
    /// back to 0.
    /// </summary>
    public int CurrentHintIndex { get; set; }
    public LineRenderer CurrentHintLineRenderer => hintLines[CurrentHintIndex];
    public float hintLength => hintLengths[CurrentHintIndex];

    /// <summary>
    /// The environment value is used as an index, so each assignment array needs an entry for every
    /// environment used.
    /// </summary>
    public CharacterArt CharacterArt => Game.Inst.characterArtAssignments[(int)environment];
    public Color BgColor => (Game.IsInDailyChallenge ? Game.Inst.challengeSeasonDefinition : Game.Inst.CurrentSeason).backgroundColorAssignments[(int)environment];

    /// <summary>
    /// 3 stars while the lead used is within the length of all hint lines, 2 within
    /// leadMultiplierFor2Stars times that, else 1.
    /// </summary>
    public int CurrentStarsAwarded
    {
        // Example with hint lines totalling 10 and leadMultiplierFor2Stars 1.5: a lead of 10.0005
        // gives 3, a lead of 14 gives 2, and a lead of 15.002 gives 1, since that is above 15.001.
        get
        {
            var used = Game.LeadUsed;
            if (used <= totalHintLength + LeadTolerance) return 3;
            if (used <= totalHintLength * Game.Inst.leadMultiplierFor2Stars + LeadTolerance) return 2;
            return 1;
        }
    }

    // Lead is spent and refunded in float steps of 0.05, so a sum meant to equal the hint length
    // can miss it by a little.
    const float LeadTolerance = 0.001f;
    /// <summary>
    /// Pulsing widths swing between 0.75 and 1.25 times the saved widths.
    /// </summary>
    const float HintPulseScale = 0.25f;

    /// <summary>
    /// The body arrays below share the index of this array.
    /// </summary>
    Rigidbody2D[] bodies;
    Vector3[] bodyStartPositions;
    Quaternion[] bodyStartRotations;
    /// <summary>
    /// Hold each body's velocities while physics is off; SetRigidbodyPhysicsEnabled writes them on
    /// pause and reads them on resume.
    /// </summary>
    Vector2[] bodyVelocities;
    float[] bodyAngularVelocities;
    ChainSpawner[] chains;
    ResettableObject[] resettables;

    /// <summary>
    /// Full copies of each hint line's points, because SetHintLineDrawn shortens the LineRenderer
    /// itself while drawing it in.
    /// </summary>
    Vector3[][] hintPoints;
    float[] hintLengths;
    float[] hintStartWidths;
    float[] hintEndWidths;
    float totalHintLength;
    /// <summary>
    /// The running HintCr, or null, kept so StopHintAnimation can stop it.
    /// </summary>
    IEnumerator hintIe;

    Color[] undrawableColors;
    /// <summary>
    /// Only the systems that were playing when paused, so a resume leaves stopped systems stopped.
    /// </summary>
    List<ParticleSystem> pausedPfx = new List<ParticleSystem>();

    void Awake()
    {
        // Only what the prefab holds: lines and the player are parented here later.
        bodies = GetComponentsInChildren<Rigidbody2D>(true);
        bodyStartPositions = new Vector3[bodies.Length];
        bodyStartRotations = new Quaternion[bodies.Length];
        bodyVelocities = new Vector2[bodies.Length];
        bodyAngularVelocities = new float[bodies.Length];
        for (int i = 0; i < bodies.Length; i++)
        {
            // The local pose is stored because ResetRigidbodies writes it back as a local pose.
            bodyStartPositions[i] = bodies[i].transform.localPosition;
            bodyStartRotations[i] = bodies[i].transform.localRotation;
        }
        chains = GetComponentsInChildren<ChainSpawner>(true);
        resettables = GetComponentsInChildren<ResettableObject>(true);

        hintPoints = new Vector3[hintLines.Length][];
        hintLengths = new float[hintLines.Length];
        hintStartWidths = new float[hintLines.Length];
        hintEndWidths = new float[hintLines.Length];
        for (int i = 0; i < hintLines.Length; i++)
        {
            hintPoints[i] = new Vector3[hintLines[i].positionCount];
            hintLines[i].GetPositions(hintPoints[i]);
            // Lengths use Vector2 distances, so z is ignored. For example, points (0,0), (3,4) and
            // (3,10) give 5 + 6 = 11. A line with a single point has length 0.
            for (int j = 1; j < hintPoints[i].Length; j++)
            {
                hintLengths[i] += Vector2.Distance(hintPoints[i][j - 1], hintPoints[i][j]);
            }
            // With no hint lines this stays 0, so Init returns a budget of 0 and 3 stars need a
            // lead of at most 0.001.
            totalHintLength += hintLengths[i];
            hintStartWidths[i] = hintLines[i].startWidth;
            hintEndWidths[i] = hintLines[i].endWidth;
        }

        // The colours are taken before any flash, so Init and FlashUndrawable always work from the
        // prefab colours.
        undrawableColors = new Color[undrawableAreas.Length];
        for (int i = 0; i < undrawableAreas.Length; i++)
        {
            undrawableColors[i] = undrawableAreas[i].color;
        }

        // Stores the velocity each body has at load, which is the one the first
        // SetPhysicsEnabled(true) gives back.
        SetPhysicsEnabled(false);
        SetHintsEnabled(false);
    }

    /// <summary>
    /// Puts the level's objects and hints back to their start and returns the lead budget.
    /// HintUsed is kept, so a bought hint shows again after a death.
    /// </summary>
    public float Init()
    {
        for (int i = 0; i < resettables.Length; i++)
        {
            resettables[i].Init(this);
        }

        // The first hint line is shown again after a reset.
        CurrentHintIndex = 0;
        SetHintsEnabled(false);

        // Puts back any colour FlashUndrawable may have left part way through a flash.
        for (int i = 0; i < undrawableAreas.Length; i++)
        {
            undrawableAreas[i].color = undrawableColors[i];
        }

        PlayAudio(audioAmbience);
        PlayAudio(audioMusic);

        // Example: with hint lines totalling 10 and leadMultiplierFor3Stars 1.2, the budget is 12.
        return totalHintLength * Game.Inst.leadMultiplierFor3Stars;
    }

    /// <summary>
    /// Does not change simulated. It also clears the stored velocities, so a later
    /// SetPhysicsEnabled(true) resumes the bodies at rest.
    /// </summary>
    public void ResetRigidbodies()
    {
        for (int i = 0; i < bodies.Length; i++)
        {
            bodies[i].transform.localPosition = bodyStartPositions[i];
            bodies[i].transform.localRotation = bodyStartRotations[i];
            bodies[i].velocity = Vector2.zero;
            bodies[i].angularVelocity = 0;
            bodyVelocities[i] = Vector2.zero;
            bodyAngularVelocities[i] = 0;
        }
    }

    public void SetPhysicsEnabled(bool enable)
    {
        PhysicsEnabled = enable;

        for (int i = 0; i < bodies.Length; i++)
        {
            SetRigidbodyPhysicsEnabled(bodies[i], enable, ref bodyVelocities[i], ref bodyAngularVelocities[i]);
        }

        // Chain spawners are switched on and off together with the bodies.
        for (int i = 0; i < chains.Length; i++)
        {
            chains[i].SetActive(enable);
        }
    }

    /// <summary>
    /// Pausing keeps the body's velocities in the given variables; resuming gives them back.
    /// </summary>
    public static void SetRigidbodyPhysicsEnabled(Rigidbody2D rb, bool enable, ref Vector2 velocity, ref float angularVelocity)
    {
        if (enable)
        {
            rb.simulated = true;
            rb.velocity = velocity;
            rb.angularVelocity = angularVelocity;
        }
        else
        {
            // The velocities are read before simulation stops; when resuming, they are written
            // only after simulation is back on.
            velocity = rb.velocity;
            angularVelocity = rb.angularVelocity;
            rb.simulated = false;
        }
    }

    public void SetAllPfxPaused(bool pause)
    {
        if (pause)
        {
            // Only active children are found, and only those already playing are paused and
            // recorded for the resume.
            var systems = GetComponentsInChildren<ParticleSystem>();
            for (int i = 0; i < systems.Length; i++)
            {
                if (systems[i].isPlaying)
                {
                    systems[i].Pause();
                    pausedPfx.Add(systems[i]);
                }
            }
        }
        else
        {
            for (int i = 0; i < pausedPfx.Count; i++)
            {
                pausedPfx[i].Play();
            }
            pausedPfx.Clear();
        }
    }

    public void StartTimers()
    {
        for (int i = 0; i < timers.Length; i++)
        {
            // The delays all count from this call, and the coroutines run on this component.
            StartCoroutine(EdUtils.Delay(timers[i].delay, timers[i].onElapsed.Invoke));
        }

        PlayAudio(audioObstacleLoop);
    }

    /// <summary>
    /// Flashes the areas that cannot be drawn on undrawableFlashes times over undrawableFlashTime.
    /// </summary>
    public void FlashUndrawable()
    {
        StartCoroutine(EdUtils.TimerLoop(Game.Inst.undrawableFlashTime, t =>
        {
            // For example, with 3 flashes and t running from 0 to 1, the value goes from 0 to 1
            // and back three times and ends at 0, the prefab colour.
            var flash = Mathf.PingPong(t * Game.Inst.undrawableFlashes * 2, 1);
            for (int i = 0; i < undrawableAreas.Length; i++)
            {
                undrawableAreas[i].color = Color.Lerp(undrawableColors[i], Game.Inst.undrawableFlashColor, flash);
            }
        }));
    }

    public void EnableScratchie(bool enable)
    {
        scratchiePickup.gameObject.SetActive(enable);
    }

    /// <summary>
    /// Shows the current hint line, drawn in and pulsing, and hides the others; false hides all.
    /// </summary>
    public void SetHintsEnabled(bool enable)
    {
        HintEnabled = enable;

        // The animation is stopped before the lines are restored, so it cannot overwrite a
        // restored line afterwards.
        StopHintAnimation();
        for (int i = 0; i < hintLines.Length; i++)
        {
            RestoreHintLine(i);
            hintLines[i].enabled = enable && i == CurrentHintIndex;
        }

        if (enable)
        {
            // The coroutine is kept in hintIe so the next call or CheckHint can stop it.
            StartCoroutine(hintIe = HintCr(CurrentHintIndex));
        }
    }

    /// <summary>
    /// True when the drawn vertices lie on average within averageHintClosenessRequired of the
    /// current hint line.
    /// </summary>
    public bool CheckHint(List<Vector3> verts)
    {
        // The current hint line must have at least one point.
        var points = hintPoints[CurrentHintIndex];
        float totalDistance = 0;

        ClosestHintVerts.Clear();
        for (int i = 0; i < verts.Count; i++)
        {
            Vector2 vert = verts[i];
            // Starting from the first point gives a one-point hint line a closest point, since
            // there are no segments to test.
            Vector2 closest = points[0];
            float closestDistance = Vector2.Distance(vert, closest);
            for (int j = 1; j < points.Length; j++)
            {
                // Each vertex is tested against every segment of the hint line, so the cost is
                // vertices times segments.
                var point = EdUtils.NearestPointOnFiniteLine(vert, points[j - 1], points[j]);
                var distance = Vector2.Distance(vert, point);
                if (distance < closestDistance)
                {
                    closest = point;
                    closestDistance = distance;
                }
            }

            // The drawn vertex keeps its z, so the snapped line keeps its depth. The list is
            // filled even when the check fails.
            ClosestHintVerts.Add(new Vector3(closest.x, closest.y, verts[i].z));
            totalDistance += closestDistance;
        }

        // Example: with vertex distances 0.1 and 0.3, the average is 0.2, and the check passes if
        // that is at most averageHintClosenessRequired.
        if (totalDistance / verts.Count > DrawingManager.Inst.averageHintClosenessRequired)
        {
            return false;
        }

        // The line snapping onto the hint reads its points afterwards, so it must be whole.
        StopHintAnimation();
        RestoreHintLine(CurrentHintIndex);
        return true;
    }

    /// <summary>
    /// Loops until stopped: draws the line in at hintDrawSpeed units per second, restores it,
    /// pulses it for hintReplayDelay seconds, restores it again, then repeats.
    /// </summary>
    IEnumerator HintCr(int index)
    {
        var line = hintLines[index];
        while (true)
        {
            for (float drawn = 0; drawn < hintLengths[index]; drawn += Game.Inst.hintDrawSpeed * Time.deltaTime)
            {
                SetHintLineDrawn(index, drawn);
                yield return null;
            }
            RestoreHintLine(index);

            float t = 0;
            // A do-while, so the pulse runs for at least one frame even when hintReplayDelay is 0
            // or less.
            do
            {
                var pulse = 1 + HintPulseScale * Mathf.Sin(t * Game.Inst.hintPulseSpeed);
                line.startWidth = hintStartWidths[index] * pulse;
                line.endWidth = hintEndWidths[index] * pulse;
                yield return null;
                t += Time.deltaTime;
            } while (t < Game.Inst.hintReplayDelay);
            RestoreHintLine(index);
        }
    }

    /// <summary>
    /// Lays whole segments until drawnLength runs out, then ends with a point part way along the
    /// next segment. Example: points (0,0), (4,0), (4,3) drawn to 5 give (0,0), (4,0), (4,1).
    /// </summary>
    void SetHintLineDrawn(int index, float drawnLength)
    {
        var points = hintPoints[index];
        var line = hintLines[index];

        line.positionCount = 1;
        line.SetPosition(0, points[0]);
        for (int j = 1; j < points.Length; j++)
        {
            var segmentLength = Vector2.Distance(points[j - 1], points[j]);
            // The count grows one point at a time, so the line never shows points left over from
            // the full line.
            line.positionCount = j + 1;
            // A drawnLength exactly equal to the segment places its full end and carries 0 on, so
            // the next point then lands on this one.
            if (drawnLength < segmentLength)
            {
                line.SetPosition(j, Vector3.MoveTowards(points[j - 1], points[j], drawnLength));
                break;
            }
            line.SetPosition(j, points[j]);
            drawnLength -= segmentLength;
        }
    }

    void RestoreHintLine(int index)
    {
        hintLines[index].positionCount = hintPoints[index].Length;
        hintLines[index].SetPositions(hintPoints[index]);
        hintLines[index].startWidth = hintStartWidths[index];
        hintLines[index].endWidth = hintEndWidths[index];
    }

    void StopHintAnimation()
    {
        if (hintIe != null)
        {
            StopCoroutine(hintIe);
            hintIe = null;
        }
    }

    static void PlayAudio(string audioId)
    {
        // A clip that is already playing is not restarted, so Init after a death does not restart
        // the music.
        if (!string.IsNullOrEmpty(audioId) && !AudioController.IsPlaying(audioId))
        {
            AudioController.Play(audioId);
        }
    }
}
