// Stand-in for the EasyTouch plug-in: the static gesture events and Gesture that src/ uses.
// The host's touch, drag and pinch commands raise the events (Touch, Drag, Pinch).
using UnityEngine;

public class EasyTouch : MonoBehaviour
{
	public enum GestureType { Tap, Drag, Swipe, None, LongTap, Pinch, Twist, Cancel, Acquisition }

	public delegate void TouchStartHandler(Gesture gesture);
	public delegate void TouchUpHandler(Gesture gesture);
	public delegate void CancelHandler(Gesture gesture);
	public delegate void Cancel2FingersHandler(Gesture gesture);
	public delegate void DragStartHandler(Gesture gesture);
	public delegate void DragHandler(Gesture gesture);
	public delegate void PinchInHandler(Gesture gesture);
	public delegate void PinchOutHandler(Gesture gesture);

	public static event TouchStartHandler On_TouchStart;
	public static event TouchUpHandler On_TouchUp;
	public static event CancelHandler On_Cancel;
	public static event Cancel2FingersHandler On_Cancel2Fingers;
	public static event DragStartHandler On_DragStart;
	public static event DragHandler On_Drag;
	public static event PinchInHandler On_PinchIn;
	public static event PinchOutHandler On_PinchOut;

	public static Camera GetCamera() { return Camera.main; }

	/// <summary>A one-finger touch on an object (the pick), down then up.</summary>
	public static void Touch(GameObject pick)
	{
		Gesture g = new Gesture { pickObject = pick, touchCount = 1 };
		if (pick != null) g.position = Camera.main != null ? (Vector2)Camera.main.WorldToScreenPoint(pick.transform.position) : (Vector2)pick.transform.position;
		if (On_TouchStart != null) On_TouchStart(g);
		if (On_TouchUp != null) On_TouchUp(g);
	}

	/// <summary>A one-finger drag by (dx, dy) screen pixels.</summary>
	public static void Drag(float dx, float dy)
	{
		Gesture g = new Gesture { touchCount = 1, position = new Vector2(Screen.width / 2f, Screen.height / 2f) };
		if (On_DragStart != null) On_DragStart(g);
		g.deltaPosition = new Vector2(dx, dy);
		g.position = g.position + g.deltaPosition;
		if (On_Drag != null) On_Drag(g);
		if (On_Cancel != null) On_Cancel(g);
	}

	/// <summary>A two-finger pinch: a positive delta spreads the fingers (out), a negative one closes them (in).</summary>
	public static void Pinch(float delta)
	{
		Gesture g = new Gesture { touchCount = 2, deltaPinch = Mathf.Abs(delta), position = new Vector2(Screen.width / 2f, Screen.height / 2f) };
		if (delta < 0) { if (On_PinchIn != null) On_PinchIn(g); }
		else if (On_PinchOut != null) On_PinchOut(g);
		if (On_Cancel2Fingers != null) On_Cancel2Fingers(g);
	}
}

public class Gesture
{
	public int fingerIndex;
	public int touchCount;
	public Vector2 position;
	public Vector2 deltaPosition;
	public float deltaPinch;
	public GameObject pickObject;

	public Vector3 GetTouchToViewPoint(float z, bool worldZ) { return new Vector3(position.x / Screen.height, position.y / Screen.height, z); }
}
