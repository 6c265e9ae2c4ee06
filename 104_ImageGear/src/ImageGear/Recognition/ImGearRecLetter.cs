using System;
using System.Collections.Generic;
using System.Drawing;

using System.Collections.ObjectModel;

using ImageGear.Core;

namespace ImageGear.Recognition
{
    /// <summary>
    /// Represents a general letter object used by the Imaging Recognition API.
    /// </summary>
    public sealed class ImGearRecLetter
    {
        private IImGearRectangle rect = new ImGearRectangle();
        private float lineThickness;
        private ushort capitalLetterHeight;
        private ushort baseline;
        private ushort zoneIndex;
        private char code;
        private byte confidenceInfo;
        private byte minOrMax;
        private byte alternativesCount;
        private uint suggestionIndex;
        private uint alternativesIndex;
        private ushort spacesCount;
        private byte spaceType;
        private ImGearRecFontFlags fontAttribute;
        private ushort fontSize;
        private ImGearRecMakeupInfo makeup;
        private byte underlineDotWeight;
        private byte underlineSpaceWeight;
        private ushort customData;
        private byte printInverse;
        private byte reserved;
        private short language;
        private short altLang;
        private ReadOnlyCollection<string> alternatives;
        private ReadOnlyCollection<string> suggestions;
        private ImGearRGBQuad textColor;
        private ImGearRGBQuad backgroundColor;
        internal UInt32 colorIndex;

        /// <summary>
        /// Builds a managed letter from the engine's letter record; its suggestion and alternative
        /// lists are shared across all letters and are filtered by this letter's indices.
        /// </summary>
        internal ImGearRecLetter(A.MAF rawLetter, List<KeyValuePair<uint, string>> suggestion, List<KeyValuePair<uint, string>> alternative, List<Color> colors)
        {
            rect.CopyFrom(new ImGearRectangle(rawLetter.ltrLeft, rawLetter.ltrTop, rawLetter.ltrWidth, rawLetter.ltrHeight));
            lineThickness = rawLetter.ltrLineThickness;
            capitalLetterHeight = rawLetter.ltrCapitalLetterHeight;
            baseline = rawLetter.ltrBaseline;
            zoneIndex = rawLetter.ltrZoneIndex;
            code = rawLetter.ltrCode;
            confidenceInfo = rawLetter.ltrConfidenceInfo;
            minOrMax = rawLetter.ltrMinOrMax;
            alternativesCount = rawLetter.ltrAlternativesCount;
            suggestionIndex = rawLetter.ltrSuggestionIndex;

            // If the character code is NOT blank save the alternative index.
            if (code != ' ')
            {
                alternativesIndex = rawLetter.ltrIndexes.dword;
            }
            else
            {
                // If the character code is blank save the spaces count and type.
                spacesCount = rawLetter.ltrIndexes.spacesCount;
                spaceType = rawLetter.ltrIndexes.spaceType;
            }

            fontAttribute = rawLetter.ltrFontAttribute;
            fontSize = rawLetter.ltrFontSize;
            colorIndex = rawLetter.ltrColorIndex;
            customData = rawLetter.ltrCustomData;
            printInverse = rawLetter.ltrPrintInverse;
            reserved = rawLetter.ltrReserved;
            makeup = (ImGearRecMakeupInfo)rawLetter.ltrMakeupInfo;
            underlineDotWeight = rawLetter.ltrUnderlineDotWeight;
            underlineSpaceWeight = rawLetter.ltrUnderlineSpaceWeight;
            language = rawLetter.ltrLanguage;
            altLang = rawLetter.ltrAltLang;

            //Populate the Suggestions property.
            LoadSuggestions(suggestion);

            //Populate the Alternatives property
            LoadAlternatives(alternative);

            // Sets the foreground/background colors.
            LoadColors(colors);
        }

