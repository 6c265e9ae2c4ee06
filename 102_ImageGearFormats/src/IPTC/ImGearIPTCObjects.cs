/*
 * Converts IPTC metadata values between their text or byte encodings and typed structs, with one
 * struct for each kind of value. Each struct pairs an internal static parser, FromString or
 * FromByteArray, with ToString or ToByteArray for the reverse direction, so a parsed value can be
 * written back in the same layout. The parsers return Object so that a malformed buffer can yield
 * null, which a struct return type could not, and callers must unbox the result. Failed length or
 * separator checks return null. A correctly shaped buffer with non-digits where a number is
 * expected reaches Convert.ToInt32, which throws FormatException.
 */
using System;

namespace ImageGear.Formats.IPTC
{
    /// <summary>
    /// A two-digit object type number, a colon, then free text, such as "01:abc".
    /// </summary>
    public struct ImGearIPTCObjectTypeReference
    {
        public ImGearIPTCObjectTypeNumber Number;
        public string Name;

        /// <summary>
        /// Needs at least three characters with the colon at index 2. The name is everything after
        /// the colon and may be empty, so "01:" gives Number 1 and Name "".
        /// </summary>
        internal static Object FromString(string StrBuffer)
        {
            if (StrBuffer == null) { return null; }
            if (StrBuffer.Length < 3) { return null; }
            if (StrBuffer[2] != ':') { return null; }

            ImGearIPTCObjectTypeReference Ref = new ImGearIPTCObjectTypeReference();
            // The cast does not check that the number is a defined enum member, so any two-digit
            // value is kept as it is.
            Ref.Number = (ImGearIPTCObjectTypeNumber)Convert.ToInt32(StrBuffer.Substring(0, 2));
            Ref.Name = StrBuffer.Substring(3);

            return Ref;
        }
        /// <summary>
        /// Pads the number to two digits, so Number 1 with Name "abc" round-trips to "01:abc". A
        /// value above 99 prints more digits and would no longer parse back at the same offsets.
        /// </summary>
        public override string ToString()
        {
            return String.Format("{0}:{1}",
                Convert.ToInt32(this.Number).ToString("00"),
                this.Name);
        }
    }

    /// <summary>
    /// Same layout as the type reference, but with a three-digit number and the colon at index 3,
    /// such as "001:abc".
    /// </summary>
    public struct ImGearIPTCObjectAttributeReference
    {
        public ImGearIPTCObjectAttributeNumber Number;
        public string Name;

        /// <summary>
        /// "001:" parses to Number 1 and an empty Name. A shorter buffer, or one with anything
        /// other than a colon at index 3, returns null.
        /// </summary>
        internal static Object FromString(string StrBuffer)
        {
            if (StrBuffer == null) { return null; }
            if (StrBuffer.Length < 4) { return null; }
            if (StrBuffer[3] != ':') { return null; }

            ImGearIPTCObjectAttributeReference Ref = new ImGearIPTCObjectAttributeReference();
            Ref.Number = (ImGearIPTCObjectAttributeNumber)Convert.ToInt32(StrBuffer.Substring(0, 3));
            Ref.Name = StrBuffer.Substring(4);

            return Ref;
        }
        /// <summary>
        /// Pads to three digits, matching the fixed offsets that FromString reads.
        /// </summary>
        public override string ToString()
        {
            return String.Format("{0}:{1}",
                Convert.ToInt32(this.Number).ToString("000"),
                this.Name);
        }
    }

    /// <summary>
    /// A colon-separated subject reference: a provider string, an eight-digit number, then up to
    /// three optional names.
    /// </summary>
    public struct ImGearIPTCSubjectReference
    {
        public string IPR;  //IPR, 32-char
        public ImGearIPTCSubjectReferenceNumber SubjectReferenceNumber;
        public string SubjectName;  //SubjectName, 64-char
        public string SubjectMatterName;    //SubjectMatterName, 64-char
        public string SubjectDetailName;    //SubjectDetailName, 64-char

