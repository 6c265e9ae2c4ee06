using System;
using System.Collections.Generic;
using MUD = A.MUD;

namespace ImageGear.Formats.XMP
{
    /// <summary>
    /// Information about a font that is used in a PDF file represented by this XMP packet.
    /// </summary>
    public class ImGearXMPFont : ImGearXMPStructure
    {
        /// <summary>
        /// Represents the XMP namespace URI that indicates that we want to import
        /// font information.
        /// </summary>
        internal const string g_szNamespaceURI = "http:ns.adobe.com/xap/1.0/sType/Font#";

        /// <summary>
        /// Represents the XMP namespace prefix tied to XMP namespace URI to font information.
        /// </summary>
        internal const string g_szNamespacePrefix = "stFnt";

        /// <summary>
        /// fontName
        /// </summary>
        private ImGearXMPString fontName;

        /// <summary>
        /// fontFamily
        /// </summary>
        private ImGearXMPString fontFamily;

        /// <summary>
        /// fontFace
        /// </summary>
        private ImGearXMPString fontFace;

        /// <summary>
        /// fontType
        /// </summary>
        private ImGearXMPString fontType;

        /// <summary>
        /// versionString
        /// </summary>
        private ImGearXMPString versionString;

        /// <summary>
        /// composite
        /// </summary>
        private ImGearXMPBoolean composite;

        /// <summary>
        /// fontFileName
        /// </summary>
        private ImGearXMPString fontFileName;

        /// <summary>
        /// childFontFiles
        /// </summary>
        private ImGearXMPSeq<ImGearXMPString> childFontFiles;

        /// <summary>
        /// Creates a font with undefined values.
        /// </summary>
        public ImGearXMPFont()
            : base()
        {}

        /// <summary>
        /// Constructs a font from the given XMP serialized properties.
        /// </summary>
        /// <param name="elements">XMP serialized properties.</param>
        internal ImGearXMPFont(ImGearXMPKeyValue[] elements)
            : base(elements)
        {}

        /// <summary>
        /// Returns the name of a font designed to display the text.
        /// </summary>
        public ImGearXMPString FontName
        {
            get
            {
                return this.fontName;
            }
            set
            {
                this.fontName = value;
            }
        }

        /// <summary>
        /// Returns generic or specific family name of the font.
        /// </summary>
        public ImGearXMPString FontFamily
        {
            get
            {
                return this.fontFamily;
            }
            set
            {
                this.fontFamily = value;
            }
        }

        /// <summary>
        /// Returns specific name of the font face.
        /// </summary>
        public ImGearXMPString FontFace
        {
            get
            {
                return this.fontFace;
            }
            set
            {
                this.fontFace = value;
            }
        }

        /// <summary>
        /// Returns the type of font.
        /// </summary>
        public ImGearXMPString FontType
        {
            get
            {
                return this.fontType;
            }
            set
            {
                this.fontType = value;
            }
        }

        /// <summary>
        /// Returns the version number of the font, beginning with the "Version" prefix.
        /// </summary>
        public ImGearXMPString VersionString
        {
            get
            {
                return this.versionString;
            }
            set
            {
                this.versionString = value;
            }
        }

        /// <summary>
        /// Returns whether the font is a composite font or a CID-keyed font.
        /// </summary>
        public ImGearXMPBoolean Composite
        {
            get
            {
                return this.composite;
            }
            set
            {
                this.composite = value;
            }
        }

        /// <summary>
        /// Returns the name of the font program's file
        /// (or the name of the file without its full path).
        /// </summary>
        public ImGearXMPString FontFileName
        {
            get
            {
                return this.fontFileName;
            }
            set
            {
                this.fontFileName = value;
            }
        }

        /// <summary>
        /// Chain of descendant font file (or file names without full paths),
        /// in order checked by the Preflight Tool's font's program location tests.
        /// </summary>
        public ImGearXMPSeq<ImGearXMPString> ChildFontFiles
        {
            get
            {
                return this.childFontFiles;
            }
            set
            {
                childFontFiles = value;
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
            // Entries may come in any order. Nameless and unknown entries are ignored, and later
            // duplicates overwrite earlier ones.
            for (int i = 0; i < serializedProperites.Length; ++i)
            {
                string element = serializedProperites[i].Key;
                if (null == element)
                {
                    continue;
                }

                if (element == MUD.B(5044))
                {
                    fontName
                        = ImGearXMPString.Parse(serializedProperites[i].Value);
                }
                else if (element == MUD.B(5061))
                {
                    fontFamily
                        = ImGearXMPString.Parse(serializedProperites[i].Value);
                }
                else if (element == MUD.B(5082))
                {
                    fontFace
                        = ImGearXMPString.Parse(serializedProperites[i].Value);
                }
                else if (element == MUD.B(5099))
                {
                    fontType
                        = ImGearXMPString.Parse(serializedProperites[i].Value);
                }
                else if (element == MUD.B(5116))
                {
                    versionString
                        = ImGearXMPString.Parse(serializedProperites[i].Value);
                }
                else if (element == MUD.B(5143))
                {
                    // The boolean parser accepts only "True" or "False", ignoring case. Anything
                    // else stores null.
                    composite
                        = ImGearXMPBoolean.Parse(serializedProperites[i].Value);
                }
                else if (element == MUD.B(5162))
                {
                    fontFileName
                        = ImGearXMPString.Parse(serializedProperites[i].Value);
                }
                else if (element == MUD.B(5187))
                {
                    // The child file list arrives as one string value and is parsed as a sequence
                    // of strings.
                    childFontFiles
                        = ImGearXMPSeq<ImGearXMPString>.ConvertProperty(serializedProperites[i].Value);
                }
            }
        }

        /// <summary>
        /// Converts this structure to the array of XMP serialized properties.
        /// </summary>
        /// <returns>An array of XMP serialized properties.</returns>
        internal override ImGearXMPKeyValue[] GetKeyValues()
        {
            // Only set fields are written, in a fixed order, using the element names Parse
            // matches.
            List<ImGearXMPKeyValue> elements = new List<ImGearXMPKeyValue>();

            if (null != fontName)
            {
                elements.Add(new ImGearXMPKeyValue(MUD.B(5044),
                    fontName.Value.ToString()));
            }
            if (null != fontFamily)
            {
                elements.Add(new ImGearXMPKeyValue(MUD.B(5061),
                    fontFamily.Value.ToString()));
            }
            if (null != fontFace)
            {
                elements.Add(new ImGearXMPKeyValue(MUD.B(5082),
                    fontFace.Value.ToString()));
            }
            if (null != fontType)
            {
                elements.Add(new ImGearXMPKeyValue(MUD.B(5099),
                    fontType.Value.ToString()));
            }
            if (null != versionString)
            {
                elements.Add(new ImGearXMPKeyValue(MUD.B(5116),
                    versionString.Value.ToString()));
            }
            if (null != composite)
            {
                // bool.ToString writes "True" or "False", which the boolean parser accepts back.
                elements.Add(new ImGearXMPKeyValue(MUD.B(5143),
                    composite.Value.ToString()));
            }
            if (null != fontFileName)
            {
                elements.Add(new ImGearXMPKeyValue(MUD.B(5162),
                    fontFileName.Value.ToString()));
            }
            if (null != childFontFiles)
            {
                // The whole sequence is written through its own ToString rather than through a
                // single Value.
                elements.Add(new ImGearXMPKeyValue(MUD.B(5187),
                    childFontFiles.ToString()));
            }

            // Returns null instead of an empty array when no field is set.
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
