// Stand-in for the gesture toolkit (FingerGestures-style: TapGesture, DragGesture, PinchGesture, FingerDownEvent):
// a small replacement written for this project from its callers. There is no device: the host raises gestures
// through FingerGestures.RaiseTap/RaiseDrag/RaisePinch/RaiseFingerDown/RaiseFingerUp, and whoever subscribed to
// FingerGestures.OnGestureEvent / OnFingerEvent (the game's scene base) receives them. A finger at a screen point
// also moves Input.mousePosition there, as a touch does in Unity.
using System;
using UnityEngine;

#region Gestures

public abstract class Gesture
{
	/// <summary>Where the finger is now (screen pixels).</summary>
	public Vector2 Position { get; internal set; }

	/// <summary>Where the gesture began (screen pixels).</summary>
	public Vector2 StartPosition { get; internal set; }

	/// <summary>The object with a collider under the start point, seen from the main camera; null if none.</summary>
	public GameObject Selection { get; internal set; }
}

public abstract class DiscreteGesture : Gesture
{
}

public enum ContinuousGesturePhase
{
	None,
	Started,
	Updated,
	Ended
}

public abstract class ContinuousGesture : Gesture
{
	public ContinuousGesturePhase Phase { get; internal set; }
}

public class TapGesture : DiscreteGesture
{
}

/// <summary>One drag is one object: it is updated in place from Started to Ended, so a holder sees its phase change.</summary>
public class DragGesture : ContinuousGesture
{
	/// <summary>Movement since the last update (screen pixels).</summary>
	public Vector2 DeltaMove { get; internal set; }

	/// <summary>Movement since the start (screen pixels).</summary>
	public Vector2 TotalMove { get; internal set; }
}

/// <summary>One pinch is one object, updated in place; it is centred on the screen.</summary>
public class PinchGesture : ContinuousGesture
{
	/// <summary>Change of the gap between the two fingers since the last update (pixels; positive spreads).</summary>
	public float Delta { get; internal set; }

	/// <summary>The gap between the two fingers (pixels).</summary>
	public float Gap { get; internal set; }
}

#endregion

#region Finger events

public abstract class FingerEvent
{
	public Vector2 Position { get; internal set; }
}

public class FingerDownEvent : FingerEvent
{
}

public class FingerUpEvent : FingerEvent
{
}

#endregion

#region Dispatch and host input

public static class FingerGestures
{
	private const float cPinchStartGap = 100f;

	private static DragGesture sDrag;
	private static PinchGesture sPinch;

	public static event Action<Gesture> OnGestureEvent;

	public static event Action<FingerEvent> OnFingerEvent;

	/// <summary>Host input: a tap at a screen point.</summary>
	public static void RaiseTap (Vector2 position)
	{
		MoveFinger (position);
		TapGesture tTap = new TapGesture ();
		tTap.Position = position;
		tTap.StartPosition = position;
		tTap.Selection = Pick (position);
		Raise (tTap);
	}

	/// <summary>Host input: a drag step. Started begins a new drag object; Updated and Ended update it.</summary>
	public static void RaiseDrag (ContinuousGesturePhase phase, Vector2 startPosition, Vector2 position, Vector2 deltaMove)
	{
		MoveFinger (position);
		if (phase == ContinuousGesturePhase.Started || sDrag == null || sDrag.Phase == ContinuousGesturePhase.Ended) {
			sDrag = new DragGesture ();
			sDrag.Selection = Pick (startPosition);
		}
		DragGesture tDrag = sDrag;
		tDrag.Phase = phase;
		tDrag.StartPosition = startPosition;
		tDrag.Position = position;
		tDrag.DeltaMove = deltaMove;
		tDrag.TotalMove = position - startPosition;
		Raise (tDrag);
	}

	/// <summary>Host input: a pinch step at the screen centre. Started begins a new pinch object.</summary>
	public static void RaisePinch (ContinuousGesturePhase phase, float delta)
	{
		if (phase == ContinuousGesturePhase.Started || sPinch == null || sPinch.Phase == ContinuousGesturePhase.Ended) {
			Vector2 tCentre = new Vector2 (Screen.width * 0.5f, Screen.height * 0.5f);
			sPinch = new PinchGesture ();
			sPinch.Position = tCentre;
			sPinch.StartPosition = tCentre;
			sPinch.Gap = cPinchStartGap;
			sPinch.Selection = Pick (tCentre);
		}
		PinchGesture tPinch = sPinch;
		tPinch.Phase = phase;
		tPinch.Delta = delta;
		tPinch.Gap += delta;
		Raise (tPinch);
	}

	/// <summary>Host input: a finger touches the screen.</summary>
	public static void RaiseFingerDown (Vector2 position)
	{
		MoveFinger (position);
		FingerDownEvent tEvent = new FingerDownEvent ();
		tEvent.Position = position;
		Raise (tEvent);
	}

	/// <summary>Host input: a finger leaves the screen.</summary>
	public static void RaiseFingerUp (Vector2 position)
	{
		MoveFinger (position);
		FingerUpEvent tEvent = new FingerUpEvent ();
		tEvent.Position = position;
		Raise (tEvent);
	}

	private static void MoveFinger (Vector2 pPosition)
	{
		EngineHost.MousePosition = new Vector3 (pPosition.x, pPosition.y, 0f);
	}

	private static GameObject Pick (Vector2 pPosition)
	{
		Camera tCamera = Camera.main;
		RaycastHit tHit;
		if (tCamera != null && Physics.Raycast (tCamera.ScreenPointToRay (pPosition), out tHit))
			return tHit.collider.gameObject;
		return null;
	}

	/// <summary>As the engine does with scripts, an exception in a receiver is logged and the others still run.</summary>
	private static void Raise (Gesture pGesture)
	{
		Action<Gesture> tHandlers = OnGestureEvent;
		if (tHandlers == null)
			return;
		foreach (Action<Gesture> tHandler in tHandlers.GetInvocationList ())
			try {
				tHandler (pGesture);
			} catch (Exception e) {
				Debug.LogException (e);
			}
	}

	private static void Raise (FingerEvent pEvent)
	{
		Action<FingerEvent> tHandlers = OnFingerEvent;
		if (tHandlers == null)
			return;
		foreach (Action<FingerEvent> tHandler in tHandlers.GetInvocationList ())
			try {
				tHandler (pEvent);
			} catch (Exception e) {
				Debug.LogException (e);
			}
	}
}

#endregion
