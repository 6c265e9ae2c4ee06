using ImageGear.Core;
using ImageGear.Formats.TIF;
using ImageGear.Formats.XMP.IPTC;
using ImageGear.Formats.XMP.DynamicMedia;
using System;
using System.Collections.Generic;

namespace ImageGear.Formats.XMP.DynamicMedia
{
    /// <summary>
    /// This class holds the functionality for retrieving and modifying XMP metadata in the Dynamic Media namespace.
    /// </summary>
    public class ImGearDynamicMediaXMPMetadata : ImGearXMPFormatMetadata
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ImGearDynamicMediaXMPMetadata"/> class.
        /// </summary>
        /// <param name="metadataTree">Parent metadata object.</param>
        internal ImGearDynamicMediaXMPMetadata(ImGearMetadataTree metadataTree) : base(metadataTree) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImGearDynamicMediaXMPMetadata"/> class.
        /// </summary>
        public ImGearDynamicMediaXMPMetadata() { }

        /// <summary>
        /// Decoded once at type initialization. It is the child node name that is looked up,
        /// removed and replaced in the parent. It is also the namespace passed to GetNsPrefix,
        /// SetNode and the sequence and bag helpers.
        /// </summary>
        private static string _root = ImGearEncoding.ASCII.Decode(new byte[]
		{
			215,
			45,
			212,
			53,
			240,
			58,
			195,
			103,
			167,
			39,
			161,
			34,
			189,
			37,
			163,
			44
		});

        /// <summary>
        /// Used when the document has no prefix for _root, and passed directly by the Markers and
        /// ContributedMedia setters.
        /// </summary>
        private static string _preferedPrefix = ImGearEncoding.ASCII.Decode(new byte[]
		{
			6,
			236
		});

        /// <summary>
        /// Gets the name of the root node.
        /// </summary>
        internal override string RootNodeName
        {
            get
            {
                return _root;
            }
        }

        /// <summary>
        /// Gets the prefered prefix.
        /// </summary>
        internal override string PreferedPrefix
        {
            get
            {
                return _preferedPrefix;
            }
        }


        internal static ImGearDynamicMediaXMPMetadata GetFromMetadataTree(ImGearMetadataTree parentMetadataTree)
        {
            // parentMetadataTree must not be null. The block is located among the parent's
            // children by the root name alone.
            ImGearMetadataTree metadataTree = parentMetadataTree.Children.FindTree(_root);
            if (metadataTree != null)
            {
                // A tree may already carry a context of another type. It is replaced with a
                // wrapper of this class, so the cast below never yields null and later calls reuse
                // the same wrapper.
                if (metadataTree.Context == null || !(metadataTree.Context is ImGearDynamicMediaXMPMetadata))
                {
                    metadataTree.Context = new ImGearDynamicMediaXMPMetadata(metadataTree);
                }
                return metadataTree.Context as ImGearDynamicMediaXMPMetadata;
            }
            // Null means the parent holds no block with this root name.
            return null;
        }

        internal static void SetToMetadataTree(ImGearMetadataTree parentMetadataTree, ImGearDynamicMediaXMPMetadata metadata)
        {
            // Checked before anything is removed, so a tree with the wrong root name throws and
            // leaves the parent's existing block in place.
            if (metadata != null && metadata.MetadataTree.Name != _root)
            {
                ImGearException.ThrowError(ImGearErrorCodes.InvalidArgument, ImGearXMPErrors.InvalidRootName);
            }
            // The existing block is removed first, so the added tree replaces it instead of
            // sitting beside it. With metadata null the call only removes the block.
            parentMetadataTree.Children.Remove(_root);
            if (metadata != null)
            {
                parentMetadataTree.Children.Add(metadata.MetadataTree);
            }
        }

        /// <summary>
        /// attr and text come from the same GetNsPrefix call, but only text gets the fallback. When
        /// the document has no prefix for _root, the fields use _preferedPrefix while attr is left
        /// as the lookup returned it. Returns null when GetNode finds no node under attrName.
        /// </summary>
        internal ImGearXMPProjectLink GetProjectRefAttribute(string attrName)
        {
            string attr = GetNsPrefix(_root);
            string arg = _root;
            string text = GetNsPrefix(arg);
            if (text == null)
            {
                text = _preferedPrefix;
            }
            ImGearKeyValuePair[] array = GetNode(attr, attrName, text);
            if (array != null)
            {
                return new ImGearXMPProjectLink(array);
            }
            return null;
        }

        internal void SetProjectRefAttribute(string attrName, ImGearXMPProjectLink value)
        {
            // A null value becomes a null array for SetNode, and no structure tree is built.
            ImGearKeyValuePair[] value2 = (value == null) ? null : value.MetadataTree();
            string attr = GetNsPrefix(_root);
            string arg = _root;
            string text = GetNsPrefix(arg);
            if (text == null)
            {
                text = _preferedPrefix;
            }
            // _root is passed as the namespace that the prefix in text belongs to, so prefix and
            // namespace stay paired when the node is written.
            SetNode(attr, attrName, text, _root, value2);
        }

        /// <summary>
        /// Same prefix lookup and fallback as the project link helpers; only the wrapper type
        /// differs. Keep the prefix handling identical across all these get/set pairs.
        /// </summary>
        internal ImGearXMPTime GetTimeAttibute(string attrName)
        {
            string attr = GetNsPrefix(_root);
            string arg = _root;
            string text = GetNsPrefix(arg);
            if (text == null)
            {
                text = _preferedPrefix;
            }
            ImGearKeyValuePair[] array = GetNode(attr, attrName, text);
            if (array != null)
            {
                return new ImGearXMPTime(array);
            }
            return null;
        }

        internal void SetTimeAttribute(string attrName, ImGearXMPTime value)
        {
            ImGearKeyValuePair[] value2 = (value == null) ? null : value.MetadataTree();
            string attr = GetNsPrefix(_root);
            string arg = _root;
            string text = GetNsPrefix(arg);
            if (text == null)
            {
                text = _preferedPrefix;
            }
            SetNode(attr, attrName, text, _root, value2);
        }

        internal ImGearXMPTimeScaleStretch GetTimeScaleAttibute(string attrName)
        {
            string attr = GetNsPrefix(_root);
            string arg = _root;
            string text = GetNsPrefix(arg);
            if (text == null)
            {
                text = _preferedPrefix;
            }
            ImGearKeyValuePair[] array = GetNode(attr, attrName, text);
            if (array != null)
            {
                return new ImGearXMPTimeScaleStretch(array);
            }
            return null;
        }