        /// <summary>
        /// Requires at least 12 characters overall and a second field of at least 8 characters. For
        /// example, "IPTC:04000000:abc" gives IPR "IPTC", number 4000000, SubjectName "abc" and two
        /// empty names.
        /// </summary>
        internal static Object FromString(string StrBuffer)
        {
            if (StrBuffer == null) { return null; }
            if (StrBuffer.Length < 12) { return null; }

            // Splits on every colon, so a colon inside a name shifts the later names along. Fields
            // after the fifth are dropped.
            String[] strs = StrBuffer.Split(':');
            if (strs == null) { return null; }
            if (strs.Length < 2) { return null; }
            if (strs[1].Length < 8) { return null; }

            ImGearIPTCSubjectReference Ref = new ImGearIPTCSubjectReference();
            // Fields longer than their limits are cut rather than rejected.
            Ref.IPR = strs[0].Substring(0, Math.Min(32, strs[0].Length));
            Ref.SubjectReferenceNumber =
                (ImGearIPTCSubjectReferenceNumber)Convert.ToInt32(strs[1].Substring(0, Math.Min(8, strs[1].Length)));
            // The optional names default to empty strings rather than null, so ToString writes all
            // five fields.
            Ref.SubjectName = "";
            Ref.SubjectMatterName = "";
            Ref.SubjectDetailName = "";

            if (strs.Length > 2 && strs[2] != null) { if (strs[2].Length > 0) { Ref.SubjectName = strs[2].Substring(0, Math.Min(64, strs[2].Length)); } }
            if (strs.Length > 3 && strs[3] != null) { if (strs[3].Length > 0) { Ref.SubjectMatterName = strs[3].Substring(0, Math.Min(64, strs[3].Length)); } }
            if (strs.Length > 4 && strs[4] != null) { if (strs[4].Length > 0) { Ref.SubjectDetailName = strs[4].Substring(0, Math.Min(64, strs[4].Length)); } }

            return Ref;
        }
        /// <summary>
        /// Always emits four colons, even for empty names, so the example above writes back as
        /// "IPTC:04000000:abc::".
        /// </summary>
        public override string ToString()
        {
            return String.Format("{0}:{1}:{2}:{3}:{4}",
                this.IPR,
                Convert.ToInt32(this.SubjectReferenceNumber).ToString("00000000"),
                this.SubjectName,
                this.SubjectMatterName,
                this.SubjectDetailName);
        }
    }

    /// <summary>
    /// A two-character image type: a component digit followed by a colour letter.
    /// </summary>
    public struct ImGearIPTCImageType
    {
        public ImGearIPTCImageComponentMode Component;
        public ImGearIPTCImageColourMode Colour;

        internal static Object FromString(string StrBuffer)
        {
            // Both the first and the second character of the buffer must appear in these strings,
            // or the buffer is rejected.
            string components = "012", colours = "XYMCKRGBTFPOSZ";

            if (StrBuffer == null) { return null; }
            if (StrBuffer.Length < 2) { return null; }
            if (components.IndexOf(StrBuffer.Substring(0, 1)) < 0) { return null; }
            if (colours.IndexOf(StrBuffer.Substring(1, 1)) < 0) { return null; }

            ImGearIPTCImageType ObjData = new ImGearIPTCImageType();

            ObjData.Component = (ImGearIPTCImageComponentMode)Convert.ToInt32(StrBuffer.Substring(0, 1));
            // A component digit of 0 presets TextOnly, but a later colour letter overrides it. A
            // "Z" passes the check above yet matches no case below, so the colour keeps whatever
            // value it already had.
            if (ObjData.Component == ImGearIPTCImageComponentMode.NoObjectData) { ObjData.Colour = ImGearIPTCImageColourMode.TextOnly; }

            switch (StrBuffer.Substring(1, 1)) //IPTC Colour
            {
                case "X":
                    ObjData.Colour = ImGearIPTCImageColourMode.Monochrome;
                    break;
                case "Y":
                    ObjData.Colour = ImGearIPTCImageColourMode.YellowComponent;
                    break;
                case "M":
                    ObjData.Colour = ImGearIPTCImageColourMode.MagentaComponent;
                    break;
                case "C":
                    ObjData.Colour = ImGearIPTCImageColourMode.CyanComponent;
                    break;
                case "K":
                    ObjData.Colour = ImGearIPTCImageColourMode.BlackComponent;
                    break;
                case "R":
                    ObjData.Colour = ImGearIPTCImageColourMode.RedComponent;
                    break;
                case "G":
                    ObjData.Colour = ImGearIPTCImageColourMode.GreenComponent;
                    break;
                case "B":
                    ObjData.Colour = ImGearIPTCImageColourMode.BlueComponent;
                    break;
                case "T":
                    ObjData.Colour = ImGearIPTCImageColourMode.TextOnly;
                    break;
                case "F":
                    ObjData.Colour = ImGearIPTCImageColourMode.FullColourCompositeFrameSequential;
                    break;
                case "P":
                    ObjData.Colour = ImGearIPTCImageColourMode.FullColourCompositeLineSequential;
                    break;
                case "O":
                    ObjData.Colour = ImGearIPTCImageColourMode.FullColourCompositePixelSequential;
                    break;
                case "S":
                    ObjData.Colour = ImGearIPTCImageColourMode.FullColourCompositeSpecialInterleaving;
                    break;
            }
            // Keeps the two fields consistent in the other direction: a "T" forces the component
            // to NoObjectData whatever digit was given, so "2T" parses the same as "0T".
            if (ObjData.Colour == ImGearIPTCImageColourMode.TextOnly) { ObjData.Component = ImGearIPTCImageComponentMode.NoObjectData; }

            return ObjData;
        }
        /// <summary>
        /// Writes the component as its integer value followed by the colour letter. A colour
        /// outside the switch leaves strColour null, which String.Format renders as empty, so the
        /// result is a single digit.
        /// </summary>
        public override string ToString()
        {
            String strColour = null;
            switch (this.Colour)   //IPTC Colour
            {
                case ImGearIPTCImageColourMode.Monochrome:
                    strColour = "X";
                    break;
                case ImGearIPTCImageColourMode.YellowComponent:
                    strColour = "Y";
                    break;
                case ImGearIPTCImageColourMode.MagentaComponent:
                    strColour = "M";
                    break;
                case ImGearIPTCImageColourMode.CyanComponent:
                    strColour = "C";
                    break;
                case ImGearIPTCImageColourMode.BlackComponent:
                    strColour = "K";
                    break;
                case ImGearIPTCImageColourMode.RedComponent:
                    strColour = "R";
                    break;
                case ImGearIPTCImageColourMode.GreenComponent:
                    strColour = "G";
                    break;
                case ImGearIPTCImageColourMode.BlueComponent:
                    strColour = "B";
                    break;
                case ImGearIPTCImageColourMode.TextOnly:
                    strColour = "T";
                    break;
                case ImGearIPTCImageColourMode.FullColourCompositeFrameSequential:
                    strColour = "F";
                    break;
                case ImGearIPTCImageColourMode.FullColourCompositeLineSequential:
                    strColour = "P";
                    break;
                case ImGearIPTCImageColourMode.FullColourCompositePixelSequential:
                    strColour = "O";
                    break;
                case ImGearIPTCImageColourMode.FullColourCompositeSpecialInterleaving:
                    strColour = "S";
                    break;
            }
            return String.Format("{0}{1}",
                ((int)this.Component).ToString(),
                strColour);
        }
    }

