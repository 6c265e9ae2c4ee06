using ImageGear.Core;

namespace A
{
    /// <summary>A conversion of packed pixels from one colour space into another.</summary>
    public sealed class RM
    {
        private readonly PixelConverter converter;
        private readonly int sourceStride;
        private readonly int targetStride;

        /// <summary>The source format a profile transform is made for (N), the palette of the converted values (O), the profile transform (Q).</summary>
        public object N;
        public object O;
        public object Q;

        internal RM(PixelConverter converter, int sourceStride, int targetStride)
        {
            this.converter = converter;
            this.sourceStride = sourceStride;
            this.targetStride = targetStride;
        }

        /// <summary>Converts count pixels from source into target.</summary>
        public void K(ImGearArrayRef source, ImGearArrayRef target, int count)
        {
            converter.Convert(source, sourceStride, target, targetStride, count);
        }

        /// <summary>The storage of the samples converted: element type A, bits per channel B.</summary>
        public struct QM
        {
            public WN.VN A;
            public int B;

            public QM(WN.VN elementType, int bitsPerChannel)
            {
                A = elementType;
                B = bitsPerChannel;
            }
        }

        /// <summary>Colour-profile settings of a conversion; the default uses none.</summary>
        public struct PM
        {
            public ImGearColorProfile A;
            public ImGearColorProfile B;
        }
    }
}
