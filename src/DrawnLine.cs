/*
 * Turns a list of local stroke points into a physical drawn line. Init resets per-use state and
 * must run first, since it caches the renderers SetUi walks and sizes the decal slot array
 * UpdateDecals fills. UpdateLine builds the outline collider through UpdateCollider, copies the
 * points into every LineRenderer, sets mass and centre of mass and can switch the body to Dynamic.
 * UpdateDecals stores the points that Update uses to move the ping-pong effect. Finish may start
 * the level a few frames later, while trigger callbacks in the first two frames after Finish
 * reject a line drawn onto a rigidbody, fading and recycling it.
 */
using DWTD4;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;


public class DrawnLine : PooledObject
{
    public bool             editMode;

    [Header("Components")]
    public LineRenderer[]   lineRenderers;
    public ParticleSystem[] particleSystems;
    public PolygonCollider2D polygonCollider;
    public Rigidbody2D      rigidbody;

    [Header("FX")]
    public LineEffect       startDecalPrefab;
    public LineEffect       endDecalPrefab;
    public LineDecal        decalPrefab;
    public int              decalInterval;
    public LineEffect       pingPongDecalPrefab;
    public float            pingPongDecalSpeed;

	/// <summary>
	/// Capacity of the verts list and the figure from which the decal slot count is derived.
	/// </summary>
	public const int        MaxVerts = 512;

    /// <summary>
    /// Duration passed to EdUtils.TimerLoop for the red fade when OnTriggerEnter2D rejects the
    /// line.
    /// </summary>
    private float           invalidLineRemovalTime      = 1.0f;

	/// <summary>
	/// Holds the points stored by UpdateDecals; Length and the ping-pong effect in Update read it.
	/// </summary>
	private List<Vector3>   verts                       = new List<Vector3>(MaxVerts);

    /// <summary>
    /// Running sum of segment midpoints, divided by centerOfMassCount in UpdateLine to give the
    /// local centre of mass.
    /// </summary>
    private Vector2         centerOfMass                = Vector2.zero;
    private int             centerOfMassCount           = 0;

    private float           lineWidth;
    private PhysicsMaterial2D physicsMaterial;

    private bool            dynamicMass;
    private float           massScale;

    /// <summary>
    /// Time.frameCount when Finish ran; OnTriggerEnter2D only rejects the line within two frames of
    /// it.
    /// </summary>
    private int             finishFrame;

    /// <summary>
    /// Pose recorded at the end of UpdateLine, restored when the line is anchored or rejected.
    /// </summary>
    private Vector3         initPos;
    private Quaternion      initRot;
    /// <summary>
    /// Set by AnchorLine and cleared by Init; while set, SetPhysicsEnabled leaves the static body
    /// alone.
    /// </summary>
    private bool            anchored;

    public bool             LockedPosition { get; set; }
    /// <summary>
    /// Lead spent on this line; refunded through Game.Inst.ResetLead when the line is rejected, and
    /// offset by the hint length for hint lines.
    /// </summary>
    public float            LeadUsed       { get; set; }

    private float Length
    {
        // Assumes evenly spaced points: 11 points give 10 × VerticesDistance.
        get { return (verts.Count - 1) * DrawingManager.VerticesDistance; }
    }

    #region Init / Update / Finish

    /// <summary>
    /// Editor preview when editMode is set: rebuilds the collider and particle mesh from the first
    /// LineRenderer's points at a fixed width of 0.05.
    /// </summary>
    private void OnValidate()
    {
        if(editMode && lineRenderers != null && lineRenderers.Length > 0 && particleSystems != null && particleSystems.Length > 0)
        {
            lineWidth = 0.05f;
            var points = new Vector3[lineRenderers[0].positionCount];
            lineRenderers[0].GetPositions(points);
            UpdateCollider(new List<Vector3>(points), true);
        }
    }

