/*
 * Moves this object to pan and zoom a child camera from touch input, with momentum after release,
 * and can glide it to a target point and zoom. Each frame Update either runs an active snap or,
 * when none is active, runs two-finger zooming and then one-finger panning. Both gestures store
 * per-frame deltas in small ring buffers, average them on release and let the average decay. Zoom
 * means orthographicSize or fieldOfView, depending on the camera mode read in Awake. Position is
 * clamped on world x and z only.
 */
using UnityEngine;

public class PinchZoom : MonoBehaviour
{
	/// <summary>
	/// A counter, so nested BlockInput/UnblockInput pairs stack: input stays blocked until every
	/// blocker has unblocked, and an extra unblock cannot drive it below zero.
	/// </summary>
	public int inputBlockers { get; private set; }
	public void BlockInput() { inputBlockers++; }
	public void UnblockInput() { if (inputBlockers > 0) { inputBlockers--; } }

	enum TouchStates
	{
		None, Down, RecentlyUp
	}
	enum PanPlanes
	{
		LocalXZRelative,
		LocalXYRelative
	}

	[SerializeField]
	private Vector2 panSpeed = new Vector2(1, 2);

	[SerializeField]
	private float panDecelRate = 0.85f;

	[Header("Zooming")]

	[SerializeField]
	private float minZoom = 12f;
	[SerializeField]
	private float maxZoom = 30f;

	[SerializeField]
	private float zoomDecelRate = 0.85f;

	[Header("Snapping to Locations")]

	[SerializeField]
	private float snapToPanSpeed = 10f;
	[SerializeField]
	private float snapToZoomSpeed = 1f;
	[SerializeField]
	private float snapToThreshold = 0.001f;

	/// <summary>
	/// Top is the minimum world z and Bottom the maximum. The float extremes mean no clamp until
	/// SetCameraLimits is called.
	/// </summary>
	internal float panLimitsLeft = float.MinValue;
	internal float panLimitsRight = float.MaxValue;
	internal float panLimitsTop = float.MinValue;
	internal float panLimitsBottom = float.MaxValue;

	#region Get & Set Zoom
	private float CurrentZoom {
		get {
			if (orthographic) { return childCamera.orthographicSize; } else { return childCamera.fieldOfView; }
		}
		set {
			if (orthographic) { childCamera.orthographicSize = value; } else { childCamera.fieldOfView = value; }
		}
	}
	#endregion

	#region Class Properties
	[Header("Hierarchy")]
	[SerializeField]
	private Camera childCamera;
	[Header("Panning")]
	[SerializeField]
	private PanPlanes panPlane;
	private Transform myTrans;
	private TouchStates touchStateOneFinger;
	private Vector2?[] oldTouchPositions = new Vector2?[2];
	#endregion

	#region Local Coordinate System Properties
	private TouchStates touchStateTwoFingers;
	private Vector2 oldTouchVector;
	private float oldTouchDistance;
	private Vector2 oldTouchMidPos;
	#endregion

	#region Panning Properties
	private Vector3[] panVels = new Vector3[10];
	private int panVelsSaved = 0;
	private Vector3 avePanVel = Vector3.zero;
	#endregion

	#region Zooming Properties
	private float[] zoomVels = new float[10];
	private int zoomVelsSaved = 0;
	private float aveZoomVel = 0f;
	#endregion

	#region Singleton Instance
	public static PinchZoom instance;
	#endregion

	#region Snapping
	//We don't need to keep track of the last position because we already
	//have that information from the camera. We know exactly where it should
	//be after we move it halfway.
	private Vector3? snapToDestination;
	private float snapToZoom = 0f;
	private float zoomBeforeSnapping;

	/// <summary>
	/// A null position snaps zoom only. A zoom of 0 means no zoom snap, since 0 is also the "done"
	/// marker. The current zoom is recorded so RestorePreSnapZoom can return to it.
	/// </summary>
	public void StartSnappingTo(Vector3? _pos, float _zoom = 0)
	{
		snapToDestination = _pos;
		snapToZoom = _zoom;
		zoomBeforeSnapping = CurrentZoom;
	}

	public void RestorePreSnapZoom(Vector3? _snapToPos = null)
	{
		// StartSnappingTo overwrites zoomBeforeSnapping with the current zoom, so it is cleared
		// afterwards. For example, snapping from 12 to 20 and then restoring glides back to 12. A
		// second restore then has zoom 0 and moves only the position.
		StartSnappingTo(_snapToPos, zoomBeforeSnapping);
		zoomBeforeSnapping = 0f;
	}
	#endregion

