using UnityEngine;

/// <summary>
/// One pile of used litter in a box's litter tray. Picking it up with the spade fades it out.
/// </summary>
public class LitterPile : MonoBehaviour
{
	public float fadeDuration = 0.5f;

	/// <summary>
	/// True once the pile has been picked up.
	/// </summary>
	public bool fadeOut { get; protected set; }

	private float fadeCounter = -1f;

	void Update()
	{
		if (fadeCounter < 0f)
			return;

		fadeCounter -= Time.deltaTime;
		SetAlpha(Mathf.Clamp01(fadeCounter / fadeDuration));
		if (fadeCounter <= 0f)
		{
			fadeCounter = -1f;
			renderer.enabled = false;
		}
	}

	public void FadeOut()
	{
		fadeOut = true;
		fadeCounter = fadeDuration;
	}

	/// <summary>
	/// Restore(true) puts the pile back standing at once. Restore(false) only clears the picked-up
	/// flag, so a pile that is fading or faded stays gone until the next Restore(true).
	/// </summary>
	public void Restore(bool _show)
	{
		fadeOut = false;
		if (_show)
		{
			fadeCounter = -1f;
			SetAlpha(1f);
			renderer.enabled = true;
		}
	}

	void SetAlpha(float _alpha)
	{
		Color c = renderer.material.color;
		renderer.material.color = new Color(c.r, c.g, c.b, _alpha);
	}
}
