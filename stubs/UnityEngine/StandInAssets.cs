// Part of the stand-in for the Unity engine (Unity is not on this machine): turns a file (name, bytes) into the asset asked for.
// Text and data become TextAsset; images Texture2D/Sprite; sounds AudioClip; a ScriptableObject type is filled from JSON;
// art with no file (Sprite, Texture, AudioClip, Material, Shader, Font, prefab GameObject, components on a prefab, other
// engine assets) becomes a blank placeholder carrying the name.
using System;
using System.IO;

namespace UnityEngine
{
	internal static class StandInAssets
	{
		static readonly string[] s_Image = { ".png", ".jpg", ".jpeg", ".tga", ".psd", ".bmp" };
		static readonly string[] s_Sound = { ".wav", ".mp3", ".ogg", ".aif", ".aiff" };

		static bool Has(string[] list, string ext) => Array.IndexOf(list, ext) >= 0;

		/// <summary>The asset for a file (bytes may be null: no file). Returns null when nothing of that type can stand for it.</summary>
		internal static Object Make(string path, byte[] bytes, Type wanted)
		{
			string name = Path.GetFileNameWithoutExtension(path);
			string ext = Path.GetExtension(path).ToLowerInvariant();
			if (wanted == null || wanted == typeof(Object))
			{
				if (bytes == null || ext == ".prefab") wanted = typeof(GameObject);
				else if (Has(s_Image, ext)) wanted = typeof(Texture2D);
				else if (Has(s_Sound, ext)) wanted = typeof(AudioClip);
				else if (ext == ".mat") wanted = typeof(Material);
				else wanted = typeof(TextAsset);
			}
			if (!typeof(Object).IsAssignableFrom(wanted) && !wanted.IsInterface) return null;
			if (typeof(TextAsset).IsAssignableFrom(wanted)) return bytes != null ? new TextAsset(name, bytes) : null;
			if (typeof(ScriptableObject).IsAssignableFrom(wanted))
			{
				if (bytes == null || wanted.IsAbstract) return null;
				ScriptableObject so = ScriptableObject.CreateRaw(wanted);
				so.m_Name = name;
				try { JsonUtility.FromJsonOverwrite(new TextAsset("", bytes).text, so); }
				catch (Exception e) { Debug.LogWarning("Could not read " + path + " as " + wanted.Name + ": " + e.Message); }
				StandInWorld.Message(so, "Awake");
				StandInWorld.Message(so, "OnEnable");
				return so;
			}
			if (wanted == typeof(Texture2D) || wanted == typeof(Texture))
			{
				var t = new Texture2D(4, 4) { name = name };
				if (bytes != null) t.LoadImage(bytes);
				return t;
			}
			if (wanted == typeof(Sprite))
			{
				Sprite s = Sprite.Placeholder(name);
				if (bytes != null && s.texture.LoadImage(bytes))
				{
					s = Sprite.Create(s.texture, new Rect(0, 0, s.texture.width, s.texture.height), new Vector2(0.5f, 0.5f));
					s.name = name;
				}
				return s;
			}
			if (wanted == typeof(AudioClip)) return AudioClip.FromFile(name, bytes);
			if (wanted == typeof(Shader)) return Shader.Find(name);
			if (wanted == typeof(GameObject)) return GameObject.CreateAsset(name);
			if (typeof(Component).IsAssignableFrom(wanted) || wanted.IsInterface)
			{
				if (wanted.IsAbstract || wanted.IsInterface) return null;
				GameObject go = GameObject.CreateAsset(name);
				return go.AddComponent(wanted);
			}
			if (wanted.IsAbstract) return null;
			try
			{
				var o = (Object)Activator.CreateInstance(wanted, true);
				o.m_Name = name;
				return o;
			}
			catch (MissingMethodException)
			{
				return null;
			}
		}
	}
}
