// Stand-in for the game's own server: the course data it answers from. A real server has its own course database; this
// stand-in reads the same config tables that the game downloads (ProxyEnMissions.TabelSourceList: en_word.json,
// en_game_relate_v1.json, en_game_relate.json, en_game.json, en_word_group.json, en_store.json; ActivityList.json, the
// activities that the game takes part in) from the served folder,
// as loose files or as entries of a bundle (a zip archive or a folder, as the AssetBundle stand-in reads them). A table is
// a JSON object of rows keyed by id, or an array of rows. Without the folder or a table, the answers that need it are
// computed from what the game has posted only.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	sealed class CourseTables
	{
		readonly Dictionary<string, List<JObject>> m_Tables = new Dictionary<string, List<JObject>>(StringComparer.OrdinalIgnoreCase);
		static readonly string[] s_Names = { "en_word.json", "en_game_relate_v1.json", "en_game_relate.json", "en_game.json", "en_word_group.json", "en_store.json", "ActivityList.json" };

		public CourseTables(string root)
		{
			if (root == null) return;
			foreach (string file in Directory.EnumerateFiles(root, "*", SearchOption.AllDirectories))
			{
				string name = Path.GetFileName(file);
				if (s_Names.Contains(name, StringComparer.OrdinalIgnoreCase)) Add(name, File.ReadAllText(file));
				else if (name.EndsWith(".ab", StringComparison.OrdinalIgnoreCase)) ReadZip(file);
			}
			foreach (var kv in m_Tables) Console.WriteLine("table " + kv.Key + ": " + kv.Value.Count + " rows");
		}

		void ReadZip(string file)
		{
			try
			{
				using (ZipArchive zip = ZipFile.OpenRead(file))
					foreach (ZipArchiveEntry e in zip.Entries)
						if (s_Names.Contains(e.Name, StringComparer.OrdinalIgnoreCase))
							using (var rd = new StreamReader(e.Open())) Add(e.Name, rd.ReadToEnd());
			}
			catch (InvalidDataException) { } // a bundle that is not a zip holds no tables
		}

		void Add(string name, string json)
		{
			if (m_Tables.ContainsKey(name)) return;
			JToken t;
			try { t = JToken.Parse(json); } catch (Exception) { Console.Error.WriteLine("table " + name + " is not JSON"); return; }
			var rows = new List<JObject>();
			if (t is JObject obj)
				foreach (var p in obj.Properties())
				{
					if (!(p.Value is JObject row)) continue;
					if (row["id"] == null) row["id"] = int.TryParse(p.Name, out int id) ? id : 0;
					rows.Add(row);
				}
			else if (t is JArray arr)
				rows.AddRange(arr.OfType<JObject>());
			m_Tables[name] = rows;
		}

		public List<JObject> Table(string name) => m_Tables.TryGetValue(name, out var rows) ? rows : new List<JObject>();

		public bool HasWords => Table("en_word.json").Count > 0;

		public static int I(JToken t)
		{
			if (t == null) return 0;
			if (t.Type == JTokenType.Integer) return (int)t;
			if (t.Type == JTokenType.Float) return (int)(double)t;
			return double.TryParse((string)t, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double d) ? (int)d : 0;
		}

		public JObject Word(int id) => Table("en_word.json").FirstOrDefault(w => I(w["id"]) == id);

		/// <summary>The lessons of a level in their order (word_sort, then id).</summary>
		public List<JObject> WordsAtLevel(int level) =>
			Table("en_word.json").Where(w => I(w["level"]) == level).OrderBy(w => I(w["word_sort"])).ThenBy(w => I(w["id"])).ToList();

		/// <summary>The games of a lesson in relate_sort order; level 1 reads the v1 table, as ProxyEnMissions does.</summary>
		public List<JObject> GamesOf(int wordId, int level)
		{
			List<JObject> table = level == 1 && Table("en_game_relate_v1.json").Count > 0 ? Table("en_game_relate_v1.json") : Table("en_game_relate.json");
			return table.Where(r => I(r["en_word_id"]) == wordId).OrderBy(r => I(r["relate_sort"])).ThenBy(r => I(r["id"])).ToList();
		}

		/// <summary>A game's type: the relate row's own game_type, else the game table's.</summary>
		public int GameType(JObject relate)
		{
			if (relate["game_type"] != null) return I(relate["game_type"]);
			JObject game = Table("en_game.json").FirstOrDefault(g => I(g["id"]) == I(relate["game_id"]));
			return game != null ? I(game["game_type"]) : 0;
		}

		/// <summary>The word ids of a word group (en_word_group's "lis").</summary>
		public List<int> GroupWords(int groupId)
		{
			JObject g = Table("en_word_group.json").FirstOrDefault(r => I(r["id"]) == groupId);
			return g?["lis"] is JArray lis ? lis.Select(I).ToList() : new List<int>();
		}
	}
}
