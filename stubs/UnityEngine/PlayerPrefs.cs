// Stand-in for Unity's UnityEngine.PlayerPrefs (Unity is not on this machine): small typed settings kept in
// <persistentDataPath>/PlayerPrefs.json, written on every change and on Save.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static readonly object s_Lock = new object();
		static Dictionary<string, string[]> s_Values; // key -> [type, value]

		/// <summary>
		/// Values are kept in a JSON file under persistentDataPath, unlike Unity, which uses the
		/// platform's own store (the registry on Windows, a plist on macOS).
		/// </summary>
		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

		internal static void Forget() { lock (s_Lock) s_Values = null; }

		static Dictionary<string, string[]> Values
		{
			get
			{
				if (s_Values != null) return s_Values;
				string path = FilePath;
				try
				{
					s_Values = File.Exists(path) ? JsonConvert.DeserializeObject<Dictionary<string, string[]>>(File.ReadAllText(path)) : null;
				}
				catch (JsonException)
				{
					s_Values = null;
				}
				return s_Values ?? (s_Values = new Dictionary<string, string[]>());
			}
		}

		static void Set(string key, string type, string value)
		{
			lock (s_Lock)
			{
				Values[key] = new[] { type, value };
				// Every change is written to the file at once, unlike Unity, which keeps changes
				// in memory until Save is called or the application quits.
				Write();
			}
		}

		static string Get(string key, string type)
		{
			lock (s_Lock)
				return Values.TryGetValue(key, out string[] v) && v.Length == 2 && v[0] == type ? v[1] : null;
		}

		static void Write() => File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented));

		public static void SetInt(string key, int value) => Set(key, "int", value.ToString(CultureInfo.InvariantCulture));
		public static void SetFloat(string key, float value) => Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture));
		public static void SetString(string key, string value) => Set(key, "string", value ?? "");

		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int defaultValue) => Get(key, "int") is string s ? int.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
		public static float GetFloat(string key) => GetFloat(key, 0f);
		public static float GetFloat(string key, float defaultValue) => Get(key, "float") is string s ? float.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string defaultValue) => Get(key, "string") ?? defaultValue;

		public static bool HasKey(string key) { lock (s_Lock) return Values.ContainsKey(key); }

		public static void DeleteKey(string key)
		{
			lock (s_Lock)
				if (Values.Remove(key)) Write();
		}

		public static void DeleteAll()
		{
			lock (s_Lock)
			{
				Values.Clear();
				Write();
			}
		}

		public static void Save()
		{
			lock (s_Lock) Write();
		}
	}
}
