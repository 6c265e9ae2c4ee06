/*
 * Exposes the Exif part of an XMP metadata tree as typed properties. GetExifMetadata finds the
 * child whose name is the Exif namespace URI and caches an instance of this class on that child.
 * SetExifMetadata checks that a given instance's node has that name, then swaps it in. Most
 * properties pass a local field name to inherited typed accessors: string, rational, integer,
 * date, enum, integer sequence and language alternative. Structured values (Flash, CFAPattern,
 * OECF, SpatialFrequencyResponse, DeviceSettingDescription) go through internal get/set pairs that
 * resolve the prefix and carry arrays of ImGearXMPKeyValue into and out of wrapper objects.
 */
using ImageGear.Core;
using ImageGear.Formats.XMP.EXIF;
using ImageGear.Formats.EXIF;
using ImageGear.Formats.TIF;

namespace ImageGear.Formats.XMP.EXIF
{
    /// <summary>
    /// Exif XMP metadata.
    /// </summary>
    public class ImGearEXIFXMPMetadata : ImGearXMPFormatMetadata
    {
        /// <summary>
        /// Wraps a tree node that already exists. GetExifMetadata uses this constructor to wrap the
        /// child it found, handing that child to the base constructor.
        /// </summary>
        internal ImGearEXIFXMPMetadata(ImGearMetadataTree parent) : base(parent)
        {
        }
        /// <summary>
        /// Creates and initializes a new instance of the ImGearEXIFXMPMetadata class.
        /// </summary>
        public ImGearEXIFXMPMetadata()
        {
        }

        /// <summary>
        /// The Exif namespace URI has three roles here: the schema namespace reported to the base
        /// class, the name of the tree child holding Exif data, and the key for looking up a
        /// registered prefix.
        /// </summary>
        static private string METADATA_NAME = "http://ns.adobe.com/exif/1.0/";
        /// <summary>
        /// Used as SchemaPrefix, and as the fallback prefix whenever no prefix is registered for
        /// the Exif namespace URI.
        /// </summary>
        static private string ROOT_NODE_NAME = "exif";
        /// <summary>
        /// These overrides report this schema's URI and default prefix to the base class.
        /// </summary>
        internal override string SchemaNamespace { get { return METADATA_NAME; } }
        internal override string SchemaPrefix { get { return ROOT_NODE_NAME; } } 
        /// <summary>
        /// Returns the Exif wrapper for the child of parent named by the Exif URI, or null when
        /// parent has no such child. It never creates a missing child; SetExifMetadata is the way
        /// to add one.
        /// </summary>
        internal static ImGearEXIFXMPMetadata GetExifMetadata(ImGearMetadataTree parent)
        {
            // LookUpTree matches on the child's name, and for Exif data that name is the namespace
            // URI itself.
            ImGearMetadataTree child = parent.Children.LookUpTree(METADATA_NAME);
            if ( child != null )
            {
                // The T slot may be empty or may hold an object of another type. In either case it
                // is overwritten with a new wrapper bound to child. Later calls find an
                // ImGearEXIFXMPMetadata already there and return that same instance, as long as
                // nothing else replaces T.
                if ( child.T == null || !( child.T is ImGearEXIFXMPMetadata ) )
                {
                    child.T = new ImGearEXIFXMPMetadata(child);
                }
                // The as-cast cannot yield null here, because T was either just checked to be this
                // type or just set to a new instance of it.
                return child.T as ImGearEXIFXMPMetadata;
            } 
            else
            {
                // No Exif child exists under parent, so the caller gets null rather than an empty
                // wrapper.
                return null;
            }
        }

        /// <summary>
        /// Puts metadata's node under parent as the Exif child, replacing any existing one. When
        /// metadata is null, the existing Exif child is only removed.
        /// </summary>
        internal static void SetExifMetadata(ImGearMetadataTree parent, ImGearEXIFXMPMetadata metadata)
        {
            // GetExifMetadata looks children up by the Exif URI, so a node under any other name
            // could never be found. Such a node is rejected with XMP_METADATA_TREE_INCORRECT_NAME
            // before parent is changed. A null metadata skips this check.
            if (metadata != null && metadata.Node.Name != METADATA_NAME)
            {
                ImGearException.ThrowError(ImGearErrorCodes.XMP_METADATA_TREE_INCORRECT_NAME, "Incorrect metadata tree name.");
            }

            // The removal runs before the add, so the old Exif child is gone before the new node
            // goes in. With a null argument, this step alone clears the entry.
            parent.Children.Remove(METADATA_NAME);
            if (metadata != null)
            {
                parent.Children.Add(metadata.Node);
            }
        }
        #region attribute processing

        /// <summary>
        /// Reads the Flash structure. The namespaceURI argument serves as the structure's field
        /// name; the Flash property passes "Flash". The key/value pairs returned by
        /// GetStructureFields are wrapped in ImGearXMPFlash, and a null buffer gives null.
        /// </summary>
        internal ImGearXMPFlash GetFlash( string namespaceURI )
        {
            // prefix is whatever prefix is registered for the Exif URI and may stay null. Only
            // resPrefix gets the fallback below.
            string prefix = GetNamespacePrefixValue(METADATA_NAME);
            string exifNamespace = METADATA_NAME;
            // The same lookup is repeated for resPrefix, which falls back to "exif" when nothing
            // is registered. For example, with no registered prefix, prefix stays null while
            // resPrefix becomes "exif".
            string resPrefix = GetNamespacePrefixValue(exifNamespace);
            if ( resPrefix == null )
                resPrefix = ROOT_NODE_NAME;
            // Both prefixes and the field name go to the inherited structure reader. The result is
            // null when nothing is found for that field.
            ImGearXMPKeyValue[] buffer = GetStructureFields(prefix, namespaceURI, resPrefix);
            if ( buffer != null )
                return new ImGearXMPFlash(buffer);
            return null;
        }

