namespace A
{
    using ImageGear.Core;
    using ImageGear.Formats;

    /// <summary>
    /// The IOCA image segment that opens the image picture data of an MO:DCA page (ModcaFormat): its
    /// self-defining fields, each an id byte and a length byte (or X'FE' with a second id byte
    /// and a two-byte length), up to the first image data field.
    /// </summary>
    internal class IocaImageSegment
    {
        /// <summary>
        /// The image segment's parameters: D and E the width and height in pixels, F the
        /// compression id, H the unit base, I the image data element size in bits, J the length of
        /// the first image data field and K the recording algorithm.
        /// </summary>
        public struct QLB
        {
            public short D;
            public short E;
            public byte F;
            public byte H;
            public short I;
            public ushort J;
            public short K;
        }

        public class PLB
        {
            public IocaImageSegment.QLB D;

            /// <summary>
            /// The compression of the compression id: X'80' Modified Huffman, X'81' Modified READ,
            /// X'82' Modified Modified READ, X'01' IBM MMR.
            /// </summary>
            public ImGearCompressions VL
            {
                get
                {
                    switch (D.F)
                    {
                        case 128:
                            return ImGearCompressions.CCITT_G3;
                        case 129:
                            return ImGearCompressions.CCITT_G3_2D;
                        case 130:
                        case 1:
                            return ImGearCompressions.CCITT_G4;
                        case 3:
                            return ImGearCompressions.NONE;
                        default:
                            return ImGearCompressions.UNKNOWN;
                    }
                }
            }
        }

        /// <summary>The image data ids: X'FE92' holds image data, X'93' ends the image content.</summary>
        private const int ImageDataId = 0x92;
        private const int EndImageContentId = 0x93;

        /// <summary>
        /// Reads the fields from the stream's position up to and with the header of the first
        /// image data field, leaving the stream at its first data byte. The recording algorithm
        /// is 1 (RIDIC) unless the encoding field says otherwise.
        /// </summary>
        public static IocaImageSegment.PLB AX(FH stream)
        {
            IocaImageSegment.PLB segment = new IocaImageSegment.PLB();
            segment.D.K = 1;
            segment.D.I = 1;
            while (true)
            {
                int id = stream.UB();
                if (id == 0xFE)
                {
                    int longId = stream.UB();
                    int longLength = (ushort)stream.HC();
                    if (longId == ImageDataId)
                    {
                        segment.D.J = (ushort)longLength;
                        return segment;
                    }
                    stream.SB(longLength, EZ.B);
                    continue;
                }
                int length = stream.UB();
                long next = stream.PB + length;
                switch (id)
                {
                    case 0x94:
                        segment.D.H = stream.UB();
                        stream.HC();
                        stream.HC();
                        segment.D.D = stream.HC();
                        segment.D.E = stream.HC();
                        break;
                    case 0x95:
                        segment.D.F = stream.UB();
                        if (length > 1)
                        {
                            segment.D.K = stream.UB();
                        }
                        break;
                    case 0x96:
                        segment.D.I = stream.UB();
                        break;
                    case EndImageContentId:
                        return segment;
                }
                stream.SB(next, EZ.A);
            }
        }

        /// <summary>
        /// Writes the 23 bytes that open the image segment before the first image data field: the
        /// begin segment and image content fields, the image size (unit base ten inches, the page's
        /// resolution and size), the encoding (the compression id of the encoder ModcaFormat.BP picks for
        /// the compression, recording algorithm 1) and a data element size of 1 bit.
        /// </summary>
        public static void WriteInformationBlock(ImGearRasterPage page, FH stream, ImGearCompressions compression)
        {
            byte compressionId;
            switch (compression)
            {
                case (ImGearCompressions)4:
                    compressionId = 130;
                    break;
                case (ImGearCompressions)14:
                    compressionId = 1;
                    break;
                default:
                    compressionId = 128;
                    break;
            }
            ImGearResolution resolution = (ImGearResolution)page.DIB.ImageResolution;
            int xResolution = resolution.Units == ImGearResolutionUnits.INCHES ? 10 * resolution.XNumerator / System.Math.Max(1, resolution.XDenominator) : 0;
            int yResolution = resolution.Units == ImGearResolutionUnits.INCHES ? 10 * resolution.YNumerator / System.Math.Max(1, resolution.YDenominator) : 0;
            stream.XB(new byte[]
            {
                0x70, 0,
                0x91, 1, 0xFF,
                0x94, 9, 0, (byte)(xResolution >> 8), (byte)xResolution, (byte)(yResolution >> 8), (byte)yResolution,
                (byte)(page.DIB.Width >> 8), (byte)page.DIB.Width, (byte)(page.DIB.Height >> 8), (byte)page.DIB.Height,
                0x95, 2, compressionId, 1,
                0x96, 1, 1,
            });
        }

        /// <summary>The largest payload of a structured field: 32767 bytes less its 8-byte header.</summary>
        public static int ZW()
        {
            return 32759;
        }
    }
}