        /// <summary>
        /// Writes the letter back into the engine's letter record, which stores its rectangle in
        /// 16-bit fields; values outside 0..65535 wrap.
        /// </summary>
        internal void Export(A.MAF exportLetter)
        {
            exportLetter.ltrLeft = (UInt16)rect.Left;
            exportLetter.ltrTop = (UInt16)rect.Top;
            exportLetter.ltrWidth = (UInt16)rect.Width;
            exportLetter.ltrHeight = (UInt16)rect.Height;
            exportLetter.ltrLineThickness = lineThickness;
            exportLetter.ltrCapitalLetterHeight = capitalLetterHeight;
            exportLetter.ltrBaseline = baseline;
            exportLetter.ltrZoneIndex = zoneIndex;
            exportLetter.ltrCode = code;
            exportLetter.ltrConfidenceInfo = confidenceInfo;
            exportLetter.ltrMinOrMax = minOrMax;
            exportLetter.ltrAlternativesCount = alternativesCount;

            // The union field is filled in the same way it is read in the constructor, keyed on
            // the code being a space.
            if (exportLetter.ltrCode == ' ')
            {
                exportLetter.ltrIndexes.spacesCount = spacesCount;
                exportLetter.ltrIndexes.spaceType = spaceType;
            }
            else
            {
                exportLetter.ltrIndexes.dword = alternativesIndex;
            }

            exportLetter.ltrFontAttribute = fontAttribute;
            exportLetter.ltrFontSize = fontSize;
            exportLetter.ltrColorIndex = colorIndex;
            exportLetter.ltrMakeupInfo = (ushort) makeup;
            exportLetter.ltrUnderlineDotWeight = underlineDotWeight;
            exportLetter.ltrUnderlineSpaceWeight = underlineSpaceWeight;
            exportLetter.ltrCustomData = customData;
            exportLetter.ltrPrintInverse = printInverse;
            exportLetter.ltrReserved = reserved;
            exportLetter.ltrLanguage = language;
            exportLetter.ltrAltLang = altLang;
        }

        // This method populate the readonly property with the proper suggestions.
        internal void LoadSuggestions(List<KeyValuePair<uint, string>> suggestion)
        {
            // minOrMax sets how many suggestions to take: the first is the entry whose key equals
            // suggestionIndex, and the entries that follow it in list order are then taken until
            // the count runs out, whatever their keys.
            if (minOrMax > 0)
            {
                List<string> letterSuggestions = new List<string>();

                // For example, with minOrMax 3 and a match at list position 5, positions 5, 6 and
                // 7 are taken.
                byte alternatives = minOrMax;
                foreach (KeyValuePair<uint, string> item in suggestion)
                {
                    if (item.Key == suggestionIndex || (alternatives != minOrMax && alternatives > 0))
                    {
                        letterSuggestions.Add(item.Value);
                        alternatives--;
                        if (alternatives <= 0)
                            break;
                    }
                }

                suggestions = new ReadOnlyCollection<string>(letterSuggestions);
            }
            else
            {
                suggestions = new ReadOnlyCollection<string>(new List<string>());
            }
        }

        // This method populate the readonly property with the proper alternatives.
        internal void LoadAlternatives(List<KeyValuePair<uint, string>> alternative)
        {
            // This works the same way as LoadSuggestions, with alternativesCount entries taken
            // from the first key equal to alternativesIndex.
            if (alternativesCount > 0)
            {
                List<string> letterAlternatives = new List<string>();

                byte alternatives = alternativesCount;
                foreach (KeyValuePair<uint, string> item in alternative)
                {
                    if (item.Key == alternativesIndex || (alternatives != alternativesCount && alternatives > 0))
                    {
                        letterAlternatives.Add(item.Value);
                        alternatives--;
                        if (alternatives <= 0)
                            break;
                    }
                }

                this.alternatives = new ReadOnlyCollection<string>(letterAlternatives);
            }
            else
            {
                alternatives = new ReadOnlyCollection<string>(new List<string>());
            }
        }

        // This method populates the foreground and background colors.
        internal void LoadColors(List<Color> colors)
        {
            // The colors list is indexed by the printInverse and reserved bytes, so every index
            // those bytes can hold must exist in the list. A byte is never negative, so the >= 0
            // tests always pass.
            if (colors.Count > 0)
            {
                Color retvalColor = Color.Empty;
                Color backgroundColor = Color.Empty;
                if (printInverse >= 0)
                {
                    retvalColor = colors[(int)printInverse];
                }
                if (reserved >= 0)
                {
                    backgroundColor = colors[(int)reserved];
                }

                // If one of the colors is white or black, ignore the color and use black or white 
                // respectively.
                if (retvalColor.Name.Equals(A.ABF.B(6083)) || retvalColor.Name.Equals(A.ABF.B(6100)) ||
                    retvalColor.Name.Equals(A.ABF.B(6117)) || retvalColor.Name.Equals(A.ABF.B(6132)))
                {
                    this.textColor = new ImGearRGBQuad(0, 0, 0);
                }
                else
                {
                    this.textColor = new ImGearRGBQuad(retvalColor.R, retvalColor.G, retvalColor.B);
                }

                if (backgroundColor.Name.Equals(A.ABF.B(6083)) || backgroundColor.Name.Equals(A.ABF.B(6100)) ||
                    backgroundColor.Name.Equals(A.ABF.B(6117)) || backgroundColor.Name.Equals(A.ABF.B(6132)))
                {
                    this.backgroundColor = new ImGearRGBQuad(255, 255, 255);
                }
                else
                {
                    this.backgroundColor = new ImGearRGBQuad(backgroundColor.R, backgroundColor.G, backgroundColor.B);
                }

            }
        }