        /// <summary>
        /// Writes the Flash structure from flash's key/value pairs. The prefixes are resolved the
        /// same way as in GetFlash, so a write and a later read build their calls to the structure
        /// helpers the same way. The Exif URI is passed as an extra namespace argument.
        /// </summary>
        internal void SetFlash( string namespaceURI, ImGearXMPFlash flash )
        {
            // A null flash does not end the method early. It becomes a null buffer, and
            // SetStructureFields is still called with it.
            ImGearXMPKeyValue[] buffer = flash == null ? null : flash.GetKeyValues();
            string prefix = GetNamespacePrefixValue(METADATA_NAME);
            string exifNamespace = METADATA_NAME;
            string resPrefix = GetNamespacePrefixValue(exifNamespace);
            if ( resPrefix == null )
                resPrefix = ROOT_NODE_NAME;
            // What SetStructureFields does with a null buffer is decided by that inherited method,
            // not here.
            SetStructureFields(prefix, namespaceURI, resPrefix, METADATA_NAME, buffer);
        }

        /// <summary>
        /// Same steps as GetFlash, except that a non-null buffer is wrapped in ImGearXMPCFAPattern.
        /// CFAPattern passes "CFAPattern" as the field name.
        /// </summary>
        internal ImGearXMPCFAPattern GetCFAPattern( string namespaceURI )
        {
            string prefix = GetNamespacePrefixValue(METADATA_NAME);
            string exifNamespace = METADATA_NAME;
            string resPrefix = GetNamespacePrefixValue(exifNamespace);
            if ( resPrefix == null )
                resPrefix = ROOT_NODE_NAME;
            // A null buffer means no CFA pattern structure was found, and null is returned instead
            // of an empty pattern.
            ImGearXMPKeyValue[] buffer = GetStructureFields(prefix, namespaceURI, resPrefix);
            if ( buffer != null )
                return new ImGearXMPCFAPattern(buffer);
            return null;
        }

        /// <summary>
        /// Writes pattern's key/value pairs under the given field name. It resolves prefixes like
        /// GetCFAPattern and turns a null pattern into a null buffer that is still passed on.
        /// </summary>
        internal void SetCFAPattern( string namespaceURI, ImGearXMPCFAPattern pattern )
        {
            ImGearXMPKeyValue[] buffer = pattern == null ? null : pattern.GetKeyValues();
            string prefix = GetNamespacePrefixValue(METADATA_NAME);
            string exifNamespace = METADATA_NAME;
            string resPrefix = GetNamespacePrefixValue(exifNamespace);
            if ( resPrefix == null )
                resPrefix = ROOT_NODE_NAME;
            SetStructureFields(prefix, namespaceURI, resPrefix, METADATA_NAME, buffer);
        }

        /// <summary>
        /// Reads the device settings structure. It resolves prefixes like GetFlash and wraps the
        /// found key/value pairs in ImGearXMPDeviceSettings, or returns null when there are none.
        /// </summary>
        internal ImGearXMPDeviceSettings GetDeviceSettingDescription(string namespaceURI)
        {
            string prefix = GetNamespacePrefixValue(METADATA_NAME);
            string exifNamespace = METADATA_NAME;
            string resPrefix = GetNamespacePrefixValue(exifNamespace);
            // With no prefix registered for the Exif URI, this sets resPrefix to "exif", while
            // prefix passed below stays null.
            if (resPrefix == null)
                resPrefix = ROOT_NODE_NAME;

            ImGearXMPKeyValue[] buffer = this.GetStructureFields(prefix, namespaceURI, resPrefix);
            if (buffer != null)
                return new ImGearXMPDeviceSettings(buffer);
            else
                return null;
        }

        /// <summary>
        /// Writes the device settings structure from seglist's key/value pairs. A null seglist
        /// still reaches SetStructureFields, as a null buffer.
        /// </summary>
        internal void SetDeviceSettingDescription(string namespaceURI, ImGearXMPDeviceSettings seglist)
        {
            ImGearXMPKeyValue[] buffer = seglist == null ? null : seglist.GetKeyValues();
            string prefix = GetNamespacePrefixValue(METADATA_NAME);
            string exifNamespace = METADATA_NAME;
            string resPrefix = GetNamespacePrefixValue(exifNamespace);
            if (resPrefix == null)
                resPrefix = ROOT_NODE_NAME;
            SetStructureFields(prefix, namespaceURI, resPrefix, METADATA_NAME, buffer);
        }

        /// <summary>
        /// Shared reader for the OECF and SpatialFrequencyResponse properties, which differ only in
        /// the field name passed as namespaceURI. Both come back as ImGearXMPOECFSFR, or null when
        /// no fields are found.
        /// </summary>
        internal ImGearXMPOECFSFR GetOECFSFR(string namespaceURI)
        {
            string prefix = GetNamespacePrefixValue(METADATA_NAME);
            string exifNamespace = METADATA_NAME;
            string resPrefix = GetNamespacePrefixValue(exifNamespace);
            if (resPrefix == null)
                resPrefix = ROOT_NODE_NAME;

            // The wrapper is built from the raw key/value pairs; no field of the structure is
            // checked here.
            ImGearXMPKeyValue[] buffer = this.GetStructureFields(prefix, namespaceURI, resPrefix);
            if (buffer != null)
                return new ImGearXMPOECFSFR(buffer);
            else
                return null;
        }