    public DrawnLine Init()
    {
        //Don't Clear decal instances or mesh!

        if(renderers == null)
        {
            // Filled only on first use and kept afterwards, since nothing here clears it.
            renderers       = GetComponentsInChildren<Renderer>();
        }

        if(decalPrefab && decalInsts == null)
        {
            // One slot per decalInterval vertices, rounded up, e.g. 512 / 16 = 32 slots and 52 for
            // an interval of 10; UpdateDecals indexes this by i * decalInterval.
            decalInsts      = new LineDecal[(MaxVerts + decalInterval - 1) / decalInterval];
        }

        LeadUsed            = 0;

        centerOfMassCount   = 0;
        centerOfMass        = Vector2.zero;

        lineWidth           = DrawingManager.Inst.lineWidth;
        physicsMaterial     = DrawingManager.Inst.material;
        dynamicMass         = DrawingManager.Inst.dynamicMass;
        massScale           = DrawingManager.Inst.massScale;
        anchored            = false;

        // The collider stays off until UpdateCollider is called with enable set.
        polygonCollider     = gameObject.GetComponent<PolygonCollider2D>();
        polygonCollider.sharedMaterial = physicsMaterial;
        polygonCollider.enabled = false;

        rigidbody           = gameObject.GetComponent<Rigidbody2D>();
        // Kinematic with zero velocity so the line stays still until UpdateLine switches it to
        // Dynamic.
        rigidbody.bodyType  = RigidbodyType2D.Kinematic;
        rigidbody.gravityScale = DrawingManager.Inst.gravityScale;
        rigidbody.velocity  = Vector2.zero;
        rigidbody.angularVelocity = 0;

        // Reset to a fixed pose at z 10 with no rotation; the points later passed to UpdateLine
        // and UpdateDecals are local to this transform.
        transform.position  = new Vector3(0f, 0f, 10f);
        transform.rotation  = Quaternion.identity;

        rigidbody.centerOfMass = Vector2.zero;

        // In preview mode the pencil picked in the selection panel is used, otherwise the game's
        // current pencil; only pencils without their own line prefab push width and gradient onto
        // these renderers.
        Pencil pencilPrefab = DrawingManager.InPreviewMode ? PNL_PencilSelect.Inst.SelectedPencil : Game.Inst.CurrentPencilPrefab;
        if(pencilPrefab.linePrefab == null)
        {
            for(int i = 0; i < lineRenderers.Length; i++)
            {
                lineRenderers[i].startWidth     = lineWidth;
                lineRenderers[i].endWidth       = lineWidth;

                lineRenderers[i].colorGradient  = pencilPrefab.gradient;
            }
        }

        SetUi(DrawingManager.InPreviewMode);

        return this;
    }

    public void Finish(bool isHintLine = false)
    {
        // Read by OnTriggerEnter2D: a rigidbody touching the line within two frames of this is
        // grounds for rejecting it.
        finishFrame                     = Time.frameCount;

        // As a trigger the collider reports overlaps instead of pushing bodies, so
        // OnTriggerEnter2D can detect a line drawn onto a body; the delayed callback turns it back
        // into a solid collider.
        polygonCollider.isTrigger       = true;

        if(isActiveAndEnabled)
        {
            // defer a few frames to allow the spawn to finish - allows adhoc levels to be drawn
            StartCoroutine(startLevelIe = EdUtils.DelayFrames(3, delegate
            {
                // disable hints. this probably doesn't definitively solve the 'change the hint if you draw something else first' but it's a good call nonetheless
                Game.Inst.CurrentLevelSegment?.SetHintsEnabled(false);

                if(isHintLine)
                {
                    // start count-down from remaining hint length
                    Game.Inst.ResetLead(LeadUsed - Game.Inst.CurrentLevelSegment.hintLength, false);
                }

                if(Game.Inst.CurrentLevelSegment && !Game.LevelStarted)
                {
                    Game.Inst.StartLevel();
                }

                if(Game.Paused)
                {
                    Game.Inst.SetPausedForHint(false);
                }

                this.polygonCollider.isTrigger = false;
            }));
        }
    }

