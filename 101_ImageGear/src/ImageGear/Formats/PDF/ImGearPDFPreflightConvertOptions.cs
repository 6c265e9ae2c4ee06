using System;
using System.Runtime.InteropServices;
using ImageGear.Core;

namespace ImageGear.Formats.PDF
{
    /// <summary>What a preflight conversion makes the document conform to: a profile, with the colour profile of its output intent.</summary>
    public sealed class ImGearPDFPreflightConvertOptions : ImGearPDFObject
    {
        [DllImport("igPDF21nu.dll")]
        private static extern IntPtr CPDFPreflightConvertOptions_Create(ImGearPDFPreflightProfile profile);

        [DllImport("igPDF21nu.dll")]
        private static extern void CPDFPreflightConvertOptions_Delete(IntPtr options);

        private readonly ImGearPDFPreflightProfile profile;

        public ImGearPDFPreflightConvertOptions(ImGearPDFPreflightProfile profile)
        {
            this.profile = profile;
            try
            {
                C = CPDFPreflightConvertOptions_Create(profile);
            }
            catch (Exception ex)
            {
                RB(ex);
            }
        }

        public ImGearPDFPreflightProfile Profile
        {
            get { return profile; }
        }

        /// <summary>The colour profile of the output intent, or null.</summary>
        public ImGearColorProfile OutputIntentColorProfile { get; set; }

        internal override void PB()
        {
            CPDFPreflightConvertOptions_Delete(C);
        }
    }
}
