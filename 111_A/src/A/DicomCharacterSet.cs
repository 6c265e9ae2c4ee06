/*
 * Maps a DICOM Specific Character Set value, split into terms on backslash, to .NET encodings, and
 * uses them to turn element bytes into strings and back. A static table, filled once in the static
 * constructor, links each known term to a code page, and terms are compared ignoring case. The
 * constructor takes the primary repertoire from the first term and keeps later known terms as
 * extensions. Byte conversion uses only the primary repertoire's encoding, and only for the six
 * text value representations in SpecificValueRepresentations; other representations go through the
 * shared Default instance. Decoding splits multi-valued text on backslash, and encoding joins
 * values with the same separator.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using ImageGear.Core;
using ImageGear.Formats.DICOM;
namespace A {
internal class DicomCharacterSet {
    /// <summary>
    /// Pairs a term with the Encoding for its code page. Encoding.GetEncoding runs once per entry,
    /// when the static table is built.
    /// </summary>
    private class CharacterRepertoire {
        private string repertoire;
        private string description;
        private Encoding encoding;
        public CharacterRepertoire(string repertoire, int codePage, string description) {
            this.Repertoire = repertoire;
            this.Description = description;
            this.Encoding = Encoding.GetEncoding(codePage);
        }
        public string Repertoire {
            get {
                return repertoire;
            }
            private set {
                this.repertoire = value;
            }
        }
        public string Description {
            get {
                return description;
            }
            private set {
                this.description = value;
            }
        }
        public Encoding Encoding {
            get {
                return encoding;
            }
            private set {
                this.encoding = value;
            }
        }
    }
    private const char Separator = '\\';
    /// <summary>
    /// Keyed with StringComparer.OrdinalIgnoreCase. It is assigned only in the static constructor
    /// and is shared by every instance.
    /// </summary>
    private static readonly Dictionary<string, DicomCharacterSet.CharacterRepertoire> Repertoires;
    /// <summary>
    /// The value representations whose bytes follow the data set's character set. Any other
    /// representation is converted with Default.
    /// </summary>
    private static readonly HashSet<ImGearDICOMValueRepresentations> SpecificValueRepresentations;
    /// <summary>
    /// Built from an empty value, so it holds the default repertoire and no extensions.
    /// </summary>
    private static readonly DicomCharacterSet DefaultCharacterSet;
    private readonly DicomCharacterSet.CharacterRepertoire primaryRepertoire;
    /// <summary>
    /// Extensions affect only ToSpecificCharacterSet and IsDefault. No byte conversion reads them.
    /// </summary>
    private readonly List<DicomCharacterSet.CharacterRepertoire> extensionRepertoires;
    public static string DefaultRepertoireName {
        get {
            return StringTable.Get(725);
        }
    }
    public static string DefaultExtensionRepertoireName {
        get {
            return StringTable.Get(742);
        }
    }
    public static DicomCharacterSet Default {
        get {
            return DicomCharacterSet.DefaultCharacterSet;
        }
    }
    /// <summary>
    /// True only when no extension was recognized and the primary term equals
    /// DefaultRepertoireName, ignoring case.
    /// </summary>
    public bool IsDefault {
        get {
            return (this.extensionRepertoires.Count == 0) && (string.Equals(this.primaryRepertoire.Repertoire, (DicomCharacterSet.DefaultRepertoireName), StringComparison.OrdinalIgnoreCase));
        }
    }
    public static bool UsesCharacterSet(ImGearDICOMValueRepresentations valueRepresentation) {
        return DicomCharacterSet.SpecificValueRepresentations.Contains(valueRepresentation);
    }
    /// <summary>
    /// A null or empty array gives the default repertoire. Otherwise terms from index 1 onward
    /// become extensions, with blank or unknown ones skipped. If the first term is not recognized,
    /// the primary falls back by case: for terms {"", E} with E known, one extension exists, so the
    /// primary becomes the DefaultExtensionRepertoireName entry; for a single unknown term {Q}, it
    /// becomes the DefaultRepertoireName entry.
    /// </summary>
    public DicomCharacterSet(string[] terms) {
        if (terms == null || terms.Length == 0) {
            this.primaryRepertoire = DicomCharacterSet.Repertoires[DicomCharacterSet.DefaultRepertoireName];
            this.extensionRepertoires = new List<DicomCharacterSet.CharacterRepertoire>(0);
            return;
        }
        // The capacity is an upper bound, since skipped terms leave the list shorter.
        this.extensionRepertoires = new List<DicomCharacterSet.CharacterRepertoire>(terms.Length - 1);
        DicomCharacterSet.CharacterRepertoire repertoire;
        // The first term is handled after this loop because its fallback depends on whether any
        // extension was found.
        for (int i = 1; i < terms.Length; i++) {
            string term = terms[i].Trim();
            if (!string.IsNullOrEmpty(term)) {
                repertoire = DicomCharacterSet.FindRepertoire(term);
                if (repertoire != null) {
                    this.extensionRepertoires.Add(repertoire);
                }
            }
        }
        repertoire = DicomCharacterSet.FindRepertoire(terms[0].Trim());
        DicomCharacterSet.CharacterRepertoire primary = repertoire;
        if (repertoire == null) {
            primary = DicomCharacterSet.Repertoires[(this.extensionRepertoires.Count > 0) ? DicomCharacterSet.DefaultExtensionRepertoireName : DicomCharacterSet.DefaultRepertoireName];
        }
        this.primaryRepertoire = primary;
    }
    /// <summary>
    /// A null or empty value becomes a null array, which selects the default. Otherwise the value
    /// is split on backslash, so "P\E" becomes {"P", "E"}.
    /// </summary>
    public DicomCharacterSet(string value) : this(string.IsNullOrEmpty(value) ? null : value.Split((new char[] { DicomCharacterSet.Separator }))) {
    }
    /// <summary>
    /// Rebuilds the value from recognized terms only, so unknown terms are dropped. For example,
    /// primary P with extensions E1 and E2 gives P\E1\E2, and an instance with no extensions
    /// returns just P.
    /// </summary>
    public string ToSpecificCharacterSet() {
        if (this.extensionRepertoires.Count == 0) {
            return this.primaryRepertoire.Repertoire;
        }
        // The capacity is only a starting size. The builder grows if the names are longer.
        StringBuilder builder = new StringBuilder((this.extensionRepertoires.Count + 1) * this.primaryRepertoire.Repertoire.Length);
        builder.Append(this.primaryRepertoire.Repertoire);
        foreach (DicomCharacterSet.CharacterRepertoire repertoire in this.extensionRepertoires) {
            builder.Append('\\');
            builder.Append(repertoire.Repertoire);
        }
        return builder.ToString();
    }
    /// <summary>
    /// Returns either a string or a string[]. A count of zero returns an empty string before the
    /// value representation is looked at. Negative offset or count throws ArgumentException.
    /// </summary>
    public object DecodeValue(byte[] data, int offset, int count, ImGearDICOMValueRepresentations valueRepresentation) {
        if (offset < 0) {
            throw new ArgumentException(StringTable.Get(769), StringTable.Get(810));
        }
        if (count < 0) {
            throw new ArgumentException(StringTable.Get(821), StringTable.Get(862));
        }
        if (count == 0) {
            return string.Empty;
        }
        // Short, long and unlimited text hold a single value in DICOM and may contain a backslash
        // as an ordinary character, so only other representations are split.
        bool splitValues = valueRepresentation != ImGearDICOMValueRepresentations.ShortText && valueRepresentation != ImGearDICOMValueRepresentations.LongText && valueRepresentation != ImGearDICOMValueRepresentations.UnlimitedText;
        if (DicomCharacterSet.UsesCharacterSet(valueRepresentation)) {
            return this.DecodeValue(data, offset, count, splitValues);
        }
        return DicomCharacterSet.DefaultCharacterSet.DecodeValue(data, offset, count, splitValues);
    }
    /// <summary>
    /// Converts an enumeration of strings into a sequence of bytes, using a specified <see cref="T:ImageGear.Formats.DICOM.ImGearDICOMValueRepresentations" />.
    /// </summary>
    /// <param name="values">The source sequence of strings</param>
    /// <param name="valueRepresentation">DICOM VR to use for conversion</param>
    /// <returns>An array of bytes</returns>
    public byte[] Encode(IEnumerable values, ImGearDICOMValueRepresentations valueRepresentation) {
        if (DicomCharacterSet.UsesCharacterSet(valueRepresentation)) {
            return this.Encode(values);
        }
        return DicomCharacterSet.DefaultCharacterSet.Encode(values);
    }
    /// <summary>
    /// Converts a string into a sequence of bytes, using a specified <see cref="T:ImageGear.Formats.DICOM.ImGearDICOMValueRepresentations" />.
    /// </summary>
    /// <param name="value">The source string</param>
    /// <param name="valueRepresentation">DICOM VR to use for conversion</param>
    /// <returns>An array of bytes</returns>
    public byte[] Encode(string value, ImGearDICOMValueRepresentations valueRepresentation) {
        // A null or empty value gives an empty array whatever the representation.
        if (string.IsNullOrEmpty(value)) {
            return new byte[0];
        }
        if (DicomCharacterSet.UsesCharacterSet(valueRepresentation)) {
            return this.GetEncoding().GetBytes(value);
        }
        return DicomCharacterSet.DefaultCharacterSet.GetEncoding().GetBytes(value);
    }
    /// <summary>
    /// Returns null for an unknown term instead of throwing, so the constructor can skip it or fall
    /// back.
    /// </summary>
    private static DicomCharacterSet.CharacterRepertoire FindRepertoire(string term) {
        DicomCharacterSet.CharacterRepertoire result;
        if (!DicomCharacterSet.Repertoires.TryGetValue(term, out result)) {
            return null;
        }
        return result;
    }
    private Encoding GetEncoding() {
        return this.primaryRepertoire.Encoding;
    }
    /// <summary>
    /// Splits only when a backslash is present. For example, "A\B" gives {"A", "B"}, "A\" gives
    /// {"A", ""}, and "AB" stays a single string.
    /// </summary>
    private object DecodeValue(byte[] data, int offset, int count, bool splitValues) {
        string text = this.GetEncoding().GetString(data, offset, count);
        if (splitValues && text.IndexOf('\\') != -1) {
            string[] values = text.Split((new char[] { '\\' }));
            if (values.Length > 1) {
                return values;
            }
        }
        return text;
    }
    /// <summary>
    /// The first pass totals the bytes, starting at −1 so that n values get n − 1 separators. With
    /// a single-byte encoding, "AB" and "C" give −1 + 3 + 2 = 4 bytes: A, B, backslash, C. The
    /// values are enumerated twice and cast to string, so both passes must yield the same strings.
    /// </summary>
    private byte[] Encode(IEnumerable values) {
        if (values == null) {
            return new byte[0];
        }
        Encoding encoding = this.GetEncoding();
        int byteCount = -1;
        foreach (string s in values) {
            byteCount += encoding.GetByteCount(s) + 1;
        }
        // No values gives −1, and one empty value gives 0. Both return an empty array.
        if (byteCount <= 0) {
            return new byte[0];
        }
        byte[] result = new byte[byteCount];
        int position = 0;
        foreach (string text in values) {
            position += encoding.GetBytes(text, 0, text.Length, result, position);
            // The separator byte (92, a backslash) is written only while room remains, so none
            // follows the last value.
            if (position < byteCount) {
                result[position++] = 92;
            }
        }
        return result;
    }
    static DicomCharacterSet() {
        // The code pages a runtime lacks (Mono has no 20949) come from the code pages provider.
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        // repertoire, code page, description (for debugging).
        var repertoires = new Dictionary<string, DicomCharacterSet.CharacterRepertoire>(StringComparer.OrdinalIgnoreCase) {
            { StringTable.Get(725), new DicomCharacterSet.CharacterRepertoire(StringTable.Get(725), 20127, StringTable.Get(873)) }, { StringTable.Get(924), new DicomCharacterSet.CharacterRepertoire(StringTable.Get(924), 28591, StringTable.Get(945)) },
            { StringTable.Get(1018), new DicomCharacterSet.CharacterRepertoire(StringTable.Get(1018), 28592, StringTable.Get(1039)) }, { StringTable.Get(1094), new DicomCharacterSet.CharacterRepertoire(StringTable.Get(1094), 28593, StringTable.Get(1115)) },
            { StringTable.Get(1152), new DicomCharacterSet.CharacterRepertoire(StringTable.Get(1152), 28594, StringTable.Get(1173)) }, { StringTable.Get(1208), new DicomCharacterSet.CharacterRepertoire(StringTable.Get(1208), 28595, StringTable.Get(1229)) },
            { StringTable.Get(1268), new DicomCharacterSet.CharacterRepertoire(StringTable.Get(1268), 28596, StringTable.Get(1289)) }, { StringTable.Get(1324), new DicomCharacterSet.CharacterRepertoire(StringTable.Get(1324), 28597, StringTable.Get(1345)) },
            { StringTable.Get(1378), new DicomCharacterSet.CharacterRepertoire(StringTable.Get(1378), 28598, StringTable.Get(1399)) }, { StringTable.Get(1434), new DicomCharacterSet.CharacterRepertoire(StringTable.Get(1434), 28599, StringTable.Get(1455)) },
            { StringTable.Get(1492), new DicomCharacterSet.CharacterRepertoire(StringTable.Get(1492), 932, StringTable.Get(1511)) }, { StringTable.Get(1576), new DicomCharacterSet.CharacterRepertoire(StringTable.Get(1576), 874, StringTable.Get(1597)) },
            { StringTable.Get(1636), new DicomCharacterSet.CharacterRepertoire(StringTable.Get(1636), 65001, StringTable.Get(1657)) }, { StringTable.Get(1688), new DicomCharacterSet.CharacterRepertoire(StringTable.Get(1688), 54936, StringTable.Get(1703)) },
            { StringTable.Get(742), new DicomCharacterSet.CharacterRepertoire(StringTable.Get(742), 28591, StringTable.Get(1744)) }, { StringTable.Get(1759), new DicomCharacterSet.CharacterRepertoire(StringTable.Get(1759), 28591, StringTable.Get(1790)) },
            { StringTable.Get(1885), new DicomCharacterSet.CharacterRepertoire(StringTable.Get(1885), 28592, StringTable.Get(1916)) }, { StringTable.Get(1993), new DicomCharacterSet.CharacterRepertoire(StringTable.Get(1993), 28593, StringTable.Get(2024)) },
            { StringTable.Get(2083), new DicomCharacterSet.CharacterRepertoire(StringTable.Get(2083), 28594, StringTable.Get(2114)) }, { StringTable.Get(2171), new DicomCharacterSet.CharacterRepertoire(StringTable.Get(2171), 28595, StringTable.Get(2202)) },
            { StringTable.Get(2263), new DicomCharacterSet.CharacterRepertoire(StringTable.Get(2263), 28596, StringTable.Get(2294)) }, { StringTable.Get(2351), new DicomCharacterSet.CharacterRepertoire(StringTable.Get(2351), 28597, StringTable.Get(2382)) },
            { StringTable.Get(2437), new DicomCharacterSet.CharacterRepertoire(StringTable.Get(2437), 28598, StringTable.Get(2468)) }, { StringTable.Get(2525), new DicomCharacterSet.CharacterRepertoire(StringTable.Get(2525), 28599, StringTable.Get(2556)) },
            { StringTable.Get(2615), new DicomCharacterSet.CharacterRepertoire(StringTable.Get(2615), 50222, StringTable.Get(2644)) }, { StringTable.Get(2707), new DicomCharacterSet.CharacterRepertoire(StringTable.Get(2707), 874, StringTable.Get(2738)) },
            { StringTable.Get(2795), new DicomCharacterSet.CharacterRepertoire(StringTable.Get(2795), 50222, StringTable.Get(2824)) }, { StringTable.Get(2879), new DicomCharacterSet.CharacterRepertoire(StringTable.Get(2879), 50222, StringTable.Get(2910)) },
            { StringTable.Get(2965), new DicomCharacterSet.CharacterRepertoire(StringTable.Get(2965), 20949, StringTable.Get(2996)) }
        };
        // Personal names, short and long strings, and the three text representations are the ones
        // converted with the instance's own encoding.
        var specificValueRepresentations = new HashSet<ImGearDICOMValueRepresentations>() {
            ImGearDICOMValueRepresentations.PersonName, ImGearDICOMValueRepresentations.LongString, ImGearDICOMValueRepresentations.ShortString,
            ImGearDICOMValueRepresentations.LongText, ImGearDICOMValueRepresentations.ShortText, ImGearDICOMValueRepresentations.UnlimitedText
        };
        // Repertoires must be assigned before DefaultCharacterSet is built, because the
        // constructor looks up the default term in it. The dictionary initializer calls Add, so a
        // duplicate key would throw here.
        Repertoires = repertoires;
        SpecificValueRepresentations = specificValueRepresentations;
        DefaultCharacterSet = new DicomCharacterSet(string.Empty);
    }
} // class DicomCharacterSet
} // namespace A