    private void Update() 
    {
        // Runs only while the line is longer than one frame's travel, which with a non-negative
        // speed also keeps it off for lines of fewer than two points, whose Length is zero or
        // negative.
        if(pingPongDecalPrefab && Length > (pingPongDecalSpeed * Time.deltaTime))
        {
            if(!pingPongDecalInst) 
            {
                pingPongDecalInst       = Pooling.Spawn(pingPongDecalPrefab.gameObject, transform) as LineEffect;
                
                // Starts at a random distance along the line in a random direction; the integer
                // Random.Range(0, 2) returns 0 or 1.
                pingPongDecalPos        = UnityEngine.Random.Range(0.0f, Length);
                pingPongDecalMovingForward = (UnityEngine.Random.Range(0, 2) == 0);

                pingPongDecalInst.Init();
            }

            pingPongDecalPos    += ((pingPongDecalMovingForward ? pingPongDecalSpeed : -pingPongDecalSpeed) * Time.deltaTime);
            // Past the end the position is clamped to Length and the direction flips; below zero
            // it is mirrored back, e.g. -0.02 becomes 0.02, and it moves forward again.
            if(pingPongDecalPos > Length)
            {
                pingPongDecalPos -= (pingPongDecalPos - Length);
                pingPongDecalMovingForward = false;
            }
            if(pingPongDecalPos < 0)
            {
                pingPongDecalPos    = -pingPongDecalPos;
                pingPongDecalMovingForward = true;
            }

            // Clamped to Count - 2 so that index + 1 stays valid when the position is exactly
            // Length.
            int pingPongDecalVertIdx                    = Mathf.Min((int)(pingPongDecalPos / DrawingManager.VerticesDistance), verts.Count - 2);
            // The remainder within the 0.05 long segment, as a 0..1 lerp fraction.
            float pingPongDecalLerpT                    = pingPongDecalPos % DrawingManager.VerticesDistance / DrawingManager.VerticesDistance;

            // The local point, with z set to -1, is rotated and offset into world space by hand.
            pingPongDecalInst.transform.position        = (transform.rotation * Vector3.Lerp(verts[pingPongDecalVertIdx], verts[pingPongDecalVertIdx+1], pingPongDecalLerpT).SetZ(-1.0f)) + transform.position;
            pingPongDecalInst.transform.rotation        = Quaternion.identity;
        }
    }

    public void UpdateLine(List<Vector3> _verts, bool enablePhysics = true)
    {
        if(DrawingManager.InPreviewMode)
            return;

        // Marks the frame for CheckForAnchor, which only anchors within two frames of this.
        lastUpdateFrame = Time.frameCount;

        //physics
        UpdateCollider(_verts, true);

        gameObject.layer 	= LayerMask.NameToLayer("Drawing");

        // Must run before the mass scale and the divide below, since it resets the centre sum and
        // count and sets the mass.
        CalculatesPrevCenterOfMassAndMass(_verts);

        //render
        for(int l = 0; l < lineRenderers.Length; l++)
        {
            // Every renderer gets all points, flattened to z 0.
            lineRenderers[l].positionCount 	        = _verts.Count;
            for(int i = 0; i < _verts.Count; i++)
            {
                lineRenderers[l].SetPosition(i, _verts[i].SetZ(0));
            }
        }

        // With dynamicMass the mass was just set to the segment count, so it becomes segments ×
        // massScale, e.g. 20 points and massScale 0.5 give 9.5; otherwise every line weighs
        // massScale.
        if(dynamicMass)
        {
            rigidbody.mass	*= massScale;
        }
        else
        {
            rigidbody.mass	 = massScale;
        }

        // Gives the mean midpoint; for fewer than three points the count is zero, so the result is
        // only applied below when there are more than two points.
        centerOfMass 		/= centerOfMassCount;

        if(_verts.Count > 2 && lineWidth != 0)
        {
            rigidbody.centerOfMass = centerOfMass;
        }

        // Without enablePhysics the body stays Kinematic as set in Init.
        if(enablePhysics)
        {
    	    rigidbody.bodyType 		= RigidbodyType2D.Dynamic;
            rigidbody.simulated     = true;
        }

        initPos = this.transform.position;
        initRot = this.transform.rotation;
    }

