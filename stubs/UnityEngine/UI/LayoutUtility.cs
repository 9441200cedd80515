// Part of the stand-in for Unity's UI layout (Unity is not on this machine): the preferred size of a RectTransform along an
// axis, as the layout groups and ContentSizeFitter read it: an enabled LayoutElement's value when set, else the largest
// of what a Text, an Image's sprite or a layout group on the object asks for, else 0.
namespace UnityEngine.UI
{
	internal static class LayoutUtility
	{
		internal static float GetPreferredSize(RectTransform rect, int axis)
		{
			LayoutElement le = rect.GetComponent<LayoutElement>();
			if (le != null && le.isActiveAndEnabled)
			{
				float v = axis == 0 ? le.preferredWidth : le.preferredHeight;
				if (v >= 0f) return v;
			}
			float best = 0f;
			foreach (Component c in rect.GetComponents<Component>())
			{
				if (c is Behaviour b && !b.isActiveAndEnabled) continue;
				if (c is Text t) best = Mathf.Max(best, axis == 0 ? t.preferredWidth : t.preferredHeight);
				else if (c is Image i && i.sprite != null) best = Mathf.Max(best, i.sprite.rect.size[axis]);
				else if (c is LayoutGroup g) best = Mathf.Max(best, g.GetPreferredSize(axis));
			}
			return best;
		}

		internal static bool IgnoresLayout(RectTransform rect)
		{
			LayoutElement le = rect.GetComponent<LayoutElement>();
			return le != null && le.isActiveAndEnabled && le.ignoreLayout;
		}
	}
}
