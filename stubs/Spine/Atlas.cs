// Stand-in for Spine's Spine.Atlas and Spine.AtlasRegion (the Spine runtime is not on this machine):
// the named regions of a texture atlas and their sizes, read from a Spine .atlas text (page name, then
// region names each followed by indented "key: value" lines; "size"/"bounds" give the region's size).
using System;
using System.Collections.Generic;

namespace Spine
{
    public class Atlas
    {
        readonly List<AtlasRegion> mRegions = new List<AtlasRegion>();

        internal Atlas(string atlasText)
        {
            if (string.IsNullOrEmpty(atlasText)) return;
            string page = null;
            AtlasRegion region = null;
            foreach (string raw in atlasText.Split('\n'))
            {
                string line = raw.TrimEnd('\r');
                if (line.Trim().Length == 0) { page = null; region = null; continue; }
                int colon = line.IndexOf(':');
                bool indented = char.IsWhiteSpace(line[0]);
                if (colon < 0 && page == null) { page = line.Trim(); continue; }
                if (colon < 0) { region = new AtlasRegion { name = line.Trim() }; mRegions.Add(region); continue; }
                if (region == null || !indented) continue;
                string key = line.Substring(0, colon).Trim();
                string[] v = line.Substring(colon + 1).Split(',');
                if (key == "size" && v.Length >= 2) { region.width = Int(v[0]); region.height = Int(v[1]); }
                else if (key == "bounds" && v.Length >= 4) { region.width = Int(v[2]); region.height = Int(v[3]); }
            }
        }

        static int Int(string s)
        {
            int n;
            int.TryParse(s.Trim(), out n);
            return n;
        }

        /// <summary>Null when the atlas has no region of that name.</summary>
        public AtlasRegion FindRegion(string name)
        {
            return mRegions.Find(r => r.name == name);
        }
    }

    public class AtlasRegion
    {
        internal string name;
        internal int width, height;
    }
}
