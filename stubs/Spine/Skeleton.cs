// Stand-in for the Spine runtime: skeleton data, the skeleton's tint and slots, atlases and the
// region attachments made from them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class SkeletonData
    {
        public List<Animation> Animations { get; } = new List<Animation>(); // host only
        public List<SlotData> Slots { get; } = new List<SlotData>(); // host only

        internal Animation FindAnimation(string name) { return Animations.Find(a => a.Name == name); }
    }

    public class SlotData
    {
        public string Name { get; }
        public Attachment SetupAttachment { get; }

        public SlotData(string name, Attachment setupAttachment) { Name = name; SetupAttachment = setupAttachment; } // host only
    }

    public class Slot
    {
        internal readonly SlotData data;
        public Attachment Attachment { get; set; }

        internal Slot(SlotData data) { this.data = data; Attachment = data.SetupAttachment; }
    }

    public class Skeleton
    {
        private readonly List<Slot> slots = new List<Slot>();
        public float R = 1f, G = 1f, B = 1f, A = 1f;

        internal Skeleton(SkeletonData data)
        {
            foreach (SlotData sd in data.Slots) { slots.Add(new Slot(sd)); }
        }

        /// <summary>
        /// Only slot attachments return to setup here; Spine's SetToSetupPose also resets the
        /// bones, the slot colours and the draw order.
        /// </summary>
        public void SetToSetupPose()
        {
            foreach (Slot slot in slots) { slot.Attachment = slot.data.SetupAttachment; }
        }

        public Slot FindSlot(string slotName) { return slots.Find(s => s.data.Name == slotName); }
    }

    // src passes null for the skin.
    public class Skin { }

    public abstract class Attachment
    {
        public string Name { get; }

        protected Attachment(string name) { Name = name; }
    }

    public class RegionAttachment : Attachment
    {
        public float Width, Height;
        public float RegionOriginalWidth, RegionOriginalHeight;
        private Color color = new Color(1f, 1f, 1f, 1f);
        private readonly float[] offset = new float[8];

        public RegionAttachment(string name) : base(name) { } // host only

        public void SetColor(Color color) { this.color = color; }

        // The quad's corners (x, y pairs: bottom-left, top-left, top-right, bottom-right) around
        // the attachment's centre.
        public void UpdateOffset()
        {
            // Unlike Spine's UpdateOffset, which also applies the attachment's position, rotation
            // and scale, this stub builds the corners from the width and height alone.
            float x = Width / 2f, y = Height / 2f;
            float[] corners = { -x, -y, -x, y, x, y, x, -y };
            corners.CopyTo(offset, 0);
        }
    }

    public class AtlasRegion
    {
        public string name;
        public int originalWidth, originalHeight;

        public AtlasRegion(string name, int originalWidth, int originalHeight) // host only
        {
            this.name = name;
            this.originalWidth = originalWidth;
            this.originalHeight = originalHeight;
        }
    }

    public class Atlas
    {
        private readonly AtlasRegion[] regions;

        public Atlas(params AtlasRegion[] regions) { this.regions = regions; } // host only

        internal AtlasRegion FindRegion(string name) { return Array.Find(regions, r => r.name == name); }
    }

    public class AtlasAsset
    {
        public Atlas atlas; // host only

        public Atlas GetAtlas() { return atlas; }
    }

    public class AtlasAttachmentLoader
    {
        private readonly Atlas[] atlasArray;

        public AtlasAttachmentLoader(params Atlas[] atlasArray) { this.atlasArray = atlasArray; }

        public RegionAttachment NewRegionAttachment(Skin skin, string name, string path)
        {
            foreach (Atlas atlas in atlasArray)
            {
                AtlasRegion region = atlas.FindRegion(path);
                if (region == null) { continue; }
                RegionAttachment attachment = new RegionAttachment(name);
                // Only the region's original size is copied here; Spine's loader also gives the
                // attachment its texture region, UVs, offsets and path.
                attachment.RegionOriginalWidth = region.originalWidth;
                attachment.RegionOriginalHeight = region.originalHeight;
                return attachment;
            }
            throw new ArgumentException("Region not found in atlas: " + path + " (region attachment: " + name + ")");
        }
    }
}