        /// <summary>
        /// Gets the rectangle containing the letter.
        /// </summary>
        public IImGearRectangle Rect
        {
            get
            {
                return rect;
            }
        }

        /// <summary>
        /// Defines the height of a capital letter in the ALU (page text line) rectangle containing the character.
        /// </summary>
        public ushort CapitalLetterHeight
        {
            get
            {
                return capitalLetterHeight;
            }
            set
            {
                capitalLetterHeight = value;
            }
        }

        /// <summary>
        /// Defines the text baseline.
        /// </summary>
        public ushort Baseline
        {
            get
            {
                return baseline;
            }
            set
            {
                baseline =value;
            }
        }

        /// <summary>
        /// Specifies the zone number that contains the letter.
        /// </summary>
        public ushort ZoneIndex
        {
            get
            {
                return zoneIndex;
            }
            set
            {
                zoneIndex = value;
            }
        }

        /// <summary>
        /// <para>Specifies the character code for the recognized letter. This is the character saved in a file by
        /// functions <see cref="ImGearRecPage.SaveResultText(string, ImGearFileFormat)"/> and <see cref="ImGearRecPage.SaveResultExportTable"/>,
        /// and it is the character used to create items in user-defined dictionaries, for which letter code information is taken
        /// from the XML dictionary files.</para>
        /// <para>If the specified flag is not <see cref="ImGearRecLetterCodeFlags.LETTER_CODE_INDEX"/> (see
        /// function <see cref="ImGearRecDocument.SetLetterCodeControlFlags"/>), letter code is an ANSI code or according to the user set
        /// code page. If the flag is <see cref="ImGearRecLetterCodeFlags.LETTER_CODE_INDEX"/>, the letter code is the glyph index as
        /// defined in the fonts present in the system.</para>
        /// <para>You can get a list of all recognized alternatives using function <see cref="ImGearRecPage.GetAlternatives"/>.</para>
        /// </summary>
        public char Code
        {
            get
            {
                return code;
            }
            set
            {
                code = value;
            }
        }

        /// <summary>
        /// Defines the Euristic Level number for the recognized letter.
        /// </summary>
        public byte ConfidenceInfo
        {
            get
            {
                return confidenceInfo;
            }
            set
            {
                confidenceInfo = value;
            }
        }

        /// <summary>
        /// Specifies the number of null characters padding the returned <see cref="Code"/> at the end
        /// of ALU (page text line).
        /// </summary>
        /// <seealso cref="SpaceType"/>
        public ushort SpacesCount
        {
            get
            {
                return spacesCount;
            }
            set
            {
                spacesCount = value;
            }
        }

        /// <summary>
        /// Specifies the type for null characters padding the returned <see cref="Code"/> at the end
        /// of the ALU (text line).
        /// </summary>
        /// <seealso cref="SpacesCount"/>
        public ImGearRecSpaceType SpaceType
        {
            get
            {
                return (ImGearRecSpaceType)spaceType;
            }
            set
            {
                if (!System.Enum.IsDefined(typeof(ImGearRecSpaceType), value))
                {
                    ImGearException.ThrowError(ImGearErrorCodes.INVALID_ARG);
                }

                spaceType = (byte)value;
            }
        }

        /// <summary>
        /// <para>Defines the type of the recognized letter.</para>
        /// <para>The bits <see cref="ImGearRecFontFlags.BOLD"/>, <see cref="ImGearRecFontFlags.ITALIC"/> in this member are
        /// only set when the OCR engine actually recognizes bold or italic; these bits are not set when the corresponding
        /// setting has been turned on (ImGearRecSettingName.SZ_BOLDRECOGNITION_ENABLE or ImGearRecSettingName.SZ_ITALID_ENABLE.
        /// To find out the values of these settings after recognition completes, call
        /// <see cref="ImGearRecSettings.GetValueByName(string)"/> with the setting name.</para>
        /// </summary>
        public ImGearRecFontFlags FontAttribute
        {
            get
            {
                return fontAttribute;
            }
            set
            {
                fontAttribute = value;
            }
        }

