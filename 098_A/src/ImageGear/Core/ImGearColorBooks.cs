using System.Collections.Generic;

namespace ImageGear.Core
{
    /// <summary>
    /// The colour books known to the library, by vendor. No book data ships with this build, so
    /// Get finds none and spot channels stay without a colour (their readers warn of it).
    /// </summary>
    public static class ImGearColorBooks
    {
        private static readonly Dictionary<ImGearSpotColorVendorID, ImGearColorBook> books = new Dictionary<ImGearSpotColorVendorID, ImGearColorBook>();

        /// <summary>Returns the vendor's book, or null when it is not known.</summary>
        public static ImGearColorBook Get(ImGearSpotColorVendorID vendorID)
        {
            ImGearColorBook book;
            return books.TryGetValue(vendorID, out book) ? book : null;
        }

        /// <summary>Returns the vendors whose books hold the same colours; none are known.</summary>
        public static ImGearSpotColorVendorID[] GetSynonyms(ImGearSpotColorVendorID vendorID)
        {
            return new ImGearSpotColorVendorID[0];
        }
    }
}
