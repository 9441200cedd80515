// Stand-in for Unity's UnityEngine.BoxCollider2D (Unity is not on this machine): a rectangle (offset, size) in the object's
// space. Until its size is set it fits the object's sprite, as Unity fits a new box to the renderer.
namespace UnityEngine
{
	public sealed class BoxCollider2D : Collider2D
	{
		Vector2 m_Size = Vector2.one;
		bool m_Set;

		public Vector2 size
		{
			get
			{
				if (!m_Set && gameObject != null && GetComponent<SpriteRenderer>() is SpriteRenderer sr && sr.sprite != null)
					return sr.sprite.bounds.size;
				return m_Size;
			}
			set { m_Set = true; m_Size = value; }
		}

		Vector2 Centre => !m_Set && GetComponent<SpriteRenderer>() is SpriteRenderer sr && sr.sprite != null ? (Vector2)sr.sprite.bounds.center : Vector2.zero;

		internal override Vector2[] WorldOutline()
		{
			Vector2 h = size * 0.5f, c = Centre;
			return new[] { ToWorld(c + new Vector2(-h.x, -h.y)), ToWorld(c + new Vector2(-h.x, h.y)), ToWorld(c + new Vector2(h.x, h.y)), ToWorld(c + new Vector2(h.x, -h.y)) };
		}
	}
}