    /// <summary>
    /// A two-character audio type: a channel digit of 0, 1 or 2, then a content letter.
    /// </summary>
    public struct ImGearIPTCAudioType
    {
        public ImGearIPTCAudioChannelMode ChannelMode;
        public ImGearIPTCAudioContentType ContentType;

        internal static Object FromString(string StrBuffer)
        {
            // The accepted content letters. Each one has a case in the switch below, so
            // ContentType is always set when parsing succeeds.
            string colours = "ACMWRSTVX";

            if (StrBuffer == null) { return null; }
            if (StrBuffer.Length < 2) { return null; }
            String temp = StrBuffer.Substring(0, 1);
            // The digit is checked by direct comparison, so the later Convert.ToInt32 call only
            // ever sees "0", "1" or "2" and cannot throw.
            if (temp != "0" && temp != "1" && temp != "2") { return null; }
            if (colours.IndexOf(StrBuffer.Substring(1, 1)) < 0) { return null; }

            ImGearIPTCAudioType ObjData = new ImGearIPTCAudioType();

            ObjData.ChannelMode = (ImGearIPTCAudioChannelMode)Convert.ToInt32(temp);

            switch (StrBuffer.Substring(1, 1))
            {
                case "A":
                    ObjData.ContentType = ImGearIPTCAudioContentType.Actuality;
                    break;
                case "C":
                    ObjData.ContentType = ImGearIPTCAudioContentType.QuestionAndAnswerSession;
                    break;
                case "M":
                    ObjData.ContentType = ImGearIPTCAudioContentType.MusicTransmittedByItself;
                    break;
                case "W":
                    ObjData.ContentType = ImGearIPTCAudioContentType.ResponseToAQuestion;
                    break;
                case "R":
                    ObjData.ContentType = ImGearIPTCAudioContentType.RawSound;
                    break;
                case "S":
                    ObjData.ContentType = ImGearIPTCAudioContentType.Scener;
                    break;
                case "T":
                    ObjData.ContentType = ImGearIPTCAudioContentType.TextOnly;
                    break;
                case "V":
                    ObjData.ContentType = ImGearIPTCAudioContentType.Voicer;
                    break;
                case "X":
                    ObjData.ContentType = ImGearIPTCAudioContentType.Wrap;
                    break;
            }

            return ObjData;
        }
        /// <summary>
        /// Mirrors FromString, so "1A" parses and writes back unchanged. A content type outside the
        /// switch writes only the channel digit.
        /// </summary>
        public override string ToString()
        {
            String strType = null;
            switch (this.ContentType)
            {
                case ImGearIPTCAudioContentType.Actuality:
                    strType = "A";
                    break;
                case ImGearIPTCAudioContentType.QuestionAndAnswerSession:
                    strType = "C";
                    break;
                case ImGearIPTCAudioContentType.MusicTransmittedByItself:
                    strType = "M";
                    break;
                case ImGearIPTCAudioContentType.ResponseToAQuestion:
                    strType = "W";
                    break;
                case ImGearIPTCAudioContentType.RawSound:
                    strType = "R";
                    break;
                case ImGearIPTCAudioContentType.Scener:
                    strType = "S";
                    break;
                case ImGearIPTCAudioContentType.TextOnly:
                    strType = "T";
                    break;
                case ImGearIPTCAudioContentType.Voicer:
                    strType = "V";
                    break;
                case ImGearIPTCAudioContentType.Wrap:
                    strType = "X";
                    break;
            }
            return String.Format("{0}{1}",
                ((int)this.ChannelMode).ToString(),
                strType);
        }
    }

