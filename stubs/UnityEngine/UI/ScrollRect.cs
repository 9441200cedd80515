// Stand-in for Unity's UnityEngine.UI.ScrollRect (Unity is not on this machine): moves its content inside the viewport.
// The normalized positions are computed from the content's and the viewport's rects (0 = left/bottom edge showing, 1 =
// right/top); setting one moves the content. A drag moves the content with the pointer (Clamped keeps it inside, Elastic
// springs back), then it glides with inertia; each frame in which the position changed invokes onValueChanged and updates
// the linked scrollbars, whose values in turn scroll the content.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		public enum MovementType { Unrestricted = 0, Elastic = 1, Clamped = 2 }
		[Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

		[SerializeField] RectTransform m_Content;
		[SerializeField] RectTransform m_Viewport;
		[SerializeField] bool m_Horizontal = true;
		[SerializeField] bool m_Vertical = true;
		[SerializeField] MovementType m_MovementType = MovementType.Elastic;
		[SerializeField] float m_Elasticity = 0.1f;
		[SerializeField] bool m_Inertia = true;
		[SerializeField] float m_DecelerationRate = 0.135f;
		[SerializeField] Scrollbar m_HorizontalScrollbar;
		[SerializeField] Scrollbar m_VerticalScrollbar;
		[SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
		[NonSerialized] Vector2 m_Velocity;
		[NonSerialized] bool m_Dragging;
		[NonSerialized] Vector2 m_LastNormalized = new Vector2(float.NaN, float.NaN);

		public Scrollbar horizontalScrollbar
		{
			get => m_HorizontalScrollbar;
			set { m_HorizontalScrollbar?.onValueChanged.RemoveListener(SetHorizontalNormalizedPosition); m_HorizontalScrollbar = value; Link(); }
		}

		void Link()
		{
			if (m_HorizontalScrollbar != null) { m_HorizontalScrollbar.onValueChanged.RemoveListener(SetHorizontalNormalizedPosition); m_HorizontalScrollbar.onValueChanged.AddListener(SetHorizontalNormalizedPosition); }
			if (m_VerticalScrollbar != null) { m_VerticalScrollbar.onValueChanged.RemoveListener(SetVerticalNormalizedPosition); m_VerticalScrollbar.onValueChanged.AddListener(SetVerticalNormalizedPosition); }
		}

		RectTransform ViewRect => m_Viewport != null ? m_Viewport : transform as RectTransform;

		/// <summary>The content's rect in the view's space.</summary>
		Rect ContentInView()
		{
			RectTransform view = ViewRect;
			var corners = new Vector3[4];
			m_Content.GetWorldCorners(corners);
			Vector3 a = view.InverseTransformPoint(corners[0]), b = view.InverseTransformPoint(corners[2]);
			return Rect.MinMaxRect(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y));
		}

		float GetNormalized(int axis)
		{
			if (m_Content == null || ViewRect == null) return 0f;
			Rect c = ContentInView(), v = ViewRect.rect;
			float hidden = c.size[axis] - v.size[axis];
			if (hidden <= 0f) return v.min[axis] > c.min[axis] ? 1f : 0f;
			return (v.min[axis] - c.min[axis]) / hidden;
		}

		void SetNormalized(float value, int axis)
		{
			if (m_Content == null || ViewRect == null) return;
			Rect c = ContentInView(), v = ViewRect.rect;
			float hidden = c.size[axis] - v.size[axis];
			float wantedMin = v.min[axis] - value * hidden;
			MoveContent(axis == 0 ? new Vector2(wantedMin - c.min.x, 0f) : new Vector2(0f, wantedMin - c.min.y));
		}

		/// <summary>Moves the content by an offset given in the view's space.</summary>
		void MoveContent(Vector2 viewDelta)
		{
			if (viewDelta == Vector2.zero) return;
			Vector3 world = ViewRect.TransformVector(viewDelta);
			Transform p = m_Content.parent;
			Vector3 local = p != null ? p.InverseTransformVector(world) : world;
			m_Content.anchoredPosition += new Vector2(local.x, local.y);
		}

		/// <summary>How far the content would have to move (in view space) to cover the view again.</summary>
		Vector2 Overshoot()
		{
			Rect c = ContentInView(), v = ViewRect.rect;
			var d = Vector2.zero;
			for (int axis = 0; axis < 2; axis++)
			{
				if (axis == 0 ? !m_Horizontal : !m_Vertical) continue;
				if (c.size[axis] <= v.size[axis]) d[axis] = axis == 0 ? v.min.x - c.min.x : v.max.y - c.max.y;   // short content sits at the left/top
				else if (c.min[axis] > v.min[axis]) d[axis] = v.min[axis] - c.min[axis];
				else if (c.max[axis] < v.max[axis]) d[axis] = v.max[axis] - c.max[axis];
			}
			return d;
		}

		public Vector2 normalizedPosition
		{
			get => new Vector2(GetNormalized(0), GetNormalized(1));
			set { SetNormalized(value.x, 0); SetNormalized(value.y, 1); }
		}

		public float horizontalNormalizedPosition { get => GetNormalized(0); set => SetNormalized(value, 0); }
		public float verticalNormalizedPosition { get => GetNormalized(1); set => SetNormalized(value, 1); }
		void SetHorizontalNormalizedPosition(float value) => SetNormalized(value, 0);
		void SetVerticalNormalizedPosition(float value) => SetNormalized(value, 1);

		protected override void OnEnable() { base.OnEnable(); Link(); }

		protected override void OnDisable()
		{
			m_HorizontalScrollbar?.onValueChanged.RemoveListener(SetHorizontalNormalizedPosition);
			m_VerticalScrollbar?.onValueChanged.RemoveListener(SetVerticalNormalizedPosition);
			m_Dragging = false;
			m_Velocity = Vector2.zero;
			base.OnDisable();
		}

		Vector2 ScreenToView(PointerEventData e, Vector2 screen)
		{
			RectTransformUtility.ScreenPointToLocalPointInRectangle(ViewRect, screen, e.pressEventCamera, out Vector2 p);
			return p;
		}

		public virtual void OnBeginDrag(PointerEventData eventData)
		{
			// Any pointer button starts a drag in this stub, while Unity's ScrollRect ignores
			// every button but the left one.
			if (!IsActive() || m_Content == null) return;
			m_Velocity = Vector2.zero;
			m_Dragging = true;
		}

		public virtual void OnDrag(PointerEventData eventData)
		{
			if (!m_Dragging || !IsActive() || m_Content == null) return;
			Vector2 d = ScreenToView(eventData, eventData.position) - ScreenToView(eventData, eventData.position - eventData.delta);
			if (!m_Horizontal) d.x = 0f;
			if (!m_Vertical) d.y = 0f;
			// During a drag, Elastic content follows the pointer one to one past the edges in this
			// stub. Unity's ScrollRect damps that overshoot with a rubber-band factor.
			MoveContent(d);
			if (m_MovementType == MovementType.Clamped) MoveContent(Overshoot());
			float dt = Time.unscaledDeltaTime;
			if (dt > 0f) m_Velocity = Vector2.Lerp(m_Velocity, d / dt, dt * 10f);
		}

		public virtual void OnEndDrag(PointerEventData eventData) { m_Dragging = false; }

		protected virtual void LateUpdate()
		{
			if (m_Content == null || ViewRect == null) return;
			float dt = Time.unscaledDeltaTime;
			if (!m_Dragging && dt > 0f)
			{
				Vector2 over = m_MovementType == MovementType.Unrestricted ? Vector2.zero : Overshoot();
				var move = Vector2.zero;
				for (int axis = 0; axis < 2; axis++)
				{
					if (m_MovementType == MovementType.Elastic && over[axis] != 0f)
					{
						// Elastic content springs back here by a fixed share of the overshoot each
						// frame, dt divided by the elasticity and capped at 1. Unity instead eases
						// the content back with Mathf.SmoothDamp over the elasticity time.
						move[axis] = over[axis] * Mathf.Min(1f, dt / Mathf.Max(m_Elasticity, 0.0001f));
						m_Velocity[axis] = 0f;
					}
					else if (m_Inertia)
					{
						m_Velocity[axis] *= Mathf.Pow(m_DecelerationRate, dt);
						if (Mathf.Abs(m_Velocity[axis]) < 1f) m_Velocity[axis] = 0f;
						move[axis] = m_Velocity[axis] * dt;
					}
					else m_Velocity[axis] = 0f;
				}
				MoveContent(move);
				if (m_MovementType == MovementType.Clamped) MoveContent(Overshoot());
			}
			Vector2 n = normalizedPosition;
			if (n != m_LastNormalized)
			{
				m_LastNormalized = n;
				UpdateScrollbars(n);
				m_OnValueChanged.Invoke(n);
			}
		}

		void UpdateScrollbars(Vector2 n)
		{
			Rect c = ContentInView(), v = ViewRect.rect;
			if (m_HorizontalScrollbar != null)
			{
				m_HorizontalScrollbar.size = c.width > 0f ? Mathf.Clamp01(v.width / c.width) : 1f;
				m_HorizontalScrollbar.SetValueWithoutNotify(n.x);
			}
			if (m_VerticalScrollbar != null)
			{
				m_VerticalScrollbar.size = c.height > 0f ? Mathf.Clamp01(v.height / c.height) : 1f;
				m_VerticalScrollbar.SetValueWithoutNotify(n.y);
			}
		}
	}
}
