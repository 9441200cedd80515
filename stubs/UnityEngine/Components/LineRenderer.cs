// Stand-in for Unity's UnityEngine.LineRenderer (Unity is not on this machine): a polyline through positions, with
// colours at its ends. Keeps the points (positionCount grows or cuts the list, new points at the origin).
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class LineRenderer : Renderer
	{
		[SerializeField] List<Vector3> m_Positions = new List<Vector3>();

		public Color startColor { get; set; } = Color.white;
		public Color endColor { get; set; } = Color.white;
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;

		public int positionCount
		{
			get => m_Positions.Count;
			set
			{
				value = Mathf.Max(0, value);
				if (value < m_Positions.Count) m_Positions.RemoveRange(value, m_Positions.Count - value);
				while (m_Positions.Count < value) m_Positions.Add(Vector3.zero);
			}
		}

		[System.Obsolete] public void SetVertexCount(int count) => positionCount = count;

		public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;
		public Vector3 GetPosition(int index) => m_Positions[index];
	}
}
