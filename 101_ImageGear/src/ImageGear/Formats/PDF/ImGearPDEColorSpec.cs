using System;

namespace ImageGear.Formats.PDF
{
    /// <summary>A colour of the graphic state: its colour space and its value in that space.</summary>
    public sealed class ImGearPDEColorSpec : IDisposable
    {
        public ImGearPDEColorSpace Space;

        public ImGearPDEColorValue Value = new ImGearPDEColorValue();

        public void Dispose()
        {
        }
    }
}