        /// <summary>
        /// Shared writer for the OECF and SpatialFrequencyResponse properties. It takes segment's
        /// key/value pairs, or a null buffer when segment is null, and stores them under the given
        /// field name.
        /// </summary>
        internal void SetOECFSFR(string namespaceURI, ImGearXMPOECFSFR segment)
        {
            ImGearXMPKeyValue[] buffer = segment == null ? null : segment.GetKeyValues();
            string prefix = GetNamespacePrefixValue(METADATA_NAME);
            string exifNamespace = METADATA_NAME;
            string resPrefix = GetNamespacePrefixValue(exifNamespace);
            if (resPrefix == null)
                resPrefix = ROOT_NODE_NAME;
            SetStructureFields(prefix, namespaceURI, resPrefix, METADATA_NAME, buffer);
        }

#endregion

#region Complex types access methods

        #region ExifVersion
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/ExifVersion
        /// </summary>
        public ImGearXMPString ExifVersion
        {
            // ExifVersion is read as text through the inherited string accessor; nothing here
            // converts it to or from a number.
            get
            {
                return GetString("ExifVersion");
            }
            set
            {
                // The setter passes the same local name as the getter, so a read after a write
                // addresses the same field.
                SetString("ExifVersion", value);
            }
        }
        #endregion

        #region FlashpixVersion
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/FlashpixVersion
        /// </summary>
        public ImGearXMPString FlashpixVersion
        {
            // Stored as text under FlashpixVersion, in the same way as ExifVersion.
            get
            {
                return GetString("FlashpixVersion");
            }
            set
            {
                SetString("FlashpixVersion", value);
            }
        }
        #endregion

        #region ColorSpace
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/ColorSpace ImGearEXIFColorSpace enum
        /// </summary>
        public ImGearXMPEnum<ImGearEXIFColorSpace> ColorSpace
        {
            // Uses the generic enum accessor with ImGearEXIFColorSpace as its type argument. The
            // value therefore comes back wrapped in ImGearXMPEnum, not as a bare enum member.
            get
            {
                return GetEnum<ImGearEXIFColorSpace>("ColorSpace");
            }
            set
            {
                SetEnum<ImGearEXIFColorSpace>("ColorSpace", value);
            }
        }
        #endregion

        #region ComponentsConfiguration
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/ComponentsConfiguration
        /// </summary>
        public ImGearXMPSeq<ImGearXMPInteger> ComponentsConfiguration
        {
            // An ordered sequence of integers, read through the integer-sequence accessor, with
            // one ImGearXMPInteger per element.
            get
            {
                return GetIntegerSeq("ComponentsConfiguration");
            }
            set
            {
                SetIntegerSeq("ComponentsConfiguration", value);
            }
        }
        #endregion

        #region CompressedBitsPerPixel
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/CompressedBitsPerPixel
        /// </summary>
        public ImGearXMPRational CompressedBitsPerPixel
        {
            // Read through the rational accessor, like the other fractional Exif values in this
            // class.
            get
            {
                return GetRational("CompressedBitsPerPixel");
            }
            set
            {
                SetRational("CompressedBitsPerPixel", value);
            }
        }
        #endregion

        #region PixelXDimension
        /// <summary>
        /// XMP: http://ns.adobe.com/exif/1.0/ PixelXDimension
        /// </summary>
        public ImGearXMPInteger PixelXDimension
        {
            // A single integer, unlike ComponentsConfiguration, which holds a sequence; it goes
            // with PixelYDimension.
            get
            {
                return GetInteger("PixelXDimension");
            }
            set
            {
                SetInteger("PixelXDimension", value);
            }
        }
        #endregion

        #region PixelYDimension
        /// <summary>
        /// XMP: http://ns.adobe.com/exif/1.0/ PixelYDimension
        /// </summary>
        public ImGearXMPInteger PixelYDimension
        {
            // Same integer accessor as PixelXDimension, under the field name PixelYDimension.
            get
            {
                return GetInteger("PixelYDimension");
            }
            set
            {
                SetInteger("PixelYDimension", value);
            }
        }
        #endregion

        #region UserComment
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/UserComment
        /// </summary>
        public ImGearXMPLangAlt UserComment
        {
            // Uses the language-alternative accessor. The value is an ImGearXMPLangAlt, which can
            // hold text for more than one language, not a single plain string.
            get
            {
                return	GetLangAlt("UserComment");
            }
            set
            {
                SetLangAlt("UserComment", value);
            }
        }
        #endregion

        #region RelatedSoundFile
        /// <summary>
        /// Exif XMP tag name RelatedSoundFile.
        /// </summary>
        public ImGearXMPString RelatedSoundFile
        {
            // Plain text under RelatedSoundFile, read through the string accessor.
            get
            {
                return GetString("RelatedSoundFile");
            }
            set
            {
                SetString("RelatedSoundFile", value);
            }
        }
        #endregion

        #region DateTimeOriginal
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/DateTimeOriginal
        /// </summary>
        public ImGearXMPDate DateTimeOriginal
        {
            // Read through the date accessor, so callers get an ImGearXMPDate instead of the raw
            // text.
            get
            {
                return GetDate("DateTimeOriginal");
            }
            set
            {
                SetDate("DateTimeOriginal", value);
            }
        }
        #endregion

        #region DateTimeDigitized
        /// <summary>
        /// XMP: http://ns.adobe.com/exif/1.0/ DateTimeDigitized
        /// </summary>
        public ImGearXMPDate DateTimeDigitized
        {
            // Same date accessor as DateTimeOriginal, under the field name DateTimeDigitized.
            get
            {
                return GetDate("DateTimeDigitized");
            }
            set
            {
                SetDate("DateTimeDigitized", value);
            }
        }
        #endregion