    /// <summary>
    /// A sixteen-character picture number: a six-digit device identifier, an eight-character date
    /// field, and a two-digit numeric identifier.
    /// </summary>
    public struct ImGearIPTCPictureNumber
    {
        public int DeviceIdentifier;
        public string DateIdentifier;
        public int NumericIdentifier;

        /// <summary>The six-digit form the device identifier is written in.</summary>
        internal const string DeviceIdentifierFormat = "000000";

        /// <summary>
        /// "000042ABCDEFGH07" gives DeviceIdentifier 42, DateIdentifier "ABCDEFGH" and
        /// NumericIdentifier 7. Characters past the sixteenth are ignored, and the date field is
        /// taken as text without any check.
        /// </summary>
        internal static Object FromString(string StrBuffer)
        {
            if (StrBuffer == null) { return null; }
            if (StrBuffer.Length < 16) { return null; }

            ImGearIPTCPictureNumber Pict = new ImGearIPTCPictureNumber();
            Pict.DeviceIdentifier = Convert.ToInt32(StrBuffer.Substring(0, 6));
            Pict.DateIdentifier = String.Copy(StrBuffer.Substring(6, 8));
            Pict.NumericIdentifier = Convert.ToInt32(StrBuffer.Substring(14, 2));

            return Pict;
        }
        /// <summary>
        /// Pads the numbers back to six and two digits. The date field is written unpadded, so the
        /// output is sixteen characters only when DateIdentifier has exactly eight.
        /// </summary>
        public override string ToString()
        {
            return String.Format("{0}{1}{2}",
                this.DeviceIdentifier.ToString("000000"),
                this.DateIdentifier,
                this.NumericIdentifier.ToString("00"));
        }
    }

    /// <summary>
    /// A two-byte colour representation: the first byte is the number of components and the second
    /// is the build-up structure.
    /// </summary>
    public struct ImGearIPTCColourRepresentation
    {
        public int NumberOfComponents;
        public ImGearIPTCImageBuildUpStructure BuildUpStructure;

        internal static Object FromByteArray(Byte[] BntBuffer)
        {
            // The only accepted values of the two bytes read together as one big-endian number.
            int[] CorrectCRLut = new int[] { 0, 256, 768, 1024, 769, 770, 770, 771, 772, 773, 1025, 1026, 1026, 1027, 1028, 1029 };

            if (BntBuffer == null) { return null; }
            if (BntBuffer.Length < 2) { return null; }

            // The first byte is the high byte, so bytes 1 and 2 combine to 258 (1 * 256 + 2).
            ushort tcr = (ushort)((BntBuffer[0] << 8) | BntBuffer[1]);
            // Linear search of the table. A match builds the struct from the two bytes separately,
            // and no match falls through to null.
            for (int i = 0; i < CorrectCRLut.Length; i++)
            {
                if (CorrectCRLut[i] == tcr)
                {
                    ImGearIPTCColourRepresentation BuffV = new ImGearIPTCColourRepresentation();
                    BuffV.NumberOfComponents = Convert.ToInt32(BntBuffer[0]);
                    BuffV.BuildUpStructure = (ImGearIPTCImageBuildUpStructure)Convert.ToInt32(BntBuffer[1]);
                    return BuffV;
                }
            }

            return null;
        }
        /// <summary>
        /// Inverse of FromByteArray, but without its table check. Each field is cut to its low
        /// byte, so 300 components would be written as 44.
        /// </summary>
        public Byte[] ToByteArray()
        {
            Byte[] BntBuffer = new Byte[2];
            BntBuffer[0] = (Byte)this.NumberOfComponents;
            BntBuffer[1] = (Byte)this.BuildUpStructure;

            return BntBuffer;
        }
    }
}
