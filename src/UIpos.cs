using UnityEngine;

/// <summary>
/// A GUI element that slides between an off rect and its on rect. fadeState runs from 0 (off) to
/// 1 (on) at speed per second toward the state set by SetOnOff; Update must be called each frame.
/// Rects are in scaled GUI space (y down).
/// </summary>
public class UIpos
{
	public Rect rectOn;
	public Rect rectOff;
	public float speed;

	public float fadeState { get; protected set; }

	bool on;

	/// <summary>
	/// _on true starts switched on and fully shown, false switched off and hidden.
	/// </summary>
	public UIpos(Rect _rectOn, Rect _rectOff, float _speed, bool _on)
	{
		rectOn = _rectOn;
		rectOff = _rectOff;
		speed = _speed;
		on = _on;
		fadeState = _on ? 1 : 0;
	}

	/// <summary>
	/// The start state as a number: 1 starts switched off and hidden, 2 starts switched on and
	/// fully shown (the HUD logo, which is already on when the start screen comes up).
	/// </summary>
	public UIpos(Rect _rectOn, Rect _rectOff, float _speed, int _state)
		: this(_rectOn, _rectOff, _speed, _state == 2)
	{
	}

	/// <summary>
	/// The rect between the off rect (fadeState 0) and rectOn (fadeState 1).
	/// </summary>
	public Rect rectCurrent
	{
		get
		{
			return new Rect(
				Mathf.Lerp(rectOff.x, rectOn.x, fadeState),
				Mathf.Lerp(rectOff.y, rectOn.y, fadeState),
				Mathf.Lerp(rectOff.width, rectOn.width, fadeState),
				Mathf.Lerp(rectOff.height, rectOn.height, fadeState));
		}
	}

	public void Update()
	{
		if (on)
		{
			fadeState = Mathf.Min(1, fadeState + speed * Time.deltaTime);
		}
		else
		{
			fadeState = Mathf.Max(0, fadeState - speed * Time.deltaTime);
		}
	}

	public void SetOnOff(bool _on)
	{
		on = _on;
	}

	public bool IsVisible()
	{
		return fadeState > 0;
	}

	public bool IsOn()
	{
		return on;
	}

	/// <summary>
	/// True once switched on and fully slid in.
	/// </summary>
	public bool IsReady()
	{
		return on && fadeState >= 1;
	}

	/// <summary>
	/// Whether a finger at screen pixel _x, _y (y up) lies inside rectCurrent.
	/// </summary>
	public bool IsInScaled(int _x, int _y)
	{
		return GuiScaling.IsFingerInScaledRect(new Vector2(_x, _y), rectCurrent);
	}
}
