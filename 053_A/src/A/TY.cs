using System.IO;
using ImageGear.Core;
using ImageGear.Formats;

namespace A
{
    /// <summary>
    /// A raster page encoded as a BMP file (M), for WPF to decode into a bitmap; it is written by
    /// the BMP filter the program has registered.
    /// </summary>
    internal class TY
    {
        private readonly byte[] data;

        public TY(ImGearRasterPage page)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                ImGearFileFormats.SavePage(page, stream, 0, ImGearSavingModes.OVERWRITE, ImGearSavingFormats.BMP);
                data = stream.ToArray();
            }
        }

        public byte[] M
        {
            get { return data; }
        }
    }
}