        #region ExposureTime
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/ExposureTime
        /// </summary>
        public ImGearXMPRational ExposureTime
        {
            // A rational value under ExposureTime.
            get
            {
                return GetRational("ExposureTime");
            }
            set
            {
                SetRational("ExposureTime", value);
            }
        }
        #endregion

        #region FNumber
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/FNumber
        /// </summary>
        public ImGearXMPRational FNumber
        {
            // A rational value under FNumber, read and written like ExposureTime.
            get
            {
                return GetRational("FNumber");
            }
            set
            {
                SetRational("FNumber", value);
            }
        }
        #endregion

        #region ExposureProgram
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/ExposureProgram ImGearEXIFExposureProgram enum
        /// </summary>
        public ImGearXMPEnum<ImGearEXIFExposureProgram> ExposureProgram
        {
            // Enum accessor typed with ImGearEXIFExposureProgram.
            get
            {
                return GetEnum<ImGearEXIFExposureProgram>("ExposureProgram");
            }
            set
            {
                SetEnum<ImGearEXIFExposureProgram>("ExposureProgram", value);
            }
        }
        #endregion

        #region SpectralSensitivity
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/SpectralSensitivity
        /// </summary>
        public ImGearXMPString SpectralSensitivity
        {
            // Kept as text under SpectralSensitivity, with no enum or numeric conversion.
            get
            {
                return GetString("SpectralSensitivity");
            }
            set
            {
                SetString("SpectralSensitivity", value);
            }
        }
        #endregion

        #region ISOSpeedRatings
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/ISOSpeedRatings
        /// </summary>
        public ImGearXMPSeq<ImGearXMPInteger> ISOSpeedRatings
        {
            // An integer sequence, so more than one rating can be stored, in order.
            get
            {
                return GetIntegerSeq("ISOSpeedRatings");
            }
            set
            {
                SetIntegerSeq("ISOSpeedRatings", value);
            }
        }
        #endregion

        #region OECF
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/OECF
        /// </summary>
        public ImGearXMPOECFSFR OECF
        {
            // Goes through GetOECFSFR with the field name OECF. SpatialFrequencyResponse uses the
            // same helper and wrapper type, with only the field name differing.
            get
            {
                return GetOECFSFR("OECF");
            }
            // Assigning null passes a null buffer on through SetOECFSFR to SetStructureFields.
            set
            {
                SetOECFSFR("OECF", value);
            }
        }
        #endregion

        #region ShutterSpeedValue
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/ShutterSpeedValue
        /// </summary>
        public ImGearXMPRational ShutterSpeedValue
        {
            // Rational accessor under ShutterSpeedValue.
            get
            {
                return GetRational("ShutterSpeedValue");
            }
            set
            {
                SetRational("ShutterSpeedValue", value);
            }
        }
        #endregion

        #region ApertureValue
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/ApertureValue
        /// </summary>
        public ImGearXMPRational ApertureValue
        {
            // Rational accessor under ApertureValue.
            get
            {
                return GetRational("ApertureValue");
            }
            set
            {
                SetRational("ApertureValue", value);
            }
        }
        #endregion

        #region BrightnessValue
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/BrightnessValue
        /// </summary>
        public ImGearXMPRational BrightnessValue
        {
            // Rational accessor under BrightnessValue.
            get
            {
                return GetRational("BrightnessValue");
            }
            set
            {
                SetRational("BrightnessValue", value);
            }
        }
        #endregion

        #region ExposureBiasValue
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/ExposureBiasValue
        /// </summary>
        public ImGearXMPRational ExposureBiasValue
        {
            // Rational accessor under ExposureBiasValue.
            get
            {
                return GetRational("ExposureBiasValue");
            }
            set
            {
                SetRational("ExposureBiasValue", value);
            }
        }
        #endregion

        #region MaxApertureValue
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/MaxApertureValue
        /// </summary>
        public ImGearXMPRational MaxApertureValue
        {
            // Rational accessor under MaxApertureValue, separate from ApertureValue.
            get
            {
                return GetRational("MaxApertureValue");
            }
            set
            {
                SetRational("MaxApertureValue", value);
            }
        }
        #endregion

        #region SubjectDistance
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/SubjectDistance
        /// </summary>
        public ImGearXMPRational SubjectDistance
        {
            // Rational accessor under SubjectDistance. The related SubjectDistanceRange below is
            // an enum, not a rational.
            get
            {
                return GetRational("SubjectDistance");
            }
            set
            {
                SetRational("SubjectDistance", value);
            }
        }
        #endregion

        #region MeteringMode
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/MeteringMode ImGearEXIFMeteringMode enum
        /// </summary>
        public ImGearXMPEnum<ImGearEXIFMeteringMode> MeteringMode
        {
            // Enum accessor typed with ImGearEXIFMeteringMode.
            get
            {
                return GetEnum<ImGearEXIFMeteringMode>("MeteringMode");
            }
            set
            {
                SetEnum<ImGearEXIFMeteringMode>("MeteringMode", value);
            }
        }
        #endregion

        #region LightSource
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/LightSource ImGearEXIFLightSource enum
        /// </summary>
        public ImGearXMPEnum<ImGearEXIFLightSource> LightSource
        {
            // Enum accessor typed with ImGearEXIFLightSource.
            get
            {
                return GetEnum<ImGearEXIFLightSource>("LightSource");
            }
            set
            {
                SetEnum<ImGearEXIFLightSource>("LightSource", value);
            }
        }
        #endregion

