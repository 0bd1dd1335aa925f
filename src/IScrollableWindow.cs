/*
 * Adds drag-driven vertical scrolling to GUI windows: drag updates set delta, Update applies it to
 * scrolling with decaying damping, and buttonLocked blocks clicks while dragging.
 */
using UnityEngine;

public abstract class IScrollableWindow : ISavedata {
	public float		dampingFactor = 1.0f;
	public float		sensitivity = 1.8f;
	public float		smooth = 0.8f;

	protected DragRecognizer	dragRecognizer;
	protected float				scrolling;
	protected bool				scrollingActive;
	protected float				delta;
	protected float				damping;
	protected Rect				rectGroup;
	protected bool				buttonLocked;

	private void OnEnable() {
		// A DragRecognizer is required on the same GameObject.
		dragRecognizer = GetComponent<DragRecognizer>();
		dragRecognizer.OnGesture += OnDrag;
		useGUILayout = false;
	}

	private void OnDisable() {
		scrollingActive = false;
		dragRecognizer.OnGesture -= OnDrag;
		buttonLocked = false;
	}

	public void OnDrag(DragGesture _gesture) {
		scrollingActive = _gesture.Phase != ContinuousGesturePhase.Ended;

		if( _gesture.Phase == ContinuousGesturePhase.Updated ) {
			delta = -_gesture.DeltaMove.y / GuiScaling.factor;
			damping = 1.0f;
			buttonLocked = true;
		}
	}

	virtual protected void Update() {
		// Short content is centered; e.g. screen 768 and content 568 give an offset of 100.
		if( rectGroup.height < GuiScaling.scaledHeight ) {
			scrolling = (GuiScaling.scaledHeight - rectGroup.height) * 0.5f;
		} else {
			// Otherwise the offset is clamped between minus the overflow and 0.
			scrolling = Mathf.Clamp( scrolling + delta * damping, -(rectGroup.height - GuiScaling.scaledHeight), 0);
		}

		// A tiny delta stops the scrolling; after release the damping falls to 0 at dampingFactor
		// per second.
		if( Mathf.Abs(delta / GuiScaling.factor) < 1 ) {
			delta = 0;
		} else if( scrollingActive == false )
				damping = Mathf.Clamp01(damping - Time.deltaTime * dampingFactor);

		if( scrollingActive == false )
			buttonLocked = false;
	}
}
