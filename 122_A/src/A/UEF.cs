/*
 * Copies the properties of an Office Open XML package to and from a metadata tree by reflection.
 * Tree tags are matched to PackageProperties property names through the mapping entries inherited
 * from WDF. B reads properties into new leaves; G writes leaf values back. Only entries and leaves
 * with the OfficeOpenXML format take part.
 */
namespace A
{
    using ImageGear.Core;
    using ImageGear.Formats;
    using System;
    using System.IO.Packaging;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Security;

    internal class UEF : WDF
    {
        public UEF()
        {
        }

        /// <summary>
        /// Adds one leaf per OfficeOpenXML entry even when the named property does not exist or is
        /// null; such leaves hold an empty string.
        /// </summary>
        public void B(PackageProperties properties, ImGearMetadataTree tree)
        {
            Type type = typeof(PackageProperties);
            foreach (VDF entry in base.A)
            {
                PropertyInfo property;
                int index;
                VDF current = entry;
                if (current.H == ImGearMetadataFormats.OfficeOpenXML)
                {
                    object value = null;
                    property = type.GetProperty(current.J);
                    if (property != null)
                    {
                        value = property.GetValue(properties, null);
                    }
                    if (value == null)
                    {
                        value = string.Empty;
                    }
                    ImGearNativeDataTypes dataType = WDF.I(value);
                    index = tree.Children.Add(new ImGearMetadataLeaf(current.H, current.K, value, dataType, current.I));
                }
            }
        }

        public void G(ImGearMetadataTree tree, PackageProperties properties)
        {
            Type type = typeof(PackageProperties);
            // The foreach casts every child to ImGearMetadataLeaf, so a tree holding any other
            // node type throws InvalidCastException.
            foreach (ImGearMetadataLeaf leaf in tree.Children)
            {
                VDF entry;
                object value;
                PropertyInfo property;
                if (leaf.Format == ImGearMetadataFormats.OfficeOpenXML)
                {
                    entry = this.H(string.Empty, leaf.Format, leaf.Tag);
                    if (entry != null)
                    {
                        value = leaf.Data;
                        // Empty strings are skipped, so the empty strings B writes for null
                        // properties are not written back.
                        if (!(value is string) || ((string)value != string.Empty))
                        {
                            property = type.GetProperty(entry.J);
                            if (property != null)
                            {
                                // SetValue throws when the value's type does not fit the property,
                                // for instance a string given for a DateTime? property.
                                property.SetValue(properties, value, null);
                            }
                        }
                    }
                }
            }
        }
    }
}
