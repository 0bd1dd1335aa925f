// Stand-in for Unity's engine: a mesh renderer (nothing is drawn). Written for this project's callers; not Unity's code.
namespace UnityEngine
{
	public class MeshRenderer : Renderer { }
}
