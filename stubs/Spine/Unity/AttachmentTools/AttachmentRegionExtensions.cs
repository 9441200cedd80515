// Stand-in for Spine's Spine.Unity.Modules.AttachmentTools helpers (the Spine runtime is not on this
// machine): region attachments made from Unity sprites or atlas regions, and attachments cloned to show
// another sprite. The attachments only record what they would show: nothing is drawn.
using UnityEngine;

namespace Spine.Unity.Modules.AttachmentTools
{
    public static class AttachmentRegionExtensions
    {
        /// <summary>A region attachment (named after the sprite) showing the sprite with a new
        /// material of that shader (premultiplied alpha).</summary>
        public static RegionAttachment ToRegionAttachmentPMAClone(Sprite sprite, Shader shader)
        {
            var a = new RegionAttachment(sprite.name) { sprite = sprite, material = new Material(shader) };
            if (sprite.texture != null) a.material.mainTexture = sprite.texture;
            a.UpdateOffset();
            return a;
        }

        public static RegionAttachment ToRegionAttachment(this AtlasRegion region, string attachmentName)
        {
            var a = new RegionAttachment(attachmentName) { region = region };
            a.UpdateOffset();
            return a;
        }

        /// <summary>A copy of the attachment (same name, offset, rotation and scale) that shows the
        /// sprite with the material. A non-region attachment gives a region attachment of its name.
        /// useOriginalRegionSize keeps the size of the image it replaces.</summary>
        public static Attachment GetRemappedClone(this Attachment o, Sprite sprite, Material sourceMaterial,
            bool premultiplyAlpha = true, bool cloneMeshAsLinked = true, bool useOriginalRegionSize = false)
        {
            var source = o as RegionAttachment;
            var clone = source != null ? source.Clone(o.Name) : new RegionAttachment(o.Name);
            clone.sprite = sprite;
            if (!useOriginalRegionSize) clone.region = null;
            clone.material = sourceMaterial != null ? new Material(sourceMaterial) : null;
            if (clone.material != null && sprite != null && sprite.texture != null) clone.material.mainTexture = sprite.texture;
            clone.UpdateOffset();
            return clone;
        }
    }
}
