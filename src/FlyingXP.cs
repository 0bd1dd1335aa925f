/*
 * Setup has to run before the first frame, because Update and OnGUI divide by time and read style;
 * Update advances counter until it reaches time, and OnGUI turns counter / time into the label's
 * rise and fade.
 */
using UnityEngine;

/// <summary>
/// Shows "+xp" rising from a point of the scaled GUI, then removes its own object.
/// </summary>
public class FlyingXP : MonoBehaviour
{
	private string text;
	private Vector2 pos;
	private float way;
	private float time;
	private float counter;
	private GUIStyle style;

	public void Setup(int _xp, Vector2 _pos, float _way, float _time, GUIStyle _style)
	{
		text = "+" + _xp.ToString();
		pos = _pos;
		way = _way;
		time = _time;
		style = _style;
		counter = 0f;
	}

	void Update()
	{
		counter += Time.deltaTime;
		if (counter >= time)
			Destroy(gameObject);
	}

	void OnGUI()
	{
		GuiScaling.SetScaling(true);
		float t = Mathf.Clamp01(counter / time);
		GUI.color = new Color(1f, 1f, 1f, 1f - t);
		// The label is centred on pos by its style's fixed size; for example, time 2 and counter 1
		// give t 0.5, so the label has alpha 0.5 and has risen by half of way.
		GUI.Label(new Rect(pos.x - 0.5f * style.fixedWidth, pos.y - way * t - 0.5f * style.fixedHeight, style.fixedWidth, style.fixedHeight), text, style);
		GUI.color = Color.white;
		GuiScaling.SetScaling(false);
	}
}
