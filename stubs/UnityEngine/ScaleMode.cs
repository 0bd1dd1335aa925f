// Stand-in for Unity's engine: how GUI.DrawTexture fits a texture into a rect. Written for this project's callers; not Unity's code.
namespace UnityEngine
{
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }
}