	private bool orthographic;

	public bool IsSnapping()
	{
		// While this is true, Update reads no touch input at all.
		return snapToDestination != null || snapToZoom != 0f;
	}

	private void Awake()
	{
		if (instance != null)
		{
			// A second instance throws rather than replacing the first. OnDestroy clears the
			// static only when it still points at this object.
			throw new UnityException("Singleton instance already exists");
		}
		instance = this;
		myTrans = transform;
		orthographic = childCamera.orthographic;
		Reset();
	}

	public void Reset()
	{
		ResetPanMomentum();
		ResetZoomMomentum();
	}

	public void SetEnabled(bool _enable)
	{
		// Disabling stops Update, which pauses input handling, momentum and snapping together.
		enabled = _enable;
	}

	private void Update()
	{
		if (IsSnapping())
		{
			UpdateSnapping();
		}
		else
		{
			int touchCount = Input.touchCount;
			UpdateTouchZooming(touchCount);
			UpdateOneFingerPanning(touchCount);
		}
	}

	private void OnDestroy()
	{
		if (instance == this) { instance = null; }
	}

	#region Snapping
	private void UpdateSnapping()
	{
		if (snapToDestination.HasValue)
		{
			// Viewport coordinates run from 0 to 1, so subtracting 0.5 makes the screen centre
			// zero. The depth in z is replaced below, so only the on-screen offset remains.
			Vector3 normCoords = childCamera.WorldToViewportPoint(snapToDestination.Value);
			normCoords.x -= 0.5f;
			if (panPlane == PanPlanes.LocalXZRelative)
			{
				normCoords.z = normCoords.y - 0.5f;
				normCoords.y = 0;
			}
			else
			{
				normCoords.y = normCoords.y - 0.5f;
				normCoords.z = 0;
			}
			// Each frame the camera moves by the whole offset times snapToPanSpeed, with no
			// Time.deltaTime scaling. For example, a target at viewport x 0.7 gives an offset of
			// 0.2, a squared size of 0.04 (above 0.001) and a local move of 2 units.
			if (normCoords.sqrMagnitude < snapToThreshold)
			{
				snapToDestination = null;
			}
			else
			{
				myTrans.position += myTrans.TransformVector(normCoords) * snapToPanSpeed;
			}
		}

		if (snapToZoom != 0f)
		{
			float myZoom = CurrentZoom;
			// The zoom steps by snapToZoomSpeed per frame and is clamped to the target on
			// overshoot. For example, from 12 to 20 at speed 1, it reaches 20 on the eighth frame
			// without overshooting. The ninth frame takes the else branch, steps to 19, clamps
			// back to 20 and only then clears snapToZoom.
			if (myZoom < snapToZoom)
			{
				myZoom += snapToZoomSpeed;
				if (myZoom > snapToZoom)
				{
					myZoom = snapToZoom;
					snapToZoom = 0;
				}
			}
			else
			{
				myZoom -= snapToZoomSpeed;
				if (myZoom < snapToZoom)
				{
					myZoom = snapToZoom;
					snapToZoom = 0;
				}
			}
			CurrentZoom = myZoom;
		}
	}
	#endregion

	#region Min & Max Pan Positions
	[System.Serializable]
	public class CameraLimits
	{
		public float left;
		public float right;
		public float top;
		public float bottom;
	}

	public void SetCameraLimits(CameraLimits _limits, bool overrideOnly = true)
	{
		panLimitsLeft = _limits.left;
		panLimitsRight = _limits.right;
		panLimitsTop = _limits.top;
		panLimitsBottom = _limits.bottom;
	}

	private Vector3 LimitPos(Vector3 pos)
	{
		// Clamps only x and z, so y passes through unchanged even when panning on the local XY
		// plane.
		if (pos.x < panLimitsLeft) { pos.x = panLimitsLeft; }
		if (pos.x > panLimitsRight) { pos.x = panLimitsRight; }
		if (pos.z < panLimitsTop) { pos.z = panLimitsTop; }
		if (pos.z > panLimitsBottom) { pos.z = panLimitsBottom; }

		return pos;
	}
	#endregion

