using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using A;
using ImageGear.Core;
using ImageGear.Evaluation;
using ImageGear.Formats;
using ImageGear.Formats.Common;
using Xunit;

namespace ImageGear.Formats.Tests
{
    /// <summary>
    /// The camera raw (DNG) filter, registered directly ahead of the other filters as
    /// ImGearCameraRawFormats.Initialize does after its licence check (it runs before the common
    /// formats'), over the TIFF filter it reads through.
    /// </summary>
    public class CameraRawTests
    {
        static CameraRawTests()
        {
            ImGearFileFormats.Filters.Insert(0, new UQB());
            if (!ImGearFileFormats.Filters.Contains(ImGearFormats.TIFF))
            {
                ImGearFileFormats.Filters.Add(new GTB());
            }
        }

        /// <summary>One directory at start: entries of (tag, type, count, value bytes), the longer values after it.</summary>
        private static byte[] Ifd(int start, params object[][] entries)
        {
            MemoryStream ifd = new MemoryStream();
            MemoryStream data = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(ifd);
            int dataStart = start + 2 + 12 * entries.Length + 4;
            writer.Write((short)entries.Length);
            foreach (object[] entry in entries)
            {
                byte[] value = (byte[])entry[3];
                writer.Write((ushort)(int)entry[0]);
                writer.Write((short)(int)entry[1]);
                writer.Write((int)entry[2]);
                if (value.Length <= 4)
                {
                    writer.Write(value);
                    writer.Write(new byte[4 - value.Length]);
                }
                else
                {
                    writer.Write(dataStart + (int)data.Length);
                    data.Write(value, 0, value.Length);
                }
            }
            writer.Write(0);
            data.WriteTo(ifd);
            return ifd.ToArray();
        }

        private static object[] Entry(int tag, int type, params int[] values)
        {
            int size = type == 1 ? 1 : type == 3 ? 2 : type == 4 ? 4 : 8;
            List<byte> bytes = new List<byte>();
            foreach (int value in values)
            {
                bytes.AddRange(type == 1 ? new[] { (byte)value } : type == 3 ? BitConverter.GetBytes((short)value) : BitConverter.GetBytes(value));
                if (size == 8)
                {
                    bytes.AddRange(BitConverter.GetBytes(10000));
                }
            }
            return new object[] { tag, type, values.Length, bytes.ToArray() };
        }

