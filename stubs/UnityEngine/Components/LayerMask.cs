// Stand-in for Unity's UnityEngine.LayerMask (Unity is not on this machine): a bit mask of layers, and the names of the
// layers (Unity's built-in ones, plus any the host names through StandInNameLayer).
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly Dictionary<int, string> s_Names = new Dictionary<int, string>
		{
			{ 0, "Default" }, { 1, "TransparentFX" }, { 2, "Ignore Raycast" }, { 4, "Water" }, { 5, "UI" }
		};

		int m_Mask;

		public static implicit operator int(LayerMask mask) => mask.m_Mask;
		public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

		public static string LayerToName(int layer) => s_Names.TryGetValue(layer, out string n) ? n : "";

		public static int NameToLayer(string layerName)
		{
			foreach (KeyValuePair<int, string> p in s_Names) if (p.Value == layerName) return p.Key;
			return -1;
		}
	}
}
