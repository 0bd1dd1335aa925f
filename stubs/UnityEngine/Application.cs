// Stand-in for Unity's engine: the player application (never the editor). Written for this project's callers; not Unity's code.
using System.IO;

namespace UnityEngine
{
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		static string dataFolder = Path.Combine(Path.GetTempPath(), "game-data");

		public static bool isEditor { get { return false; } }
		public static string persistentDataPath { get { return dataFolder; } }
		// Three folders deep, so that paths going up from it (the screenshot folder) stay inside the data folder.
		public static string dataPath { get { return Path.Combine(dataFolder, "player", "app", "Data"); } }
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

		// The host points the data folder at its --data directory before the scene loads.
		public static void SetDataFolder(string _folder)
		{
			dataFolder = Path.GetFullPath(_folder);
			Directory.CreateDirectory(dataPath);
		}
		public static void OpenURL(string _url) { Engine.Out.WriteLine("[url] " + _url); }
		public static void Quit() { Engine.quitRequested = true; }
	}
}
