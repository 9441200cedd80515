// Stand-in for Unity's UnityEngine.Canvas (Unity is not on this machine): the root of a UI tree. Nothing is drawn; a root
// canvas in a screen-space mode sizes and places its RectTransform so that it covers the screen (overlay: one world unit per
// pixel, divided by scaleFactor; camera mode: on the camera's plane at planeDistance), each frame and when its settings change.
using System.Collections.Generic;

namespace UnityEngine
{
	[RequireComponent(typeof(RectTransform))]
	public sealed class Canvas : Behaviour
	{
		static readonly List<Canvas> s_All = new List<Canvas>();
		RenderMode m_RenderMode;
		Camera m_WorldCamera;
		float m_ScaleFactor = 1f;
		float m_PlaneDistance = 100f;

		public Canvas() { s_All.Add(this); }

		public RenderMode renderMode { get => m_RenderMode; set { m_RenderMode = value; Fit(); } }
		public Camera worldCamera { get => m_WorldCamera; set { m_WorldCamera = value; Fit(); } }
		public float scaleFactor { get => m_ScaleFactor; set { m_ScaleFactor = value > 0f ? value : 1f; Fit(); } }
		public float referencePixelsPerUnit { get; set; } = 100f;
		public bool overrideSorting { get; set; }
		public int sortingOrder { get; set; }

		public bool isRootCanvas
		{
			get
			{
				for (Transform t = transform?.parent; t != null; t = t.parent)
					if (t.GetComponent<Canvas>() != null) return false;
				return true;
			}
		}

		public Canvas rootCanvas
		{
			get
			{
				Canvas root = this;
				for (Transform t = transform?.parent; t != null; t = t.parent)
				{
					Canvas c = t.GetComponent<Canvas>();
					if (c != null) root = c;
				}
				return root;
			}
		}

		/// <summary>The camera that UI events under this canvas are seen through; null for an overlay.</summary>
		internal Camera EventCamera
		{
			get
			{
				Canvas root = rootCanvas;
				return root.m_RenderMode == RenderMode.ScreenSpaceOverlay || (root.m_RenderMode == RenderMode.ScreenSpaceCamera && root.m_WorldCamera == null)
					? null : root.m_WorldCamera ?? Camera.main;
			}
		}

		internal static Camera EventCameraOf(GameObject go)
		{
			Canvas c = go != null ? go.GetComponentInParent<Canvas>() : null;
			return c != null ? c.EventCamera : null;
		}

		internal static IEnumerable<Canvas> Roots()
		{
			s_All.RemoveAll(c => !IsAlive(c));
			foreach (Canvas c in s_All.ToArray())
				if (c.m_GameObject != null && c.isActiveAndEnabled && c.isRootCanvas) yield return c;
		}

		/// <summary>Fits every root canvas to the screen; run once a frame.</summary>
		internal static void FitAll() { foreach (Canvas c in Roots()) c.Fit(); }

		internal override void OnStandInActiveChanged(bool active) { if (active) Fit(); }

		internal void Fit()
		{
			var rt = transform as RectTransform;
			if (rt == null || m_RenderMode == RenderMode.WorldSpace || !isRootCanvas) return;
			Vector2 screen = new Vector2(Screen.width, Screen.height);
			Camera cam = m_RenderMode == RenderMode.ScreenSpaceCamera ? m_WorldCamera : null;
			float s = m_ScaleFactor;
			Vector3 pos = new Vector3(screen.x * 0.5f, screen.y * 0.5f, 0f);
			Quaternion rot = Quaternion.identity;
			if (cam != null)
			{
				float unitsPerPixel = (cam.orthographic ? 2f * cam.orthographicSize
					: 2f * m_PlaneDistance * Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad)) / cam.pixelHeight;
				s *= unitsPerPixel;
				pos = cam.transform.position + cam.transform.forward * m_PlaneDistance;
				rot = cam.transform.rotation;
			}
			// set only what differs, so that an unchanged screen sends no dimension changes
			if (rt.anchorMin != Vector2.zero) rt.anchorMin = Vector2.zero;
			if (rt.anchorMax != Vector2.zero) rt.anchorMax = Vector2.zero;
			if (rt.pivot != new Vector2(0.5f, 0.5f)) rt.pivot = new Vector2(0.5f, 0.5f);
			if (rt.sizeDelta != screen / m_ScaleFactor) rt.sizeDelta = screen / m_ScaleFactor;
			if (rt.rotation != rot) rt.rotation = rot;
			if (rt.localScale != new Vector3(s, s, s)) rt.localScale = new Vector3(s, s, s);
			if (rt.position != pos) rt.position = pos;
		}
	}
}
