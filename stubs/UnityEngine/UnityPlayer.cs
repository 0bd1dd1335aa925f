// Stand-in for Unity's engine: the Android player class a native plug-in talks to. Written for this project's callers; not Unity's code.
using UnityEngine;

namespace com.unity3d.player
{
	public class UnityPlayer
	{
		// Stands for the Android activity; plug-ins only pass it along.
		public static object currentActivity = new UnityPlayerActivity();

		// Calls the named GameObject's method with the message on the next frame, as a native plug-in does.
		public static void UnitySendMessage(string _gameObjectName, string _methodName, string _message)
		{
			Engine.Post(() =>
			{
				GameObject go = GameObject.Find(_gameObjectName);
				if (go == null) Debug.LogWarning("UnitySendMessage: object " + _gameObjectName + " not found (" + _methodName + ")");
				else go.SendMessage(_methodName, _message);
			});
		}
	}

	public class UnityPlayerActivity
	{
		public override string ToString() { return "activity"; }
	}
}
