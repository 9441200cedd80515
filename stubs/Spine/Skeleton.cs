// Stand-in for Spine's Spine.Skeleton (the Spine runtime is not on this machine): the live skeleton of
// a SkeletonData: its slots and their attachments, the current skin and a tint colour (R, G, B, A).
// There are no bones or poses to compute: nothing is drawn.
namespace Spine
{
    public class Skeleton
    {
        public SkeletonData data;
        internal ExposedList<Slot> slots = new ExposedList<Slot>();
        internal Skin skin;
        public float R = 1f, G = 1f, B = 1f, A = 1f;

        internal Skeleton(SkeletonData data)
        {
            this.data = data;
            for (int i = 0; i < data.slots.Count; i++) slots.Add(new Slot(data.slots.Items[i]));
            SetSlotsToSetupPose();
        }

        public SkeletonData Data { get { return data; } }

        public Slot FindSlot(string slotName)
        {
            return slots.Find(s => s.data.name == slotName);
        }

        /// <summary>-1 when there is no such slot.</summary>
        public int FindSlotIndex(string slotName)
        {
            var s = FindSlot(slotName);
            return s == null ? -1 : s.data.index;
        }

        public void SetSkin(string skinName)
        {
            var s = data.FindSkin(skinName);
            if (s == null) throw new System.ArgumentException("Skin not found: " + skinName, "skinName");
            SetSkin(s);
        }

        /// <summary>With no skin before, the slots take the new skin's setup attachments.</summary>
        public void SetSkin(Skin newSkin)
        {
            if (newSkin != null && skin == null)
            {
                for (int i = 0; i < slots.Count; i++)
                {
                    var slot = slots.Items[i];
                    if (slot.data.attachmentName != null)
                    {
                        var a = newSkin.GetAttachment(i, slot.data.attachmentName);
                        if (a != null) slot.attachment = a;
                    }
                }
            }
            skin = newSkin;
        }

        /// <summary>From the current skin, else from the default skin; null when neither has it.</summary>
        internal Attachment GetAttachment(int slotIndex, string attachmentName)
        {
            Attachment a = skin != null ? skin.GetAttachment(slotIndex, attachmentName) : null;
            if (a == null && data.defaultSkin != null) a = data.defaultSkin.GetAttachment(slotIndex, attachmentName);
            return a;
        }

        public void SetAttachment(string slotName, string attachmentName)
        {
            var slot = FindSlot(slotName);
            if (slot == null) throw new System.ArgumentException("Slot not found: " + slotName, "slotName");
            Attachment a = null;
            if (attachmentName != null)
            {
                a = GetAttachment(slot.data.index, attachmentName);
                if (a == null) throw new System.ArgumentException("Attachment not found: " + attachmentName + ", for slot: " + slotName, "attachmentName");
            }
            slot.attachment = a;
        }

        public void SetToSetupPose()
        {
            SetSlotsToSetupPose();
        }

        public void SetSlotsToSetupPose()
        {
            for (int i = 0; i < slots.Count; i++) SetSlotAttachmentToSetupPose(i);
        }

        public void SetSlotAttachmentToSetupPose(int slotIndex)
        {
            var slot = slots.Items[slotIndex];
            string n = slot.data.attachmentName;
            slot.attachment = n == null ? null : GetAttachment(slotIndex, n);
        }
    }
}
