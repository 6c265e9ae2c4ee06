using System;
using System.Globalization;
using System.Collections.Generic;
using ImageGear.Core;
using ImageGear.Formats;
using MUD = A.MUD;

namespace ImageGear.Formats.XMP
{
    /// <summary>
    /// This class represents a color used by the PC or an object being described. 
    /// </summary>
    public class ImGearXMPColorant : ImGearXMPStructure
    {
        /// <summary>
        /// Represents the XMP namespace URI that indicates that we want to use a colorant.
        /// </summary>
        internal const string g_szNamespaceURI = "http://ns.adobe.com/xap/1.0/g/";

        /// <summary>
        /// Represents the XMP namespace prefix tied to XMP namespace URI to colorant.
        /// </summary>
        internal const string g_szNamespacePrefix = "xapG";

        /// <summary>
        /// swatchName
        /// </summary>
        private ImGearXMPString swatchName;

        /// <summary>
        /// mode
        /// </summary>
        private ImGearXMPString mode;

        /// <summary>
        /// type
        /// </summary>
        private ImGearXMPString type;

        /// <summary>
        /// Float with values from 0-100
        /// </summary>
        private ImGearXMPReal cyan;

        /// <summary>
        /// Float with values from 0-100
        /// </summary>
        private ImGearXMPReal magenta;

        /// <summary>
        /// Float with values from 0-100
        /// </summary>
        private ImGearXMPReal yellow;

        /// <summary>
        /// Float with values from 0-100
        /// </summary>
        private ImGearXMPReal black;

        /// <summary>
        /// Integer with values from 0-255
        /// </summary>
        private ImGearXMPInteger red;

        /// <summary>
        /// Integer with values from 0-255
        /// </summary>
        private ImGearXMPInteger green;

        /// <summary>
        /// Integer with values from 0-255
        /// </summary>
        private ImGearXMPInteger blue;

        /// <summary>
        /// Float with values from 0-100
        /// </summary>
        private ImGearXMPReal cieL;

        /// <summary>
        /// Integer with values from 0-255
        /// </summary>
        private ImGearXMPInteger cieA;

        /// <summary>
        /// Integer with values from 0-255
        /// </summary>
        private ImGearXMPInteger cieB;

        /// <summary>
        /// Creates a colorant with undefined color values.
        /// </summary>
        public ImGearXMPColorant()
            : base()
        {}

        /// <summary>
        /// Constructs a colorant from the given XMP serialized properties.
        /// </summary>
        /// <param name="elements">XMP serialized properties.</param>
        internal ImGearXMPColorant(ImGearXMPKeyValue[] elements)
            : base(elements)
        {}

        /// <summary>
        /// Returns the colorant name. To import custom colors, simply create an ImGearXMPColorant and set this name
        /// to a value defined by the custom color model in use.
        /// </summary>
        public ImGearXMPString SwatchName
        {
            get
            {
                return this.swatchName;
            }
            set
            {
                this.swatchName = value;
            }
        }

        /// <summary>
        /// Returns the color mode represented by the structure.
        /// </summary>
        public ImGearXMPString Mode
        {
            get
            {
                return this.mode;
            }
            set
            {
                this.mode = value;
            }
        }

        /// <summary>
        /// Returns the colorant type: PROCESS or SPOT.
        /// </summary>
        public ImGearXMPString Type
        {
            get
            {
                return this.type;
            }
            set
            {
                this.type = value;
            }
        }

        /// <summary>
        /// Returns the cyan C value of the CMYK colorant. Available when the colorant mode is CMYK.
        /// </summary>
        public ImGearXMPReal Cyan
        {
            get
            {
                return this.cyan;
            }
            set
            {
                this.cyan = value;
            }
        }

        /// <summary>
        /// Returns the magenta M value of the CMYK colorant. Available when the colorant mode is CMYK.
        /// </summary>
        public ImGearXMPReal Magenta
        {
            get
            {
                return this.magenta;
            }
            set
            {
                this.magenta = value;
            }
        }

        /// <summary>
        /// Returns the yellow Y value of the CMYK colorant. Available when the colorant mode is CMYK.
        /// </summary>
        public ImGearXMPReal Yellow
        {
            get
            {
                return this.yellow;
            }
            set
            {
                this.yellow = value;
            }
        }

        /// <summary>
        /// Returns the black K value of the CMYK colorant. Available when the colorant mode is CMYK.
        /// </summary>
        public ImGearXMPReal Black
        {
            get
            {
                return this.black;
            }
            set
            {
                this.black = value;
            }
        }

        /// <summary>
        /// Returns the red component of the RGB colorant. Available when the colorant mode is RGB.
        /// </summary>
        public ImGearXMPInteger Red
        {
            get
            {
                return this.red;
            }
            set
            {
                this.red = value;
            }
        }

        /// <summary>
        /// Returns the green component of the RGB colorant. Available when the colorant mode is RGB.
        /// </summary>
        public ImGearXMPInteger Green
        {
            get
            {
                return this.green;
            }
            set
            {
                this.green = value;
            }
        }

        /// <summary>
        /// Returns the blue component of the RGB colorant. Available when the colorant mode is RGB.
        /// </summary>
        public ImGearXMPInteger Blue
        {
            get
            {
                return this.blue;
            }
            set
            {
                this.blue = value;
            }
        }

        /// <summary>
        /// Returns the CIE L* value of the LAB colorant. Available when the colorant mode is LAB.
        /// </summary>
        public ImGearXMPReal L
        {
            get
            {
                return this.cieL;
            }
            set
            {
                this.cieL = value;
            }
        }

