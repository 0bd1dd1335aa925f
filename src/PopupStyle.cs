using UnityEngine;

/// <summary>
/// One drawn part of a popup: its style, and the anchor that places it inside the popup with the
/// style's margin as offset. HUD works out rect from them.
/// </summary>
[System.Serializable]
public class PopupStyle
{
	public GUIStyle style;
	public TextAnchor anchor;

	[HideInInspector]
	public Rect rect;
}
