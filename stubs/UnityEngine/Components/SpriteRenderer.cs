// Stand-in for Unity's UnityEngine.SpriteRenderer (Unity is not on this machine): shows a Sprite in the world. Keeps the
// sprite, its tint and mask interaction.
namespace UnityEngine
{
	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public SpriteMaskInteraction maskInteraction { get; set; }
	}
}
