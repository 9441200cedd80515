// Stand-in for Spine's Spine.SkeletonData (the Spine runtime is not on this machine): the animations,
// slots and skins of a skeleton, read from the skeleton JSON that the asset gives (see
// Spine.Unity.SkeletonDataAsset). An animation asked for by name that the data lacks (no asset here)
// is added with DefaultAnimationDuration, so the callers' tracks still run and complete.
using Newtonsoft.Json.Linq;

namespace Spine
{
    public class SkeletonData
    {
        /// <summary>Length given to an animation that no skeleton file describes.</summary>
        internal const float DefaultAnimationDuration = 1f;

        public string name;
        public ExposedList<Animation> animations = new ExposedList<Animation>();
        internal ExposedList<SlotData> slots = new ExposedList<SlotData>();
        internal ExposedList<Skin> skins = new ExposedList<Skin>();
        internal Skin defaultSkin;

        public Animation FindAnimation(string animationName)
        {
            return animations.Find(a => a.name == animationName);
        }

        /// <summary>The named animation; one of the default length is added when the data has none by that name.</summary>
        internal Animation FindOrAddAnimation(string animationName)
        {
            var a = FindAnimation(animationName);
            if (a == null)
            {
                a = new Animation(animationName, DefaultAnimationDuration);
                animations.Add(a);
            }
            return a;
        }

        internal SlotData FindSlot(string slotName)
        {
            return slots.Find(s => s.name == slotName);
        }

        internal Skin FindSkin(string skinName)
        {
            return skins.Find(s => s.name == skinName);
        }

        /// <summary>Reads a Spine skeleton JSON: slots (with setup attachments), skins and animations
        /// (an animation lasts until its last key time).</summary>
        internal static SkeletonData FromJson(string name, string json)
        {
            var data = new SkeletonData { name = name };
            var root = JObject.Parse(json);
            if (root["slots"] is JArray slots)
            {
                foreach (JObject s in slots)
                    data.slots.Add(new SlotData(data.slots.Count, (string)s["name"]) { attachmentName = (string)s["attachment"] });
            }
            JToken skins = root["skins"];
            if (skins is JObject skinMap) // older files: { "default": { slot: { attachment: {...} } } }
            {
                foreach (var p in skinMap.Properties()) data.skins.Add(ReadSkin(data, p.Name, p.Value as JObject));
            }
            else if (skins is JArray skinList) // newer files: [ { "name": ..., "attachments": {...} } ]
            {
                foreach (JObject s in skinList) data.skins.Add(ReadSkin(data, (string)s["name"], s["attachments"] as JObject));
            }
            data.defaultSkin = data.FindSkin("default");
            if (root["animations"] is JObject anims)
            {
                foreach (var p in anims.Properties())
                {
                    float end = 0f;
                    foreach (var t in p.Value.SelectTokens("$..time"))
                    {
                        if (t.Type == JTokenType.Float || t.Type == JTokenType.Integer) end = System.Math.Max(end, (float)t);
                    }
                    data.animations.Add(new Animation(p.Name, end));
                }
            }
            return data;
        }

        static Skin ReadSkin(SkeletonData data, string skinName, JObject slotMap)
        {
            var skin = new Skin(skinName);
            if (slotMap == null) return skin;
            foreach (var slot in slotMap.Properties())
            {
                var sd = data.FindSlot(slot.Name);
                if (sd == null || !(slot.Value is JObject atts)) continue;
                foreach (var a in atts.Properties())
                {
                    var region = new RegionAttachment(a.Name);
                    if (a.Value is JObject o)
                    {
                        region.X = (float?)o["x"] ?? 0f;
                        region.Y = (float?)o["y"] ?? 0f;
                        region.Rotation = (float?)o["rotation"] ?? 0f;
                        region.ScaleX = (float?)o["scaleX"] ?? 1f;
                        region.ScaleY = (float?)o["scaleY"] ?? 1f;
                    }
                    skin.SetAttachment(sd.index, a.Name, region);
                }
            }
            return skin;
        }
    }

    public class SlotData
    {
        internal int index;
        internal string name;
        /// <summary>The attachment the slot shows in the setup pose.</summary>
        internal string attachmentName;

        internal SlotData(int index, string name)
        {
            this.index = index;
            this.name = name;
        }

        public int Index { get { return index; } }
    }
}
