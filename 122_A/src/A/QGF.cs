using System;
using System.IO.Packaging;
using ImageGear.Formats;

namespace A
{
    /// <summary>
    /// The XPS metadata tags: one a core property of the package (PackageProperties), by its
    /// property name, numbered from 1 in the order of the names.
    /// </summary>
    internal static class QGF
    {
        internal static readonly VDF[] H = CreateTags();

        private static VDF[] CreateTags()
        {
            string[] names = Array.ConvertAll(typeof(PackageProperties).GetProperties(), property => property.Name);
            Array.Sort(names, StringComparer.Ordinal);
            VDF[] tags = new VDF[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                tags[i] = new VDF(ImGearMetadataFormats.XPS, i + 1, "", names[i], "");
            }
            return tags;
        }
    }
}