    /// <summary>
    /// Must follow Init, which sizes decalInsts, and needs at least two points for the start and
    /// end orientations.
    /// </summary>
    public void UpdateDecals(List<Vector3> _verts, bool respawnDecals = false)
    {
        // Length and the ping-pong effect follow what this call stores into verts, not what
        // UpdateLine receives.
        verts.CopyFrom(_verts);
        
        if(startDecalPrefab)
        {
            // Start and end effects are spawned once, then only moved and re-initialised on later
            // calls.
            if(!startDecalInst)
            {
                startDecalInst              = Pooling.Spawn(startDecalPrefab.gameObject, transform) as LineEffect;
            }
            startDecalInst.transform.position   = (transform.rotation * _verts[0].SetZ(-1.0f)) + transform.position;
            // Turns the effect's up axis away from the line, along the first point minus the
            // second.
            startDecalInst.transform.rotation   = transform.rotation * Quaternion.FromToRotation(Vector3.up, _verts[0] - _verts[1]);

            startDecalInst.Init();
        }

        if(endDecalPrefab)
        {
            if(!endDecalInst)
            {
                endDecalInst                = Pooling.Spawn(endDecalPrefab.gameObject, transform) as LineEffect;
            }
            endDecalInst.transform.position     = (transform.rotation * _verts.Last().SetZ(-1.0f)) + transform.position;
            endDecalInst.transform.rotation     = transform.rotation * Quaternion.FromToRotation(Vector3.up, _verts.Last() - _verts.SecondLast());

            endDecalInst.Init();
        }

        if(decalPrefab)
        {
            if(respawnDecals)
            {
                RemoveDecals();
            }

            // Slot i sits at point i × decalInterval; e.g. interval 16 and 40 points fill slots 0,
            // 1 and 2 at points 0, 16 and 32. Filled slots are kept, so a growing line only gains
            // new decals.
            for(int i = 0; i * decalInterval < _verts.Count; i++)
            {
                if(decalInsts[i] == null)
                {
                    decalInsts[i]           = Pooling.Spawn(decalPrefab.gameObject, transform, transform.rotation * _verts[i * decalInterval] + transform.position) as LineDecal;
                    // Spawned at a world position, then moved to local z -1, matching the other
                    // effects.
                    decalInsts[i].transform.localPosition = decalInsts[i].transform.localPosition.SetZ(-1);
                    decalInsts[i].Init();
                }
            }
        }
    }

    /// <summary>
    /// Recycles every pooled effect and nulls its field, so the next UpdateDecals spawns fresh
    /// ones; the particle mesh is left alone.
    /// </summary>
    private void RemoveDecals()
    {
        if(startDecalInst)
        {
            Pooling.Recycle(startDecalInst);
            startDecalInst = null;
        }

        if(endDecalInst)
        {
            Pooling.Recycle(endDecalInst);
            endDecalInst = null;
        }

        if(decalInsts != null)
        {
            for(int i = 0; i < decalInsts.Length; i++)
            {
                // UpdateDecals fills slots upward from 0 with no gaps, so the first empty slot
                // ends the filled range.
                if(!decalInsts[i])
                    break;

                Pooling.Recycle(decalInsts[i]);
                decalInsts[i] = null;
            }
        }

        if(pingPongDecalInst)
        {
            Pooling.Recycle(pingPongDecalInst);
            pingPongDecalInst = null;
        }
    }

