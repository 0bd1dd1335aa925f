// Stand-in for Unity's engine: a rect of a texture. Written for this project's callers; not Unity's code.
namespace UnityEngine
{
	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }

		public static Sprite Create(Texture2D _texture, Rect _rect, Vector2 _pivot)
		{
			return new Sprite { texture = _texture, name = _texture != null ? _texture.name : "" };
		}
	}
}
