/*
 * Turns pointer events on a UI panel into camera, level and decal movement, and exposes gesture
 * values through static methods. Drag and press events forward to the FallowCamera and
 * DecalController singletons and record positions. LateUpdate zeroes a drag delta that has not
 * changed since the last frame, so DeltaMove reads zero once the finger stops. DeltaPosition
 * reports the sign of change in two-pointer spacing, and DeltaRotation reads the two-finger twist
 * from Input.touches.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TouchPanel : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler, IEndDragHandler
{
	private RectTransform rectTransform;
	[HideInInspector] public Vector2 vector;
	[HideInInspector] public Vector2 startPoint;
	[HideInInspector] public Vector2 deltaPosition;
	[HideInInspector] public Vector2 positionFinger;

	/// <summary>
	/// Set in Awake. The static accessors read the fields of the last instance that woke.
	/// </summary>
	public static TouchPanel instance = null;
	public static int touchCount = 0;
	/// <summary>
	/// With both minimums at 0, any nonzero change passes the threshold checks in DeltaRotation and
	/// is scaled by these ratios.
	/// </summary>
	private const float pinchTurnRatio = Mathf.PI / 2;
	private const float minTurnAngle = 0;
	private const float pinchRatio = 1;
	private const float minPinchDistance = 0;
	private const float panRatio = 1;
	private const float minPanDistance = 0;

	public static float turnAngleDelta;
	public static float turnAngle = 0;
	public static float pinchDistanceDelta;
	public static float pinchDistance = 0;

	public bool gunRotation = false;
	private static Vector2 startPos_1, startPos_2;

	/// <summary>
	/// Spacing between the first two pointers. DeltaPosition compares these two values and then
	/// makes them equal.
	/// </summary>
	private static float lastDistance = 0, distance = 0;

	void Awake()
	{
		instance = this;
		rectTransform = GetComponent<RectTransform>();
	}


	public virtual void OnDrag(PointerEventData dat)
	{
		FallowCamera.instance.Move(dat.delta);
		FallowCamera.instance.MoveLevel(dat.delta);
		DecalController.instance.Move(dat);

		vector = dat.position;
		if (dat.pointerId == 0)
			startPos_1 = dat.position;
		if (dat.pointerId == 1)
		{
			startPos_2 = dat.position;
			distance = Vector2.Distance(startPos_1, startPos_2);
		}

		deltaPosition = dat.delta;
		if (TutorialGame.Tutorial.Check()) FirstTutorial.instance.CloseRotate();
	}

	public virtual void OnEndDrag(PointerEventData dat)
	{
		deltaPosition = Vector2.zero;
	}

	public virtual void OnPointerDown(PointerEventData dat)
	{
		FallowCamera.instance.StartMove();
		FallowCamera.instance.DownClick();
		DecalController.instance.Down();
		startPoint = dat.position;

		if (Input.touchCount == 1)
			startPos_1 = dat.pressPosition;

		if (Input.touchCount == 2)
		{
			startPos_2 = dat.pressPosition;
			// Setting both distances equal on the second press makes DeltaPosition return 0 until
			// a drag changes the spacing.
			distance = lastDistance = Vector2.Distance(startPos_1, startPos_2);
		}
	}

	public virtual void OnPointerUp(PointerEventData dat)
	{
		FallowCamera.instance.UpClick();
		DecalController.instance.Up();
		deltaPosition = Vector2.zero;
	}

	void LateUpdate()
	{
		if (ControlGame._typeGame == ControlGame.TypeGame.Game ||
		    ControlGame._typeGame == ControlGame.TypeGame.TestBase)
		{
			// An unchanged delta means no drag event came in since the last frame. For example,
			// after a move of (3,0) the delta reads (3,0) for one frame and is then zeroed.
			if (positionFinger != deltaPosition)
			{
				positionFinger = deltaPosition;
			}
			else
			{
				deltaPosition = Vector2.zero;
			}
		}
	}

	public static Vector2 DeltaMove()
	{
		return instance.deltaPosition;
	}

	public static float DeltaPosition()
	{
		float multyplier = 0;
		// The result is -1, 0 or 1. For example, distance 120 after lastDistance 100 gives 1, and
		// the next call gives 0 unless the spacing changed again.
		if (distance < lastDistance)
			multyplier = -1;
		else if (distance > lastDistance)
			multyplier = 1;

		lastDistance = distance;
		return multyplier;
	}

	public static float DeltaRotation()
	{
		// These statics are reset on each call, so they stay zero unless two touches exist and at
		// least one moved this frame.
		pinchDistance = pinchDistanceDelta = 0;
		turnAngle = turnAngleDelta = 0;

		if (Input.touchCount == 2)
		{
			Touch touchOne = Input.touches[0];
			Touch touchTwo = Input.touches[1];
			if (touchOne.phase == TouchPhase.Moved || touchTwo.phase == TouchPhase.Moved)
			{
				pinchDistance = Vector2.Distance(touchOne.position, touchTwo.position);
				// Subtracting each touch's deltaPosition gives where the fingers were on the
				// previous frame.
				float prevDistance =
					Vector2.Distance(touchOne.position - touchOne.deltaPosition, touchTwo.position - touchTwo.deltaPosition);
				pinchDistanceDelta = pinchDistance - prevDistance;

				if (Mathf.Abs(pinchDistanceDelta) > minPinchDistance)
					pinchDistanceDelta *= pinchRatio;
				else
					pinchDistance = pinchDistanceDelta = 0;

				turnAngle = Angle(touchOne.position, touchTwo.position);
				float prevTurn = Angle(touchOne.position - touchOne.deltaPosition, touchTwo.position - touchTwo.deltaPosition);
				// Mathf.DeltaAngle wraps the difference into -180..180, so going from 350 to 10
				// gives 20, not -340.
				turnAngleDelta = Mathf.DeltaAngle(prevTurn, turnAngle);

				if (Mathf.Abs(turnAngleDelta) > minTurnAngle)
					turnAngleDelta *= pinchTurnRatio;
				else
					turnAngle = turnAngleDelta = 0;
			}
		}

		// The result is negated. For a 20-degree twist scaled by PI/2, it returns about -31.4.
		return -turnAngleDelta;
	}

	static float Angle(Vector2 pos1, Vector2 pos2)
	{
		Vector2 from = pos2 - pos1;
		Vector2 to = new Vector2(1, 0);
		float result = Vector2.Angle(from, to);
		Vector3 cross = Vector3.Cross(from, to);

		// Vector2.Angle only spans 0..180, so a positive cross z moves downward directions into
		// 180..360. For example, (0,-1) gives 270.
		if (cross.z > 0)
			result = 360f - result;

		return result;
	}
}