        internal void SetTimeScaleAttribute(string attrName, ImGearXMPTimeScaleStretch value)
        {
            ImGearKeyValuePair[] value2 = (value == null) ? null : value.MetadataTree();
            string attr = GetNsPrefix(_root);
            string arg = _root;
            string text = GetNsPrefix(arg);
            if (text == null)
            {
                text = _preferedPrefix;
            }
            SetNode(attr, attrName, text, _root, value2);
        }

        internal ImGearXMPBeatSpliceStretch GetBeatSpliceAttibute(string attrName)
        {
            string attr = GetNsPrefix(_root);
            string arg = _root;
            string text = GetNsPrefix(arg);
            if (text == null)
            {
                text = _preferedPrefix;
            }
            ImGearKeyValuePair[] array = GetNode(attr, attrName, text);
            if (array != null)
            {
                return new ImGearXMPBeatSpliceStretch(array);
            }
            return null;
        }

        internal void SetBeatSpliceAttribute(string attrName, ImGearXMPBeatSpliceStretch value)
        {
            ImGearKeyValuePair[] value2 = (value == null) ? null : value.MetadataTree();
            string attr = GetNsPrefix(_root);
            string arg = _root;
            string text = GetNsPrefix(arg);
            if (text == null)
            {
                text = _preferedPrefix;
            }
            SetNode(attr, attrName, text, _root, value2);
        }

        /// <summary>
        /// Colorant lookup differs from the other structure helpers. The node prefix still comes
        /// from _root, but the prefix for the structure's own fields is looked up under a separate
        /// namespace. If that lookup fails it falls back to a separate default, so a colorant read
        /// here expects its fields under that other namespace.
        /// </summary>
        internal ImGearXMPColorant GetColorantAttibute(string attrName)
        {
            string attr = GetNsPrefix(_root);
            string arg = ImGearEncoding.ASCII.Decode(new byte[]
			{
				49,
				3
			});
            // The fallback below only applies when the document has no prefix for the namespace
            // decoded just above. The two byte arrays belong together and must change together.
            string text = GetNsPrefix(arg);
            if (text == null)
            {
                text = ImGearEncoding.ASCII.Decode(new byte[]
				{
					11,
					5
				});
            }
            ImGearKeyValuePair[] array = GetNode(attr, attrName, text);
            if (array != null)
            {
                return new ImGearXMPColorant(array);
            }
            return null;
        }

        internal void SetColorantAttribute(string attrName, ImGearXMPColorant value)
        {
            // A null value becomes a null array for SetNode, and no structure tree is built.
            ImGearKeyValuePair[] value2 = (value == null) ? null : value.MetadataTree();
            string attr = GetNsPrefix(_root);
            string arg = ImGearEncoding.ASCII.Decode(new byte[]
			{
				49,
				3
			});
            string text = GetNsPrefix(arg);
            if (text == null)
            {
                text = ImGearEncoding.ASCII.Decode(new byte[]
				{
					11,
					5
				});
            }
            // The namespace given to SetNode here is the colorant namespace, not _root, which
            // matches the prefix chosen above. Changing one without the other would tie the field
            // prefix to the wrong namespace.
            SetNode(attr, attrName, text, ImGearEncoding.ASCII.Decode(new byte[]
			{
				49,
				3
			}), value2);
        }