        [Fact]
        public void DngCfaImageLoadsAsTheDemosaicedRgbOfItsScene()
        {
            // An 8x8 RGGB mosaic of a red scene (linear sRGB 0.8, 0.1, 0.1), 12-bit samples with
            // black level 64. The camera sees linear sRGB scaled by 0.5, 1 and 0.7 under D65: its
            // colour matrix is XYZ to sRGB with those rows scaled, its neutral 0.5, 1, 0.7.
            byte[] raw = new byte[8 * 8 * 2];
            for (int y = 0; y < 8; y++)
            {
                for (int x = 0; x < 8; x++)
                {
                    int sample = (y % 2 == 0 && x % 2 == 0) ? 1600 : (y % 2 == 1 && x % 2 == 1) ? 280 : 400;
                    BitConverter.GetBytes((short)(64 + sample)).CopyTo(raw, 2 * (8 * y + x));
                }
            }
            Func<int, int, byte[]> ifd0 = (subIfd, strips) => Ifd(8,
                Entry(254, 4, 1), Entry(256, 4, 1), Entry(257, 4, 1), Entry(258, 3, 8, 8, 8), Entry(259, 3, 1),
                Entry(262, 3, 2), Entry(273, 4, strips), Entry(277, 3, 3), Entry(278, 4, 1), Entry(279, 4, 3),
                Entry(330, 4, subIfd), Entry(50706, 1, 1, 4, 0, 0),
                Entry(50721, 10, 16202, -7686, -2493, -9693, 18760, 416, 389, -1428, 7400),
                Entry(50728, 5, 5000, 10000, 7000), Entry(50778, 3, 21));
            int subStart = 8 + ifd0(0, 0).Length;
            Func<int, byte[]> rawIfd = strips => Ifd(subStart,
                Entry(254, 4, 0), Entry(256, 4, 8), Entry(257, 4, 8), Entry(258, 3, 16), Entry(259, 3, 1),
                Entry(262, 3, 32803), Entry(273, 4, strips), Entry(277, 3, 1), Entry(278, 4, 8), Entry(279, 4, raw.Length),
                Entry(33421, 3, 2, 2), Entry(33422, 1, 0, 1, 1, 2), Entry(50713, 3, 2, 2), Entry(50714, 3, 64, 64, 64, 64),
                Entry(50717, 3, 4095));
            int pixels = subStart + rawIfd(0).Length;
            MemoryStream file = new MemoryStream();
            file.Write(new byte[] { 0x49, 0x49, 42, 0, 8, 0, 0, 0 }, 0, 8);
            foreach (byte[] part in new[] { ifd0(subStart, pixels + raw.Length), rawIfd(pixels), raw, new byte[] { 200, 200, 200 } })
            {
                file.Write(part, 0, part.Length);
            }

            file.Position = 0;
            Assert.Equal(ImGearFormats.CameraRaw, ImGearFileFormats.Detect(file).ID);
            // The raw processing checks the processing licence: it runs in the evaluation module,
            // which is taken away again for the tests that show the check refusing.
            ImGearEvaluationManager.Mode = ImGearEvaluationMode.Watermark;
            ImGearEvaluationManager.Initialize();
            ImGearPage page;
            try
            {
                page = ImGearFileFormats.LoadPage(file, 0);
            }
            finally
            {
                ImGearLicense.D(null);
            }
            Assert.Equal(8, page.DIB.Width);
            Assert.Equal(8, page.DIB.Height);
            Assert.Equal(3, page.DIB.ChannelCount);
            // A green cell of the mosaic: its red comes from the neighbouring red cells; the white
            // balance brings blue back level with green.
            ImGearPixel pixel = page.DIB.GetPixelCopy(3, 4);
            int red = pixel[0] & 0xFFFF, green = pixel[1] & 0xFFFF, blue = pixel[2] & 0xFFFF;
            Assert.True(2 * red > 3 * green, "red " + red + " green " + green);
            Assert.InRange(blue - green, -green / 10 - 1, green / 10 + 1);
        }
        [Fact]
        public void PentaxRawLoadsThroughTheCameraRawPipeline()
        {
            // The simplest layout the Pentax filter reads (the *ist D's): big-endian 16-bit rows
            // from the data offset. The same red scene as above, RGGB, black level 64, white
            // level 4095, with the camera's white balance levels 2, 1, 1/0.7. The camera is named
            // by hidden strings, so the raw image is made here as the filter's OO makes it.
            byte[] data = new byte[16 + 8 * 8 * 2];
            for (int y = 0; y < 8; y++)
            {
                for (int x = 0; x < 8; x++)
                {
                    int sample = 64 + ((y % 2 == 0 && x % 2 == 0) ? 1600 : (y % 2 == 1 && x % 2 == 1) ? 280 : 400);
                    data[16 + 2 * (8 * y + x)] = (byte)(sample >> 8);
                    data[17 + 2 * (8 * y + x)] = (byte)sample;
                }
            }
            RawPentax filter = new RawPentax();
            RawPentax.PefImage image = new RawPentax.PefImage();
            image.TE = new CameraRawCodec.TMB("", "", CameraRawCodec.CameraModelIDs.PENTAX_ISTD, 12, CameraRawCodec.MMB.D, 8, 8, 0, 0, 0, 0, 0, 0, 4095, 0.0);
            image.GE = 8;
            image.FE = 8;
            image.LE = 16;
            image.QE = new int[] { 64, 64, 64, 64 };
            image.PE = new double[] { 2.0, 1.0, 1.0 / 0.7 };
            image.YM();
            ImGearRasterPage page = filter.RO(image);
            page.DIB.AllocateImage();
            ImGearEvaluationManager.Mode = ImGearEvaluationMode.Watermark;
            ImGearEvaluationManager.Initialize();
            try
            {
                filter.QO(page, FH.CC(data, 0, data.Length, XY.B), image);
            }
            finally
            {
                ImGearLicense.D(null);
            }
            Assert.Equal(3, page.DIB.ChannelCount);
            Assert.Equal(8, page.DIB.Width);
            ImGearPixel pixel = page.DIB.GetPixelCopy(3, 4);
            int red = pixel[0] & 0xFFFF, green = pixel[1] & 0xFFFF, blue = pixel[2] & 0xFFFF;
            Assert.True(2 * red > 3 * green, "red " + red + " green " + green);
            Assert.InRange(blue - green, -green / 10 - 1, green / 10 + 1);
        }

