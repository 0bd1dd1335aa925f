using UnityEngine;

/// <summary>
/// One popup as set up in the scene. size, offset and anchor place it on the screen (a negative
/// size is the full screen), fadeDirection is the edge it slides in from at fadeSpeed, and
/// alphaBg is the strength of the background dim. pos, showFunction and strings are set by HUD.
/// </summary>
[System.Serializable]
public class PopupInfo
{
	public PopupType type;
	public Vector2 size;
	public RectOffset offset;
	public TextAnchor anchor;
	public Direction fadeDirection;
	public float fadeSpeed = 2;
	public float alphaBg = 0.7f;
	public PopupStyle[] styles;

	[HideInInspector]
	public UIpos pos;
	[HideInInspector]
	public HUD.Show showFunction;
	[HideInInspector]
	public string[] strings;
}
