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
		public int passCount => 1;

		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

		T Get<T>(string name, T def) => m_Props.TryGetValue(name, out object v) && v is T t ? t : def;

		public void SetColor(string name, Color value) => m_Props[name] = value;
		public void SetColor(int nameID, Color value) => SetColor(Shader.IdToName(nameID), value);
		public Color GetColor(string name) => Get(name, Color.white);
		public Color GetColor(int nameID) => GetColor(Shader.IdToName(nameID));
		public void SetFloat(string name, float value) => m_Props[name] = value;
		public void SetFloat(int nameID, float value) => SetFloat(Shader.IdToName(nameID), value);
		public float GetFloat(string name) => Get(name, 0f);
		public float GetFloat(int nameID) => GetFloat(Shader.IdToName(nameID));
		public void SetInt(string name, int value) => SetFloat(name, value);
		public void SetInt(int nameID, int value) => SetFloat(nameID, value);
		public int GetInt(string name) => (int)GetFloat(name);
		public int GetInt(int nameID) => (int)GetFloat(nameID);
		public void SetVector(string name, Vector4 value) => m_Props[name] = value;
		public void SetVector(int nameID, Vector4 value) => SetVector(Shader.IdToName(nameID), value);
		public Vector4 GetVector(string name) => Get(name, Vector4.zero);
		public Vector4 GetVector(int nameID) => GetVector(Shader.IdToName(nameID));
		public void SetTexture(string name, Texture value) => m_Props[name] = value;
		public void SetTexture(int nameID, Texture value) => SetTexture(Shader.IdToName(nameID), value);
		public Texture GetTexture(string name) => Get<Texture>(name, null);
		public Texture GetTexture(int nameID) => GetTexture(Shader.IdToName(nameID));
		public void SetTextureOffset(string name, Vector2 value) => m_Props[name + "_ST_Offset"] = value;
		public Vector2 GetTextureOffset(string name) => Get(name + "_ST_Offset", Vector2.zero);
		public void SetTextureScale(string name, Vector2 value) => m_Props[name + "_ST_Scale"] = value;
		public Vector2 GetTextureScale(string name) => Get(name + "_ST_Scale", Vector2.one);

		public void EnableKeyword(string keyword) => m_Keywords.Add(keyword);
		public void DisableKeyword(string keyword) => m_Keywords.Remove(keyword);

		public void CopyPropertiesFromMaterial(Material mat)
		{
			foreach (var kv in mat.m_Props) m_Props[kv.Key] = kv.Value;
			m_Keywords.UnionWith(mat.m_Keywords);
			renderQueue = mat.renderQueue;
		}
	}
}
