// Stand-in for Unity's engine: layer masks and the layer-name table (the host fills it with the project's layer settings). Written for this project's callers; not Unity's code.
namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly string[] names = new string[32];
		static LayerMask()
		{
			names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water";
		}

		public static void SetLayerName(int _layer, string _name) { names[_layer] = _name; }
		// An unknown name gives -1.
		public static int NameToLayer(string _name)
		{
			for (int i = 0; i < names.Length; i++) if (names[i] != null && names[i] == _name) return i;
			return -1;
		}
	}
}