        #region Flash
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/Flash
        /// </summary>
        public ImGearXMPFlash Flash
        {
            // A structure, not a scalar. GetFlash collects the key/value pairs under Flash and
            // wraps them in ImGearXMPFlash, returning null when none are found.
            get
            {
                return GetFlash("Flash");
            }
            set
            {
                // Passes the whole structure through SetFlash; a null value becomes a null buffer
                // there.
                SetFlash("Flash", value);
            }
        }
        #endregion

        #region FocalLength
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/FocalLength
        /// </summary>
        public ImGearXMPRational FocalLength
        {
            // Rational accessor under FocalLength. FocalLengthIn35mmFilm below uses the integer
            // accessor instead.
            get
            {
                return GetRational("FocalLength");
            }
            set
            {
                SetRational("FocalLength", value);
            }
        }
        #endregion

        #region SubjectArea
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/SubjectArea
        /// </summary>
        public ImGearXMPSeq<ImGearXMPInteger> SubjectArea
        {
            // An integer sequence under SubjectArea, read with the same accessor as
            // SubjectLocation.
            get
            {
                return GetIntegerSeq("SubjectArea");
            }
            set
            {
                SetIntegerSeq("SubjectArea", value);
            }
        }
        #endregion

        #region FlashEnergy
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/FlashEnergy
        /// </summary>
        public ImGearXMPRational FlashEnergy
        {
            // Rational accessor under FlashEnergy, separate from the Flash structure.
            get
            {
                return GetRational("FlashEnergy");
            }
            set
            {
                SetRational("FlashEnergy", value);
            }
        }
        #endregion

        #region Spatial Frequency Response
        /// <summary>
        /// XMP: http://ns.adobe.com/exif/1.0/ SpatialFrequencyResponse
        /// </summary>
        public ImGearXMPOECFSFR SpatialFrequencyResponse
        {
            // Shares GetOECFSFR and SetOECFSFR with OECF; the field name SpatialFrequencyResponse
            // is the only difference.
            get
            {
                return GetOECFSFR("SpatialFrequencyResponse");
            }
            set
            {
                SetOECFSFR("SpatialFrequencyResponse", value);
            }
        }
        #endregion

        #region FocalPlaneXResolution
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/FocalPlaneXResolution
        /// </summary>
        public ImGearXMPRational FocalPlaneXResolution
        {
            // Rational accessor under FocalPlaneXResolution. Its unit is held separately in
            // FocalPlaneResolutionUnit.
            get
            {
                return GetRational("FocalPlaneXResolution");
            }
            set
            {
                SetRational("FocalPlaneXResolution", value);
            }
        }
        #endregion

        #region FocalPlaneYResolution
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/FocalPlaneYResolution
        /// </summary>
        public ImGearXMPRational FocalPlaneYResolution
        {
            // Rational accessor under FocalPlaneYResolution, the counterpart of
            // FocalPlaneXResolution.
            get
            {
                return GetRational("FocalPlaneYResolution");
            }
            set
            {
                SetRational("FocalPlaneYResolution", value);
            }
        }
        #endregion

        #region FocalPlaneResolutionUnit
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/FocalPlaneResolutionUnit ImGearTIFFResolutionUnit enum
        /// </summary>
        public ImGearXMPEnum<ImGearTIFFResolutionUnit> FocalPlaneResolutionUnit
        {
            // Typed with ImGearTIFFResolutionUnit from the TIF namespace imported at the top, not
            // with an Exif-specific enum.
            get
            {
                return GetEnum<ImGearTIFFResolutionUnit>("FocalPlaneResolutionUnit");
            }
            set
            {
                SetEnum<ImGearTIFFResolutionUnit>("FocalPlaneResolutionUnit", value);
            }
        }
        #endregion

        #region SubjectLocation
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/SubjectLocation
        /// </summary>
        public ImGearXMPSeq<ImGearXMPInteger> SubjectLocation
        {
            // An integer sequence under SubjectLocation.
            get
            {
                return GetIntegerSeq("SubjectLocation");
            }
            set
            {
                SetIntegerSeq("SubjectLocation", value);
            }
        }
        #endregion

        #region ExposureIndex
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/ExposureIndex
        /// </summary>
        public ImGearXMPRational ExposureIndex
        {
            // Rational accessor under ExposureIndex.
            get
            {
                return GetRational("ExposureIndex");
            }
            set
            {
                SetRational("ExposureIndex", value);
            }
        }
        #endregion

        #region SensingMethod
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/SensingMethod ImGearEXIFSensingMethod enum
        /// </summary>
        public ImGearXMPEnum<ImGearEXIFSensingMethod> SensingMethod
        {
            // Enum accessor typed with ImGearEXIFSensingMethod.
            get
            {
                return GetEnum<ImGearEXIFSensingMethod>("SensingMethod");
            }
            set
            {
                SetEnum<ImGearEXIFSensingMethod>("SensingMethod", value);
            }
        }
        #endregion

        #region FileSource
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/FileSource ImGearEXIFFileSource enum
        /// </summary>
        public ImGearXMPEnum<ImGearEXIFFileSource> FileSource
        {
            // Enum accessor typed with ImGearEXIFFileSource.
            get
            {
                return	GetEnum<ImGearEXIFFileSource>("FileSource");
            }
            set
            {
                SetEnum<ImGearEXIFFileSource>("FileSource", value);
            }
        }
        #endregion

        #region SceneType
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/SceneType ImGearEXIFSceneType enum
        /// </summary>
        public ImGearXMPEnum<ImGearEXIFSceneType> SceneType
        {
            // Enum accessor typed with ImGearEXIFSceneType.
            get
            {
                return GetEnum<ImGearEXIFSceneType>("SceneType");
            }
            set
            {
                SetEnum<ImGearEXIFSceneType>("SceneType", value);
            }
        }
        #endregion