        [Fact]
        public void HasselbladRawKeepsTheFilesDirectoriesBesideItsMakerNotes()
        {
            // The raw directory (8x6, 16-bit, its strip at 300) in the SubIFD of the first
            // directory, which is turned to the right and carries maker notes in TIFF form: an
            // upright 4x4 image of their own.
            byte[] notes = new byte[] { 0x49, 0x49, 42, 0, 8, 0, 0, 0 }
                .Concat(Ifd(8, Entry(256, 4, 4), Entry(257, 4, 4), Entry(273, 4, 0), Entry(274, 3, 1))).ToArray();
            Func<int, byte[]> ifd0 = subIfd => Ifd(8, Entry(274, 3, 6), Entry(330, 4, subIfd),
                new object[] { 50459, 7, notes.Length, notes });
            int subStart = 8 + ifd0(0).Length;
            byte[] file = new byte[] { 0x49, 0x49, 42, 0, 8, 0, 0, 0 }.Concat(ifd0(subStart))
                .Concat(Ifd(subStart, Entry(256, 4, 8), Entry(257, 4, 6), Entry(258, 3, 16), Entry(277, 3, 1), Entry(273, 4, 300))).ToArray();

            RawHasselblad filter = new RawHasselblad();
            RawHasselblad.RawImage image = (RawHasselblad.RawImage)filter.OO(FH.CC(file, 0, file.Length, XY.A), 0, false, filter.MO(), new DY(), new ImGearLoadOptions());

            Assert.Equal(new[] { 8, 6, 16, 300 }, new[] { image.GE, image.FE, image.JE, image.LE });
            Assert.Equal(ImGearOrientationModes.RIGHT_TOP, image.OrientationMode);
        }

        [Fact]
        public void SonyRawIsDetectedBehindTheCanonFilterAndLoadsAsItsNeutralScene()
        {
            // A grey scene as the Sony filter reads an A700 file: make and model in the first
            // directory, the raw data (8x8, 12-bit samples packed in pairs into three bytes) in
            // its SubIFD, the file ending with them. The camera's table gives black level 256 and
            // white level 8192, halved for 12-bit data.
            byte[] raw = new byte[8 * 12];
            for (int i = 0; i < raw.Length; i += 3)
            {
                int sample = 128 + 2000;
                raw[i] = (byte)sample;
                raw[i + 1] = (byte)((sample >> 8) | (sample & 15) << 4);
                raw[i + 2] = (byte)(sample >> 4);
            }
            Func<int, byte[]> ifd0 = subIfd => Ifd(8, Entry(256, 4, 8), Entry(257, 4, 8),
                new object[] { 271, 2, 5, System.Text.Encoding.ASCII.GetBytes("SONY\0") },
                new object[] { 272, 2, 10, System.Text.Encoding.ASCII.GetBytes("DSLR-A700\0") },
                Entry(330, 4, subIfd));
            int subStart = 8 + ifd0(0).Length;
            Func<int, byte[]> rawIfd = strips => Ifd(subStart, Entry(256, 4, 8), Entry(257, 4, 8), Entry(258, 3, 12),
                Entry(259, 3, 1), Entry(262, 3, 32803), Entry(273, 4, strips), Entry(277, 3, 1), Entry(279, 4, raw.Length));
            int pixels = subStart + rawIfd(0).Length;
            MemoryStream file = new MemoryStream();
            file.Write(new byte[] { 0x49, 0x49, 42, 0, 8, 0, 0, 0 }, 0, 8);
            foreach (byte[] part in new[] { ifd0(subStart), rawIfd(pixels), raw })
            {
                file.Write(part, 0, part.Length);
            }

            // Behind the Canon filter, as the library registers them: it reads the file as TIFF, finds
            // no image in its first directory and throws, which is its "not mine".
            ImGearFileFormats.Filters.Insert(0, new ImageGear.Formats.CameraRaw.RawSony());
            ImGearFileFormats.Filters.Insert(0, new RawCanon());
            file.Position = 0;
            Assert.IsType<ImageGear.Formats.CameraRaw.RawSony>(ImGearFileFormats.Detect(file));
            ImGearEvaluationManager.Mode = ImGearEvaluationMode.Watermark;
            ImGearEvaluationManager.Initialize();
            ImGearPage page;
            try
            {
                page = ImGearFileFormats.LoadPage(file, 0);
            }
            finally
            {
                ImGearLicense.D(null);
            }
            Assert.Equal(3, page.DIB.ChannelCount);
            ImGearPixel pixel = page.DIB.GetPixelCopy(3, 4);
            int red = pixel[0] & 0xFFFF, green = pixel[1] & 0xFFFF, blue = pixel[2] & 0xFFFF;
            Assert.InRange(green, 20000, 65000);
            Assert.Equal(green, red);
            Assert.Equal(green, blue);
        }
    }
}
