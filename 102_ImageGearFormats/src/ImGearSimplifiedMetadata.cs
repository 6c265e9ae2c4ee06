using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Formats.XMP;
using ImageGear.Formats.XMP.EXIF;
using ImageGear.Formats.XMP.IPTC;
using ImageGear.Formats.XMP.Dublin;

namespace ImageGear.Formats
{
    //--------------------------------------------------------------------------
    // The ImGearSimplifiedMetadata class is a container for static methods used
    // to initialize the "simplified" metadata interface.
    //
    public class ImGearSimplifiedMetadata
    {
        //----------------------------------------------------------------------
        // Initialize to register all simplified metadata.
        //
        private ImGearSimplifiedMetadata() { }
        /// <summary>
        /// Validates the licence before any filter is inserted, so if validation throws, the filter
        /// list stays as it was.
        /// </summary>
        public static void Initialize()
        {
            //------------------------------------------------------------------
            // Verify the license key.
            //
            ImGearLicense.Validate(ImGearProducts.ImGear, "LICENSE_KEY_PLACEHOLDER");

            //------------------------------------------------------------------
            // Insert the "simplified" metadata filters.
            //
            ImGearFileFormats.Filters.Insert(new ImGearSimplifiedXMPFilter());
            // The filters are inserted in a fixed order: XMP, TIFF, EXIF, DOC. Where Insert places
            // each one decides which filter the list tries first, so reordering these lines can
            // change which filter handles a file.
            ImGearFileFormats.Filters.Insert(new ImGearSimplifiedTIFFFilter());
            ImGearFileFormats.Filters.Insert(new ImGearSimplifiedEXIFFilter());
            ImGearFileFormats.Filters.Insert(new ImGearSimplifiedDOCFilter());
        }
    }
}
