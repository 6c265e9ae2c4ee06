using System;
using System.Globalization;
using System.Collections.Generic;
using MUD = A.MUD;

namespace ImageGear.Formats.XMP
{
    /// <summary>
    /// This class is used to store the dimensions of an object.
    /// </summary>
    public class ImGearXMPDimensions : ImGearXMPStructure
    {
        /// <summary>
        /// Represents the XMP namespace URI that indicates that we want to use a dimensions description.
        /// </summary>
        internal const string g_szNamespaceURI = "http://ns.adobe.com/xap/1.0/sType/Dimensions#";

        /// <summary>
        /// Represents the XMP namespace prefix tied to XMP namespace URI to dimensions description.
        /// </summary>
        internal const string g_szNamespacePrefix = "stDim";

        /// <summary>
        /// w
        /// </summary>
        private ImGearXMPReal width;

        /// <summary>
        /// h
        /// </summary>
        private ImGearXMPReal height;

        /// <summary>
        /// unit
        /// </summary>
        private ImGearXMPString unit;

        /// <summary>
        /// Creates a dimensions with undefined values.
        /// </summary>
        public ImGearXMPDimensions()
            : base()
        {}

        /// <summary>
        /// Constructs a dimensions from the given XMP serialized properties.
        /// </summary>
        /// <param name="elements">XMP serialized properties.</param>
        internal ImGearXMPDimensions(ImGearXMPKeyValue[] elements)
            : base(elements)
        {}

        /// <summary>
        /// Returns the width of an object.
        /// </summary>
        public ImGearXMPReal Width
        {
            get
            {
                return this.width;
            }
            set
            {
                width = value;
            }
        }

        /// <summary>
        /// Returns the height of an object.
        /// </summary>
        public ImGearXMPReal Height
        {
            get
            {
                return this.height;
            }
            set
            {
                height = value;
            }
        }

        /// <summary>
        /// Returns the unit for measuring the width and height of an object.
        /// </summary>
        public ImGearXMPString Unit
        {
            get
            {
                return this.unit;
            }
            set
            {
                unit = value;
            }
        }

        /// <summary>
        /// Parses a structure from a string representation.
        /// </summary>
        /// <param name="str">String representation of the XMP structure.</param>
        internal void Parse(string str)
        {}

        /// <summary>
        /// Parses structure from XMP serialized properties.
        /// </summary>
        /// <param name="serializedProperites">XMP serialized properties.</param>
        internal override void SetKeyValues(ImGearXMPKeyValue[] serializedProperites)
        {
            // Entries may come in any order. Entries without a name are skipped, and a repeated
            // name keeps the last value.
            for (int i = 0; i < serializedProperites.Length; ++i)
            {
                string element = serializedProperites[i].Key;
                if (null == element)
                {
                    continue;
                }

                if (element == MUD.B(5029))
                {
                    // Text that is not a number stores null and clears any earlier width.
                    width =
                        ImGearXMPReal.Parse(serializedProperites[i].Value);
                }
                else if (element == MUD.B(5032))
                {
                    height =
                        ImGearXMPReal.Parse(serializedProperites[i].Value);
                }
                else if (element == MUD.B(5035))
                {
                    unit =
                        ImGearXMPString.Parse(serializedProperites[i].Value);
                }
            }
        }

        /// <summary>
        /// Converts this structure to the array of XMP serialized properties.
        /// </summary>
        /// <returns>An array of XMP serialized properties.</returns>
        internal override ImGearXMPKeyValue[] GetKeyValues()
        {
            // Only set fields are written, using the same element names Parse matches.
            List<ImGearXMPKeyValue> elements = new List<ImGearXMPKeyValue>();

            if (null != width)
            {
                elements.Add(new ImGearXMPKeyValue(MUD.B(5029),
                    width.Value.ToString(CultureInfo.InvariantCulture)));
            }
            if (null != height)
            {
                elements.Add(new ImGearXMPKeyValue(MUD.B(5032),
                    height.Value.ToString(CultureInfo.InvariantCulture)));
            }
            if (null != unit)
            {
                elements.Add(new ImGearXMPKeyValue(MUD.B(5035),
                    unit.Value.ToString()));
            }

            // Returns null when width, height and unit are all unset.
            if (elements.Count > 0)
            {
                return elements.ToArray();
            }
            else
            {
                return null;
            }
        }
    }
}