        #region CFAPattern
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/CFAPattern
        /// </summary>
        public ImGearXMPCFAPattern CFAPattern
        {
            // A structure: GetCFAPattern wraps the key/value pairs found under CFAPattern, or
            // returns null when there are none.
            get
            {
                return GetCFAPattern("CFAPattern");
            }
            set
            {
                // SetCFAPattern still calls the structure writer when value is null, passing a
                // null buffer.
                SetCFAPattern("CFAPattern", value);
            }
        }
        #endregion

        #region CustomRendered
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/CustomRendered. ImGearEXIFCustomRendered enum
        /// </summary>
        public ImGearXMPEnum<ImGearEXIFCustomRendered> CustomRendered
        {
            // Enum accessor typed with ImGearEXIFCustomRendered.
            get
            {
                return GetEnum<ImGearEXIFCustomRendered>("CustomRendered");
            }
            set
            {
                SetEnum<ImGearEXIFCustomRendered>("CustomRendered", value);
            }
        }
        #endregion

        #region ExposureMode
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/ExposureMode ImGearEXIFExposureMode enum
        /// </summary>
        public ImGearXMPEnum<ImGearEXIFExposureMode> ExposureMode
        {
            // Enum accessor typed with ImGearEXIFExposureMode, separate from ExposureProgram.
            get
            {
                return GetEnum<ImGearEXIFExposureMode>("ExposureMode");
            }
            set
            {
                SetEnum<ImGearEXIFExposureMode>("ExposureMode", value);
            }
        }
        #endregion

        #region WhiteBalance
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/WhiteBalance. ImGearEXIFWhiteBalanceMode enum
        /// </summary>
        public ImGearXMPEnum<ImGearEXIFWhiteBalanceMode> WhiteBalance
        {
            // The field name is WhiteBalance while the enum type is ImGearEXIFWhiteBalanceMode;
            // only the string literal picks the field.
            get
            {
                return GetEnum<ImGearEXIFWhiteBalanceMode>("WhiteBalance");
            }
            set
            {
                SetEnum<ImGearEXIFWhiteBalanceMode>("WhiteBalance", value);
            }
        }
        #endregion

        #region DigitalZoomRatio
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/DigitalZoomRatio
        /// </summary>
        public ImGearXMPRational DigitalZoomRatio
        {
            // Rational accessor under DigitalZoomRatio.
            get
            {
                return GetRational("DigitalZoomRatio");
            }
            set
            {
                SetRational("DigitalZoomRatio", value);
            }
        }
        #endregion

        #region FocalLengthIn35mmFilm
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/FocalLengthIn35mmFilm
        /// </summary>
        public ImGearXMPInteger FocalLengthIn35mmFilm
        {
            // A single integer under FocalLengthIn35mmFilm, unlike the rational FocalLength.
            get
            {
                return GetInteger("FocalLengthIn35mmFilm");
            }
            set
            {
                SetInteger("FocalLengthIn35mmFilm", value);
            }
        }
        #endregion

        #region SceneCaptureType
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/SceneCaptureType. ImGearEXIFSceneCaptureType enum
        /// </summary>
        public ImGearXMPEnum<ImGearEXIFSceneCaptureType> SceneCaptureType
        {
            // Enum accessor typed with ImGearEXIFSceneCaptureType.
            get
            {
                return GetEnum<ImGearEXIFSceneCaptureType>("SceneCaptureType");
            }
            set
            {
                SetEnum<ImGearEXIFSceneCaptureType>("SceneCaptureType", value);
            }
        }
        #endregion

        #region GainControl
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/GainControl GainControl
        /// </summary>
        public ImGearXMPEnum<ImGearEXIFGainControl> GainControl
        {
            // Enum accessor typed with ImGearEXIFGainControl.
            get
            {
                return GetEnum<ImGearEXIFGainControl>("GainControl");
            }
            set
            {
                SetEnum<ImGearEXIFGainControl>("GainControl", value);
            }
        }
        #endregion

        #region Contrast
        /// <summary>
        /// XMP: http://ns.adobe.com/exif/1.0/ Contrast
        /// </summary>
        public ImGearXMPEnum<ImGearEXIFContrastMode> Contrast
        {
            // The field name Contrast maps to the enum type ImGearEXIFContrastMode.
            get
            {
                return GetEnum<ImGearEXIFContrastMode>("Contrast");
            }
            set
            {
                SetEnum<ImGearEXIFContrastMode>("Contrast", value);
            }
        }
        #endregion

        #region Saturation
        /// <summary>
        /// XMP: http://ns.adobe.com/exif/1.0/ Saturation
        /// </summary>
        public ImGearXMPEnum<ImGearEXIFSaturationMode> Saturation
        {
            // The field name Saturation maps to the enum type ImGearEXIFSaturationMode.
            get
            {
                return GetEnum<ImGearEXIFSaturationMode>("Saturation");
            }
            set
            {
                SetEnum<ImGearEXIFSaturationMode>("Saturation", value);
            }
        }
        #endregion

        #region Sharpness
        /// <summary>
        /// XMP: http://ns.adobe.com/exif/1.0/ Sharpness
        /// </summary>
        public ImGearXMPEnum<ImGearEXIFSharpnessMode> Sharpness
        {
            // The field name Sharpness maps to the enum type ImGearEXIFSharpnessMode.
            get
            {
                return GetEnum<ImGearEXIFSharpnessMode>("Sharpness");
            }
            set
            {
                SetEnum<ImGearEXIFSharpnessMode>("Sharpness", value);
            }
        }
        #endregion

