// Stand-in for Unity's UnityEngine.UI.HorizontalOrVerticalLayoutGroup (Unity is not on this machine): children in a row
// (or a column), each at its own size, `spacing` apart.
namespace UnityEngine.UI
{
	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		[SerializeField] protected float m_Spacing;

		protected abstract int Axis { get; }

		internal override float GetPreferredSize(int axis)
		{
			float total = 0f;
			var children = rectChildren;
			foreach (RectTransform c in children)
				total = axis == Axis ? total + c.rect.size[axis] : Mathf.Max(total, c.rect.size[axis]);
			if (axis == Axis && children.Count > 1) total += m_Spacing * (children.Count - 1);
			return total;
		}

		protected override void Arrange()
		{
			float pos = 0f;
			foreach (RectTransform c in rectChildren)
			{
				Vector2 size = c.rect.size;
				if (Axis == 0) Place(c, pos, 0f, size); else Place(c, 0f, pos, size);
				pos += size[Axis] + m_Spacing;
			}
		}
	}
}
