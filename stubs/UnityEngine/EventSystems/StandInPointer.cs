// Part of the stand-in for Unity's event system (Unity is not on this machine): the pointer that the host drives, in place of
// Unity's input module. Down/Move/Up build one PointerEventData and call, on the pressed object or its first parent that
// has one, the IPointerDownHandler, then IBeginDragHandler/IDragHandler once it has moved past the drag threshold, then
// IPointerUpHandler, IPointerClickHandler (when released over the object it was pressed on) and IEndDragHandler, as Unity
// does; an exception thrown by a handler is logged and the event goes on. Input sees the same press, moves and release.
// StandInHost.TapHandler/DragHandler are filled here.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine.EventSystems
{
	internal static class StandInPointer
	{
		static PointerEventData s_Data;

		[ModuleInitializer]
		internal static void Install()
		{
			StandInHost.TapHandler = go => Tap(go, null);
			StandInHost.DragHandler = Drag;
		}

		/// <summary>Tap: down and up on the object (at its centre on screen unless a position is given); true when a handler took it.</summary>
		internal static bool Tap(GameObject target, Vector2? screenPos)
		{
			GameObject pressed = Down(target, screenPos);
			bool clicked = Up();
			return pressed != null || clicked;
		}

		/// <summary>Drag: down on the object, moves by delta in steps, up.</summary>
		internal static bool Drag(GameObject target, Vector2 delta, int steps)
		{
			Down(target, null);
			PointerEventData d = s_Data;
			Vector2 start = d.position;
			bool dragged = d.pointerDrag != null;
			steps = Math.Max(1, steps);
			for (int i = 1; i <= steps; i++) Move(start + delta * ((float)i / steps));
			Up();
			return dragged;
		}

		/// <summary>Presses on target, or on the topmost UI object under the point when target is null; returns the object that took the press.</summary>
		internal static GameObject Down(GameObject target, Vector2? screenPos)
		{
			if (s_Data != null) Up();
			Vector2 pos = screenPos ?? (target != null ? ScreenCentre(target) : (Vector2)Input.mousePosition);
			if (target == null) target = TopHit(pos);
			Input.StandInPress(pos);
			var d = new PointerEventData(EventSystem.current)
			{
				position = pos, pressPosition = pos, eligibleForClick = true,
				rawPointerPress = target
			};
			d.pointerCurrentRaycast = d.pointerPressRaycast = new RaycastResult { gameObject = target, screenPosition = pos };
			s_Data = d;
			if (target == null) return null;
			GameObject press = ExecuteHierarchy<IPointerDownHandler>(target, d, (h, e) => h.OnPointerDown(e));
			d.pointerPress = press ?? GetEventHandler<IPointerClickHandler>(target);
			d.pointerDrag = GetEventHandler<IDragHandler>(target);
			return d.pointerPress ?? d.pointerDrag;
		}

		internal static void Move(Vector2 pos)
		{
			Input.StandInMove(pos);
			PointerEventData d = s_Data;
			if (d == null) return;
			d.delta = pos - d.position;
			d.position = pos;
			if (d.pointerDrag == null) return;
			if (!d.dragging)
			{
				float threshold = EventSystem.current != null ? EventSystem.current.pixelDragThreshold : 10f;
				if (d.useDragThreshold && (pos - d.pressPosition).sqrMagnitude < threshold * threshold) return;
				Execute<IBeginDragHandler>(d.pointerDrag, d, (h, e) => h.OnBeginDrag(e));
				d.dragging = true;
				if (d.pointerPress != d.pointerDrag && d.pointerPress != null)
				{
					// a drag taken by another object ends the press: no click
					Execute<IPointerUpHandler>(d.pointerPress, d, (h, e) => h.OnPointerUp(e));
					d.eligibleForClick = false;
					d.pointerPress = null;
				}
			}
			Execute<IDragHandler>(d.pointerDrag, d, (h, e) => h.OnDrag(e));
		}

		/// <summary>Releases the pointer; true when a click was delivered.</summary>
		internal static bool Up()
		{
			PointerEventData d = s_Data;
			s_Data = null;
			Input.StandInRelease();
			if (d == null) return false;
			GameObject over = d.rawPointerPress;
			if (d.dragging) over = TopHit(d.position) ?? over;
			d.pointerCurrentRaycast = new RaycastResult { gameObject = over, screenPosition = d.position };
			bool clicked = false;
			if (d.pointerPress != null)
			{
				Execute<IPointerUpHandler>(d.pointerPress, d, (h, e) => h.OnPointerUp(e));
				if (d.eligibleForClick && d.pointerPress == GetEventHandler<IPointerClickHandler>(over))
					clicked = Execute<IPointerClickHandler>(d.pointerPress, d, (h, e) => h.OnPointerClick(e));
			}
			if (d.pointerDrag != null && d.dragging) Execute<IEndDragHandler>(d.pointerDrag, d, (h, e) => h.OnEndDrag(e));
			d.dragging = false;
			d.pointerPress = null;
			return clicked;
		}

		static GameObject TopHit(Vector2 pos)
		{
			var hits = new List<RaycastResult>();
			EventSystem.Raycast(pos, hits);
			return hits.Count > 0 ? hits[0].gameObject : null;
		}

		/// <summary>The object's centre on screen: its rect's centre seen through its canvas, or its position seen by the main camera.</summary>
		static Vector2 ScreenCentre(GameObject go)
		{
			if (go.transform is RectTransform rt)
			{
				Canvas c = go.GetComponentInParent<Canvas>();
				c?.rootCanvas.Fit();
				return RectTransformUtility.WorldToScreenPoint(c != null ? c.EventCamera : null, rt.TransformPoint(rt.rect.center));
			}
			Camera cam = Camera.main;
			return cam != null ? (Vector2)cam.WorldToScreenPoint(go.transform.position) : Vector2.zero;
		}

		static bool ShouldSend(Component c) => !(c is Behaviour b) || b.isActiveAndEnabled;

		static bool Execute<T>(GameObject go, PointerEventData data, Action<T, PointerEventData> f) where T : IEventSystemHandler
		{
			if (go == null) return false;
			bool any = false;
			foreach (Component c in go.GetComponents<Component>())
				if (c is T h && ShouldSend(c))
				{
					any = true;
					try { f(h, data); }
					catch (Exception e) { Debug.LogException(e, c); } // logged, and the next handler still runs, as Unity's ExecuteEvents does
				}
			return any;
		}

		static GameObject GetEventHandler<T>(GameObject go) where T : IEventSystemHandler
		{
			for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
				foreach (Component c in t.GetComponents<Component>())
					if (c is T && ShouldSend(c)) return t.gameObject;
			return null;
		}

		static GameObject ExecuteHierarchy<T>(GameObject go, PointerEventData data, Action<T, PointerEventData> f) where T : IEventSystemHandler
		{
			GameObject handler = GetEventHandler<T>(go);
			Execute(handler, data, f);
			return handler;
		}
	}
}
