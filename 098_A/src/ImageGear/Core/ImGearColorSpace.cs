using System;

namespace ImageGear.Core
{
    /// <summary>
    /// A colour space: the colour model of Value (ColorMask bits) and the channels it adds.
    /// </summary>
    [Serializable]
    public class ImGearColorSpace : ICloneable
    {
        private ImGearColorSpaceIDs value;

        public ImGearColorSpace(ImGearColorSpaceIDs value)
        {
            this.value = value;
        }

        public ImGearColorSpaceIDs Value
        {
            get { return value; }
            set { this.value = value; }
        }

        /// <summary>The colour model alone, without the alpha and extra flags.</summary>
        public ImGearColorSpaceIDs Color
        {
            get { return value & ImGearColorSpaceIDs.ColorMask; }
        }

        public int ColorChannelCount
        {
            get
            {
                switch (Color)
                {
                    case ImGearColorSpaceIDs.NONE:
                        return 0;
                    case ImGearColorSpaceIDs.Gy:
                    case ImGearColorSpaceIDs.I:
                        return 1;
                    case ImGearColorSpaceIDs.CMYK:
                        return 4;
                    default:
                        return 3;
                }
            }
        }

        public bool ContainsAlpha
        {
            get { return 0 != (value & ImGearColorSpaceIDs.Alpha); }
        }

        public bool IsPremultiplied
        {
            get { return 0 != (value & ImGearColorSpaceIDs.Premultiplied); }
        }

        /// <summary>True when the DIB's colour model is one the pixel converters know, so an
        /// edge filter can work on its colour channels.</summary>
        internal static bool IsEmbeddable(ImGearDIB dib)
        {
            return global::ImageGear.Internal.ColorSpaceConverter.CanConvert(dib.ColorSpace, dib.ColorSpace);
        }

        public bool ContainsExtra
        {
            get { return 0 != (value & (ImGearColorSpaceIDs.Ex | ImGearColorSpaceIDs.Extra)); }
        }

        public int AlphaChannelCount
        {
            get { return ContainsAlpha ? 1 : 0; }
        }

        /// <summary>The alpha channel follows the colour channels.</summary>
        public int AlphaIndex
        {
            get { return ContainsAlpha ? ColorChannelCount : -1; }
        }

        /// <summary>Extra channels follow the colour and alpha channels.</summary>
        public int ExtraStartIndex
        {
            get { return ColorChannelCount + AlphaChannelCount; }
        }

        /// <summary>Channels beyond colour and alpha in a pixel of channelCount channels.</summary>
        public int GetExtraChannelCount(int channelCount)
        {
            return ContainsExtra ? Math.Max(0, channelCount - ExtraStartIndex) : 0;
        }

        public object Clone()
        {
            return new ImGearColorSpace(value);
        }

        public override bool Equals(object obj)
        {
            ImGearColorSpace other = obj as ImGearColorSpace;
            return other != null && other.value == value;
        }

        public override int GetHashCode()
        {
            return (int)value;
        }
    }
}
