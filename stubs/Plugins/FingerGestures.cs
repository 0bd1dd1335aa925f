// Stand-in for the FingerGestures input plug-in: gesture recognizers that read the mouse through UnityEngine.Input (finger 0) and raise OnGesture. Written from this project's callers.
using System.Collections.Generic;
using UnityEngine;

public static class FingerGestures
{
	public enum SwipeDirection { Right, Left, Up, Down }

	public class Finger
	{
		public int Index;
		public Finger(int _index) { Index = _index; }
	}

	internal static readonly List<Finger> mouseFingers = new List<Finger> { new Finger(0) };
}

public enum ContinuousGesturePhase { None, Started, Updated, Ended }

public class Gesture
{
	public Vector2 Position;
	public Vector2 StartPosition;
	/// <summary>
	/// Every gesture here reports the one shared mouse finger with index 0, while the plug-in on a
	/// touch screen reports the fingers that actually made the gesture.
	/// </summary>
	public List<FingerGestures.Finger> Fingers = FingerGestures.mouseFingers;
}

public class TapGesture : Gesture { }

public class DragGesture : Gesture
{
	public ContinuousGesturePhase Phase;
	public Vector2 DeltaMove;
}

public class SwipeGesture : Gesture
{
	public FingerGestures.SwipeDirection Direction;
}

public class PinchGesture : Gesture
{
	public float Delta;
}

public abstract class GestureRecognizer<T> : MonoBehaviour where T : Gesture, new()
{
	public delegate void GestureEventHandler(T gesture);
	public event GestureEventHandler OnGesture;

	protected readonly T gesture = new T();

	protected void Raise() { if (OnGesture != null) OnGesture(gesture); }
}

// Shared mouse tracking: one press of mouse button 0, from down to up.
public abstract class MouseGestureRecognizer<T> : GestureRecognizer<T> where T : Gesture, new()
{
	protected const float moveThreshold = 10f;
	protected bool pressed;
	protected bool moved;
	protected Vector2 startPos;
	protected Vector2 lastPos;
	protected float startTime;

	protected void Update()
	{
		Vector2 pos = Input.mousePosition;
		if (Input.GetMouseButtonDown(0))
		{
			pressed = true;
			moved = false;
			startPos = lastPos = pos;
			startTime = Time.time;
			OnPress(pos);
		}
		if (!pressed)
			return;
		if ((pos - startPos).magnitude > moveThreshold)
			moved = true;
		bool release = Input.GetMouseButtonUp(0) || !Input.GetMouseButton(0);
		if (release)
		{
			pressed = false;
			OnRelease(pos, Time.time - startTime);
		}
		else
			OnHold(pos);
		lastPos = pos;
	}

	protected virtual void OnPress(Vector2 _pos) { }
	protected virtual void OnHold(Vector2 _pos) { }
	protected virtual void OnRelease(Vector2 _pos, float _elapsed) { }
}

public class TapRecognizer : MouseGestureRecognizer<TapGesture>
{
	protected override void OnRelease(Vector2 _pos, float _elapsed)
	{
		if (moved)
			return;
		gesture.StartPosition = startPos;
		gesture.Position = _pos;
		Raise();
	}
}

public class DragRecognizer : MouseGestureRecognizer<DragGesture>
{
	bool dragging;

	protected override void OnPress(Vector2 _pos) { dragging = false; }

	protected override void OnHold(Vector2 _pos)
	{
		if (!dragging && !moved)
			return;
		Send(dragging ? ContinuousGesturePhase.Updated : ContinuousGesturePhase.Started, _pos);
		dragging = true;
	}

	protected override void OnRelease(Vector2 _pos, float _elapsed)
	{
		if (!dragging)
			return;
		dragging = false;
		Send(ContinuousGesturePhase.Ended, _pos);
	}

	void Send(ContinuousGesturePhase _phase, Vector2 _pos)
	{
		gesture.Phase = _phase;
		gesture.StartPosition = startPos;
		gesture.Position = _pos;
		gesture.DeltaMove = _pos - lastPos;
		Raise();
	}
}

public class SwipeRecognizer : MouseGestureRecognizer<SwipeGesture>
{
	public float minDistance = 50f;
	public float minVelocity = 300f;

	protected override void OnRelease(Vector2 _pos, float _elapsed)
	{
		Vector2 move = _pos - startPos;
		float velocity = move.magnitude / (_elapsed > 0 ? _elapsed : Time.deltaTime);
		if (move.magnitude <= minDistance || velocity <= minVelocity)
			return;
		// mostly along one axis: the major component at least twice the minor one
		float ax = Mathf.Abs(move.x), ay = Mathf.Abs(move.y);
		if (ax >= 2 * ay)
			gesture.Direction = move.x < 0 ? FingerGestures.SwipeDirection.Left : FingerGestures.SwipeDirection.Right;
		else if (ay >= 2 * ax)
			gesture.Direction = move.y < 0 ? FingerGestures.SwipeDirection.Down : FingerGestures.SwipeDirection.Up;
		else
			return;
		gesture.StartPosition = startPos;
		gesture.Position = _pos;
		Raise();
	}
}

// Pinches come from the host (the input script's `pinch D`), not from the mouse.
public class PinchRecognizer : GestureRecognizer<PinchGesture>
{
	static int pinchSerial;
	static int pinchFrame = -10;
	static float pinchDelta;
	int seenSerial = pinchSerial;

	// Raised with Delta on the next Update of every enabled PinchRecognizer; calls before the same frame add up.
	public static void SimulatePinch(float _delta)
	{
		if (pinchFrame == Time.frameCount && pinchSerial > 0)
			pinchDelta += _delta;
		else
			pinchDelta = _delta;
		pinchFrame = Time.frameCount;
		pinchSerial++;
	}

	/// <summary>
	/// A pinch here never comes from input: it is raised only after SimulatePinch, with Delta as
	/// given and Position at the mouse, whereas the plug-in measures the distance between two
	/// touching fingers.
	/// </summary>
	void Update()
	{
		if (seenSerial == pinchSerial)
			return;
		seenSerial = pinchSerial;
		if (Time.frameCount > pinchFrame + 1)
			return;
		gesture.Position = Input.mousePosition;
		gesture.StartPosition = gesture.Position;
		gesture.Delta = pinchDelta;
		Raise();
	}
}
