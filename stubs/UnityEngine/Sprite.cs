// Stand-in for Unity's UnityEngine.Sprite (Unity is not on this machine): a rectangle of a texture with a pivot.
namespace UnityEngine
{
	public sealed class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100f;
		public Vector4 border { get; private set; }
		public Bounds bounds => new Bounds(new Vector3((rect.width / 2f - pivot.x) / pixelsPerUnit, (rect.height / 2f - pivot.y) / pixelsPerUnit, 0f), new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f));

		internal Sprite() { }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f, 0u, SpriteMeshType.Tight, Vector4.zero);
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
		{
			if (texture == null) return null;
			// pivot is given normalized and kept in pixels, as Unity does
			return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, border = border, m_Name = texture.name };
		}

		/// <summary>A blank placeholder sprite of the given name (missing art).</summary>
		internal static Sprite Placeholder(string name)
		{
			var tex = new Texture2D(4, 4) { name = name };
			Sprite s = Create(tex, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
			s.m_Name = name;
			return s;
		}
	}

	public enum SpriteMeshType { Tight = 1 }
}