    /// <summary>
    /// Builds a closed outline lineWidth wide around the points. Each point is pushed half the
    /// width out along its normal on both sides; one side is stored in reverse in the first half of
    /// the array, the other in order in the second half, and a copy of point 0 closes the loop.
    /// E.g. (0,0),(1,0) at width 0.1 gives (1,0.05),(0,0.05),(0,-0.05),(1,-0.05),(1,0.05).
    /// </summary>
    public void UpdateCollider(List<Vector3> _verts, bool enable)
    {
        int count = _verts.Count;
        // Two side points per input point plus one closing point; an empty list still yields one
        // point at the origin.
        Vector2[] points = new Vector2[count * 2 + 1];
        for(int i = 0; i < count; i++)
        {
            // A single point keeps theta 0, so its two sides lie along the x axis.
            float theta = 0;
            // The last vertex has no following point, so it takes the angle of the segment before
            // it, measured forwards, which turns it half a turn; its sides are swapped to match.
            if(i < count - 1)
            {
                // Angle of the vector from the next point back to this one, turned a quarter turn
                // to give the normal.
                theta		= Mathf.Atan2(_verts[i].y - _verts[i + 1].y, _verts[i].x - _verts[i + 1].x);
                theta		+= Mathf.PI / 2;
            } 
            else if(i > 0)
            {
                theta		= Mathf.Atan2(_verts[i].y - _verts[i - 1].y, _verts[i].x - _verts[i - 1].x);
                theta		+= Mathf.PI / 2;
            }

            float cos		= Mathf.Cos(theta);
            float sin		= Mathf.Sin(theta);

            if(i < count - 1)
            {
                points[count - 1 - i] 		= new Vector2(_verts[i].x - lineWidth / 2 * cos, _verts[i].y - lineWidth / 2 * sin);
                points[i + count] 		    = new Vector2(_verts[i].x + lineWidth / 2 * cos, _verts[i].y + lineWidth / 2 * sin);
            }
            else
            {
                points[i + count] 		    = new Vector2(_verts[i].x - lineWidth / 2 * cos, _verts[i].y - lineWidth / 2 * sin);
                points[count - 1 - i]       = new Vector2(_verts[i].x + lineWidth / 2 * cos, _verts[i].y + lineWidth / 2 * sin);
            }
        }

        points[count * 2]				= points[0];

        // With enable false the collider keeps its old shape and state; only the particle mesh
        // below is rebuilt.
        if(enable)
        {
            polygonCollider.points      = points;
            polygonCollider.enabled     = true;
        }

        //particles
        if(particleSystems != null && particleSystems.Length > 0)
        {
            // Actual stroke length from point spacing, used to scale the emission rate.
            float len = 0;
            for(int i = 0; i < _verts.Count - 1; i++)
            {
                len += (_verts[i] - _verts[i + 1]).magnitude;
            }

            UpdateMesh(points, len);
        }
    }

    /// <summary>
    /// Treats the outline as a strip: side points i and n - 2 - i belong to the same stroke point,
    /// so each segment becomes a quad of two triangles. With n outline points, n = 2 × count + 1,
    /// there are count - 1 quads and 6 × (count - 1) indices. For the two-point outline, n is 5 and
    /// the triangles are (3,1,0) and (1,3,2).
    /// </summary>
    public void UpdateMesh(Vector2[] colliderVerts, float len)
    {
        if(!gameObject.activeSelf)
            return;

        if(particleSystems != null && particleSystems.Length > 0)
        {
            var tris	= new int[(colliderVerts.Length - 3) * 3];
            
            var half    = colliderVerts.Length / 2;
            for (int i = 0; i < half - 1; i++)
            {
                tris[i * 6 + 0]	= (colliderVerts.Length - 2 - i); // b
                tris[i * 6 + 1]	= (i + 1); // c
                tris[i * 6 + 2]	= (i + 0); // a

                tris[i * 6 + 3]	= (i + 1); // c
                tris[i * 6 + 4]	= (colliderVerts.Length - 2 - i); // b
                tris[i * 6 + 5]	= (colliderVerts.Length - 3 - i); // d
            }

            // One mesh per line, refilled on each call; Clear first so the new vertices never
            // fall short of the old triangles.
            if(!particleMesh)
            {
                particleMesh = new Mesh();
            }
            var mesh 	= particleMesh;
            mesh.Clear();
            // Drops the closing copy of point 0, leaving 2 × count mesh vertices for the indices
            // above.
            var verts   = new Vector3[colliderVerts.Length - 1];
            for (int i = 0; i < verts.Length; i++)
            {
                verts[i] = colliderVerts[i];
            }
            mesh.vertices	= verts;
            mesh.triangles	= tris;

            mesh.RecalculateBounds();

            // The matching pencil's line prefab supplies the reference length and emission rates;
            // its length is only measured in play mode.
            var pencilPrefab    = DrawingManager.InPreviewMode ? PNL_PencilSelect.Inst.SelectedPencilLine : Game.Inst.CurrentPencilPrefab.linePrefab;
            var prefabLen       = 0.0f;
			if ( Application.isPlaying ) {
				LineRenderer prefabLR =  pencilPrefab.lineRenderers[0];
				for (int i = 0; i < prefabLR.positionCount - 1; i++) {
					prefabLen += (prefabLR.GetPosition(i) - prefabLR.GetPosition(i+1)).magnitude;
				}
			}

            for (int i = 0; i < particleSystems.Length; i++)
            {
                if(Application.isPlaying) 
                {
                    var em 				= particleSystems[i].emission;
                    var prefab_rateOverTime = pencilPrefab.particleSystems[i].emission.rateOverTime.constant;
                    // Keeps emission per unit length equal to the prefab's: e.g. a rate of 10 over
                    // a 2-unit prefab line gives 15 on a 3-unit line.
                    em.rateOverTime 	= new ParticleSystem.MinMaxCurve(prefab_rateOverTime / prefabLen * len);
                }

                var shape				= particleSystems[i].shape;

                shape.shapeType			= ParticleSystemShapeType.Mesh;
                shape.mesh				= mesh;

                if(!particleSystems[i].isPlaying)
                {
                    particleSystems[i].Play();
                }
            }
        }
    }

