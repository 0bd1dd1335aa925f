using UnityEngine;

/// <summary>
/// Decides which handler gets an input. The requests of one frame (gestures in Update, GUI
/// buttons in OnGUI) are collected and decided together at the top of the next frame's Update,
/// so this component must update before every requester. The highest request wins, the others
/// are dropped, and the winner gets OnGetFocus. While a holder keeps the focus, only a request
/// that outranks it is granted. Immediate is granted inside RequestFocus.
/// </summary>
public class FocusManager : MonoBehaviour
{
	GameObject focusObject;				// holder of the focus, null if free
	FocusPriority focusPriority = FocusPriority.none;
	GameObject requestObject;			// best request of the frame so far, null if none
	FocusPriority requestPriority = FocusPriority.none;
	bool locked;

	static FocusManager instance;

	void Awake()
	{
		instance = this;
	}

	void Update()
	{
		// A holder that was destroyed no longer holds the focus.
		if (focusObject == null)
		{
			focusPriority = FocusPriority.none;
		}

		GameObject winner = requestObject;
		FocusPriority priority = requestPriority;
		// The batch is cleared before granting, so requests made by the winner's OnGetFocus go
		// into the next frame's batch.
		requestObject = null;
		requestPriority = FocusPriority.none;

		if (winner == null || locked)
			return;

		if (focusObject != null && priority <= focusPriority)
			return;

		Grant(winner, priority);
	}

	void Grant(GameObject _object, FocusPriority _priority)
	{
		focusObject = _object;
		focusPriority = _priority;
		_object.SendMessage("OnGetFocus");
	}

	public static void RequestFocus(GameObject _object, FocusPriority _priority)
	{
		if (_object == null || _priority == FocusPriority.none || instance.locked)
			return;

		if (_priority == FocusPriority.Immediate)
		{
			if (instance.focusObject != null && instance.focusPriority >= FocusPriority.Immediate)
				return;

			// The input that asked for Immediate is handled now, so the frame's other requests are
			// dropped, and so are the ones still to come this frame, which can not outrank it.
			instance.requestObject = null;
			instance.requestPriority = FocusPriority.Immediate;
			instance.Grant(_object, _priority);
			return;
		}

		// On equal rank the first request of the frame stays.
		if (_priority > instance.requestPriority)
		{
			instance.requestObject = _object;
			instance.requestPriority = _priority;
		}
	}

	public static void ReleaseFocus()
	{
		ReleaseFocus(null);
	}

	/// <summary>
	/// Null ends any focus; an object ends it only while it holds it.
	/// </summary>
	public static void ReleaseFocus(GameObject _object)
	{
		if (_object == null || _object == instance.focusObject)
		{
			instance.focusObject = null;
			instance.focusPriority = FocusPriority.none;
		}
	}

	public static FocusPriority GetFocusPriority()
	{
		return instance.focusObject != null ? instance.focusPriority : FocusPriority.none;
	}

	/// <summary>
	/// While locked, no request is granted; requests made meanwhile are dropped.
	/// </summary>
	public static void Lock(bool _lock)
	{
		instance.locked = _lock;
	}
}