        /// <summary>
        /// <para>Defines the number of a text makeup options the recognized letter uses. The
        /// options follow. Use their bitwise OR as needed.</para>
        /// <para>The bits <see cref="ImGearRecMakeupInfo.BOLD"/>, <see cref="ImGearRecMakeupInfo.ITALIC"/>, <see cref="ImGearRecMakeupInfo.UNDERTEXT"/>,
        /// <see cref="ImGearRecMakeupInfo.UNDERSPACE"/>, <see cref="ImGearRecMakeupInfo.UNDERDOT"/>, <see cref="ImGearRecMakeupInfo.STRIKETHRU"/>,
        /// <see cref="ImGearRecMakeupInfo.SUBSCRIPT"/>, <see cref="ImGearRecMakeupInfo.SUPERSCRIPT"/>, and <see cref="ImGearRecMakeupInfo.FRAMED"/> are only set when the recognition is completed.
        /// These bits are not set when the corresponding setting has been turned on.</para>
        /// </summary>
        public ImGearRecMakeupInfo Makeup
        {
            get
            {
                return makeup;
            }
            set
            {
                makeup = value;
            }
        }

        /// <summary>
        /// Defines the underline dot width.
        /// </summary>
        public byte UnderlineDotWidth
        {
            get
            {
                return underlineDotWeight;
            }
            set
            {
                underlineDotWeight = value;
            }
        }

        /// <summary>
        /// Defines the underline space width.
        /// </summary>
        public byte UnderlineGapWidth
        {
            get
            {
                return underlineSpaceWeight;
            }
            set
            {
                underlineSpaceWeight = value;
            }
        }

        /// <summary>
        /// Returns an array of alternative characters that can replace the recognized character.
        /// </summary>
        public ReadOnlyCollection<string> AlternativeCharacters
        {
            get
            {
                return alternatives;
            }
        }

        /// <summary>
        /// Gets an array of alternative words that can replace the recognized word.
        /// </summary>
        public ReadOnlyCollection<string> WordSuggestions
        {
            get
            {
                return suggestions;
            }
        }

        /// <summary>
        /// Defines the character color attribute.
        /// </summary>
        public ImGearRGBQuad ForegroundColor
        {
            get
            {
                return textColor;
            }
        }

        /// <summary>
        /// Defines the background color attribute.
        /// </summary>
        public ImGearRGBQuad BackgroundColor
        {
            get
            {
                return backgroundColor;
            }
        }

        /// <summary>
        /// Defines the recognition language.
        /// </summary>
        public ImGearRecLanguage Language
        {
            get
            {
                // Language codes the enum does not define are reported as NO instead of being
                // cast.
                if (!System.Enum.IsDefined(typeof(ImGearRecLanguage), (int)language))
                {
                    return ImGearRecLanguage.NO;
                }
                return (ImGearRecLanguage)language;
            }
            set
            {
                // validate the value
                if (!System.Enum.IsDefined(typeof(ImGearRecLanguage), value))
                {
                    ImGearException.ThrowError(ImGearErrorCodes.INVALID_ARG);
                }

                language = (short)value;
            }
        }

        /// <summary>
        /// Defines the alternative recognition language.
        /// </summary>
        public ImGearRecLanguage AlternativeLanguage
        {
            get
            {
                if (!System.Enum.IsDefined(typeof(ImGearRecLanguage), (int)altLang))
                {
                    return ImGearRecLanguage.NO;
                }
                return (ImGearRecLanguage)altLang;
            }
            set
            {
                // validate the value
                if (!System.Enum.IsDefined(typeof(ImGearRecLanguage), value))
                {
                    ImGearException.ThrowError(ImGearErrorCodes.INVALID_ARG);
                }

                altLang = (short)value;
            }
        }

        /// <summary>
        /// Specifies whether the letter is recognized with high confidence. Set this member to
        /// <see langword="true"/> for letters recognized with high confidence, or to <see langword="false"/> for other letters.
        /// </summary>
        public bool WordUncertain
        {
            get
            {
                // Bit 7 of ConfidenceInfo is the uncertain flag, and the low 7 bits hold the
                // confidence measure; each setter changes only its own part.
                return (ConfidenceInfo & 0x80) != 0;
            }
            set
            {
                ConfidenceInfo &= 0x7F;
                if (value)
                {
                    ConfidenceInfo |= 0x80;
                }
            }
        }

        /// <summary>
        /// Specifies the recognition probability
        /// </summary>
        public int Confidence
        {
            get
            {
                // The low 7 bits hold 100 minus the confidence, capped at 100, so a stored value
                // of 20 reads as 80 and any stored value above 100 reads as 0.
                int nConfidence = ConfidenceInfo & 0x7F;

                if (nConfidence > 100)
                {
                    nConfidence = 100;
                }

                return 100 - nConfidence;
            }
            set
            {
                if (value < 0 || value > 100)
                {
                    ImGearException.ThrowError(ImGearErrorCodes.INVALID_ARG, A.ABF.B(6147), value);
                }

                ConfidenceInfo &= 0x80;
                ConfidenceInfo |= (byte)(100 - value);
            }
        }
    }
}
