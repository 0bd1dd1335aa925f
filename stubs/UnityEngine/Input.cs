// Stand-in for Unity's engine: mouse, keyboard and sensor input, fed by the host's input script. Written for this project's callers; not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static Vector3 mouse;
		static readonly bool[] buttons = new bool[3], buttonsDown = new bool[3], buttonsUp = new bool[3];
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
		static readonly Touch[] noTouches = new Touch[0];
		// Mouse position (pixels, y up) at the last press of button 0, for GUI's clicks and sliders.
		internal static Vector3 pressPosition;

		public static Vector3 mousePosition { get { return mouse; } }
		public static Vector3 acceleration { get; private set; }
		public static Touch[] touches { get { return noTouches; } }

		static bool Valid(int _b) { return _b >= 0 && _b < 3; }
		public static bool GetMouseButton(int _b) { return Valid(_b) && buttons[_b]; }
		public static bool GetMouseButtonDown(int _b) { return Valid(_b) && buttonsDown[_b]; }
		public static bool GetMouseButtonUp(int _b) { return Valid(_b) && buttonsUp[_b]; }

		public static bool GetKey(KeyCode _k) { return keys.Contains(_k); }
		public static bool GetKeyDown(KeyCode _k) { return keysDown.Contains(_k); }

		public static void SetMousePosition(Vector2 _pixelsYUp) { mouse = new Vector3(_pixelsYUp.x, _pixelsYUp.y, 0f); }
		public static void SetMouseButton(int _button, bool _down)
		{
			if (!Valid(_button) || buttons[_button] == _down) return;
			buttons[_button] = _down;
			if (_down) { buttonsDown[_button] = true; if (_button == 0) pressPosition = mouse; }
			else buttonsUp[_button] = true;
		}
		public static void SetKey(KeyCode _key, bool _down)
		{
			if (_down ? !keys.Add(_key) : !keys.Remove(_key)) return;
			if (_down) keysDown.Add(_key);
		}
		public static void SetAcceleration(Vector3 _acc) { acceleration = _acc; }

		internal static void EndFrame()
		{
			for (int i = 0; i < 3; i++) buttonsDown[i] = buttonsUp[i] = false;
			keysDown.Clear();
		}
	}
}
