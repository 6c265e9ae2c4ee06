using ImageGear.Core;
using ImageGear.Formats.TIF;
using System;
using System.Collections.Generic;

namespace ImageGear.Formats.XMP.TIFF
{
    /// <summary>
    /// This class holds the functionality for retrieving and modifying XMP TIFF metadata.
    /// </summary>
    public class ImGearTIFFXMPMetadata : ImGearXMPFormatMetadata
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ImGearTIFFXMPMetadata"/> class.
        /// </summary>
        /// <param name="metadataTree">Parent metadata object.</param>
        internal ImGearTIFFXMPMetadata(ImGearMetadataTree metadataTree) : base(metadataTree) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImGearTIFFXMPMetadata"/> class.
        /// </summary>
        public ImGearTIFFXMPMetadata() { }

        /// <summary>
        /// Used both as the child node name and as the namespace. SetToMetadataTree removes
        /// whatever child carries this name, so it must not collide with another block's root name.
        /// </summary>
        private static string _root = ImGearEncoding.ASCII.Decode(new byte[]
		{
			36,
			47,
			35,
			48,
			33,
			60,
			101,
			59,
			45,
			51,
			38,
			47,
			39,
			59,
			46,
			42,
			39,
			55
		});

        /// <summary>
        /// Returned through PreferedPrefix for use by the base class.
        /// </summary>
        private static string _preferedPrefix = ImGearEncoding.ASCII.Decode(new byte[]
		{
			106,
			10
		});

        /// <summary>
        /// Gets the name of the root node.
        /// </summary>
        internal override string SchemaNamespace
        {
            get
            {
                return _root;
            }
        }

        /// <summary>
        /// Gets the prefered prefix.
        /// </summary>
        internal override string SchemaPrefix
        {
            get
            {
                return _preferedPrefix;
            }
        }


        internal static ImGearTIFFXMPMetadata GetFromMetadataTree(ImGearMetadataTree parentMetadataTree)
        {
            // parentMetadataTree must not be null. The block is located among the parent's
            // children by the root name alone.
            ImGearMetadataTree metadataTree = parentMetadataTree.Children.LookUpTree(_root);
            if (metadataTree != null)
            {
                // A context of another type is replaced with a wrapper of this class, so the cast
                // below never yields null and repeated calls reuse the same wrapper.
                if (metadataTree.T == null || !(metadataTree.T is ImGearTIFFXMPMetadata))
                {
                    metadataTree.T = new ImGearTIFFXMPMetadata(metadataTree);
                }
                return metadataTree.T as ImGearTIFFXMPMetadata;
            }
            // Null means the parent holds no block with this root name.
            return null;
        }

        internal static void SetToMetadataTree(ImGearMetadataTree parentMetadataTree, ImGearTIFFXMPMetadata metadata)
        {
            // Checked before removal, so a tree with the wrong root name throws and the parent's
            // existing block survives.
            if (metadata != null && metadata.Node.Name != _root)
            {
                ImGearException.ThrowError(ImGearErrorCodes.INVALID_ARGUMENT, ImGearXMPErrors.InvalidRootName);
            }
            // Removal comes first so the added tree replaces the old block. Passing null for
            // metadata only removes it.
            parentMetadataTree.Children.Remove(_root);
            if (metadata != null)
            {
                parentMetadataTree.Children.Add(metadata.Node);
            }
        }

