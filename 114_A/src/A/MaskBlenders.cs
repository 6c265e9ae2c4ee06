/*
 * Blends a colour or alpha value into raw pixel rows under a shape mask, one row at a time. Each
 * blender asks the mask for a weight per pixel, clamps it to at most 1 and inverts it when the
 * outside is to be filled. It then mixes the stored sample with the colour in proportion to that
 * weight. The RGB blenders work on three interleaved samples per pixel, while the alpha blenders
 * touch only the fourth sample of four-sample pixels.
 */
using System;
using ImageGear.Core;


namespace A
{
    internal class RowProcessor
    {
        protected ShapeMask mask;

        protected bool fillInside;
 
        public RowProcessor() { }

        /// <summary>
        /// Called per row with the index of the first sample in offset and the number of pixels in
        /// count; the base does nothing.
        /// </summary>
        public virtual void ProcessRow(Array row, int y, int offset, int count) { }
    }

    internal class MaskBlender : RowProcessor
    {
        /// <summary>
        /// color is not stored here; each derived blender pulls the channels it needs.
        /// </summary>
        public MaskBlender(ShapeMask mask, ImGearPixel color, bool fillInside)
        {
            this.mask = mask;
            this.fillInside = fillInside;
        }
    }


    internal class Rgb8Blender : MaskBlender
    {
        private byte color0, color1, color2;
        public Rgb8Blender(ShapeMask mask, ImGearPixel color, bool fillInside) : base(mask, color, fillInside)
        {
            this.color0 = (byte)color[0];
            this.color1 = (byte)color[1];
            this.color2 = (byte)color[2];
        }

        public override void ProcessRow(Array row, int y, int offset, int count)
        {
            byte[] array = (byte[])row;
            for (int i = 0; i < count; i++)
            {
                // The mask is queried with the pixel's index within the row, not with offset
                // added.
                double weight = this.mask.GetWeight(i, y);
                if (weight > 1.0)
                {
                    weight = 1.0;
                }
                // With fillInside false the weight is flipped, so the inside, whose weight is 0,
                // keeps its pixels while the outside takes the colour.
                if (!this.fillInside)
                {
                    weight = 1.0 - weight;
                }
                // A weight of 1 keeps the sample and 0 replaces it with the colour; sample 200
                // blended toward colour 0 at weight 0.75 gives 150.
                double rest = 1.0 - weight;
                array[offset + i * 3] = (byte)((double)array[offset + i * 3] * weight + (double)this.color0 * rest);
                array[offset + i * 3 + 1] = (byte)((double)array[offset + i * 3 + 1] * weight + (double)this.color1 * rest);
                array[offset + i * 3 + 2] = (byte)((double)array[offset + i * 3 + 2] * weight + (double)this.color2 * rest);
            }
        }
    }


    internal class Rgb16Blender : MaskBlender
    {
        private ushort color0, color1, color2;
        public Rgb16Blender(ShapeMask mask, ImGearPixel color, bool fillInside) : base(mask, color, fillInside)
        {
            this.color0 = (ushort)color[0];
            this.color1 = (ushort)color[1];
            this.color2 = (ushort)color[2];
        }
        public override void ProcessRow(Array row, int y, int offset, int count)
        {
            ushort[] array = (ushort[])row;
            for (int i = 0; i < count; i++)
            {
                // Same blend as the 8-bit blender, on 16-bit samples.
                double weight = this.mask.GetWeight((double)i, (double)y);
                if (weight > 1.0)
                {
                    weight = 1.0;
                }
                if (!this.fillInside)
                {
                    weight = 1.0 - weight;
                }
                double rest = 1.0 - weight;

                array[offset + i * 3] = (ushort)((double)array[offset + i * 3] * weight
                    + (double)this.color0 * rest);
                array[offset + i * 3 + 1] = (ushort)((double)array[offset + i * 3 + 1] * weight
                    + (double)this.color1 * rest);
                array[offset + i * 3 + 2] = (ushort)((double)array[offset + i * 3 + 2] * weight 
                    + (double)this.color2 * rest);
            }
        }

    }

    internal class Alpha8Blender : MaskBlender
    {
        private byte alpha;
        public Alpha8Blender(ShapeMask mask, ImGearPixel color, bool fillInside) : base(mask, color, fillInside)
        {
            // Only the fourth channel of the colour is used.
            this.alpha = (byte)color[3];
        }

        public override void ProcessRow(Array row, int y, int offset, int count)
        {
            byte[] array = (byte[])row;
            // Moves offset to the alpha sample of the first pixel; each step then advances by one
            // four-sample pixel.
            offset += 3;
            for (int i = 0; i < count; i++)
            {
                double weight = this.mask.GetWeight(i, y);
                if (weight > 1.0)
                {
                    weight = 1.0;
                }
                if (!this.fillInside)
                {
                    weight = 1.0 - weight;
                }
                double rest = 1.0 - weight;
                array[offset] = (byte)((double)array[offset] * weight + (double)this.alpha * rest);
                offset += 4;
            }
        }
    }


    internal class Alpha16Blender : MaskBlender
    {
        public Alpha16Blender(ShapeMask mask, ImGearPixel color, bool fillInside)
            : base(mask, color, fillInside)
        {
        }
        public override void ProcessRow(Array row, int y, int offset, int count)
        {
            ushort[] array = (ushort[])row;
            offset += 3;
            for (int i = 0; i < count; i++)
            {
                double weight = this.mask.GetWeight(i, y);
                if (weight > 1.0)
                {
                    weight = 1.0;
                }
                if (!this.fillInside)
                {
                    weight = 1.0 - weight;
                }
                // The alpha is set from the weight alone rather than mixed with the stored sample:
                // weight 0.5 writes 32767.
                array[offset] = (ushort)(65535.0 * weight);
                offset += 4;
            }
        }
    }
}