	#region Local Coordinate Pan Methods
	private void UpdateOneFingerPanning(int _touchCount)
	{
		switch (touchStateOneFinger)
		{

			case TouchStates.None:
				// Mouse button 0 is also raised by Unity for the first touch by default. Requiring
				// exactly one touch keeps a pinch from starting a pan.
				if (inputBlockers == 0 && Input.GetMouseButtonDown(0) && _touchCount == 1)
				{
					ResetPanMomentum();
					touchStateOneFinger = TouchStates.Down;
				}
				break;

			case TouchStates.Down:

				//Mouse up
				if (!Input.GetMouseButton(0) || inputBlockers != 0)
				{
					if (touchStateOneFinger == TouchStates.Down)
					{
						StartPanMomentum(null);
						return;
					}
				}
				// mouse down
				else if (_touchCount == 1)
				{
					Vector2 mousePosition = Input.mousePosition;
					// On the first frame of a drag, the stored position is seeded so the delta is
					// zero and the view does not jump.
					if (!oldTouchPositions[0].HasValue) { oldTouchPositions[0] = mousePosition; }
					// The delta is old minus new, so the camera moves opposite to the drag and the
					// map follows the finger.
					Vector2 deltaTouch = (Vector2)oldTouchPositions[0] - mousePosition;
					Pan(deltaTouch);
					oldTouchPositions[0] = (mousePosition);
				}

				break;

			case TouchStates.RecentlyUp:
				if (Input.GetMouseButtonDown(0))
				{
					ResetPanMomentum();
					touchStateOneFinger = TouchStates.Down;
				}
				else
				{
					UpdatePanMomentum();
					return;
				}
				break;

			default:
				throw new UnityException("Unhandled One Finger state " + touchStateOneFinger);
		}
	}

	private void Pan(Vector2 _inputDelta)
	{
		// For an orthographic camera, twice orthographicSize is the world height on screen, so
		// this converts pixels to world units. For example, size 15 at 1500 px gives 0.02, so a
		// 100 px drag moves 2 units times panSpeed.x.
		_inputDelta *= (CurrentZoom / childCamera.pixelHeight * 2);
		_inputDelta.x *= panSpeed.x;
		_inputDelta.y *= panSpeed.y;
		Vector3 localDelta = (panPlane == PanPlanes.LocalXZRelative) ?
			new Vector3(_inputDelta.x, 0f, _inputDelta.y) :
			new Vector3(_inputDelta.x, _inputDelta.y, 0f);


		Vector3 oldPos = myTrans.position;
		Vector3 newPos = oldPos + myTrans.TransformVector(localDelta);


		myTrans.position = LimitPos(newPos);
		// The history records the move actually made after clamping, so momentum does not keep
		// pushing against a limit.
		UpdatePanHistory(myTrans.position - oldPos);
	}
	#endregion 

	#region Zooming Methods
	private void UpdateTouchZooming(int _touchCount)
	{
		if (_touchCount == 2 && inputBlockers == 0)
		{
			Vector2[] touchPositions = new Vector2[2] { Input.GetTouch(0).position, Input.GetTouch(1).position };

			//it hasn't been started yet, so this must be the first frame
			//since they were pressed down
			if (touchStateTwoFingers != TouchStates.Down)
			{
				// On the first pinch frame, one-finger pan history and zoom momentum are cleared,
				// and the distance and midpoint are seeded, so this frame neither pans nor zooms.
				ResetPanHistory();
				ResetZoomMomentum();
				touchStateTwoFingers = TouchStates.Down;
				oldTouchPositions[0] = touchPositions[0];
				oldTouchPositions[1] = touchPositions[1];
				oldTouchVector = (Vector2)oldTouchPositions[0] - (Vector2)oldTouchPositions[1];
				oldTouchDistance = oldTouchVector.magnitude;
				oldTouchMidPos = ((Vector2)oldTouchPositions[0] + (Vector2)oldTouchPositions[1]) * 0.5f;
			}
			else
			{
				Vector2 touchVector = touchPositions[0] - touchPositions[1];
				float touchDistance = touchVector.magnitude;

				// oldTouchPositions is shared with one-finger panning and is cleared by its
				// resets. Zooming waits until both stored positions exist.
				if (oldTouchPositions[0] == null || oldTouchPositions[1] == null)
				{
					return;
				}
				Vector2 avgPosition = (touchPositions[0] + touchPositions[1]) * 0.5f;

				Vector2 deltaTouch = oldTouchMidPos - avgPosition;
				Pan(deltaTouch);
				oldTouchMidPos = avgPosition;

				// This is the old distance over the new distance. Spreading the fingers from 200
				// px to 250 px gives 0.8, so zoom 20 becomes 16: a smaller size or field of view,
				// which zooms in.
				float touchDelta = oldTouchDistance / touchDistance;

				float oldZoom = CurrentZoom;
				CurrentZoom = Mathf.Clamp(oldZoom * touchDelta, minZoom, maxZoom);

				UpdateZoomHistory(CurrentZoom - oldZoom);

				oldTouchPositions[0] = touchPositions[0];
				oldTouchPositions[1] = touchPositions[1];
				oldTouchVector = touchVector;
				oldTouchDistance = touchDistance;
			}
		}
		else if (touchStateTwoFingers == TouchStates.Down)
		{
			StartZoomMomentum();
		}
		else if (touchStateTwoFingers == TouchStates.RecentlyUp)
		{
			UpdateZoomMomentum();
		}
	}
	#endregion

