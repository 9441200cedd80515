// Stand-in for Unity's UnityEngine.UI.GridLayoutGroup (Unity is not on this machine): children in cells of cellSize,
// `spacing` apart, filling rows from the upper left: as many columns as fit the group's width (at least one).
namespace UnityEngine.UI
{
	public class GridLayoutGroup : LayoutGroup
	{
		[SerializeField] Vector2 m_CellSize = new Vector2(100f, 100f);
		[SerializeField] Vector2 m_Spacing = Vector2.zero;

		public Vector2 cellSize { get => m_CellSize; set => m_CellSize = value; }
		public Vector2 spacing { get => m_Spacing; set => m_Spacing = value; }

		int Columns(int count)
		{
			float w = rectTransform.rect.width;
			int cols = m_CellSize.x + m_Spacing.x > 0f ? Mathf.FloorToInt((w + m_Spacing.x + 0.001f) / (m_CellSize.x + m_Spacing.x)) : count;
			return Mathf.Clamp(cols, 1, Mathf.Max(1, count));
		}

		internal override float GetPreferredSize(int axis)
		{
			int n = rectChildren.Count;
			if (n == 0) return 0f;
			int cols = Columns(n);
			int count = axis == 0 ? cols : (n + cols - 1) / cols;
			return count * m_CellSize[axis] + (count - 1) * m_Spacing[axis];
		}

		protected override void Arrange()
		{
			var children = rectChildren;
			int cols = Columns(children.Count);
			for (int i = 0; i < children.Count; i++)
				Place(children[i], (i % cols) * (m_CellSize.x + m_Spacing.x), (i / cols) * (m_CellSize.y + m_Spacing.y), m_CellSize);
		}
	}
}
