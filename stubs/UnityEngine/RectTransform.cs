// Stand-in for Unity's UnityEngine.RectTransform (Unity is not on this machine): a Transform laid out in its parent's rect
// by anchors, pivot, anchoredPosition and sizeDelta. localPosition is derived from them, as Unity does.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Unity's RectTransform also has anchoredPosition3D and ForceUpdateRectTransforms, which this
	/// stub lacks.
	/// </summary>
	public sealed class RectTransform : Transform
	{
		[NonSerialized] internal Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
		[NonSerialized] internal Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
		[NonSerialized] internal Vector2 m_AnchoredPosition;
		[NonSerialized] internal Vector2 m_SizeDelta = new Vector2(100f, 100f);
		[NonSerialized] internal Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

		public enum Edge { Left = 0, Right = 1, Top = 2, Bottom = 3 }
		public enum Axis { Horizontal = 0, Vertical = 1 }

		Rect ParentRect => m_Parent is RectTransform p ? p.rect : new Rect(0f, 0f, 0f, 0f);

		Vector2 AnchorReference()
		{
			Rect pr = ParentRect;
			return new Vector2(
				pr.xMin + pr.width * Mathf.LerpUnclamped(m_AnchorMin.x, m_AnchorMax.x, m_Pivot.x),
				pr.yMin + pr.height * Mathf.LerpUnclamped(m_AnchorMin.y, m_AnchorMax.y, m_Pivot.y));
		}

		internal override Vector3 LocalPos
		{
			get { Vector2 a = AnchorReference() + m_AnchoredPosition; return new Vector3(a.x, a.y, m_LocalPosition.z); }
			set { m_AnchoredPosition = new Vector2(value.x, value.y) - AnchorReference(); m_LocalPosition.z = value.z; }
		}

		public Vector2 anchorMin { get => m_AnchorMin; set { m_AnchorMin = value; Changed(); } }
		public Vector2 anchorMax { get => m_AnchorMax; set { m_AnchorMax = value; Changed(); } }
		public Vector2 pivot { get => m_Pivot; set { m_Pivot = value; Changed(); } }
		public Vector2 sizeDelta { get => m_SizeDelta; set { m_SizeDelta = value; Changed(); } }
		public Vector2 anchoredPosition { get => m_AnchoredPosition; set => m_AnchoredPosition = value; }

		void Changed()
		{
			StandInWorld.SendDimensionsChanged(this);
		}

		public Rect rect
		{
			get
			{
				Rect pr = ParentRect;
				var size = new Vector2(pr.width * (m_AnchorMax.x - m_AnchorMin.x) + m_SizeDelta.x, pr.height * (m_AnchorMax.y - m_AnchorMin.y) + m_SizeDelta.y);
				return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
			}
		}

		/// <summary>Lower-left corner relative to the anchors' lower-left.</summary>
		public Vector2 offsetMin
		{
			get => m_AnchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot);
			set
			{
				Vector2 d = value - offsetMin;
				m_SizeDelta -= d;
				m_AnchoredPosition += Vector2.Scale(d, Vector2.one - m_Pivot);
				Changed();
			}
		}

		/// <summary>Upper-right corner relative to the anchors' upper-right.</summary>
		public Vector2 offsetMax
		{
			get => m_AnchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot);
			set
			{
				Vector2 d = value - offsetMax;
				m_SizeDelta += d;
				m_AnchoredPosition += Vector2.Scale(d, m_Pivot);
				Changed();
			}
		}

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			int i = (int)axis;
			Rect pr = ParentRect;
			float parentSize = i == 0 ? pr.width : pr.height;
			Vector2 sd = m_SizeDelta;
			sd[i] = size - parentSize * (m_AnchorMax[i] - m_AnchorMin[i]);
			sizeDelta = sd;
		}

		public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
		{
			int axis = edge == Edge.Top || edge == Edge.Bottom ? 1 : 0;
			bool end = edge == Edge.Top || edge == Edge.Right;
			float anchor = end ? 1f : 0f;
			Vector2 v = m_AnchorMin; v[axis] = anchor; m_AnchorMin = v;
			v = m_AnchorMax; v[axis] = anchor; m_AnchorMax = v;
			Vector2 sd = m_SizeDelta; sd[axis] = size; m_SizeDelta = sd;
			Vector2 ap = m_AnchoredPosition;
			ap[axis] = end ? -inset - size * (1f - m_Pivot[axis]) : inset + size * m_Pivot[axis];
			m_AnchoredPosition = ap;
			Changed();
		}

		/// <summary>
		/// A null array or one shorter than four throws here, while Unity logs an error and
		/// returns. GetWorldCorners calls this method, so the same holds for it.
		/// </summary>
		public void GetLocalCorners(Vector3[] fourCornersArray)
		{
			Rect r = rect;
			fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
			fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
			fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
			fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
		}

		public void GetWorldCorners(Vector3[] fourCornersArray)
		{
			GetLocalCorners(fourCornersArray);
			Matrix4x4 m = localToWorldMatrix;
			for (int i = 0; i < 4; i++) fourCornersArray[i] = m.MultiplyPoint3x4(fourCornersArray[i]);
		}

	}
}