        /// <summary>
        /// Returns the CIE a* value of the LAB colorant. Available when the colorant mode is LAB.
        /// </summary>
        public ImGearXMPInteger A
        {
            get
            {
                return this.cieA;
            }
            set
            {
                this.cieA = value;
            }
        }

        /// <summary>
        /// Returns the CIE b* value of the LAB colorant. Available when the colorant mode is LAB.
        /// </summary>
        public ImGearXMPInteger B
        {
            get
            {
                return this.cieB;
            }
            set
            {
                this.cieB = value;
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
            // Properties may come in any order. Entries without an element name are skipped,
            // unknown names are ignored, and a repeated name keeps the last value.
            for (int i = 0; i < serializedProperites.Length; ++i)
            {
                string element = serializedProperites[i].Key;
                if (null == element)
                {
                    continue;
                }

                if (element == MUD.B(4924))
                {
                    // A value that fails to parse stores null, which clears the field rather than
                    // keeping an earlier value.
                    swatchName =
                        ImGearXMPString.Parse(serializedProperites[i].Value);
                }
                else if (element == MUD.B(4945))
                {
                    mode =
                        ImGearXMPString.Parse(serializedProperites[i].Value);
                }
                else if (element == MUD.B(2402))
                {
                    type =
                        ImGearXMPString.Parse(serializedProperites[i].Value);
                }
                else if (element == MUD.B(4954))
                {
                    cyan =
                        ImGearXMPReal.Parse(serializedProperites[i].Value);
                }
                else if (element == MUD.B(4963))
                {
                    magenta =
                        ImGearXMPReal.Parse(serializedProperites[i].Value);
                }
                else if (element == MUD.B(4978))
                {
                    yellow =
                        ImGearXMPReal.Parse(serializedProperites[i].Value);
                }
                else if (element == MUD.B(4991))
                {
                    black =
                        ImGearXMPReal.Parse(serializedProperites[i].Value);
                }
                else if (element == MUD.B(5002))
                {
                    red =
                        ImGearXMPInteger.Parse(serializedProperites[i].Value);
                }
                else if (element == MUD.B(5009))
                {
                    green =
                        ImGearXMPInteger.Parse(serializedProperites[i].Value);
                }
                else if (element == MUD.B(5020))
                {
                    blue =
                        ImGearXMPInteger.Parse(serializedProperites[i].Value);
                }
                else if (element == MUD.B(2662))
                {
                    cieL =
                        ImGearXMPReal.Parse(serializedProperites[i].Value);
                }
                else if (element == MUD.B(393))
                {
                    cieA =
                        ImGearXMPInteger.Parse(serializedProperites[i].Value);
                }
                else if (element == MUD.B(2656))
                {
                    cieB =
                        ImGearXMPInteger.Parse(serializedProperites[i].Value);
                }
            }
        }

        /// <summary>
        /// Converts this structure to the array of XMP serialized properties.
        /// </summary>
        /// <returns>An array of XMP serialized properties.</returns>
        internal override ImGearXMPKeyValue[] GetKeyValues()
        {
            // Only the fields that are set are written, in a fixed order, using the same names
            // Parse matches.
            List<ImGearXMPKeyValue> elements = new List<ImGearXMPKeyValue>();

            if (null != swatchName)
            {
                elements.Add(new ImGearXMPKeyValue(MUD.B(4924),
                    swatchName.Value.ToString()));
            }
            if (null != mode)
            {
                elements.Add(new ImGearXMPKeyValue(MUD.B(4945),
                    mode.Value.ToString()));
            }
            if (null != type)
            {
                elements.Add(new ImGearXMPKeyValue(MUD.B(2402),
                    type.Value.ToString()));
            }
            if (null != cyan)
            {
                // Reals are written in the invariant culture, which Parse reads back with.
                elements.Add(new ImGearXMPKeyValue(MUD.B(4954),
                    cyan.Value.ToString(CultureInfo.InvariantCulture)));
            }
            if (null != magenta)
            {
                elements.Add(new ImGearXMPKeyValue(MUD.B(4963),
                    magenta.Value.ToString(CultureInfo.InvariantCulture)));
            }
            if (null != yellow)
            {
                elements.Add(new ImGearXMPKeyValue(MUD.B(4978),
                    yellow.Value.ToString(CultureInfo.InvariantCulture)));
            }
            if (null != black)
            {
                elements.Add(new ImGearXMPKeyValue(MUD.B(4991),
                    black.Value.ToString(CultureInfo.InvariantCulture)));
            }
            if (null != red)
            {
                elements.Add(new ImGearXMPKeyValue(MUD.B(5002),
                    red.Value.ToString()));
            }
            if (null != green)
            {
                elements.Add(new ImGearXMPKeyValue(MUD.B(5009),
                    green.Value.ToString()));
            }
            if (null != blue)
            {
                elements.Add(new ImGearXMPKeyValue(MUD.B(5020),
                    blue.Value.ToString()));
            }
            if (null != cieL)
            {
                elements.Add(new ImGearXMPKeyValue(MUD.B(2662),
                    cieL.Value.ToString(CultureInfo.InvariantCulture)));
            }
            if (null != cieA)
            {
                elements.Add(new ImGearXMPKeyValue(MUD.B(393),
                    cieA.Value.ToString()));
            }
            if (null != cieB)
            {
                elements.Add(new ImGearXMPKeyValue(MUD.B(2656),
                    cieB.Value.ToString()));
            }

            // Returns null rather than an empty array when no field is set.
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
