// Stand-in for Unity's UnityEngine.Material (Unity is not on this machine): a shader with named properties kept in tables
// (colours, floats, vectors, textures, keywords), so what is set can be read back. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();
		readonly HashSet<string> m_Keywords = new HashSet<string>();

		public Material(Shader shader) { this.shader = shader; m_Name = shader != null ? shader.name : ""; }
		public Material(Material source)
		{
			shader = source.shader;
			m_Name = source.m_Name;
			CopyPropertiesFromMaterial(source);
		}
		internal Material() : this(Shader.Find("Standard")) { }

		public Shader shader { get; set; }
		public int renderQueue { get; set; } = 2000;

		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

		T Get<T>(string name, T def) => m_Props.TryGetValue(name, out object v) && v is T t ? t : def;

		public void SetColor(string name, Color value) => m_Props[name] = value;
		public Color GetColor(string name) => Get(name, Color.white);
		public void SetFloat(string name, float value) => m_Props[name] = value;
		public float GetFloat(string name) => Get(name, 0f);
		public void SetVector(string name, Vector4 value) => m_Props[name] = value;
		public void SetTexture(string name, Texture value) => m_Props[name] = value;
		public Texture GetTexture(string name) => Get<Texture>(name, null);

		public void CopyPropertiesFromMaterial(Material mat)
		{
			foreach (var kv in mat.m_Props) m_Props[kv.Key] = kv.Value;
			m_Keywords.UnionWith(mat.m_Keywords);
			renderQueue = mat.renderQueue;
		}
	}
}
