// Stand-in for Spine's Spine.Slot (the Spine runtime is not on this machine): a slot of a skeleton and
// the attachment it shows now.
namespace Spine
{
    public class Slot
    {
        internal SlotData data;
        internal Attachment attachment;

        internal Slot(SlotData data)
        {
            this.data = data;
        }

        public SlotData Data { get { return data; } }
        public Attachment Attachment { get { return attachment; } }

        public override string ToString() { return data.name; }
    }
}