        #region DeviceSettingDescription
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/DeviceSettingDescription
        /// </summary>
        public ImGearXMPDeviceSettings DeviceSettingDescription
        {
            // A structure read through GetDeviceSettingDescription, which returns
            // ImGearXMPDeviceSettings or null.
            get
            {
                return GetDeviceSettingDescription("DeviceSettingDescription");
            }
            set
            {
                // SetDeviceSettingDescription passes value's key/value pairs, or a null buffer, to
                // the structure writer.
                SetDeviceSettingDescription("DeviceSettingDescription", value);
            }
        }
        #endregion

        #region SubjectDistanceRange
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/SubjectDistanceRange ImGearEXIFSubjectDistanceRange enum
        /// </summary>
        public ImGearXMPEnum<ImGearEXIFSubjectDistanceRange> SubjectDistanceRange
        {
            // Enum accessor typed with ImGearEXIFSubjectDistanceRange.
            get
            {
                return GetEnum<ImGearEXIFSubjectDistanceRange>("SubjectDistanceRange");
            }
            set
            {
                SetEnum<ImGearEXIFSubjectDistanceRange>("SubjectDistanceRange", value);
            }
        }
        #endregion

        #region ImageUniqueID
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/ImageUniqueID
        /// </summary>
        public ImGearXMPString ImageUniqueID
        {
            // Plain text under ImageUniqueID; its format is not checked here.
            get
            {
                return GetString("ImageUniqueID");
            }
            set
            {
                SetString("ImageUniqueID", value);
            }
        }
        #endregion

        #region GPSVersionID
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/GPSVersionID
        /// </summary>
        public ImGearXMPString GPSVersionID
        {
            // GPSVersionID is kept as text through the string accessor, not as a sequence of
            // numbers.
            get
            {
                return GetString("GPSVersionID");
            }
            set
            {
                SetString("GPSVersionID", value);
            }
        }
        #endregion

        #region GPSLatitude
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/GPSLatitude
        /// </summary>
        public ImGearXMPString GPSLatitude
        {
            // The latitude is stored as a string, while GPSAltitude below uses the rational
            // accessor; any parsing of the text is left to the caller.
            get
            {
                return GetString("GPSLatitude");
            }
            set
            {
                SetString("GPSLatitude", value);
            }

        }
        #endregion

        #region GPSLongitude
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/GPSLongitude
        /// </summary>
        public ImGearXMPString GPSLongitude
        {
            // Stored as a string, like GPSLatitude.
            get
            {
                return GetString("GPSLongitude");
            }
            set
            {
                SetString("GPSLongitude", value);
            }
        }
        #endregion

        #region GPSAltitudeRef
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/GPSAltitudeRef ImGearEXIFGPSAltitudeReference enum
        /// </summary>
        public ImGearXMPEnum<ImGearEXIFGPSAltitudeReference> GPSAltitudeRef
        {
            // Unlike GPSSpeedRef and the other text references, this reference uses the enum
            // accessor, typed with ImGearEXIFGPSAltitudeReference.
            get
            {
                return GetEnum<ImGearEXIFGPSAltitudeReference>("GPSAltitudeRef");
            }
            set
            {
                SetEnum<ImGearEXIFGPSAltitudeReference>("GPSAltitudeRef", value);
            }
        }
        #endregion

        #region GPSAltitude
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/GPSAltitude
        /// </summary>
        public ImGearXMPRational GPSAltitude
        {
            // Rational accessor under GPSAltitude; its reference is held separately in
            // GPSAltitudeRef.
            get
            {
                return GetRational("GPSAltitude");
            }
            set
            {
                SetRational("GPSAltitude", value);
            }
        }
        #endregion

        #region GPSTimeStamp
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/GPSTimeStamp
        /// </summary>
        public ImGearXMPDate GPSTimeStamp
        {
            // Read through the date accessor, like DateTimeOriginal, not as text.
            get
            {
                return GetDate("GPSTimeStamp");
            }
            set
            {
                SetDate("GPSTimeStamp", value);
            }
        }
        #endregion

        #region GPSSatellites
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/GPSSatellites
        /// </summary>
        public ImGearXMPString GPSSatellites
        {
            // Plain text under GPSSatellites.
            get
            {
                return GetString("GPSSatellites");
            }
            set
            {
                SetString("GPSSatellites", value);
            }
        }
        #endregion

        #region GPSStatus
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/GPSStatus
        /// </summary>
        public ImGearXMPString GPSStatus
        {
            // Plain text under GPSStatus.
            get
            {
                return GetString("GPSStatus");
            }
            set
            {
                SetString("GPSStatus", value);
            }
        }
        #endregion

        #region GPSMeasureMode
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/GPSMeasureMode
        /// </summary>
        public ImGearXMPString GPSMeasureMode
        {
            // Plain text under GPSMeasureMode.
            get
            {
                return GetString("GPSMeasureMode");
            }
            set
            {
                SetString("GPSMeasureMode", value);
            }
        }
        #endregion

        #region GPSDOP
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/GPSDOP
        /// </summary>
        public ImGearXMPRational GPSDOP
        {
            // Rational accessor under GPSDOP.
            get
            {
                return GetRational("GPSDOP");
            }
            set
            {
                SetRational("GPSDOP", value);
            }
        }
        #endregion

        #region GPSSpeedRef
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/GPSSpeedRef
        /// </summary>
        public ImGearXMPString GPSSpeedRef
        {
            // Stored as text, unlike GPSImgDirectionRef, which uses an enum type.
            get
            {
                return GetString("GPSSpeedRef");
            }
            set
            {
                SetString("GPSSpeedRef", value);
            }
        }
        #endregion

