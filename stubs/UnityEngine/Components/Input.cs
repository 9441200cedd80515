// Stand-in for Unity's UnityEngine.Input (Unity is not on this machine): a state holder that the host's pointer and keys fill in.
// One pointer is simulated, as a touch and as the mouse (as Unity does on a phone). What the host gives between frames is
// laid out over the frames to come, one event a frame: a press shows in the next frame, then each move in a frame of its
// own, then the release; so a script polling Input sees a tap or a drag as it would on a device.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		enum Kind { Press, Move, Release }

		struct Event
		{
			public int Frame;
			public Kind Kind;
			public Vector2 Position;
		}

		static readonly List<Event> s_Events = new List<Event>();
		static Vector2 s_Position;
		static readonly Dictionary<KeyCode, int> s_KeyDown = new Dictionary<KeyCode, int>();

		public static bool multiTouchEnabled { get; set; } = true;

		static int s_SeenFrame;

		/// <summary>The current frame; a clock that went back (the world was reset) forgets the old events.</summary>
		static int Frame
		{
			get
			{
				int f = Time.frameCount;
				if (f < s_SeenFrame) { s_Events.Clear(); s_KeyDown.Clear(); }
				s_SeenFrame = f;
				return f;
			}
		}

		static void Add(Kind kind, Vector2 pos)
		{
			int frame = Frame + 1;
			if (s_Events.Count > 0) frame = System.Math.Max(frame, s_Events[s_Events.Count - 1].Frame + 1);
			// forget what is older than the last frame, but the last press/release and the last position before it
			int cut = Frame - 1;
			int keepHeld = Last(cut, true).Frame, keepPos = Last(cut, false).Frame;
			s_Events.RemoveAll(e => e.Frame <= cut && e.Frame != keepHeld && e.Frame != keepPos);
			s_Events.Add(new Event { Frame = frame, Kind = kind, Position = pos });
		}

		/// <summary>The last event at or before the frame (its Frame is -1 when there is none).</summary>
		static Event Last(int frame, bool pressOrRelease)
		{
			for (int i = s_Events.Count - 1; i >= 0; i--)
				if (s_Events[i].Frame <= frame && (!pressOrRelease || s_Events[i].Kind != Kind.Move)) return s_Events[i];
			return new Event { Frame = -1, Position = s_Position };
		}

		static Event At(int frame)
		{
			foreach (Event e in s_Events) if (e.Frame == frame) return e;
			return new Event { Frame = -1 };
		}

		static Vector2 PositionAt(int frame) => Last(frame, false).Position;
		static bool Held => Last(Frame, true) is Event e && e.Frame >= 0 && e.Kind == Kind.Press;

		// ---- set by the stand-in pointer / host ----
		internal static void StandInPress(Vector2 pos) { Add(Kind.Press, pos); s_Position = pos; }
		internal static void StandInMove(Vector2 pos) { Add(Kind.Move, pos); s_Position = pos; }
		internal static void StandInRelease() => Add(Kind.Release, s_Position);

		// ---- pointer ----
		public static Vector3 mousePosition => PositionAt(Frame);
		public static bool GetMouseButton(int button) => button == 0 && Held;
		public static bool GetMouseButtonDown(int button) => button == 0 && At(Frame) is Event e && e.Frame >= 0 && e.Kind == Kind.Press;
		public static bool GetMouseButtonUp(int button) => button == 0 && At(Frame) is Event e && e.Frame >= 0 && e.Kind == Kind.Release;

		public static int touchCount => Held || GetMouseButtonUp(0) ? 1 : 0;

		public static Touch GetTouch(int index)
		{
			if (index != 0 || touchCount == 0) throw new System.ArgumentException("Index out of bounds.");
			Event now = At(Frame);
			TouchPhase phase = now.Frame < 0 ? TouchPhase.Stationary
				: now.Kind == Kind.Press ? TouchPhase.Began : now.Kind == Kind.Release ? TouchPhase.Ended : TouchPhase.Moved;
			Vector2 pos = PositionAt(Frame);
			return new Touch
			{
				fingerId = 0, position = pos, phase = phase,
				deltaPosition = phase == TouchPhase.Moved ? pos - PositionAt(Frame - 1) : Vector2.zero, deltaTime = Time.deltaTime
			};
		}

		public static Touch[] touches => touchCount == 0 ? new Touch[0] : new[] { GetTouch(0) };

		// ---- keys ----
		public static bool GetKeyDown(KeyCode key) => s_KeyDown.TryGetValue(key, out int d) && d == Frame;
	}
}
