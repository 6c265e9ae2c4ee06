using System;

namespace ImageGear.Formats
{
    /// <summary>Settings for loading a page.</summary>
    public class ImGearLoadOptions
    {
        public ImGearLoadOptions()
        {
        }

        /// <summary>The format to load the stream as; UNKNOWN lets the registry detect it.</summary>
        public ImGearFormats Format { get; set; }

        /// <summary>Whether XMP packets are parsed into the metadata tree.</summary>
        public bool ParseXMP { get; set; }
    }

    /// <summary>Settings for saving a page.</summary>
    public class ImGearSaveOptions
    {
        public ImGearSaveOptions()
        {
        }

        /// <summary>How far the pixels may be converted to fit the format.</summary>
        public ImGearRasterConversionModes ConversionMode { get; set; }

        /// <summary>The colour space the pixels are converted to before saving; NONE keeps the page's own.</summary>
        public ImageGear.Core.ImGearColorSpaceIDs ForceColorspace { get; set; }

        /// <summary>The thumbnail written with the page.</summary>
        public ImGearThumbnailSaveOptions Thumbnail { get; set; } = new ImGearThumbnailSaveOptions();

        /// <summary>New default settings.</summary>
        internal static ImGearSaveOptions H
        {
            get { return new ImGearSaveOptions(); }
        }
    }
}