        #region GPSSpeed
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/GPSSpeed
        /// </summary>
        public ImGearXMPRational GPSSpeed
        {
            // Rational accessor under GPSSpeed; its unit reference is the text in GPSSpeedRef.
            get
            {
                return GetRational("GPSSpeed");
            }
            set
            {
                SetRational("GPSSpeed", value);
            }
        }
        #endregion

        #region GPSTrackRef
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/GPSTrackRef
        /// </summary>
        public ImGearXMPString GPSTrackRef
        {
            // Stored as text under GPSTrackRef.
            get
            {
                return GetString("GPSTrackRef");
            }
            set
            {
                SetString("GPSTrackRef", value);
            }
        }
        #endregion

        #region GPSTrack
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/GPSTrack
        /// </summary>
        public ImGearXMPRational GPSTrack
        {
            // Rational accessor under GPSTrack, which goes with the text reference GPSTrackRef.
            get
            {
                return GetRational("GPSTrack");
            }
            set
            {
                SetRational("GPSTrack", value);
            }
        }
        #endregion

        #region GPSImgDirectionRef
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/GPSImgDirectionRef ImGearEXIFGPSDirectionReference enum
        /// </summary>
        public ImGearXMPEnum<ImGearEXIFGPSDirectionReference> GPSImgDirectionRef
        {
            // Enum accessor typed with ImGearEXIFGPSDirectionReference.
            get
            {
                return GetEnum<ImGearEXIFGPSDirectionReference>("GPSImgDirectionRef");
            }
            set
            {
                SetEnum<ImGearEXIFGPSDirectionReference>("GPSImgDirectionRef", value);
            }
        }
        #endregion

        #region GPSImgDirection
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/GPSImgDirection
        /// </summary>
        public ImGearXMPRational GPSImgDirection
        {
            // Rational accessor under GPSImgDirection, which goes with the enum reference
            // GPSImgDirectionRef.
            get
            {
                return GetRational("GPSImgDirection");
            }
            set
            {
                SetRational("GPSImgDirection", value);
            }
        }
        #endregion

        #region GPSMapDatum
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/GPSMapDatum
        /// </summary>
        public ImGearXMPString GPSMapDatum
        {
            // Plain text under GPSMapDatum.
            get
            {
                return GetString("GPSMapDatum");
            }
            set
            {
                SetString("GPSMapDatum", value);
            }
        }
        #endregion

        #region GPSDestLatitude
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/GPSDestLatitude
        /// </summary>
        public ImGearXMPString GPSDestLatitude
        {
            // Stored as a string, like GPSLatitude.
            get
            {
                return GetString("GPSDestLatitude");
            }
            set
            {
                SetString("GPSDestLatitude", value);
            }
        }
        #endregion

        #region GPSDestLongitude
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/GPSDestLongitude
        /// </summary>
        public ImGearXMPString GPSDestLongitude
        {
            // Stored as a string, like GPSLongitude.
            get
            {
                return GetString("GPSDestLongitude");
            }
            set
            {
                SetString("GPSDestLongitude", value);
            }
        }
        #endregion

        #region GPSDestBearingRef
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/GPSDestBearingRef
        /// </summary>
        public ImGearXMPString GPSDestBearingRef
        {
            // Stored as text under GPSDestBearingRef.
            get
            {
                return GetString("GPSDestBearingRef");
            }
            set
            {
                SetString("GPSDestBearingRef", value);
            }
        }
        #endregion

        #region GPSDestBearing
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/GPSDestBearing
        /// </summary>
        public ImGearXMPRational GPSDestBearing
        {
            // Rational accessor under GPSDestBearing.
            get
            {
                return GetRational("GPSDestBearing");
            }
            set
            {
                SetRational("GPSDestBearing", value);
            }
        }
        #endregion

        #region GPSDestDistanceRef
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/GPSDestDistanceRef
        /// </summary>
        public ImGearXMPString GPSDestDistanceRef
        {
            // Stored as text under GPSDestDistanceRef.
            get
            {
                return GetString("GPSDestDistanceRef");
            }
            set
            {
                SetString("GPSDestDistanceRef", value);
            }
        }
        #endregion

        #region GPSDestDistance
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/GPSDestDistance
        /// </summary>
        public ImGearXMPRational GPSDestDistance
        {
            // Rational accessor under GPSDestDistance.
            get
            {
                return GetRational("GPSDestDistance");
            }
            set
            {
                SetRational("GPSDestDistance", value);
            }
        }
        #endregion

        #region GPSProcessingMethod
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/GPSProcessingMethod
        /// </summary>
        public ImGearXMPString GPSProcessingMethod
        {
            // Plain text under GPSProcessingMethod.
            get
            {
                return GetString("GPSProcessingMethod");
            }
            set
            {
                SetString("GPSProcessingMethod", value);
            }
        }
        #endregion

        #region GPSAreaInformation
        /// <summary>
        /// Exif XMP tag name GPSAreaInformation.
        /// </summary>
        public ImGearXMPString GPSAreaInformation
        {
            // Plain text under GPSAreaInformation.
            get
            {
                return GetString("GPSAreaInformation");
            }
            set
            {
                SetString("GPSAreaInformation", value);
            }
        }
        #endregion

        #region GPSDifferential
        /// <summary>
        /// XMP:http://ns.adobe.com/exif/1.0/GPSDifferential ImGearEXIFGPSDifferential enum
        /// </summary>
        public ImGearXMPEnum<ImGearEXIFGPSDifferential> GPSDifferential
        {
            // Enum accessor typed with ImGearEXIFGPSDifferential.
            get
            {
                return GetEnum<ImGearEXIFGPSDifferential>("GPSDifferential");
            }
            set
            {
                SetEnum<ImGearEXIFGPSDifferential>("GPSDifferential", value);
            }
        }
        #endregion

#endregion
    }
}