        /// <summary>
        /// Gets or sets the "dm:projectRef" property.
        /// </summary>
        public ImGearXMPProjectLink ProjectRef
        {
            get
            {
                // Getter and setter each decode their own copy of the same bytes. Edit both
                // together, or the setter stores values under a name the getter never reads.
                return GetProjectRefAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					209,
					159,
					204,
					172,
					216,
					183,
					213,
					167,
					203,
					177
				}));
            }
            set
            {
                SetProjectRefAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					209,
					159,
					204,
					172,
					216,
					183,
					213,
					167,
					203,
					177
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "dm:ResampleParams" property.
        /// </summary>
        public ImGearXMPString ResampleParams
        {
            get
            {
                return GetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					159,
					208,
					152,
					205,
					136,
					207,
					148,
					203,
					149,
					221,
					150,
					211,
					142,
					209
				}));
            }
            set
            {
                SetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					159,
					208,
					152,
					205,
					136,
					207,
					148,
					203,
					149,
					221,
					150,
					211,
					142,
					209
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "dm:TimeSignature" property.
        /// </summary>
        public ImGearXMPString TimeSignature
        {
            get
            {
                return GetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					151,
					204,
					140,
					216,
					139,
					211,
					129,
					215,
					130,
					212,
					128,
					201
				}));
            }
            set
            {
                SetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					151,
					204,
					140,
					216,
					139,
					211,
					129,
					215,
					130,
					212,
					128,
					201
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "dm:absPeakAudioFilePath" property.
        /// </summary>
        public ImGearXMPString AbsPeakAudioFilePath
        {
            get
            {
                return GetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					159,
					236,
					133,
					249,
					169,
					251,
					132,
					191,
					187,
					185,
					174,
					239,
					181,
					237,
					185,
					237,
					143,
					163,
					185
				}));
            }
            set
            {
                SetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					159,
					236,
					133,
					249,
					169,
					251,
					132,
					191,
					187,
					185,
					174,
					239,
					181,
					237,
					185,
					237,
					143,
					163,
					185
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "dm:relativePeakAudioFilePath" property.
        /// </summary>
        public ImGearXMPString RelativePeakAudioFilePath
        {
            get
            {
                return GetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					169,
					238,
					148,
					230,
					178,
					238,
					139,
					168,
					190,
					182,
					155,
					242,
					172,
					226,
					176,
					242,
					130,
					166,
					176,
					234,
					180,
					254,
					187,
					235
				}));
            }
            set
            {
                SetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					169,
					238,
					148,
					230,
					178,
					238,
					139,
					168,
					190,
					182,
					155,
					242,
					172,
					226,
					176,
					242,
					130,
					166,
					176,
					234,
					180,
					254,
					187,
					235
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "dm:videoFrameRate" property.
        /// </summary>
        public ImGearXMPString VideoFrameRate
        {
            get
            {
                return GetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					39,
					56,
					36,
					48,
					39,
					52,
					34,
					57,
					40,
					56,
					45,
					33,
					35,
					61,
					47,
					50,
					34,
					61
				}));
            }
            set
            {
                SetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					39,
					56,
					36,
					48,
					39,
					52,
					34,
					57,
					40,
					56,
					45,
					33,
					35,
					61,
					47,
					50,
					34,
					61
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "dm:videoFrameSize" property.
        /// </summary>
        public ImGearXMPDimensions VideoFrameSize
        {
            get
            {
                // Dimensions and rationals go through base helpers with their own value types;
                // only the property name is supplied here.
                return GetDimensionsAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					39,
					56,
					36,
					48,
					39,
					52,
					34,
					57,
					40,
					56,
					45,
					42,
					33,
					59,
					57,
					59
				}));
            }
            set
            {
                SetDimensionsAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					39,
					56,
					36,
					48,
					39,
					52,
					34,
					57,
					40,
					56,
					45,
					42,
					33,
					59,
					57,
					59
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "dm:videoPixelAspectRatio" property.
        /// </summary>
        public ImGearXMPRational VideoPixelAspectRatio
        {
            get
            {
                return GetRationalAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					39,
					56,
					36,
					48,
					39,
					52,
					34,
					57,
					40,
					56,
					45,
					38,
					36,
					38,
					56,
					36,
					33,
					60,
					61,
					42,
					36,
					56,
					34,
					61
				}));
            }
            set
            {
                SetRationalAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					39,
					56,
					36,
					48,
					39,
					52,
					34,
					57,
					40,
					56,
					45,
					38,
					36,
					38,
					56,
					36,
					33,
					60,
					61,
					42,
					36,
					56,
					34,
					61
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "dm:videoPixelDepth" property.
        /// </summary>
        public ImGearXMPString VideoPixelDepth
        {
            get
            {
                return GetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					39,
					56,
					36,
					48,
					39,
					52,
					34,
					57,
					40,
					56,
					45,
					38,
					36,
					38,
					63,
					41,
					46,
					57
				}));
            }
            set
            {
                SetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					39,
					56,
					36,
					48,
					39,
					52,
					34,
					57,
					40,
					56,
					45,
					38,
					36,
					38,
					63,
					41,
					46,
					57
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "dm:videoColorSpace" property.
        /// </summary>
        public ImGearXMPString VideoColorSpace
        {
            get
            {
                return GetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					39,
					56,
					36,
					48,
					39,
					52,
					34,
					57,
					40,
					56,
					45,
					35,
					46,
					34,
					50,
					46,
					32,
					57,
					41,
					44,
					55,
					59
				}));
            }
            set
            {
                SetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					39,
					56,
					36,
					48,
					39,
					52,
					34,
					57,
					40,
					56,
					45,
					35,
					46,
					34,
					50,
					46,
					32,
					57,
					41,
					44,
					55,
					59
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "dm:videoAlphaMode" property.
        /// </summary>
        public ImGearXMPString VideoAlphaMode
        {
            get
            {
                return GetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					39,
					56,
					36,
					48,
					39,
					52,
					34,
					57,
					40,
					56,
					45,
					38,
					35,
					59,
					50,
					37,
					114,
					105,
					100,
					127,
					106,
					94,
					103,
					127,
					114,
					103,
					97,
					118
				}));
            }
            set
            {
                SetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					39,
					56,
					36,
					48,
					39,
					52,
					34,
					57,
					40,
					56,
					45,
					38,
					35,
					59,
					50,
					37,
					114,
					105,
					100,
					127,
					106,
					94,
					103,
					127,
					114,
					103,
					97,
					118
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "dm:videoAlphaPremultipleColor" property.
        /// </summary>
        public ImGearXMPColorant VideoAlphaPremultipleColor
        {
            get
            {
                // Goes through the colorant helper, so the structure's fields are prefixed from
                // the colorant namespace rather than _root.
                return GetColorantAttibute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					39,
					56,
					36,
					48,
					39,
					52,
					34,
					57,
					40,
					56,
					45,
					38,
					35,
					59,
					50,
					37,
					113,
					76,
					79,
					94,
					96,
					108,
					94,
					102,
					99,
					85,
					79,
					100,
					81,
					95,
					71,
					91
				}));
            }
            set
            {
                SetColorantAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					39,
					56,
					36,
					48,
					39,
					52,
					34,
					57,
					40,
					56,
					45,
					38,
					35,
					59,
					50,
					37,
					113,
					76,
					79,
					94,
					96,
					108,
					94,
					102,
					99,
					85,
					79,
					100,
					81,
					95,
					71,
					91
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "dm:videoAlphaUnityIsTransparent" property.
        /// </summary>
        public ImGearXMPBoolean VideoAlphaUnityIsTransparent
        {
            get
            {
                return GetBooleanSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					39,
					56,
					36,
					48,
					39,
					52,
					34,
					57,
					40,
					56,
					45,
					38,
					35,
					59,
					50,
					37,
					61,
					59,
					47,
					39,
					48,
					40,
					105,
					114,
					124,
					90,
					100,
					127,
					106,
					118,
					116,
					121,
					100
				}));
            }
            set
            {
                SetBooleanSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					39,
					56,
					36,
					48,
					39,
					52,
					34,
					57,
					40,
					56,
					45,
					38,
					35,
					59,
					50,
					37,
					61,
					59,
					47,
					39,
					48,
					40,
					105,
					114,
					124,
					90,
					100,
					127,
					106,
					118,
					116,
					121,
					100
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "dm:videoCompressor" property.
        /// </summary>
        public ImGearXMPString VideoCompressor
        {
            get
            {
                return GetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					39,
					56,
					36,
					48,
					39,
					52,
					34,
					57,
					40,
					56,
					45,
					40,
					45,
					33,
					46,
					42,
					56,
					45,
					34,
					33
				}));
            }
            set
            {
                SetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					39,
					56,
					36,
					48,
					39,
					52,
					34,
					57,
					40,
					56,
					45,
					40,
					45,
					33,
					46,
					42,
					56,
					45,
					34,
					33
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "dm:videoFieldOrder" property.
        /// </summary>
        public ImGearXMPString VideoFieldOrder
        {
            get
            {
                return GetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					39,
					56,
					36,
					48,
					39,
					52,
					34,
					57,
					40,
					56,
					45,
					35,
					41,
					42,
					59,
					36,
					55,
					43,
					47,
					54,
					37,
					41
				}));
            }
            set
            {
                SetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					39,
					56,
					36,
					48,
					39,
					52,
					34,
					57,
					40,
					56,
					45,
					35,
					41,
					42,
					59,
					36,
					55,
					43,
					47,
					54,
					37,
					41
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "dm:pullDown" property.
        /// </summary>
        public ImGearXMPString PullDown
        {
            get
            {
                return GetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					35,
					49,
					52,
					50,
					39,
					57,
					47,
					54
				}));
            }
            set
            {
                SetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					35,
					49,
					52,
					50,
					39,
					57,
					47,
					54
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "dm:audioSampleRate" property.
        /// </summary>
        public ImGearXMPInteger AudioSampleRate
        {
            get
            {
                // Integer, real and boolean properties differ only in the base helper used; the
                // name bytes must match between getter and setter.
                return GetIntegerSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					73,
					34,
					40,
					48,
					45,
					36,
					57,
					80,
					37,
					42,
					44,
					37,
					45,
					59,
					34,
					57
				}));
            }
            set
            {
                SetIntegerSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					73,
					34,
					40,
					48,
					45,
					36,
					57,
					80,
					37,
					42,
					44,
					37,
					45,
					59,
					34,
					57
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "dm:audioSampleType" property.
        /// </summary>
        public ImGearXMPString AudioSampleType
        {
            get
            {
                return GetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					73,
					34,
					40,
					48,
					45,
					36,
					57,
					80,
					37,
					42,
					44,
					37,
					45,
					59,
					34,
					57,
					124,
					52,
					42,
					36,
					36,
					46,
					40,
					38
				}));
            }
            set
            {
                SetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					73,
					34,
					40,
					48,
					45,
					36,
					57,
					80,
					37,
					42,
					44,
					37,
					45,
					59,
					34,
					57,
					124,
					52,
					42,
					36,
					36,
					46,
					40,
					38
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "dm:audioChannelType" property.
        /// </summary>
        public ImGearXMPString AudioChannelType
        {
            get
            {
                return GetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					73,
					34,
					40,
					48,
					45,
					36,
					57,
					80,
					37,
					42,
					44,
					37,
					45,
					59,
					34,
					57,
					102,
					41,
					52,
					45,
					34,
					52
				}));
            }
            set
            {
                SetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					73,
					34,
					40,
					48,
					45,
					36,
					57,
					80,
					37,
					42,
					44,
					37,
					45,
					59,
					34,
					57,
					102,
					41,
					52,
					45,
					34,
					52
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "dm:audioCompressor" property.
        /// </summary>
        public ImGearXMPString AudioCompressor
        {
            get
            {
                return GetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					73,
					34,
					40,
					48,
					45,
					36,
					57,
					80,
					37,
					42,
					44,
					37,
					45,
					59,
					34,
					57,
					110,
					34,
					57,
					42,
					44,
					36,
					46,
					44,
					53,
					48
				}));
            }
            set
            {
                SetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					73,
					34,
					40,
					48,
					45,
					36,
					57,
					80,
					37,
					42,
					44,
					37,
					45,
					59,
					34,
					57,
					110,
					34,
					57,
					42,
					44,
					36,
					46,
					44,
					53,
					48
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "dm:speakerPlacement" property.
        /// </summary>
        public ImGearXMPString SpeakerPlacement
        {
            get
            {
                return GetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					99,
					40,
					43,
					53,
					55,
					52,
					37,
					41,
					37,
					34,
					57,
					124,
					58,
					55,
					42,
					44,
					44,
					41,
					36,
					57
				}));
            }
            set
            {
                SetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					99,
					40,
					43,
					53,
					55,
					52,
					37,
					41,
					37,
					34,
					57,
					124,
					58,
					55,
					42,
					44,
					44,
					41,
					36,
					57
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "dm:fileDataRate" property.
        /// </summary>
        public ImGearXMPRational FileDataRate
        {
            get
            {
                return GetRationalAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					95,
					45,
					56,
					48,
					40,
					53,
					125,
					56,
					42,
					39,
					36,
					56
				}));
            }
            set
            {
                SetRationalAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					95,
					45,
					56,
					48,
					40,
					53,
					125,
					56,
					42,
					39,
					36,
					56
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "dm:tapeName" property.
        /// </summary>
        public ImGearXMPString TapeName
        {
            get
            {
                return GetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					92,
					57,
					42,
					50,
					57,
					37,
					84,
					63,
					61
				}));
            }
            set
            {
                SetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					92,
					57,
					42,
					50,
					57,
					37,
					84,
					63,
					61
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "dm:altTapeName" property.
        /// </summary>
        public ImGearXMPString AltTapeName
        {
            get
            {
                return GetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					64,
					57,
					53,
					36,
					54,
					57,
					124,
					57,
					42,
					50,
					57,
					37,
					84,
					63,
					61
				}));
            }
            set
            {
                SetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					64,
					57,
					53,
					36,
					54,
					57,
					124,
					57,
					42,
					50,
					57,
					37,
					84,
					63,
					61
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "dm:duration" property.
        /// </summary>
        public ImGearXMPTime Duration
        {
            get
            {
                // Returns null when the node is absent; otherwise an ImGearXMPTime is built from
                // the node's key/value pairs.
                return GetTimeAttibute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					95,
					41,
					44,
					59,
					56,
					52,
					53
				}));
            }
            set
            {
                SetTimeAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					95,
					41,
					44,
					59,
					56,
					52,
					53
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "dm:scene" property.
        /// </summary>
        public ImGearXMPString Scene
        {
            get
            {
                return GetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					46,
					47,
					48,
					40,
					101
				}));
            }
            set
            {
                SetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					46,
					47,
					48,
					40,
					101
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "dm:shotName" property.
        /// </summary>
        public ImGearXMPString ShotName
        {
            get
            {
                return GetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					40,
					57,
					44,
					126,
					52,
					57,
					33
				}));
            }
            set
            {
                SetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					40,
					57,
					44,
					126,
					52,
					57,
					33
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "dm:shotDate" property.
        /// </summary>
        public ImGearXMPDate ShotDate
        {
            get
            {
                return GetDateAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					40,
					57,
					44,
					126,
					41,
					36,
					36,
					36,
					59
				}));
            }
            set
            {
                SetDateAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					40,
					57,
					44,
					126,
					41,
					36,
					36,
					36,
					59
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "dm:shotLocation" property.
        /// </summary>
        public ImGearXMPString Shotlocation
        {
            get
            {
                return GetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					40,
					57,
					44,
					126,
					47,
					44,
					37,
					59,
					34,
					42,
					54
				}));
            }
            set
            {
                SetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					40,
					57,
					44,
					126,
					47,
					44,
					37,
					59,
					34,
					42,
					54
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "dm:logComment" property.
        /// </summary>
        public ImGearXMPString LogComment
        {
            get
            {
                return GetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					104,
					37,
					57,
					101,
					49,
					46,
					41,
					44,
					55
				}));
            }
            set
            {
                SetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					104,
					37,
					57,
					101,
					49,
					46,
					41,
					44,
					55
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "dm:markers" property.
        /// </summary>
        public ImGearXMPSeq<ImGearXMPMarker> Markers
        {
            get
            {
                // The sequence getter needs only the name and namespace, while the setter also
                // takes a prefix. The same name bytes must appear in both accessors.
                return GetSequenceSimpleValuesAttribute<ImGearXMPMarker>(ImGearEncoding.ASCII.Decode(new byte[]
				{
					119,
					44,
					36,
					55,
					33,
					50,
					46,
					42
				}), _root);
            }
            set
            {
                // This setter passes _preferedPrefix as is, rather than a prefix looked up in the
                // document as the structure setters do.
                SetSequenceSimpleValuesAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					119,
					44,
					36,
					55,
					33,
					50,
					46,
					42
				}), _preferedPrefix, _root, value);
            }
        }

        /// <summary>
        /// Gets or sets the "dm:contributedMedia" property.
        /// </summary>
        public ImGearXMPBag<ImGearXMPMedia> ContributedMedia
        {
            get
            {
                return GetBagSimpleValuesAttribute<ImGearXMPMedia>(ImGearEncoding.ASCII.Decode(new byte[]
				{
					132,
					61,
					60,
					47,
					49,
					60,
					37,
					42,
					50,
					79,
					59,
					46,
					49,
					60
				}), _root);
            }
            set
            {
                // Like Markers, this uses the fixed preferred prefix together with the _root
                // namespace.
                SetBagSimpleValuesAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					132,
					61,
					60,
					47,
					49,
					60,
					37,
					42,
					50,
					79,
					59,
					46,
					49,
					60
				}), _preferedPrefix, _root, value);
            }
        }

        /// <summary>
        /// Gets or sets the "dm:videoModDate" property.
        /// </summary>
        public ImGearXMPDate VideoModDate
        {
            get
            {
                return GetDateAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					39,
					56,
					36,
					48,
					39,
					52,
					34,
					57,
					40,
					56,
					104,
					46,
					34,
					59
				}));
            }
            set
            {
                SetDateAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					39,
					56,
					36,
					48,
					39,
					52,
					34,
					57,
					40,
					56,
					104,
					46,
					34,
					59
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "dm:audioModDate" property.
        /// </summary>
        public ImGearXMPDate AudioModDate
        {
            get
            {
                return GetDateAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					73,
					34,
					40,
					48,
					45,
					36,
					57,
					80,
					37,
					42,
					44,
					104,
					46,
					34,
					59
				}));
            }
            set
            {
                SetDateAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					73,
					34,
					40,
					48,
					45,
					36,
					57,
					80,
					37,
					42,
					44,
					104,
					46,
					34,
					59
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "dm:metadataModDate" property.
        /// </summary>
        public ImGearXMPDate MetadataModDate
        {
            get
            {
                return GetDateAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					107,
					57,
					42,
					37,
					48,
					40,
					41,
					44,
					58,
					63,
					42,
					104,
					46,
					34,
					59
				}));
            }
            set
            {
                SetDateAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					107,
					57,
					42,
					37,
					48,
					40,
					41,
					44,
					58,
					63,
					42,
					104,
					46,
					34,
					59
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "xmpDM:artist" property.
        /// </summary>
        public ImGearXMPString Artist
        {
            get
            {
                return GetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					69,
					42,
					48,
					36,
					49,
					35,
					59
				}));
            }
            set
            {
                SetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					69,
					42,
					48,
					36,
					49,
					35,
					59
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "xmpDM:album" property.
        /// </summary>
        public ImGearXMPString Album
        {
            get
            {
                return GetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					69,
					42,
					48,
					36,
					49,
					35,
					59,
					114,
					52,
					57,
					57
				}));
            }
            set
            {
                SetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					69,
					42,
					48,
					36,
					49,
					35,
					59,
					114,
					52,
					57,
					57
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "xmpDM:trackNumber" property.
        /// </summary>
        public ImGearXMPInteger TrackNumber
        {
            get
            {
                return GetIntegerSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					93,
					62,
					40,
					46,
					36,
					60,
					61,
					114,
					62,
					52,
					36,
					49,
					46
				}));
            }
            set
            {
                SetIntegerSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					93,
					62,
					40,
					46,
					36,
					60,
					61,
					114,
					62,
					52,
					36,
					49,
					46
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "xmpDM:genre" property.
        /// </summary>
        public ImGearXMPString Genre
        {
            get
            {
                return GetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					111,
					35,
					44,
					63,
					36,
					39
				}));
            }
            set
            {
                SetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					111,
					35,
					44,
					63,
					36,
					39
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "xmpDM:copyright" property.
        /// </summary>
        public ImGearXMPString Copyright
        {
            get
            {
                return GetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					58,
					42,
					46,
					55,
					41,
					35,
					46,
					34,
					56
				}));
            }
            set
            {
                SetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					58,
					42,
					46,
					55,
					41,
					35,
					46,
					34,
					56
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "xmpDM:releaseDate" property.
        /// </summary>
        public ImGearXMPDate ReleaseDate
        {
            get
            {
                return GetDateAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					105,
					57,
					36,
					95,
					45,
					36,
					44,
					54
				}));
            }
            set
            {
                SetDateAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					105,
					57,
					36,
					95,
					45,
					36,
					44,
					54
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "xmpDM:composer" property.
        /// </summary>
        public ImGearXMPString Composer
        {
            get
            {
                return GetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					67,
					46,
					52,
					57,
					38,
					57,
					37,
					59
				}));
            }
            set
            {
                SetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					67,
					46,
					52,
					57,
					38,
					57,
					37,
					59
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "xmpDM:engineer" property.
        /// </summary>
        public ImGearXMPString Engineer
        {
            get
            {
                return GetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					47,
					55,
					45,
					33,
					57,
					35,
					32,
					59
				}));
            }
            set
            {
                SetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					47,
					55,
					45,
					33,
					57,
					35,
					32,
					59
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "xmpDM:tempo" property.
        /// </summary>
        public ImGearXMPReal Tempo
        {
            get
            {
                return GetRealSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					92,
					40,
					44,
					51,
					44,
					57
				}));
            }
            set
            {
                SetRealSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					92,
					40,
					44,
					51,
					44,
					57
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "xmpDM:instrument" property.
        /// </summary>
        public ImGearXMPString Instrument
        {
            get
            {
                return GetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					45,
					40,
					45,
					37,
					48,
					57,
					34,
					42,
					56,
					44
				}));
            }
            set
            {
                SetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					45,
					40,
					45,
					37,
					48,
					57,
					34,
					42,
					56,
					44
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "xmpDM:introTime" property.
        /// </summary>
        public ImGearXMPTime IntroTime
        {
            get
            {
                return GetTimeAttibute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					45,
					57,
					36,
					47,
					46,
					33,
					124,
					42,
					56
				}));
            }
            set
            {
                SetTimeAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					45,
					57,
					36,
					47,
					46,
					33,
					124,
					42,
					56
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "xmpDM:outCue" property.
        /// </summary>
        public ImGearXMPTime OutCue
        {
            get
            {
                return GetTimeAttibute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					52,
					44,
					57,
					114,
					35,
					49,
					44
				}));
            }
            set
            {
                SetTimeAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					52,
					44,
					57,
					114,
					35,
					49,
					44
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "xmpDM:relativeTimestamp" property.
        /// </summary>
        public ImGearXMPTime RelativeTimeStamp
        {
            get
            {
                return GetTimeAttibute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					92,
					57,
					48,
					35,
					36,
					59,
					56,
					66,
					36,
					49,
					43,
					44,
					36,
					57
				}));
            }
            set
            {
                SetTimeAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					92,
					57,
					48,
					35,
					36,
					59,
					56,
					66,
					36,
					49,
					43,
					44,
					36,
					57
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "xmpDM:loop" property.
        /// </summary>
        public ImGearXMPBoolean Loop
        {
            get
            {
                return GetBooleanSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					50,
					42,
					34,
					57
				}));
            }
            set
            {
                SetBooleanSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					50,
					42,
					34,
					57
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "NumberOfBeats" property.
        /// </summary>
        public ImGearXMPReal NumberOfBeats
        {
            get
            {
                return GetRealSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					95,
					42,
					49,
					33,
					46,
					59,
					34,
					61,
					66,
					46,
					42,
					52,
					52,
					44
				}));
            }
            set
            {
                SetRealSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					95,
					42,
					49,
					33,
					46,
					59,
					34,
					61,
					66,
					46,
					42,
					52,
					52,
					44
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "Key" property.
        /// </summary>
        public ImGearXMPString Key
        {
            get
            {
                return GetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					108,
					54,
					38
				}));
            }
            set
            {
                SetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					108,
					54,
					38
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "StretchMode" property.
        /// </summary>
        public ImGearXMPString StretchMode
        {
            get
            {
                return GetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					142,
					59,
					43,
					42,
					58,
					59,
					48,
					54,
					48
				}));
            }
            set
            {
                SetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					142,
					59,
					43,
					42,
					58,
					59,
					48,
					54,
					48
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "TimeScaleParams" property.
        /// </summary>
        public ImGearXMPTimeScaleStretch TimeScaleParams
        {
            get
            {
                // Time scale and beat splice values have their own wrapper types but share the
                // prefix handling of the other structure helpers.
                return GetTimeScaleAttibute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					129,
					44,
					48,
					58,
					42,
					114,
					53,
					36,
					50,
					48,
					40,
					53
				}));
            }
            set
            {
                SetTimeScaleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					129,
					44,
					48,
					58,
					42,
					114,
					53,
					36,
					50,
					48,
					40,
					53
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "BeatSpliceParams" property.
        /// </summary>
        public ImGearXMPBeatSpliceStretch BeatSpliceParams
        {
            get
            {
                return GetBeatSpliceAttibute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					78,
					40,
					47,
					45,
					122,
					43,
					33,
					43,
					34,
					56,
					59,
					55,
					55
				}));
            }
            set
            {
                SetBeatSpliceAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					78,
					40,
					47,
					45,
					122,
					43,
					33,
					43,
					34,
					56,
					59,
					55,
					55
				}), value);
            }
        }

        /// <summary>
        /// Gets or sets the "ScaleType" property.
        /// </summary>
        public ImGearXMPString ScaleType
        {
            get
            {
                return GetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					131,
					40,
					42,
					40,
					55,
					57,
					123,
					61,
					37
				}));
            }
            set
            {
                SetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
				{
					131,
					40,
					42,
					40,
					55,
					57,
					123,
					61,
					37
				}), value);
            }
        }
    }
}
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
        internal override string RootNodeName
        {
            get
            {
                return _root;
            }
        }

        /// <summary>
        /// Gets the prefered prefix.
        /// </summary>
        internal override string PreferedPrefix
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
            ImGearMetadataTree metadataTree = parentMetadataTree.Children.FindTree(_root);
            if (metadataTree != null)
            {
                // A context of another type is replaced with a wrapper of this class, so the cast
                // below never yields null and repeated calls reuse the same wrapper.
                if (metadataTree.Context == null || !(metadataTree.Context is ImGearTIFFXMPMetadata))
                {
                    metadataTree.Context = new ImGearTIFFXMPMetadata(metadataTree);
                }
                return metadataTree.Context as ImGearTIFFXMPMetadata;
            }
            // Null means the parent holds no block with this root name.
            return null;
        }

        internal static void SetToMetadataTree(ImGearMetadataTree parentMetadataTree, ImGearTIFFXMPMetadata metadata)
        {
            // Checked before removal, so a tree with the wrong root name throws and the parent's
            // existing block survives.
            if (metadata != null && metadata.MetadataTree.Name != _root)
            {
                ImGearException.ThrowError(ImGearErrorCodes.InvalidArgument, ImGearXMPErrors.InvalidRootName);
            }
            // Removal comes first so the added tree replaces the old block. Passing null for
            // metadata only removes it.
            parentMetadataTree.Children.Remove(_root);
            if (metadata != null)
            {
                parentMetadataTree.Children.Add(metadata.MetadataTree);
            }
        }

        /// <summary>
        /// Gets or sets the "tiff:ImageWidth" property.
        /// </summary>
        public ImGearXMPInteger ImageWidth
        {
            get
            {
                return GetIntegerSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetIntegerSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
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
                return GetIntegerSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetIntegerSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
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
                return GetSequenceIntegerSimpleValuesAttribute(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetSequenceIntegerSimpleValuesAttribute(ImGearEncoding.ASCII.Decode(new byte[]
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
                return GetEnumAttribute<ImGearTIFFCompression>(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetEnumAttribute<ImGearTIFFCompression>(ImGearEncoding.ASCII.Decode(new byte[]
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
        public ImGearXMPEnum<ImGearTIFFPhotoInterpretation> PhotometricInterpretation
        {
            get
            {
                return GetEnumAttribute<ImGearTIFFPhotoInterpretation>(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetEnumAttribute<ImGearTIFFPhotoInterpretation>(ImGearEncoding.ASCII.Decode(new byte[]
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
                return GetEnumAttribute<ImGearTIFFOrientation>(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetEnumAttribute<ImGearTIFFOrientation>(ImGearEncoding.ASCII.Decode(new byte[]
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
                return GetIntegerSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetIntegerSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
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
                return GetEnumAttribute<ImGearTIFFPlanarConfig>(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetEnumAttribute<ImGearTIFFPlanarConfig>(ImGearEncoding.ASCII.Decode(new byte[]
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
                return GetSequenceIntegerSimpleValuesAttribute(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetSequenceIntegerSimpleValuesAttribute(ImGearEncoding.ASCII.Decode(new byte[]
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
                return GetIntegerSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetIntegerSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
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
                return GetRationalAttribute(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetRationalAttribute(ImGearEncoding.ASCII.Decode(new byte[]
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
                return GetRationalAttribute(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetRationalAttribute(ImGearEncoding.ASCII.Decode(new byte[]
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
                return GetEnumAttribute<ImGearTIFFResolutionUnit>(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetEnumAttribute<ImGearTIFFResolutionUnit>(ImGearEncoding.ASCII.Decode(new byte[]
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
                return GetSequenceIntegerSimpleValuesAttribute(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetSequenceIntegerSimpleValuesAttribute(ImGearEncoding.ASCII.Decode(new byte[]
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
                return GetSequenceRationalSimpleValuesAttribute(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetSequenceRationalSimpleValuesAttribute(ImGearEncoding.ASCII.Decode(new byte[]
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
                return GetSequenceRationalSimpleValuesAttribute(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetSequenceRationalSimpleValuesAttribute(ImGearEncoding.ASCII.Decode(new byte[]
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
                return GetSequenceRationalSimpleValuesAttribute(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetSequenceRationalSimpleValuesAttribute(ImGearEncoding.ASCII.Decode(new byte[]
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
                return GetSequenceRationalSimpleValuesAttribute(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetSequenceRationalSimpleValuesAttribute(ImGearEncoding.ASCII.Decode(new byte[]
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
                return GetDateAttribute(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetDateAttribute(ImGearEncoding.ASCII.Decode(new byte[]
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
                return GetLangAltAttribute(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetLangAltAttribute(ImGearEncoding.ASCII.Decode(new byte[]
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
                return GetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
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
                return GetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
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
                return GetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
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
                return GetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetSimpleAttribute(ImGearEncoding.ASCII.Decode(new byte[]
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
                return GetLangAltAttribute(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetLangAltAttribute(ImGearEncoding.ASCII.Decode(new byte[]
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
namespace ImageGear.Formats.XMP.IPTC
{
    /// <summary>
    /// This class represents the "Iptc4xmpCore:CreatorContactInfo" structure.
    /// </summary>
    public class ImGearXMPContactInfo : ImGearXMPStructure
    {
        internal const string _uri = "http://iptc.org/std/Iptc4xmpCore/1.0/xmlns/";

        internal const string _preferredPrefix = "Iptc4xmpCore";

        /// <summary>
        /// Static, so it is shared by every instance. It stays null until the first entry with a
        /// non-null key is processed.
        /// </summary>
        private static Dictionary<string, int> _propertyIndices;

        private ImGearXMPString _ciAdrCity;

        private ImGearXMPString _ciAdrCtry;

        private ImGearXMPString _ciAdrExtadr;

        private ImGearXMPString _ciAdrPcode;

        private ImGearXMPString _ciAdrRegion;

        private ImGearXMPString _ciEmailWork;

        private ImGearXMPString _ciTelWork;

        private ImGearXMPString _ciURLWork;

        /// <summary>
        /// Initializes a new instance of the <see cref="ImGearXMPContactInfo"/> class.
        /// </summary>
        public ImGearXMPContactInfo() { }

        /// <summary>
        /// The key/value children are handed to the base structure.
        /// </summary>
        internal ImGearXMPContactInfo(ImGearKeyValuePair[] children) : base(children) { }

        /// <summary>
        /// Gets or sets the "Iptc4xmpCore:CiAdrCity" property.
        /// </summary>
        public ImGearXMPString CiAdrCity
        {
            get
            {
                return _ciAdrCity;
            }
            set
            {
                _ciAdrCity = value;
            }
        }

        /// <summary>
        /// Gets or sets the "Iptc4xmpCore:CiAdrCtry" property.
        /// </summary>
        public ImGearXMPString CiAdrCtry
        {
            get
            {
                return _ciAdrCtry;
            }
            set
            {
                _ciAdrCtry = value;
            }
        }

        /// <summary>
        /// Gets or sets the "Iptc4xmpCore:CiAdrExtadr" property.
        /// </summary>
        public ImGearXMPString CiAdrExtadr
        {
            get
            {
                return _ciAdrExtadr;
            }
            set
            {
                _ciAdrExtadr = value;
            }
        }

        /// <summary>
        /// Gets or sets the "Iptc4xmpCore:CiAdrPcode" property.
        /// </summary>
        public ImGearXMPString CiAdrPcode
        {
            get
            {
                return _ciAdrPcode;
            }
            set
            {
                _ciAdrPcode = value;
            }
        }

        /// <summary>
        /// Gets or sets the "Iptc4xmpCore:CiAdrRegion" property.
        /// </summary>
        public ImGearXMPString CiAdrRegion
        {
            get
            {
                return _ciAdrRegion;
            }
            set
            {
                _ciAdrRegion = value;
            }
        }

        /// <summary>
        /// Gets or sets the "Iptc4xmpCore:CiEmailWork" property.
        /// </summary>
        public ImGearXMPString CiEmailWork
        {
            get
            {
                return _ciEmailWork;
            }
            set
            {
                _ciEmailWork = value;
            }
        }

        /// <summary>
        /// Gets or sets the "Iptc4xmpCore:CiTelWork" property.
        /// </summary>
        public ImGearXMPString CiTelWork
        {
            get
            {
                return _ciTelWork;
            }
            set
            {
                _ciTelWork = value;
            }
        }

        /// <summary>
        /// Gets or sets the "Iptc4xmpCore:CiURLWork" property.
        /// </summary>
        public ImGearXMPString CiURLWork
        {
            get
            {
                return _ciURLWork;
            }
            set
            {
                _ciURLWork = value;
            }
        }

        /// <summary>
        /// A plain string value carries no fields for this structure, so nothing is set.
        /// </summary>
        internal override void PopulateProperties(string value) { }

        /// <summary>
        /// A null list throws in the foreach. Entries with a null key are skipped and unknown keys
        /// are ignored. When a key appears twice, the later entry wins. Fields with no matching
        /// entry keep their earlier values, so this does not reset the structure.
        /// </summary>
        internal override void PopulateProperties(ImGearKeyValuePair[] list)
        {
            foreach (ImGearKeyValuePair keyValuePair in list)
            {
                string text = keyValuePair.Key;
                if (text != null)
                {
                    // The map is filled in a local and stored only once complete, so this field
                    // never holds a half-built map. The numbers 0 to 7 are the switch cases below
                    // and must stay in step with them.
                    if (_propertyIndices == null)
                    {
                        // Capacity 8 matches the eight keys added.
                        Dictionary<string, int> indices = new Dictionary<string, int>(8);
                        // These key bytes must equal the ones MetadataTree writes for the same
                        // field, or a written structure will not read back.
                        indices.Add(ImGearEncoding.ASCII.Decode(new byte[]
						{
							121,
							44,
							40,
							34,
							57,
							36,
							34,
							60,
							106
						}), 0);
                        indices.Add(ImGearEncoding.ASCII.Decode(new byte[]
						{
							121,
							44,
							40,
							34,
							57,
							36,
							34,
							60,
							118
						}), 1);
                        indices.Add(ImGearEncoding.ASCII.Decode(new byte[]
						{
							121,
							44,
							40,
							34,
							57,
							36,
							34,
							60,
							111,
							116
						}), 2);
                        indices.Add(ImGearEncoding.ASCII.Decode(new byte[]
						{
							121,
							44,
							40,
							34,
							57,
							36,
							34,
							60,
							111,
							119
						}), 3);
                        indices.Add(ImGearEncoding.ASCII.Decode(new byte[]
						{
							121,
							44,
							40,
							34,
							57,
							36,
							34,
							60,
							119,
							34,
							51,
							42,
							55
						}), 4);
                        indices.Add(ImGearEncoding.ASCII.Decode(new byte[]
						{
							121,
							44,
							37,
							33,
							60,
							119,
							34,
							51,
							42,
							55
						}), 5);
                        indices.Add(ImGearEncoding.ASCII.Decode(new byte[]
						{
							121,
							44,
							37,
							37,
							59,
							118,
							55
						}), 6);
                        indices.Add(ImGearEncoding.ASCII.Decode(new byte[]
						{
							121,
							44,
							36,
							42,
							48,
							35,
							63,
							63,
							119,
							34,
							51,
							42,
							55
						}), 7);
                        _propertyIndices = indices;
                    }
                    int num;
                    // Lookup uses the default string comparer, so keys must match exactly,
                    // including case.
                    if (_propertyIndices.TryGetValue(text, out num))
                    {
                        switch (num)
                        {
                        case 0:
                            _ciAdrCity = ImGearXMPString.GetFromKeyValue(keyValuePair.Value);
                            break;
                        case 1:
                            _ciAdrCtry = ImGearXMPString.GetFromKeyValue(keyValuePair.Value);
                            break;
                        case 2:
                            _ciAdrExtadr = ImGearXMPString.GetFromKeyValue(keyValuePair.Value);
                            break;
                        case 3:
                            _ciAdrPcode = ImGearXMPString.GetFromKeyValue(keyValuePair.Value);
                            break;
                        case 4:
                            _ciAdrRegion = ImGearXMPString.GetFromKeyValue(keyValuePair.Value);
                            break;
                        case 5:
                            _ciEmailWork = ImGearXMPString.GetFromKeyValue(keyValuePair.Value);
                            break;
                        case 6:
                            _ciTelWork = ImGearXMPString.GetFromKeyValue(keyValuePair.Value);
                            break;
                        case 7:
                            _ciURLWork = ImGearXMPString.GetFromKeyValue(keyValuePair.Value);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Emits one pair per non-null field in declaration order, with each value written as text
        /// through ToString. The keys must match those in PopulateProperties.
        /// </summary>
        internal override ImGearKeyValuePair[] MetadataTree()
        {
            List<ImGearKeyValuePair> list = new List<ImGearKeyValuePair>();
            if (_ciAdrCity != null)
            {
                list.Add(new ImGearKeyValuePair(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					40,
					34,
					57,
					36,
					34,
					60,
					106
				}), _ciAdrCity.Value.ToString()));
            }
            if (_ciAdrCtry != null)
            {
                list.Add(new ImGearKeyValuePair(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					40,
					34,
					57,
					36,
					34,
					60,
					118
				}), _ciAdrCtry.Value.ToString()));
            }
            if (_ciAdrExtadr != null)
            {
                list.Add(new ImGearKeyValuePair(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					40,
					34,
					57,
					36,
					34,
					60,
					111,
					116
				}), _ciAdrExtadr.Value.ToString()));
            }
            if (_ciAdrPcode != null)
            {
                list.Add(new ImGearKeyValuePair(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					40,
					34,
					57,
					36,
					34,
					60,
					111,
					119
				}), _ciAdrPcode.Value.ToString()));
            }
            if (_ciAdrRegion != null)
            {
                list.Add(new ImGearKeyValuePair(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					40,
					34,
					57,
					36,
					34,
					60,
					119,
					34,
					51,
					42,
					55
				}), _ciAdrRegion.Value.ToString()));
            }
            if (_ciEmailWork != null)
            {
                list.Add(new ImGearKeyValuePair(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					37,
					33,
					60,
					119,
					34,
					51,
					42,
					55
				}), _ciEmailWork.Value.ToString()));
            }
            if (_ciTelWork != null)
            {
                list.Add(new ImGearKeyValuePair(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					37,
					37,
					59,
					118,
					55
				}), _ciTelWork.Value.ToString()));
            }
            if (_ciURLWork != null)
            {
                list.Add(new ImGearKeyValuePair(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					36,
					42,
					48,
					35,
					63,
					63,
					119,
					34,
					51,
					42,
					55
				}), _ciURLWork.Value.ToString()));
            }
            // An all-null structure yields null instead of an empty array, which matches how the
            // Set*Attribute helpers pass null for a null value.
            if (list.Count > 0)
            {
                return list.ToArray();
            }
            return null;
        }
    }
}
