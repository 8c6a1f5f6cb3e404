/*
 * Turns mouse (or pencil-preview) input into drawn physics lines and erases them again. A press
 * spawns a pooled line. While the button is held, vertices are appended about VerticesDistance
 * apart, and each one spends lead. Release either snaps the stroke onto a level hint through a
 * timed lerp or finalizes it into LineInstances. In erase mode, each frame removes vertices near
 * the segment the mouse swept since the previous frame, splits lines at the gaps, recycles short
 * pieces and drains ball weight. Update is the single driver: the static Drawing, CanDraw and
 * PreviewLinePhase flags carry state between frames and are shared with other classes.
 */
using System;
using System.Collections.Generic;
using DWTD4;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class DrawingManager : MonoBehaviour
{
    /// <summary>
    /// Also sets the pointer's scale in Start, and FinishDrawing requires it to be above zero,
    /// otherwise the stroke is recycled.
    /// </summary>
    public float lineWidth = 0.05f;

    /// <summary>
    /// How many early samples are averaged into the first vertex, less trimmedVerts. With 3 and no
    /// trimmed frames, the first three steps only move vertex 0 to their mean.
    /// </summary>
    public int initialVertsToAverage = 3;
    
    /// <summary>
    /// Start splits this on ',' into tagsCantdraw without trimming, so a space after a comma stays
    /// part of the next tag.
    /// </summary>
    [Header("Ex.: Wall,Groung,RedArea")]
    [Header("Tags divided by comma ',' where you can't draw.")]
    public string tagCantDraw = "";

    #region DRAW
    [Header("Pointer")]
    public GameObject mousePointer;
    public TrailRenderer eraserTrailPrefab;

    [Header("Line Object")]
    public DrawnLine defaultLinePrefab;
    public GameObject massCenter;
    public LayerMask layerMask;

    [Header("Line Settings")]
    public Shader shader;

    public PhysicsMaterial2D material;

    public bool forceEqualVertDistance;
    public bool isPermanent;
    public float lifeTime;

    public bool showMassCenter;

    public int massCenterPrecision;
    public bool dynamicMass;
    [Range(0, 10)]
    public float massScale;
    public float averageHintClosenessRequired;

    [Range(-10, 10)]
    public float gravityScale;
    
    public overlapHandlingChoices overlapHandling;
    public bool freezeWhileDrawing;

    [Header("Eraser Settings")]
    public Pencil eraserInstance;
    public Pencil ftueEraserInstance;
    /// <summary>
    /// A vertex is erased when it lies closer than this to the mouse's swept segment. Balls are
    /// reached within their radius plus this value, and the eraser trail starts twice this wide.
    /// </summary>
    public float eraseRadius;
    /// <summary>
    /// Weight per second removed from a ball whose centre is within its own radius of the mouse,
    /// scaled linearly down to zero at the edge of eraser reach.
    /// </summary>
    public float ballMassEraseRate;

    [Header("Ball Settings")]
    public GameObject ballPrefab;
    public float maxBallRadiusVariance;
    public int minVertsForStrictestVariance;
    /// <summary>
    /// Length of the timed lerp that pulls a stroke onto a matched hint.
    /// </summary>
    public float ballSpawnTime;
    public float ballMassMultiplier;
    public float minExternalCircleAngle;
    public float minEndDistancePerRadius;
    public float maxInvalidVertPct;
    
    private GameObject massCenterClone;
    private DrawnLine line;
    private RaycastHit2D mouseRay;
    /// <summary>
    /// Stays a trigger while idle and turns solid when a stroke's first vertex is placed, so the
    /// pointer then collides until FinishDrawing makes it a trigger again. Its contacts also decide
    /// whether a stroke may start.
    /// </summary>
    public static Collider2D mouseCollider;
    private EdgeCollider2D pathEdgeCollider;
    private PolygonCollider2D pathPolygonCollider;
    private Rigidbody2D pathRigidbody;
    private Color c1, c2;
    private int posCount;
    private float destroyCounter;
    private float colliderAngle;
    private string[] tagsCantdraw;
    /// <summary>
    /// Finished lines in order; Erase pairs entry j with lines[j] and vertArrayPool[j], so the
    /// order matters.
    /// </summary>
    public List<DrawnLine> LineInstances { get; private set; } = new List<DrawnLine>(32);
    public List<DrawnBall> BallInstances { get; private set; } = new List<DrawnBall>(32);

    /// <summary>
    /// Cleared on press when no lead is left and set again by FinishDrawing, so each new stroke
    /// re-checks lead.
    /// </summary>
    public static bool CanDraw { get; set; } = true;

    public static bool Drawing { get; private set; } = false;

    /// <summary>
    /// Holds the current stroke's vertices as offsets from the line's position; these go to
    /// UpdateLine, UpdateCollider and hint checks. newVerticies_ below is kept in step for distance
    /// tests.
    /// </summary>
    private List<Vector3> newVerticies = new List<Vector3>(512);
    private List<Vector2> newVerticies2 = new List<Vector2>(512);
    private List<Vector2> newVerticies_ = new List<Vector2>(512);
    private List<Vector3> lerpVerts = new List<Vector3>(512);
    private List<Vector3> interpolatedHintVerts = new List<Vector3>(512);
    /// <summary>
    /// Snapshot of the stroke taken before the hint lerp, so each frame interpolates from the
    /// original points.
    /// </summary>
    private List<Vector3> vertsCopy = new List<Vector3>(512);
    /// <summary>
    /// World-space samples whose mean becomes vertex 0 until initialVertsToAverage - trimmedVerts
    /// samples are gathered.
    /// </summary>
    private List<Vector2> initialVerts = new List<Vector2>(512);

    /// <summary>
    /// The previous frame's mouse position. The eraser tests against the segment from here to the
    /// current mouse, so a fast swipe still erases what lies between frames.
    /// </summary>
    private Vector3 lastMousePos;

    private TargetJoint2D mousePointerTargetJoint;
    private TrailRenderer currentEraserTrail;
    public static DrawingManager Inst { get; private set; }

    /// <summary>
    /// Spacing between stroke vertices and the lead spent per vertex; a stroke of one world unit
    /// yields about 20 vertices and costs about 1.0 lead.
    /// </summary>
    public const float VerticesDistance = 0.05f;
    private const int InitLinePoolSize = 3;
    private const int LinePoolSize = 32;

    private const int MinVertsPerLine = 3;

    /// <summary>
    /// Counts frames where a stroke start was blocked by a contact, shrinking the averaging window
    /// so the first vertex settles sooner.
    /// </summary>
    private int trimmedVerts;
    /// <summary>
    /// True while the hint lerp runs; Update ignores all input until its completion callback clears
    /// it.
    /// </summary>
    private bool lerping;
    public bool LockedPosition { get; internal set; }
    public bool Erasing { get; internal set; }
    public bool ErasingFromHint { get; private set; }
    public Pencil PencilInstance { get; private set; }
    
    /// <summary>
    /// Erase takes the scratch list for line j at index j and the one for each new split piece at
    /// index lines.Count, so more than 32 lines plus pieces exceed its pre-sized lists.
    /// </summary>
    private ListPool<Vector3> vertArrayPool = new ListPool<Vector3>(LinePoolSize, 512);
    /// <summary>
    /// GetContacts fills at most these 10 slots, so further contacts are not seen when checking a
    /// stroke start.
    /// </summary>
    private Collider2D[] mouseContacts = new Collider2D[10];
    /// <summary>
    /// Per-erase scratch rebuilt every Erase call: one spec per existing line, then any split-off
    /// pieces appended after them.
    /// </summary>
    private List<LineSpec> lines = new List<LineSpec>();

    public static int cloneNumber;
    /// <summary>
    /// True while the pencil-select panel is showing; real mouse input is then ignored and strokes
    /// follow PreviewLinePhase instead.
    /// </summary>
    public static bool InPreviewMode => PNL_PencilSelect.Inst && PNL_PencilSelect.Inst.isActiveAndEnabled;
    /// <summary>
    /// Set to Start from outside, Update advances it to Drawing on the next frame, and End is
    /// handled by storing the line without finishing it and returning to Inactive.
    /// </summary>
    public static PreviewLinePhases PreviewLinePhase { get; set; }

    public enum PreviewLinePhases
    {
        Inactive,
        Start,
        Drawing,
        End
    }

    /// <summary>
    /// Registers the singleton. Disabling the component keeps Update and FixedUpdate from running
    /// until something enables it.
    /// </summary>
    private void Awake()
    {
        Inst = this;
        enabled = false;

        mouseCollider = mousePointer.GetComponent<Collider2D>();
    }

    /// <summary>
    /// Prewarms line and pencil pools. It then makes objects on the "OnDraw" layer ignore each
    /// other in 2D physics.
    /// </summary>
    private void Start()
    {
        Pooling.AddPool(defaultLinePrefab.gameObject, InitLinePoolSize);
        for (int i = 0; i < Game.Inst.Pencils.Count; i++)
        {
            Pooling.AddPool(Game.Inst.Pencils[i].gameObject, 1);
            if (Game.Inst.Pencils[i].linePrefab)
                Pooling.AddPool(Game.Inst.Pencils[i].linePrefab.gameObject, InitLinePoolSize);
        }
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("OnDraw"), LayerMask.NameToLayer("OnDraw"));
        
        mousePointerTargetJoint = mousePointer.GetComponent<TargetJoint2D>();

        mousePointer.transform.localScale = new Vector3(lineWidth, lineWidth, lineWidth);

        cloneNumber = 0;
        
        tagsCantdraw = tagCantDraw.Split(',');
        posCount = 0;
    }

    private void FixedUpdate()
    {
        // Drives the pointer through a TargetJoint2D, so the pointer moves physically and can be
        // blocked once its collider stops being a trigger.
        mousePointerTargetJoint.target = Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }

    private void Update()
    {
        if (lerping)
            return;

        // While the fader is visible, any stroke in progress is finished and input for this frame
        // is dropped.
        if (Fader.Inst.gameObject.activeSelf)
        {
            if (Drawing)
            {
                FinishDrawing();
            }
            return;
        }

        if (Erasing && Input.GetMouseButton(0))
        {
            if (!currentEraserTrail && Game.LevelStarted)
            {
                SpawnEraserTrail();
            }
        }
        else if (currentEraserTrail)
        {
            RemoveEraserTrail();
        }
        
        // && binds tighter than ||, so this means a fresh press outside preview mode, or a preview
        // stroke that is starting.
        if (Input.GetMouseButtonDown(0) && !InPreviewMode || PreviewLinePhase == PreviewLinePhases.Start)
        {
            if (Erasing)
            {
                // Starts the eraser segment at the press point so the first Erase does not sweep
                // from a stale position.
                lastMousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition).SetZ(0);
            }
            else
            {
                if (PreviewLinePhase == PreviewLinePhases.Start)
                {
                    StartPrefab();
                    Drawing = true;

                    PreviewLinePhase = PreviewLinePhases.Drawing;
                    return;
                }
                else
                {
                    // Set on every non-preview press; FinishDrawing clears it once a stroke ends.
                    FreezeMoving.freeze = true;

                    if (Game.LeadLeft <= 0)
                        CanDraw = false;

                    // A stroke only starts off the UI, with lead available and no active death
                    // scene. Otherwise the press is ignored and the hold branch has no line to
                    // extend.
                    if (!EdUtils.IsPointerOverUI() && CanDraw &&
                        (!Game.CurrentDeathScene || !Game.CurrentDeathScene.gameObject.activeSelf))
                    {
                        // Moves the pointer to the mouse first because StartPrefab places the new
                        // line at the pointer's position.
                        mousePointer.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                        EnablePencil(true);
                        StartPrefab();
                        Drawing = true;
                        return;
                    }
                }
            }
        }

        if (Input.GetMouseButton(0) && !InPreviewMode || PreviewLinePhase == PreviewLinePhases.Drawing)
        {
            if (Erasing)
            {
                if (Game.LevelStarted)
                    Erase();
            }
            else if (Drawing && CanDraw)
            {
                // Preview strokes draw regardless of remaining lead; real strokes stop growing
                // once lead hits zero.
                if (Game.LeadLeft > 0 || PreviewLinePhase == PreviewLinePhases.Drawing)
                    DrawVisibleLine();
            }
        }

        if (Input.GetMouseButtonUp(0) && !InPreviewMode || PreviewLinePhase == PreviewLinePhases.End)
        {
            if (!Erasing)
            {
                // A real mouse release finishes normally. The preview End phase instead stores the
                // line as drawn, skipping hint matching and Finish.
                if (Input.GetMouseButtonUp(0) && !InPreviewMode)
                {
                    FinishDrawing();
                }
                else
                {
                    LineInstances.Add(line);
                    posCount = 0;
                    newVerticies.Clear();
                }

                PreviewLinePhase = PreviewLinePhases.Inactive;
            }
        }

        if (Input.GetMouseButtonUp(0) && Erasing)
        {
            ErasingFromHint = false;
        }

        // Recorded every unblocked frame so the next Erase sweeps from here.
        lastMousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition).SetZ(0);
    }

    private void SpawnEraserTrail()
    {
        // The trail starts eraseRadius * 2 wide and tapers to zero, showing the erasing footprint.
        currentEraserTrail = Pooling.Spawn(eraserTrailPrefab.gameObject, transform, 
            Camera.main.ScreenToWorldPoint(Input.mousePosition).SetZ(0)).GetComponent<TrailRenderer>();
        currentEraserTrail.startWidth = eraseRadius * 2;
        currentEraserTrail.endWidth = 0;
        AudioController.Play("Line_Erase_Start");
        AudioController.Play("Line_Erase_Lp");

        EnableEraser(true);
    }

    private void RemoveEraserTrail()
    {
        // Destroys the trail only after its own time has elapsed so its tail fades out, and drops
        // the reference so a new trail can spawn.
        currentEraserTrail.GetComponent<TimedDestroy>().Destroy(currentEraserTrail.time);
        currentEraserTrail = null;
        AudioController.Stop("Line_Erase_Lp");
        AudioController.Play("Line_Erase_End");

        EnableEraser(false);
    }
    
    /// <summary>
    /// With checkForGameStart false, Finish is not called on the line. With updateLine false, the
    /// renderer keeps the shape it had while drawing. Both still add the line to LineInstances.
    /// </summary>
    public void FinishDrawing(bool checkForGameStart = true, bool hidePencilImmediately = false, bool updateLine = true)
    {
        if (Drawing && line)
        {
            mouseCollider.isTrigger = true;
            
            EnablePencil(false, hidePencilImmediately);

            // At least three vertices are required (MinVertsPerLine); shorter strokes, or strokes
            // made when CanDraw is false, go back to the pool.
            if (CanDraw && newVerticies.Count > 2 && lineWidth > 0)
            {
                // A hint match takes priority: the stroke is lerped onto the hint and added later
                // by the lerp's completion callback.
                if (Game.Inst.CurrentLevelSegment && Game.Inst.CurrentLevelSegment.HintEnabled && 
                    Game.Inst.CurrentLevelSegment.CheckHint(newVerticies))
                {
                    LerpToHint();
                }
                else if (!DetectCircle())
                {
                    line.LockedPosition = LockedPosition;

                    if (updateLine)
                    {
                        line.UpdateLine(newVerticies);
                    }

                    if (checkForGameStart)
                    {
                        line.Finish();
                    }
                    
                    LineInstances.Add(line);
                    line.UpdateDecals(newVerticies);
                }
            }
            else
            {
                Pooling.Recycle(line);
            }
            // Resets stroke state on every finished stroke, kept or recycled, so the next
            // StartPrefab begins from zero.
            posCount = 0;
            newVerticies.Clear();           
            FreezeMoving.freeze = false;
            CanDraw = true;
            Drawing = false;
        }
        else if (Erasing)
        {
            eraserInstance.FadeOut(null, hidePencilImmediately);
            if (currentEraserTrail)
            {
                RemoveEraserTrail();
            }
        }
    }

    /// <summary>
    /// Applies the physics toggle to each finished line but not to the stroke in progress.
    /// </summary>
    public void SetAllLinesPhysicsEnabled(bool enable)
    {
        for (int i = 0; i < LineInstances.Count; i++)
        {
            LineInstances[i].SetPhysicsEnabled(enable);
        }
    }
    
    /// <summary>
    /// verts holds a reference to a pooled list, so changing lines[j].verts changes that pooled
    /// list even though the struct itself is copied.
    /// </summary>
    private struct LineSpec
    {
        public List<Vector3> verts;
        public Vector3 pos;
        public Quaternion rot;

        public LineSpec(List<Vector3> _verts, Vector3 _position, Quaternion _rotation)
        {
            verts = _verts;
            pos = _position;
            rot = _rotation;
        }
    }

    /// <summary>
    /// Each tick blends every stroke vertex toward the matching hint vertex at the same index, so
    /// ClosestHintVerts needs at least as many entries as the stroke. On completion, the hint's
    /// LineRenderer points are resampled at VerticesDistance. A segment 0.12 long gives ceil(2.4) =
    /// 3 points at t = 0, 1/3 and 2/3, and the final endpoint is appended once at the end.
    /// </summary>
    private void LerpToHint()
    {
        lerping = true;
        vertsCopy.CopyFrom(newVerticies);
        StartCoroutine(EdUtils.TimerLoop(ballSpawnTime, t =>
        {
            lerpVerts.Clear();
            for (int i = 0; i < vertsCopy.Count; i++)
            {
                lerpVerts.Add(Vector3.Lerp(vertsCopy[i], LevelSegment.ClosestHintVerts[i], t));
            }
            line.UpdateLine(lerpVerts, false);
        }, () =>
        {
            lerping = false;
            interpolatedHintVerts.Clear();

            //To accomplate odd hints, we get only the LineRenderer points instead of using the source verts
            var originalVerts = new Vector3[Game.Inst.CurrentLevelSegment.CurrentHintLineRenderer.positionCount];

            Game.Inst.CurrentLevelSegment.CurrentHintLineRenderer.GetPositions(originalVerts); // We need the not interpolated ones (palced in editor)
            for (int j = 1; j < originalVerts.Length; j++)
            {
                var ceiled = Mathf.CeilToInt((originalVerts[j - 1] - originalVerts[j]).magnitude / VerticesDistance);
                for (int i = 0; i < ceiled; i++)
                {
                    interpolatedHintVerts.Add(Vector3.Lerp(originalVerts[j - 1], originalVerts[j], i / (float)ceiled).SetZ(0));    // perfect lerping
                }
            }
            interpolatedHintVerts.Add(originalVerts.Last());

            line.UpdateLine(interpolatedHintVerts);
            line.Finish(true);
            Time.timeScale = 1;
            LineInstances.Add(line);
            line.UpdateDecals(interpolatedHintVerts, true);
        }));      
    }
    
    /// <summary>
    /// Recycles a previous pencil still in use, then parents the new one to the pointer so it
    /// follows the mouse, starting hidden.
    /// </summary>
    public void SpawnPencil(Pencil prefab)
    {
        if (PencilInstance && PencilInstance.InUse)
            Pooling.Recycle(PencilInstance);

        PencilInstance = Pooling.Spawn(prefab.gameObject, mousePointer.transform) as Pencil;
        PencilInstance.SetUi(false);
        PencilInstance.Disable();
    }

    /// <summary>
    /// Moves the pencil to z = -1 and cancels the parent's scale: with a pointer scale of 0.05 the
    /// pencil gets a local scale of 20, keeping it at world size one.
    /// </summary>
    private void EnablePencil(bool _enable, bool hidePencilImmediately = false)
    {
        if (_enable)
        {
            PencilInstance.transform.position = PencilInstance.transform.position.SetZ(-1);
            PencilInstance.transform.localScale = Vector3.one.InverseScale(PencilInstance.transform.parent.lossyScale);
            PencilInstance.Enable();
        }
        else
        {     
            PencilInstance.FadeOut(null, hidePencilImmediately);
        }
    }

    private void EnableEraser(bool _enable)
    {
        if (_enable)
        {
            eraserInstance.Enable();
        }
        else
        {
            eraserInstance.FadeOut();
        }
    }

    private bool DetectCircle()
    {
        return false;
    }

    /// <summary>
    /// The line spawns at the preview pencil or the pointer. In preview mode it uses the panel's
    /// selected line and has no parent; otherwise it is parented to the current level segment.
    /// Erase passes initVerts false so spawning split pieces leaves the current stroke's buffers
    /// intact.
    /// </summary>
    private DrawnLine StartPrefab(bool initVerts = true)
    {
        var position = PreviewLinePhase == PreviewLinePhases.Start ? PNL_PencilSelect.Inst.PencilInstance.transform.position.SetZ(0) : mousePointer.transform.position.SetZ(0);

        var linePrefab = Game.Inst.CurrentPencilPrefab.linePrefab ? Game.Inst.CurrentPencilPrefab.linePrefab : defaultLinePrefab;
        if (InPreviewMode)
        {
            linePrefab = PNL_PencilSelect.Inst.SelectedPencilLine;
        }
        line = Pooling.Spawn(linePrefab.gameObject, InPreviewMode ? null : Game.Inst.CurrentLevelSegment.transform, position) as DrawnLine;
        
        if (initVerts)
        {
            trimmedVerts = 0;
            newVerticies.Clear();
            newVerticies_.Clear();
            initialVerts.Clear();

            for (int i = 0; i < line.lineRenderers.Length; i++)
            {
                line.lineRenderers[i].positionCount = 0;
            }
        }
       
        line.name = linePrefab.name + "_" + cloneNumber;

        return line.Init();
    }

    /// <summary>
    /// Adds vertices to the current stroke for this frame. The first vertex is withheld while the
    /// pointer touches anything not tagged "Anchor" or "DrawableCollider". Each such blocked frame
    /// adds to trimmedVerts.
    /// </summary>
    private void DrawVisibleLine()
    {
        int i, j;

        var position = PreviewLinePhase == PreviewLinePhases.Drawing ? PNL_PencilSelect.Inst.PencilInstance.transform.position.SetZ(0) : mousePointer.transform.position.SetZ(0);
        
        if (!InPreviewMode)
        {
            var triggerCount = mouseCollider.GetContacts(mouseContacts);
            if (triggerCount > 0 && newVerticies_.Count == 0)
            {
                var sameCount = 0;
                for (j = 0; j < triggerCount; j++)
                {
                    if (mouseContacts[j].tag == "Anchor" || mouseContacts[j].tag == "DrawableCollider")
                        sameCount++;
                }
                
                if (sameCount != triggerCount)
                {                   
                    trimmedVerts++;
                    return;
                }
            }
        }
        
        if (newVerticies_.Count == 0)
        {
            for (i = 0; i < line.lineRenderers.Length; i++)
            {
                line.lineRenderers[i].positionCount = 1;
                line.lineRenderers[i].SetPosition(0, position);
            }
        
            // The first vertex is stored as an offset from the line's origin, and the pointer
            // turns solid from this point.
            newVerticies_.Add(position - line.transform.position);
            newVerticies.Add(position - line.transform.position);
            mouseCollider.isTrigger = false;
        }
        else if(line.lineRenderers[0])
        {
            // Steps toward the pointer while it is farther than VerticesDistance from the last
            // stored vertex. The stroke is capped at 512 vertices (LinePoolSize * 16). With
            // forceEqualVertDistance, each step moves exactly VerticesDistance from the previous
            // renderer point.
            while (Vector2.Distance(position, newVerticies_[posCount]) > VerticesDistance && newVerticies_.Count < LinePoolSize * 16)
            {
                var pos = forceEqualVertDistance ? Vector3.MoveTowards(line.lineRenderers[0].GetPosition(posCount), position, VerticesDistance).SetZ(position.z) : position;

                // Until enough samples are averaged, steps only reposition vertex 0 and cost no
                // lead. After that, each step appends a vertex to every renderer and spends
                // VerticesDistance of lead, except in preview mode.
                if (initialVerts.Count >= initialVertsToAverage - trimmedVerts)
                {
                    if (!InPreviewMode)
                    {
                        Game.LeadLeft -= VerticesDistance;
                        line.LeadUsed += VerticesDistance;
                    }

                    posCount++;
                    for (i = 0; i < line.lineRenderers.Length; i++)
                    {
                        line.lineRenderers[i].positionCount = posCount + 1;
                        line.lineRenderers[i].SetPosition(posCount, pos);
                    }

                    newVerticies_.Add(pos - line.transform.position);
                    newVerticies.Add(pos - line.transform.position);
                }
                else
                {
                    initialVerts.Add(pos);
                    pos = initialVerts.Average();

                    for (i = 0; i < line.lineRenderers.Length; i++)
                    {
                        line.lineRenderers[i].SetPosition(0, pos);
                    }

                    newVerticies_[0] = pos - line.transform.position;
                    newVerticies[0] = pos - line.transform.position;
                }
            }

            // Collider and decals update only once the stroke has three vertices.
            if (newVerticies.Count > MinVertsPerLine - 1)
            {
                line.UpdateCollider(newVerticies, false);
                line.UpdateDecals(newVerticies);
            }
        }
    }

    /// <summary>
    /// Recycles every finished line and ball. The stroke in progress is recycled only if the button
    /// is still held, in which case drawing state is also reset.
    /// </summary>
    public void DestroyLines()
    {
        for (int i = 0; i < LineInstances.Count; i++)
        {
            LineInstances[i].SetUi(false);
            if (LineInstances[i].InUse)
                Pooling.Recycle(LineInstances[i]);
        }
        LineInstances.Clear();

        if (line)
        {
            if (line.InUse && Input.GetMouseButton(0))
            {    
                Pooling.Recycle(line);
                newVerticies.Clear();
                posCount = 0;
                Drawing = false;
            }
        }

        for (int i = 0; i < BallInstances.Count; i++)
        {
            Pooling.Recycle(BallInstances[i]);
        }
        BallInstances.Clear();
    }

    /// <summary>
    /// Rebuilds a vertex spec for every line in world terms, removes vertices near the mouse's
    /// swept segment and splits lines at interior gaps. It then reconciles the specs with the line
    /// instances and drains nearby balls.
    /// </summary>
    private void Erase()
    {
        var erased = false;
        Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        if (currentEraserTrail)
            currentEraserTrail.transform.position = mousePos;

        if (eraserInstance)
            eraserInstance.transform.position = mousePos;

        lines.Clear();

        for (int j = 0; j < LineInstances.Count; j++)
        {
            try
            {
                // Each spec's verts list is cleared again for every renderer, so it ends up
                // holding the last renderer's points.
                lines.Add(new LineSpec(vertArrayPool[j], LineInstances[j].transform.position, LineInstances[j].transform.rotation));

                for (int i = 0; i < LineInstances[j].lineRenderers.Length; i++)
                {
                    lines[j].verts.Clear();
                    for (int k = 0; k < LineInstances[j].lineRenderers[i].positionCount; k++)
                    {
                        lines[j].verts.Add(LineInstances[j].lineRenderers[i].GetPosition(k));
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            
        }

        for (int j = 0; j < lines.Count; j++)
        {
            for (int i = 0; i < lines[j].verts.Count; i++)
            {
                // Converts a local vertex to world space with the line's rotation and position, so
                // the distance test works for moved or rotated lines.
                var vertPos = (Vector2) (lines[j].rot * lines[j].verts[i] + lines[j].pos);
                if ((EdUtils.NearestPointOnFiniteLine(vertPos, lastMousePos, mousePos) - vertPos).magnitude < eraseRadius)
                {
                    erased = true;
                    lines[j].verts.RemoveAt(i);

                    // Splits only when the removed vertex was interior and more than two vertices
                    // remain. The tail moves into the next free pooled list and becomes a new spec
                    // when it has at least three vertices. New specs are swept later in this same
                    // outer loop.
                    if (lines[j].verts.Count > (MinVertsPerLine - 1) && i > 0 && i < lines[j].verts.Count)
                    {
                        lines[j].verts.SplitInto(i, vertArrayPool[lines.Count]);

                        if (vertArrayPool[lines.Count].Count > (MinVertsPerLine - 1))
                            lines.Add(new LineSpec(vertArrayPool[lines.Count], lines[j].pos, lines[j].rot));
                    }

                    // Steps back so the vertex that shifted into slot i is tested too.
                    i--;
                }
            }
        }

        var recycledCounter = 0;
        for (int i = 0; i < lines.Count; i++)
        {
            // Specs below the original line count map to instances offset by the number already
            // recycled. For example, if spec 0's line is recycled, spec 1 then maps to
            // LineInstances[0].
            if (i - recycledCounter < LineInstances.Count)
            {
                if (lines[i].verts.Count < MinVertsPerLine)
                {
                    Pooling.Recycle(LineInstances[i - recycledCounter]);
                    LineInstances.RemoveAt(i - recycledCounter);
                    
                    recycledCounter++;
                }
                else
                {
                    // Only rebuilds a line that actually lost vertices, comparing the renderer's
                    // point count with the spec.
                    if (LineInstances[i - recycledCounter].lineRenderers[0].positionCount > lines[i].verts.Count)
                    {
                        LineInstances[i - recycledCounter].UpdateLine(lines[i].verts);
                        LineInstances[i - recycledCounter].UpdateDecals(lines[i].verts, true);
                    }
                }
            }
            else
            {
                // Specs beyond the existing instances are split-off pieces; each gets a new pooled
                // line placed at its parent's transform.
                if (lines[i].verts.Count >= MinVertsPerLine)
                {
                    LineInstances.Add(StartPrefab(false));
                    LineInstances.Last().transform.position = lines[i].pos;
                    LineInstances.Last().transform.rotation = lines[i].rot;
                    LineInstances.Last().UpdateLine(lines[i].verts);
                    LineInstances.Last().UpdateDecals(lines[i].verts, true);
                }
            }
        }

        for (int i = 0; i < BallInstances.Count; i++)
        {
            var dist = ((Vector2) BallInstances[i].transform.position - mousePos).magnitude;
            if (dist < BallInstances[i].Radius + eraseRadius)
            {
                // InverseLerp gives 1 inside the ball's radius and 0 at radius + eraseRadius. With
                // radius 0.5, eraseRadius 0.2 and distance 0.6, it yields 0.5, so half the rate is
                // drained.
                BallInstances[i].Weight -= ballMassEraseRate * Time.deltaTime * Mathf.InverseLerp(eraseRadius + BallInstances[i].Radius, BallInstances[i].Radius, dist);
            }
        }

        // Any erased vertex sets ErasingFromHint and turns off the eraser tutorial flag on the
        // HUD.
        if (erased)
        {
            ErasingFromHint = true;
            PNL_HUD.EraserFtueActive = false;
        }
    }
    #endregion
}