        /// <summary>
        /// Gets or sets the "tiff:ImageWidth" property.
        /// </summary>
        public ImGearXMPInteger ImageWidth
        {
            get
            {
                return GetInteger(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					37,
					49,
					33,
					46,
					36,
					120,
					36,
					51,
					39,
					38,
					46
				}));
            }
            set
            {
                SetInteger(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					37,
					49,
					33,
					46,
					36,
					120,
					36,
					51,
					39,
					38,
					46
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "tiff:ImageLength" property.
        /// </summary>
        public ImGearXMPInteger ImageLength
        {
            get
            {
                return GetInteger(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					37,
					49,
					33,
					46,
					36,
					120,
					41,
					44,
					49,
					59,
					40,
					38
				}));
            }
            set
            {
                SetInteger(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					37,
					49,
					33,
					46,
					36,
					120,
					41,
					44,
					49,
					59,
					40,
					38
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "tiff:BitsPerSample" property.
        /// </summary>
        public ImGearXMPSeq<ImGearXMPInteger> BitsPerSample
        {
            get
            {
                // The whole integer sequence is read at once; the matching setter replaces it as a
                // unit.
                return GetIntegerSeq(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					37,
					49,
					33,
					46,
					36,
					120,
					57,
					38,
					37,
					55,
					46,
					34,
					62,
					44
				}));
            }
            set
            {
                SetIntegerSeq(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					37,
					49,
					33,
					46,
					36,
					120,
					57,
					38,
					37,
					55,
					46,
					34,
					62,
					44
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "tiff:Compression" property.
        /// </summary>
        public ImGearXMPEnum<ImGearTIFFCompression> Compression
        {
            get
            {
                // Exposed through the enum wrapper typed by the TIFF enum rather than as a raw
                // integer.
                return GetEnum<ImGearTIFFCompression>(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					37,
					49,
					33,
					46,
					36,
					120,
					34,
					51,
					44,
					55,
					37,
					40,
					38
				}));
            }
            set
            {
                SetEnum<ImGearTIFFCompression>(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					37,
					49,
					33,
					46,
					36,
					120,
					34,
					51,
					44,
					55,
					37,
					40,
					38
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "tiff:PhotometricInterpretation" property.
        /// </summary>
        public ImGearXMPEnum<ImGearPhotoInterpretations> PhotometricInterpretation
        {
            get
            {
                return GetEnum<ImGearPhotoInterpretations>(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					37,
					49,
					33,
					46,
					36,
					120,
					91,
					42,
					55,
					44,
					61,
					40,
					36,
					33,
					59,
					60,
					55,
					42,
					33,
					48,
					37
				}));
            }
            set
            {
                SetEnum<ImGearPhotoInterpretations>(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					37,
					49,
					33,
					46,
					36,
					120,
					91,
					42,
					55,
					44,
					61,
					40,
					36,
					33,
					59,
					60,
					55,
					42,
					33,
					48,
					37
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "tiff:Orientation" property.
        /// </summary>
        public ImGearXMPEnum<ImGearTIFFOrientation> Orientation
        {
            get
            {
                return GetEnum<ImGearTIFFOrientation>(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					37,
					49,
					33,
					46,
					36,
					120,
					43,
					41,
					44,
					51,
					38,
					42,
					59,
					37,
					40
				}));
            }
            set
            {
                SetEnum<ImGearTIFFOrientation>(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					37,
					49,
					33,
					46,
					36,
					120,
					43,
					41,
					44,
					51,
					38,
					42,
					59,
					37,
					40
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "tiff:SamplesPerPixel" property.
        /// </summary>
        public ImGearXMPInteger SamplesPerPixel
        {
            get
            {
                return GetInteger(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					37,
					49,
					33,
					46,
					36,
					120,
					56,
					33,
					46,
					34,
					48,
					44,
					116,
					39,
					38,
					39,
					48,
					40
				}));
            }
            set
            {
                SetInteger(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					37,
					49,
					33,
					46,
					36,
					120,
					56,
					33,
					46,
					34,
					48,
					44,
					116,
					39,
					38,
					39,
					48,
					40
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "tiff:PlanarConfiguration" property.
        /// </summary>
        public ImGearXMPEnum<ImGearTIFFPlanarConfig> PlanarConfiguration
        {
            get
            {
                return GetEnum<ImGearTIFFPlanarConfig>(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					37,
					49,
					33,
					46,
					36,
					120,
					91,
					33,
					48,
					39,
					36,
					49,
					42,
					37,
					41,
					34,
					43,
					48,
					33,
					43,
					48,
					44,
					33,
					49
				}));
            }
            set
            {
                SetEnum<ImGearTIFFPlanarConfig>(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					37,
					49,
					33,
					46,
					36,
					120,
					91,
					33,
					48,
					39,
					36,
					49,
					42,
					37,
					41,
					34,
					43,
					48,
					33,
					43,
					48,
					44,
					33,
					49
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "tiff:YCbCrSubSampling" property.
        /// </summary>
        public ImGearXMPSeq<ImGearXMPInteger> YCbCrSubSampling
        {
            get
            {
                return GetIntegerSeq(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					37,
					49,
					33,
					46,
					36,
					120,
					69,
					46,
					130,
					36,
					39,
					38,
					36,
					57,
					61,
					36,
					34,
					57,
					42,
					33,
					48,
					45,
					38,
					39,
					36
				}));
            }
            set
            {
                SetIntegerSeq(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					37,
					49,
					33,
					46,
					36,
					120,
					69,
					46,
					130,
					36,
					39,
					38,
					36,
					57,
					61,
					36,
					34,
					57,
					42,
					33,
					48,
					45,
					38,
					39,
					36
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "tiff:YCbCrPositioning" property.
        /// </summary>
        public ImGearXMPInteger YCbCrPositioning
        {
            get
            {
                return GetInteger(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					37,
					49,
					33,
					46,
					36,
					120,
					69,
					46,
					130,
					36,
					39,
					38,
					36,
					57,
					61,
					36,
					34,
					57,
					42,
					33,
					48,
					37
				}));
            }
            set
            {
                SetInteger(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					37,
					49,
					33,
					46,
					36,
					120,
					69,
					46,
					130,
					36,
					39,
					38,
					36,
					57,
					61,
					36,
					34,
					57,
					42,
					33,
					48,
					37
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "tiff:XResolution" property.
        /// </summary>
        public ImGearXMPRational XResolution
        {
            get
            {
                return GetRational(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					37,
					49,
					33,
					46,
					36,
					120,
					122,
					39,
					57,
					39,
					63,
					55,
					46,
					34,
					62,
					44
				}));
            }
            set
            {
                SetRational(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					37,
					49,
					33,
					46,
					36,
					120,
					122,
					39,
					57,
					39,
					63,
					55,
					46,
					34,
					62,
					44
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "tiff:YResolution" property.
        /// </summary>
        public ImGearXMPRational YResolution
        {
            get
            {
                return GetRational(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					37,
					49,
					33,
					46,
					36,
					120,
					123,
					39,
					57,
					39,
					63,
					55,
					46,
					34,
					62,
					44
				}));
            }
            set
            {
                SetRational(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					37,
					49,
					33,
					46,
					36,
					120,
					123,
					39,
					57,
					39,
					63,
					55,
					46,
					34,
					62,
					44
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "tiff:ResolutionUnit" property.
        /// </summary>
        public ImGearXMPEnum<ImGearTIFFResolutionUnit> ResolutionUnit
        {
            get
            {
                return GetEnum<ImGearTIFFResolutionUnit>(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					37,
					49,
					33,
					46,
					36,
					120,
					48,
					33,
					33,
					57,
					36,
					42,
					38,
					39,
					63,
					33,
					48,
					36
				}));
            }
            set
            {
                SetEnum<ImGearTIFFResolutionUnit>(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					37,
					49,
					33,
					46,
					36,
					120,
					48,
					33,
					33,
					57,
					36,
					42,
					38,
					39,
					63,
					33,
					48,
					36
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "tiff:TransferFunction" property.
        /// </summary>
        public ImGearXMPSeq<ImGearXMPInteger> TransferFunction
        {
            get
            {
                return GetIntegerSeq(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					37,
					49,
					33,
					46,
					36,
					120,
					33,
					57,
					33,
					37,
					47,
					60,
					55,
					48,
					57,
					52,
					42,
					55
				}));
            }
            set
            {
                SetIntegerSeq(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					37,
					49,
					33,
					46,
					36,
					120,
					33,
					57,
					33,
					37,
					47,
					60,
					55,
					48,
					57,
					52,
					42,
					55
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "tiff:WhitePoint" property.
        /// </summary>
        public ImGearXMPSeq<ImGearXMPRational> WhitePoint
        {
            get
            {
                // A sequence of rationals, read and written as a whole by the rational sequence
                // helpers.
                return GetRationalSeq(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					37,
					49,
					33,
					46,
					36,
					120,
					107,
					37,
					57,
					33,
					43,
					52,
					46
				}));
            }
            set
            {
                SetRationalSeq(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					37,
					49,
					33,
					46,
					36,
					120,
					107,
					37,
					57,
					33,
					43,
					52,
					46
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "tiff:PrimaryCromaticities" property.
        /// </summary>
        public ImGearXMPSeq<ImGearXMPRational> PrimaryCromaticities
        {
            get
            {
                return GetRationalSeq(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					37,
					49,
					33,
					46,
					36,
					120,
					75,
					44,
					51,
					51,
					38,
					47,
					45,
					44,
					41,
					35,
					59,
					48,
					41,
					59
				}));
            }
            set
            {
                SetRationalSeq(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					37,
					49,
					33,
					46,
					36,
					120,
					75,
					44,
					51,
					51,
					38,
					47,
					45,
					44,
					41,
					35,
					59,
					48,
					41,
					59
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "tiff:YCbCrCoefficients" property.
        /// </summary>
        public ImGearXMPSeq<ImGearXMPRational> YCbCrCoefficients
        {
            get
            {
                return GetRationalSeq(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					37,
					49,
					33,
					46,
					36,
					120,
					69,
					46,
					130,
					39,
					58,
					48,
					51,
					51,
					51,
					42,
					57,
					40,
					39
				}));
            }
            set
            {
                SetRationalSeq(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					37,
					49,
					33,
					46,
					36,
					120,
					69,
					46,
					130,
					39,
					58,
					48,
					51,
					51,
					51,
					42,
					57,
					40,
					39
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "tiff:ReferenceBlackWhite" property.
        /// </summary>
        public ImGearXMPSeq<ImGearXMPRational> ReferenceBlackWhite
        {
            get
            {
                return GetRationalSeq(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					37,
					49,
					33,
					46,
					36,
					120,
					57,
					36,
					37,
					48,
					44,
					34,
					130,
					47,
					42,
					48,
					117,
					38,
					49,
					34,
					39
				}));
            }
            set
            {
                SetRationalSeq(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					37,
					49,
					33,
					46,
					36,
					120,
					57,
					36,
					37,
					48,
					44,
					34,
					130,
					47,
					42,
					48,
					117,
					38,
					49,
					34,
					39
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "tiff:DateTime" property.
        /// </summary>
        public ImGearXMPDate DateTime
        {
            get
            {
                return GetDate(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					37,
					49,
					33,
					46,
					36,
					120,
					92,
					57,
					42,
					105,
					41,
					36,
					36,
					36
				}));
            }
            set
            {
                SetDate(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					37,
					49,
					33,
					46,
					36,
					120,
					92,
					57,
					42,
					105,
					41,
					36,
					36,
					36
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "tiff:ImageDescription" property.
        /// </summary>
        public ImGearXMPLangAlt ImageDescription
        {
            get
            {
                // A language alternative holds several localized strings under one name and is
                // handled by the LangAlt helpers, not the simple string ones.
                return GetLangAlt(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					37,
					49,
					33,
					46,
					36,
					120,
					19,
					238,
					187,
					254,
					184,
					243,
					180,
					238,
					182,
					231,
					191,
					248,
					185,
					253,
					172,
					237,
					161,
					250
				}));
            }
            set
            {
                SetLangAlt(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					37,
					49,
					33,
					46,
					36,
					120,
					19,
					238,
					187,
					254,
					184,
					243,
					180,
					238,
					182,
					231,
					191,
					248,
					185,
					253,
					172,
					237,
					161,
					250
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "tiff:Make" property.
        /// </summary>
        public ImGearXMPString Make
        {
            get
            {
                return GetString(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					37,
					49,
					33,
					46,
					36,
					120,
					91,
					44,
					41,
					37
				}));
            }
            set
            {
                SetString(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					37,
					49,
					33,
					46,
					36,
					120,
					91,
					44,
					41,
					37
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "tiff:Model" property.
        /// </summary>
        public ImGearXMPString Model
        {
            get
            {
                return GetString(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					37,
					49,
					33,
					46,
					36,
					120,
					66,
					39,
					42,
					52
				}));
            }
            set
            {
                SetString(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					37,
					49,
					33,
					46,
					36,
					120,
					66,
					39,
					42,
					52
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "tiff:Software" property.
        /// </summary>
        public ImGearXMPString Software
        {
            get
            {
                return GetString(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					37,
					49,
					33,
					46,
					36,
					120,
					55,
					33,
					38,
					38,
					53,
					36,
					43,
					44
				}));
            }
            set
            {
                SetString(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					37,
					49,
					33,
					46,
					36,
					120,
					55,
					33,
					38,
					38,
					53,
					36,
					43,
					44
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "tiff:Artist" property.
        /// </summary>
        public ImGearXMPString Artist
        {
            get
            {
                return GetString(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					37,
					49,
					33,
					46,
					36,
					120,
					34,
					40,
					34,
					49,
					37
				}));
            }
            set
            {
                SetString(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					37,
					49,
					33,
					46,
					36,
					120,
					34,
					40,
					34,
					49,
					37
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "tiff:Copyright" property.
        /// </summary>
        public ImGearXMPLangAlt Copyright
        {
            get
            {
                return GetLangAlt(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					37,
					49,
					33,
					46,
					36,
					120,
					19,
					240,
					169,
					223,
					171,
					245,
					167,
					245,
					166,
					240
				}));
            }
            set
            {
                SetLangAlt(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					37,
					49,
					33,
					46,
					36,
					120,
					19,
					240,
					169,
					223,
					171,
					245,
					167,
					245,
					166,
					240
				}), value);
            }
        }
    }
}
