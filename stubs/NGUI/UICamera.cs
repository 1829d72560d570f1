// Stand-in for the NGUI-style UI toolkit (third-party): the event camera, the event listener and the click
// sound. There is no device: the host taps through UICamera.Press/Drag/Release/Tap, which send the toolkit's
// messages (OnPress, OnDragStart, OnDrag, OnDragEnd, OnDrop, OnClick) to GameObjects while currentTouch
// describes the touch. Written for this project from its callers.
using UnityEngine;

#region UICamera

public class UICamera : MonoBehaviour
{
	/// <summary>The state of one touch (the host has one finger).</summary>
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 delta;
		public Vector2 totalDelta;
		public GameObject pressed;
		public GameObject current;
		public bool dragStarted;
	}

	/// <summary>The touch of the last event (kept after it, so a late reader still sees where it was).</summary>
	public static MouseOrTouch currentTouch;

	/// <summary>The Camera (the one carrying a UICamera, if any, that sees the object) of the last event.</summary>
	public static Camera currentCamera;

	private static int sTouchCount;

	/// <summary>The number of touches held.</summary>
	public static int touchCount {
		get { return sTouchCount; }
	}

	#region Host input

	/// <summary>A finger goes down on target at screenPos: OnPress(true) to the target.</summary>
	public static void Press (GameObject target, Vector2 screenPos)
	{
		if (target == null || !target.activeInHierarchy) {
			Debug.LogWarning ("UICamera.Press: " + (target == null ? "no target" : "'" + target.name + "' is not active") + ", nothing is pressed.");
			return;
		}
		currentCamera = NGUITools.FindCameraForLayer (target.layer);
		currentTouch = new MouseOrTouch { pos = screenPos, pressed = target, current = target };
		sTouchCount = 1;
		EngineHost.MousePosition = new Vector3 (screenPos.x, screenPos.y, 0f);
		target.SendMessage ("OnPress", true, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>The held finger moves to screenPos: OnDragStart on the first move, then OnDrag(delta), to the pressed object.</summary>
	public static void Drag (Vector2 screenPos)
	{
		MouseOrTouch tTouch = currentTouch;
		if (sTouchCount == 0 || tTouch == null || tTouch.pressed == null) {
			Debug.LogWarning ("UICamera.Drag: no touch is held.");
			return;
		}
		tTouch.delta = screenPos - tTouch.pos;
		tTouch.totalDelta += tTouch.delta;
		tTouch.pos = screenPos;
		EngineHost.MousePosition = new Vector3 (screenPos.x, screenPos.y, 0f);
		if (!tTouch.dragStarted) {
			tTouch.dragStarted = true;
			tTouch.pressed.SendMessage ("OnDragStart", null, SendMessageOptions.DontRequireReceiver);
		}
		if (tTouch.pressed != null)
			tTouch.pressed.SendMessage ("OnDrag", tTouch.delta, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>The finger goes up: OnPress(false); after a drag OnDragEnd and OnDrop(dragged) on dropTarget, else OnClick.</summary>
	public static void Release (GameObject dropTarget)
	{
		MouseOrTouch tTouch = currentTouch;
		if (sTouchCount == 0 || tTouch == null || tTouch.pressed == null) {
			Debug.LogWarning ("UICamera.Release: no touch is held.");
			sTouchCount = 0;
			return;
		}
		GameObject tPressed = tTouch.pressed;
		tTouch.delta = Vector2.zero;
		if (tTouch.dragStarted)
			tTouch.current = dropTarget;
		tPressed.SendMessage ("OnPress", false, SendMessageOptions.DontRequireReceiver);
		if (tTouch.dragStarted) {
			if (tPressed != null)
				tPressed.SendMessage ("OnDragEnd", null, SendMessageOptions.DontRequireReceiver);
			if (dropTarget != null)
				dropTarget.SendMessage ("OnDrop", tPressed, SendMessageOptions.DontRequireReceiver);
		} else if (tPressed != null) {
			tPressed.SendMessage ("OnClick", null, SendMessageOptions.DontRequireReceiver);
		}
		tTouch.pressed = null;
		sTouchCount = 0;
	}

	/// <summary>A press and release on target at its screen position (seen by the camera of its layer; (0,0) if none): OnClick.</summary>
	public static void Tap (GameObject target)
	{
		if (target == null || !target.activeInHierarchy) {
			Debug.LogWarning ("UICamera.Tap: " + (target == null ? "no target" : "'" + target.name + "' is not active") + ", nothing is tapped.");
			return;
		}
		Camera tCamera = NGUITools.FindCameraForLayer (target.layer);
		Vector2 tPos = tCamera == null ? Vector2.zero : (Vector2)tCamera.WorldToScreenPoint (target.transform.position);
		Press (target, tPos);
		Release (null);
	}

	#endregion
}

#endregion

#region UIEventListener

/// <summary>Turns the toolkit's messages on its GameObject into delegate calls.</summary>
public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate (GameObject go);

	public delegate void BoolDelegate (GameObject go, bool state);

	public delegate void VectorDelegate (GameObject go, Vector2 delta);

	public delegate void ObjectDelegate (GameObject go, GameObject obj);

	public VoidDelegate onClick;
	public BoolDelegate onPress;
	public VectorDelegate onDrag;
	public ObjectDelegate onDrop;

	/// <summary>The listener on go, added if it has none.</summary>
	public static UIEventListener Get (GameObject go)
	{
		UIEventListener tListener = go.GetComponent<UIEventListener> ();
		if (tListener == null)
			tListener = go.AddComponent<UIEventListener> ();
		return tListener;
	}

	private void OnClick ()
	{
		if (onClick != null)
			onClick (gameObject);
	}

	private void OnPress (bool isPressed)
	{
		if (onPress != null)
			onPress (gameObject, isPressed);
	}

	private void OnDrag (Vector2 delta)
	{
		if (onDrag != null)
			onDrag (gameObject, delta);
	}

	private void OnDrop (GameObject go)
	{
		if (onDrop != null)
			onDrop (gameObject, go);
	}
}

#endregion

#region UIPlaySound

/// <summary>Plays its clip through NGUITools.PlaySound when its GameObject is clicked, while enabled.</summary>
public class UIPlaySound : MonoBehaviour
{
	public AudioClip audioClip;
	public float volume = 1f;

	private void OnClick ()
	{
		if (enabled)
			NGUITools.PlaySound (audioClip, volume);
	}
}

#endregion
