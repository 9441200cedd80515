// Stand-in for Unity's UnityEngine.Renderer (Unity is not on this machine): what would draw an object. Nothing is drawn;
// it keeps enabled, the sorting layer and order, and its materials (reading material/materials gives this renderer its
// own copies of the shared ones, as Unity does).
using System;

namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] Material[] m_Materials = new Material[0];
		[NonSerialized] bool m_Instanced;

		public bool enabled { get => m_Enabled; set => m_Enabled = value; }
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";

		public Material sharedMaterial
		{
			get => m_Materials.Length > 0 ? m_Materials[0] : null;
			set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; m_Instanced = false; }
		}

		public Material[] sharedMaterials
		{
			get => (Material[])m_Materials.Clone();
			set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; m_Instanced = false; }
		}

		void Instance()
		{
			if (m_Instanced) return;
			m_Instanced = true;
			for (int i = 0; i < m_Materials.Length; i++)
				if (m_Materials[i] != null) m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
		}

		public Material material
		{
			get { if (m_Materials.Length == 0) m_Materials = new[] { new Material(Shader.Find("Standard")) }; Instance(); return m_Materials[0]; }
			set => sharedMaterial = value;
		}

		public Material[] materials
		{
			get { Instance(); return (Material[])m_Materials.Clone(); }
			set => sharedMaterials = value;
		}
	}
}