	#region Panning Momentum
	private void UpdatePanHistory(Vector3 _velocity)
	{
		panVels[panVelsSaved] = _velocity;
		panVelsSaved++;
		if (panVelsSaved == panVels.Length)
		{
			// The write index wraps to zero after ten entries.
			panVelsSaved -= panVels.Length;
		}
	}

	public void StartPanMomentum(Vector3? _velOverride = null)
	{
		if (_velOverride != null)
		{
			// The override is taken as a local vector and turned into a world velocity.
			avePanVel = myTrans.TransformVector(_velOverride.Value);
		}
		else
		{
			avePanVel = Vector3.zero;
			// Averages the slots below the write index. With nothing recorded, the result stays
			// zero.
			int len = Mathf.Min(panVels.Length, panVelsSaved);
			for (int i = 0; i < len; i++)
			{
				avePanVel += panVels[i];
			}
			if (len != 0)
			{
				avePanVel /= len;
			}
		}

		touchStateOneFinger = TouchStates.RecentlyUp;
	}

	public void UpdatePanMomentum()
	{
		avePanVel *= panDecelRate;
		myTrans.position = LimitPos(myTrans.position + avePanVel);
		// At a rate of 0.85, a speed of 1 unit per frame falls below 0.1 units (0.01 squared)
		// after 15 frames, and then the glide stops.
		if (avePanVel.sqrMagnitude < 1e-2f)
		{
			ResetPanMomentum();
			touchStateOneFinger = TouchStates.None;
		}
	}

	/// <summary>
	/// Wipes any stored information about panning/tracking
	/// and stops all momentum.
	/// </summary>
	public void ResetPanMomentum()
	{
		oldTouchPositions[0] = null;
		oldTouchPositions[1] = null;
		ResetPanHistory();
		touchStateOneFinger = TouchStates.None;
	}

	/// <summary>
	/// Wipes all previous tracking information, such as
	/// weighted averages, etc.
	/// </summary>
	private void ResetPanHistory()
	{
		panVelsSaved = 0;

		avePanVel = Vector3.zero;
		for (int i = 0; i < panVels.Length; i++)
		{
			panVels[i] = Vector3.zero;
		}
	}
	#endregion
	#region Zooming Momentum
	private void UpdateZoomHistory(float _zoomVel)
	{
		zoomVels[zoomVelsSaved] = _zoomVel;
		zoomVelsSaved++;
		if (zoomVelsSaved == zoomVels.Length)
		{
			zoomVelsSaved -= zoomVels.Length;
		}
	}

	private void StartZoomMomentum()
	{
		aveZoomVel = 0f;
		int len = Mathf.Min(zoomVels.Length, zoomVelsSaved);
		for (int i = 0; i < len; i++)
		{
			aveZoomVel += zoomVels[i];
		}
		if (len != 0)
		{
			aveZoomVel /= len;
		}
		touchStateTwoFingers = TouchStates.RecentlyUp;
	}

	private void UpdateZoomMomentum()
	{
		aveZoomVel *= zoomDecelRate;
		CurrentZoom = Mathf.Clamp(CurrentZoom + aveZoomVel, minZoom, maxZoom);
		// Zoom momentum ends once the per-frame change drops below 0.001. The clamp keeps the
		// gliding zoom within minZoom and maxZoom.
		if (Mathf.Abs(aveZoomVel) < 1e-3f)
		{
			ResetZoomMomentum();
			touchStateTwoFingers = TouchStates.None;
		}
	}

	private void ResetZoomMomentum()
	{
		zoomVelsSaved = 0;
		aveZoomVel = 0f;
		// This also clears the stored finger positions, so a following one-finger drag reseeds
		// them.
		oldTouchPositions[0] = null;
		oldTouchPositions[1] = null;

		for (int i = 0; i < zoomVels.Length; i++)
		{
			zoomVels[i] = 1f;
		}
		touchStateTwoFingers = TouchStates.None;
	}
	#endregion
}
