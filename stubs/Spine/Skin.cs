// Stand-in for Spine's Spine.Skin (the Spine runtime is not on this machine): the attachments a skin
// offers, by slot index and attachment name.
using System.Collections.Generic;

namespace Spine
{
    public class Skin
    {
        internal string name;
        readonly Dictionary<KeyValuePair<int, string>, Attachment> mAttachments = new Dictionary<KeyValuePair<int, string>, Attachment>();

        public Skin(string name)
        {
            this.name = name;
        }

        public void SetAttachment(int slotIndex, string name, Attachment attachment)
        {
            mAttachments[new KeyValuePair<int, string>(slotIndex, name)] = attachment;
        }

        public void AddAttachment(int slotIndex, string name, Attachment attachment)
        {
            SetAttachment(slotIndex, name, attachment);
        }

        /// <summary>Null when the skin has no such attachment.</summary>
        internal Attachment GetAttachment(int slotIndex, string name)
        {
            Attachment a;
            mAttachments.TryGetValue(new KeyValuePair<int, string>(slotIndex, name), out a);
            return a;
        }

        public override string ToString() { return name; }
    }
}
