// Stand-in for Unity's engine: text and image shown by a GUI control. Written for this project's callers; not Unity's code.
namespace UnityEngine
{
	public class GUIContent
	{
		string m_Text = "";
		public string text { get { return m_Text; } set { m_Text = value ?? ""; } }

		public static GUIContent none { get; } = new GUIContent();

		public GUIContent() { }
	}
}