    /// <summary>
    /// Length-weighted centre: each segment's midpoint is added floor(length × massCenterPrecision)
    /// + 1 times, e.g. a 0.1 segment at precision 20 adds it 3 times. The loop stops at Count - 3,
    /// so the last segment does not count.
    /// </summary>
    private void CalculatesPrevCenterOfMassAndMass(List<Vector3> _verts)
    {
        centerOfMass            = Vector2.zero;
        centerOfMassCount       = 0;

        for(int i = 0; i <= _verts.Count - 3; i++)
        {
            var count     = Vector2.Distance(_verts[i], _verts[i + 1]) * DrawingManager.Inst.massCenterPrecision;
            for(int j = 0; j <= count; j++)
            {
                centerOfMass	 += Vector2.Lerp(_verts[i], _verts[i + 1], 0.5f);
                centerOfMassCount += 1;
            }
        }

        if(DrawingManager.Inst.dynamicMass && _verts.Count > 2)
        {
            // Mass equals the segment count here; UpdateLine then applies massScale.
            rigidbody.mass = _verts.Count - 1;
        }
    }

    #endregion

    #region Collider Triggers

    /// <summary>
    /// destroyIe marks a running rejection fade; startLevelIe holds the delayed start from Finish
    /// so a rejection can cancel it.
    /// </summary>
    private IEnumerator destroyIe, startLevelIe;
    private int lastUpdateFrame;
    private void OnTriggerEnter2D(Collider2D collision) 
    {
        // Called before the rigidbody check, so anchors without a Rigidbody2D still count.
        CheckForAnchor(collision);

        if(!collision.GetComponent<Rigidbody2D>())
        {
            return;
        }

        if(collision.gameObject.layer == LayerMask.NameToLayer("Wall"))
        {
            return;
        }

        // The delayed start in Finish waits three frames, so a body found up to two frames after
        // Finish rejects the line before that start runs.
        var frameDelta = Time.frameCount - finishFrame;
        if(frameDelta <= 2)
        {
            if(Game.Inst.CurrentLevelSegment.PhysicsEnabled)
            {
                DrawingManager.Inst.LineInstances.Remove(this);

                if(startLevelIe != null) 
                {
                    StopCoroutine(startLevelIe); 
                }
                startLevelIe    = null;

                // The null check keeps repeated entries during the fade from refunding lead or
                // starting a second fade.
                if(destroyIe == null)
                {
                    // Refunds the lead, then freezes the line and restores the pose recorded in
                    // UpdateLine.
                    Game.Inst.ResetLead(LeadUsed, Game.Inst.CurrentLevelSegment.PhysicsEnabled == false);

                    rigidbody.simulated	    = false;
                    polygonCollider.enabled = false;
                    transform.position      = initPos;
                    transform.rotation      = initRot;

                    // Colours are saved before the fade so the recycled line is handed back with
                    // its normal colours.
                    var prevStartColor      = new Color[lineRenderers.Length];
                    var prevEndColor        = new Color[lineRenderers.Length];
                    for(int i = 0; i < lineRenderers.Length; i++)
                    {
                        prevStartColor[i]    = lineRenderers[i].startColor;
                        prevEndColor[i]      = lineRenderers[i].endColor;
                    }

                    // Started on Game.Inst, so the coroutine belongs to that component rather than
                    // this one.
                    Game.Inst.StartCoroutine(destroyIe   = EdUtils.TimerLoop(invalidLineRemovalTime, 
                                                 delegate(float t) 
                                                 {
                                                    for(int i = 0; i < lineRenderers.Length; i++)
                                                    {
                                                        if(lineRenderers[i]) 
                                                        {
                                                            lineRenderers[i].startColor = Color.Lerp(Color.red, Color.clear, t);
                                                            lineRenderers[i].endColor   = Color.Lerp(Color.red, Color.clear, t);
                                                        }
                                                    }
                                                },
                                                delegate 
                                                {
                                                    // Unity's overloaded null check: the object may have
                                                    // been destroyed during the fade.
                                                    if(this == null)
                                                        return;

                                                    for(int i = 0; i < lineRenderers.Length; i++)
                                                    {
                                                        if(lineRenderers[i])
                                                        {
                                                            lineRenderers[i].startColor = prevStartColor[i];
                                                            lineRenderers[i].endColor   = prevEndColor[i];
                                                        }
                                                    }

                                                    // The collider turned off above is re-enabled before
                                                    // recycling.
                                                    if(polygonCollider)
                                                    {
                                                        polygonCollider.enabled = true;
                                                    }

                                                    Pooling.Recycle(this);
                                                    destroyIe                       = null;
                                                }));
                }
            }
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        CheckForAnchor(collision);
    }

    private void CheckForAnchor(Collider2D collision)
    {
        // Anchoring only happens within two frames of the last UpdateLine call.
        if(Time.frameCount - lastUpdateFrame > 2)
            return;

        // A Kinematic line, before physics is enabled, is never anchored.
        if(rigidbody.bodyType == RigidbodyType2D.Dynamic // not already anchored
            && collision.tag == "Anchor")
        {
            AnchorLine();
        }
    }

    /// <summary>
    /// Makes the body Static at the pose recorded in UpdateLine; the flag stops SetPhysicsEnabled
    /// touching it afterwards.
    /// </summary>
    private void AnchorLine()
    {
        rigidbody.bodyType  = RigidbodyType2D.Static;
        transform.position  = initPos;
        transform.rotation  = initRot;

        anchored            = true;
    }

    #endregion

    private bool isUi;
    private Renderer[] renderers;

	/// <summary>
	/// Moves the whole hierarchy and every cached renderer between the UI and Default layers, with
	/// sorting order 20 in both; needs renderers, filled in Init.
	/// </summary>
	public void SetUi(bool ui)
	{
        gameObject.SetLayerRecursive(LayerMask.NameToLayer(ui ? "UI" : "Default"));
        for(int i = 0; i < renderers.Length; i++)
        {
            renderers[i].sortingLayerName = ui ? "UI" : "Default";
            renderers[i].sortingOrder = 20;
        }
        this.isUi = ui;
    }
    
    #region FX
    private LineEffect startDecalInst;
    private LineEffect endDecalInst;
    private LineDecal[] decalInsts;
    private Mesh particleMesh;

    LineEffect      pingPongDecalInst;
    float           pingPongDecalPos;
    bool            pingPongDecalMovingForward;
    #endregion

    #region Physics Pausing
    private Vector2  prevVelocity;
    private float    prevAngularVelocity;

    /// <summary>
    /// Pauses or resumes through LevelSegment, passing the two fields by reference so the
    /// velocities can be kept between a pause and its resume.
    /// </summary>
    public void SetPhysicsEnabled(bool enable) 
    {
        if(anchored) 
            return;

        LevelSegment.SetRigidbodyPhysicsEnabled(rigidbody, enable, ref prevVelocity, ref prevAngularVelocity);
    }
    #endregion

    /// <summary>
    /// Effects go back to the pool before the base recycle.
    /// </summary>
    public override void OnRecycle()
    {
        RemoveDecals();
        
        base.OnRecycle();
    }   

    #region Debug
    /// <summary>
    /// Draws the world centre of mass in green and every renderer point in cyan.
    /// </summary>
    private void OnDrawGizmos() 
    {
        Gizmos.color = Color.green;
        Gizmos.DrawSphere(rigidbody.worldCenterOfMass, 0.05f);
        
        Gizmos.color = Color.cyan;
        for(int lrI = 0; lrI < lineRenderers.Length; lrI++)
        {
            for(int pointI = 0; pointI < lineRenderers[lrI].positionCount; pointI++) 
            {
                Gizmos.DrawSphere(transform.TransformPoint(lineRenderers[lrI].GetPosition(pointI)), 0.005f);
            }
        }
    }
    #endregion
}
