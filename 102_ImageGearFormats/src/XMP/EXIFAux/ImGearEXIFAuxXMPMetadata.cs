/*
 * Wraps the EXIF auxiliary schema node named "EXIFAuxMetadata" as a typed object over a metadata
 * tree. OC finds that child below a parent tree and PC replaces it. Lens and SerialNumber read and
 * write single values through the base class's IB and JB, by key name.
 */
using System.Collections.Generic;

using ImageGear.Core;

namespace ImageGear.Formats.XMP.EXIFAux
{
    public class ImGearEXIFAuxXMPMetadata : ImGearXMPFormatMetadata
    {
        internal ImGearEXIFAuxXMPMetadata(ImGearMetadataTree tree)
            : base(tree)
        { }

        public ImGearEXIFAuxXMPMetadata()
            : base()
        { }

        private static string MetadataName = "EXIFAuxMetadata";
        private static string MetadataNamespace = "http://ns.adobe.com/exif/1.0/aux/";
        internal string G
        {
            get { return MetadataName; }
        }
        internal string H
        {
            get { return MetadataNamespace; }
        }

        internal override string SchemaNamespace
        {
            get { return H; }
        }

        internal override string SchemaPrefix
        {
            get { return G; }
        }
        /// <summary>
        /// Returns null when the parent has no child under this name; otherwise reuses the wrapper
        /// cached on child.T, so repeated gets return the same instance.
        /// </summary>
        internal static ImGearEXIFAuxXMPMetadata OC(ImGearMetadataTree parent)
        {
            ImGearMetadataTree child = parent.Children.M(ImGearEXIFAuxXMPMetadata.MetadataName);
            if (child != null)
            {
                if( (child.T == null) || !(child.T is ImGearEXIFAuxXMPMetadata) )
                {
                    child.T = new ImGearEXIFAuxXMPMetadata(child);
                }
                return (ImGearEXIFAuxXMPMetadata)child.T;
            }
            return null;
        }
        /// <summary>
        /// Passing null only removes the existing child. A non-null object must have a tree named
        /// "EXIFAuxMetadata"; otherwise ImGearException.ThrowError is called with BadArgument
        /// before the removal step.
        /// </summary>
        internal static void PC(ImGearMetadataTree parent, ImGearEXIFAuxXMPMetadata metadata)
        {
            if (metadata != null && metadata.I.Name != ImGearEXIFAuxXMPMetadata.MetadataName)
            {
                ImGearException.ThrowError(ImGearErrorCodes.BadArgument,
                        "The name or namespace of the passed in object did not match the name or namespace of the requested child.");
            }
            // Removing by name before adding keeps the new tree from sitting beside an older child
            // of the same name.
            parent.Children.Remove(ImGearEXIFAuxXMPMetadata.MetadataName);
            if (metadata != null)
            {
                int index = parent.Children.Add(metadata.I);
            }
        }
        public ImGearXMPString Lens
        {
            // The same key string "Lens" is used for get and set; the cast expects IB to return an
            // ImGearXMPString or null for it.
            get { return (ImGearXMPString)IB("Lens"); }
            set { JB("Lens", value); }
        }
        public ImGearXMPString SerialNumber
        {
            get { return (ImGearXMPString)IB("SerialNumber"); }
            set { JB("SerialNumber", value); }
        }
    }
}
