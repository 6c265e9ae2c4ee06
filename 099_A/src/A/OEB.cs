using ImageGear.Core;
using ImageGear.Formats;
using System;
using System.Collections;
using System.IO;

namespace A
{
    class OEB : KY
    {
        public struct ImgHeader
        {
            public int OffBits;
            public int lWidth;//width of the image in pixels
            public UInt16 OffX;
            public ImGearCompressions Compression;
            public ImGearResolution ImageResolution;
            public int YPos;
            public Int64 ImgPos;
        }

        public class ImgInfo : HY
        {
            public ImgHeader Header;

            public ImgInfo()
            {
            }

            public override ImGearCompressions Compression
            {
                get
                {
                    return ImGearCompressions.G3RLE;
                }
            }
        }

        public class ImgFormatParams : CY
        {
            public ImgFormatParams()
            {
            }
        }

        public OEB()
        {
            InitMembers();
        }
        private void InitMembers()
        {
            base.Format = ImGearFormats.IMG;
            c_sh_info = JMB.B(0x1);
            c_sh_Signature = JMB.B(0x1);
            cINSize = JMB.B(8);
        }
        public override int GetScore(FileStreamX A, CY B)
        {
            return 1;
        }
        public override void Load(ImGearRasterPage A, FileStreamX B, HY C)
        {
            ImgInfo imgInfo = (ImgInfo)C;

            B.Seek(imgInfo.Header.YPos - imgInfo.Header.ImgPos, SeekOrigin.Current);

            // call util routine to do the work
            XZB pXZB = new XZB(false, false);
            pXZB.Read(B, 0, A.DIB, (int)imgInfo.Header.OffBits, 0);

            return;
        }
        bool CheckDigit(byte b)
        {
            if (48 <= b && b <= 57)
            {
                return true;
            }
            return false;
        }
        bool SignatureCompare(byte[] header, byte[] signature)
        {
            bool bRet = true;
            for (int i = 0; i < signature.Length && bRet != false; i++)
            {
                if (header[i] != signature[i])
                {
                    bRet = false;
                }
            }

            return bRet;
        }
        public override HY LoadInfo(FileStreamX A, int B, bool C, CY D)
        {
            A.ByteOrder = ByteOrder.LittleEndian;

            ImgInfo imgInfo = new ImgInfo();
            imgInfo.Header.OffX = 0;
            imgInfo.Header.ImageResolution = new ImGearResolution();

            long s = A.Seek(8, SeekOrigin.Current);
            A.Seek(20, SeekOrigin.Current);

            byte[] version = A.ReadBytes(8);
            if (NQ.E(8, version, 0) == JMB.B(0x13))
            {
                imgInfo.Header.Compression = ImGearCompressions.G3RLE;
            }
            else
            {
                ImGearException.ThrowError(ImGearErrorCodes.INVALID_COMPRESSION, JMB.B(36), (int)ImGearFormats.IMG, (int)imgInfo.Header.Compression);
            }

            s = A.Seek(8, SeekOrigin.Current);

            //Read Important header 
            imgInfo.Header.lWidth = A.ReadInt32();
            imgInfo.Header.OffBits = A.ReadInt32();
            if (imgInfo.Header.lWidth <= 0 || imgInfo.Header.OffBits <= 0)
            {
                throw new InvalidDataException("Invalid image dimensions.");
            }

            s = A.Seek(4, SeekOrigin.Current);

            //options for dpi
            byte[] optionforDPI = A.ReadBytes(4);
            if (optionforDPI[0] == 'i' && optionforDPI[1] == 'n')
            {
                imgInfo.Header.ImageResolution.Units = ImGearResolutionUnits.INCHES;
            }
            else
            {
                imgInfo.Header.ImageResolution.Units = ImGearResolutionUnits.NO_ABS;
            }
            imgInfo.Header.ImageResolution.XNumerator = A.ReadInt32();
            imgInfo.Header.ImageResolution.XDenominator = 1;
            imgInfo.Header.ImageResolution.YNumerator = A.ReadInt32();
            imgInfo.Header.ImageResolution.YDenominator = 1;

            s = A.Seek(4, SeekOrigin.Current);

            //Read YPos
            imgInfo.Header.YPos = A.ReadInt32();

            imgInfo.Header.ImgPos = A.Position;

            imgInfo.ColorTable = new ImGearRGBQuad[2];
            imgInfo.ColorTable[0].Red = imgInfo.ColorTable[0].Green = imgInfo.ColorTable[0].Blue = 0;
            imgInfo.ColorTable[1].Red = imgInfo.ColorTable[1].Green = imgInfo.ColorTable[1].Blue = 255;

            imgInfo.ColorTable[0].Reserved = imgInfo.ColorTable[1].Reserved = 0;

            return imgInfo;
        }
        public override bool DetectFormat(FileStreamX A)
        {
            if (!A.CanRead(8))
            {
                return false;
            }
            byte[] signature = A.ReadBytes(8);
            if (NQ.E(8, signature, 0) == JMB.B(121))
            {
                return true;
            }
            return false;
        }
        public override CY CreateFormatParams()
        {
            ImgFormatParams formatParams = new ImgFormatParams();
            return formatParams;
        }
        public override ImGearRasterPage GetSpecificImagePixels(HY A)
        {
            ImgInfo imgInfo = (ImgInfo)A;

            int[] iBitsPerSample = new int[] { 1 };
            ImGearRasterPage aptrRasterPageDest = new ImGearRasterPage(
                    imgInfo.Header.lWidth, imgInfo.Header.OffBits,
                    new ImGearColorSpace(ImGearColorSpaceIDs.I),
                    iBitsPerSample,
                    false);

            aptrRasterPageDest.DIB.ImageResolution = imgInfo.Header.ImageResolution;

            return aptrRasterPageDest;
        }
        public override void Save(ImGearRasterPage A, FileStreamX B, int iImageToSave, ImGearCompressions imCompression, ImGearSavingModes imSavingMode, ImGearSaveOptions imSaveOptions, CY imHeaderInfo)
        {
        }
        public override FX QuerySavingCapabilities(ImGearRasterPage A, CY B, ImGearCompressions imCompr, ImGearSaveOptions imSaveOpts, bool imColorChange)
        {
            ArrayList alOptions = new ArrayList();
            alOptions.Add(new MX(ImGearColorSpaceIDs.Gy, (int)1, 0, null));
            FX pCaps;
            pCaps = OX.Initialize(A, alOptions, imSaveOpts, imColorChange);
            return pCaps;
        }
    };


    public class AssemblyInfoAttribute : System.Attribute
    {
        public AssemblyInfoAttribute(String str)
        {
        }
    }
}
