// Stand-in for Spine's Spine.Attachment and Spine.RegionAttachment (the Spine runtime is not on this
// machine): a named image of a slot; a region attachment keeps its offset, rotation and scale and the
// sprite or atlas region it shows. Nothing is drawn.
using UnityEngine;

namespace Spine
{
    public abstract class Attachment
    {
        internal string name;

        protected Attachment(string name)
        {
            this.name = name;
        }

        public string Name { get { return name; } }

        public override string ToString() { return name; }
    }

    public class RegionAttachment : Attachment
    {
        public float X, Y, Rotation, ScaleX = 1f, ScaleY = 1f;
        /// <summary>The image shown: a sprite or an atlas region, and the material drawn with.</summary>
        internal Sprite sprite;
        internal AtlasRegion region;
        internal Material material;
        /// <summary>The corner offsets of the image after UpdateOffset (x1,y1,x2,y2: bottom left and top right).</summary>
        internal float[] Offset = new float[4];

        internal RegionAttachment(string name) : base(name) { }

        public void SetPositionOffset(Vector3 offset) { X = offset.x; Y = offset.y; }
        public void SetRotation(float rotation) { Rotation = rotation; }
        public void SetScale(float scaleX, float scaleY) { ScaleX = scaleX; ScaleY = scaleY; }

        internal RegionAttachment Clone(string newName)
        {
            var c = (RegionAttachment)MemberwiseClone();
            c.name = newName;
            c.Offset = (float[])Offset.Clone();
            return c;
        }

        /// <summary>The image size in skeleton units (pixels of the sprite or atlas region).</summary>
        internal Vector2 Size
        {
            get
            {
                if (region != null) return new Vector2(region.width, region.height);
                if (sprite != null) return new Vector2(sprite.rect.width, sprite.rect.height);
                return Vector2.zero;
            }
        }

        /// <summary>Recomputes the image corners from the size, scale and offset (rotation is kept apart).</summary>
        public void UpdateOffset()
        {
            var size = Size;
            float w = size.x * ScaleX / 2f, h = size.y * ScaleY / 2f;
            Offset[0] = X - w;
            Offset[1] = Y - h;
            Offset[2] = X + w;
            Offset[3] = Y + h;
        }
    }
}
