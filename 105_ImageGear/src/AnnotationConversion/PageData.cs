using System;
using ImageGear.Core;
using ImageGear.Formats;

namespace AnnotationConversion
{
    /// <summary>
    /// The image of an image mark in the legacy binary format, kept as an LZW TIFF file.
    /// </summary>
    internal class PageData : SerialValue
    {
        public ImGearPage Page;

        public static PageData Read(BinaryPageStream st, uint length)
        {
            PageData obj = new PageData();
            using (BinaryPageStream image = BinaryPageStream.FromBytes(st.ReadBytes((int)length)))
            {
                obj.Page = ImGearFileFormats.LoadPage(image, 0);
            }
            return obj;
        }

        public override void WriteTo(BinaryPageStream st)
        {
            ImGearFileFormats.SavePage(Page, st, 0, ImGearSavingModes.OVERWRITE, ImGearSavingFormats.TIF_LZW);
        }
    }
}
