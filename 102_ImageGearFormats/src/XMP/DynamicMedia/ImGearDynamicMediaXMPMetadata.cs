/*
 * Exposes the properties of one XMP schema as typed members, each read or written through helpers
 * inherited from ImGearXMPFormatMetadata. Each property name comes from a byte array decoded on
 * every access. The schema's namespace and fallback prefix are decoded once into static fields.
 * The namespace keys this schema's child in an ImGearMetadataTree, which GetFromMetadataTree wraps
 * in this class and SetToMetadataTree replaces. Simple values go through base calls such as
 * GetString or GetDate by name alone. Structured values (project links, times, stretches,
 * colorants) go through paired Get/Set helpers that resolve a field prefix, fall back to a default
 * prefix when none is registered, and convert between key-value arrays and wrapper objects.
 */
using ImageGear.Core;
using ImageGear.Formats.TIF;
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
        /// Namespace string for this schema, decoded once when the type is initialized. It is the
        /// child key in the metadata tree, the node name SetToMetadataTree requires, and the
        /// namespace whose registered prefix the structure helpers look up. Because all three uses
        /// read this one field, a node found by lookup always passes the name check in
        /// SetToMetadataTree.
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
        /// Fallback prefix, decoded once at type initialization. The _root-based structure-field
        /// helpers use it only when the document registers no prefix for _root. The sequence and
        /// bag setters of Markers and ContributedMedia pass it directly, without any lookup.
        /// </summary>
        private static string _preferedPrefix = ImGearEncoding.ASCII.Decode(new byte[]
		{
			6,
			236
		});

        /// <summary>
        /// Gets the name of the root node.
        /// </summary>
        internal override string SchemaNamespace
        {
            // Returns the shared static field rather than a per-instance value, so every instance
            // reports the same namespace through this override.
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
            // Returns the static fallback prefix, not whichever prefix a loaded document actually
            // registers for the namespace; the structure helpers below do that lookup themselves
            // through GetNamespacePrefixValue.
            get
            {
                return _preferedPrefix;
            }
        }


        /// <summary>
        /// Finds the child tree keyed by _root under the given parent and returns it wrapped in
        /// this class. A missing child yields null, and nothing is added to the tree. An existing
        /// child whose T slot does not already hold this type gets a new wrapper bound to it, so
        /// repeated calls return the same cached object. parentMetadataTree must not be null, since
        /// its Children are read before any check.
        /// </summary>
        internal static ImGearDynamicMediaXMPMetadata GetFromMetadataTree(ImGearMetadataTree parentMetadataTree)
        {
            ImGearMetadataTree metadataTree = parentMetadataTree.Children.LookUpTree(_root);
            if (metadataTree != null)
            {
                // The type test is also false for a null T, so both a null slot and a slot holding
                // another type end with a fresh wrapper; whatever object T held before is dropped.
                if (metadataTree.T == null || !(metadataTree.T is ImGearDynamicMediaXMPMetadata))
                {
                    metadataTree.T = new ImGearDynamicMediaXMPMetadata(metadataTree);
                }
                // After the branch above, T always holds this type, so the as-cast returns the
                // wrapper and not null.
                return metadataTree.T as ImGearDynamicMediaXMPMetadata;
            }
            return null;
        }

        /// <summary>
        /// Replaces the parent's child for this schema with the node of the given object, or only
        /// removes the child when metadata is null. The name check runs before the removal, so a
        /// node with a wrong name is refused before the existing child is touched.
        /// </summary>
        internal static void SetToMetadataTree(ImGearMetadataTree parentMetadataTree, ImGearDynamicMediaXMPMetadata metadata)
        {
            if (metadata != null && metadata.Node.Name != _root)
            {
                ImGearException.ThrowError(ImGearErrorCodes.INVALID_ARGUMENT, ImGearXMPErrors.InvalidRootName);
            }
            // Removing before adding means the old child under _root does not remain next to the
            // new node. When metadata is null, this removal alone is what clears the schema from
            // the parent.
            parentMetadataTree.Children.Remove(_root);
            if (metadata != null)
            {
                // metadata.Node is passed to Add as is. Its name was checked against _root above,
                // so a later GetFromMetadataTree finds it under the same key.
                parentMetadataTree.Children.Add(metadata.Node);
            }
        }

        /// <summary>
        /// Reads the structure named attrName as a project link. The prefix registered for _root is
        /// fetched twice. The first result goes to GetStructureFields unchanged, possibly null. The
        /// second falls back to _preferedPrefix when null and serves as the field prefix. Example:
        /// if a document registers no prefix for _root, attr stays null and text becomes
        /// _preferedPrefix. A null result from GetStructureFields gives null rather than an empty
        /// link.
        /// </summary>
        internal ImGearXMPProjectLink GetProjectRefAttribute(string attrName)
        {
            string attr = GetNamespacePrefixValue(_root);
            string arg = _root;
            string text = GetNamespacePrefixValue(arg);
            if (text == null)
            {
                text = _preferedPrefix;
            }
            ImGearXMPKeyValue[] array = GetStructureFields(attr, attrName, text);
            if (array != null)
            {
                // A new link object is built on every successful read, so two reads of ProjectRef
                // return distinct objects even when the stored fields are the same.
                return new ImGearXMPProjectLink(array);
            }
            return null;
        }

        /// <summary>
        /// Writes the link's key-value pairs as the structure named attrName, resolving both
        /// prefixes exactly as GetProjectRefAttribute does; _root is passed as the namespace of the
        /// written fields.
        /// </summary>
        internal void SetProjectRefAttribute(string attrName, ImGearXMPProjectLink value)
        {
            // A null link becomes a null key-value array before the call, so null is passed on to
            // SetStructureFields rather than dereferenced here.
            ImGearXMPKeyValue[] value2 = (value == null) ? null : value.GetKeyValues();
            string attr = GetNamespacePrefixValue(_root);
            string arg = _root;
            string text = GetNamespacePrefixValue(arg);
            if (text == null)
            {
                text = _preferedPrefix;
            }
            SetStructureFields(attr, attrName, text, _root, value2);
        }

        /// <summary>
        /// Same prefix resolution and null handling as GetProjectRefAttribute, but the fields are
        /// wrapped in an ImGearXMPTime. Duration, IntroTime, OutCue and RelativeTimeStamp all read
        /// through this method.
        /// </summary>
        internal ImGearXMPTime GetTimeAttibute(string attrName)
        {
            string attr = GetNamespacePrefixValue(_root);
            string arg = _root;
            string text = GetNamespacePrefixValue(arg);
            if (text == null)
            {
                text = _preferedPrefix;
            }
            ImGearXMPKeyValue[] array = GetStructureFields(attr, attrName, text);
            if (array != null)
            {
                return new ImGearXMPTime(array);
            }
            return null;
        }

        /// <summary>
        /// Counterpart of GetTimeAttibute for the same four properties. A null time is written as a
        /// null key-value array, and both prefixes are resolved the same way the getter resolves
        /// them.
        /// </summary>
        internal void SetTimeAttribute(string attrName, ImGearXMPTime value)
        {
            ImGearXMPKeyValue[] value2 = (value == null) ? null : value.GetKeyValues();
            string attr = GetNamespacePrefixValue(_root);
            string arg = _root;
            string text = GetNamespacePrefixValue(arg);
            if (text == null)
            {
                text = _preferedPrefix;
            }
            SetStructureFields(attr, attrName, text, _root, value2);
        }

        /// <summary>
        /// Wraps the structure fields in an ImGearXMPTimeScaleStretch; only TimeScaleParams uses
        /// this pair. A null field array again yields null instead of an empty stretch.
        /// </summary>
        internal ImGearXMPTimeScaleStretch GetTimeScaleAttibute(string attrName)
        {
            string attr = GetNamespacePrefixValue(_root);
            string arg = _root;
            string text = GetNamespacePrefixValue(arg);
            if (text == null)
            {
                text = _preferedPrefix;
            }
            ImGearXMPKeyValue[] array = GetStructureFields(attr, attrName, text);
            if (array != null)
            {
                return new ImGearXMPTimeScaleStretch(array);
            }
            return null;
        }

        /// <summary>
        /// Setter for TimeScaleParams. It converts the value through GetKeyValues and resolves the
        /// prefix with the same fallback as the other _root-based helpers.
        /// </summary>
        internal void SetTimeScaleAttribute(string attrName, ImGearXMPTimeScaleStretch value)
        {
            ImGearXMPKeyValue[] value2 = (value == null) ? null : value.GetKeyValues();
            string attr = GetNamespacePrefixValue(_root);
            string arg = _root;
            string text = GetNamespacePrefixValue(arg);
            if (text == null)
            {
                text = _preferedPrefix;
            }
            SetStructureFields(attr, attrName, text, _root, value2);
        }

        /// <summary>
        /// Reads the BeatSpliceParams structure. The prefix fallback and null handling match the
        /// other helpers; only the wrapper type built from the fields differs.
        /// </summary>
        internal ImGearXMPBeatSpliceStretch GetBeatSpliceAttibute(string attrName)
        {
            string attr = GetNamespacePrefixValue(_root);
            string arg = _root;
            string text = GetNamespacePrefixValue(arg);
            if (text == null)
            {
                text = _preferedPrefix;
            }
            ImGearXMPKeyValue[] array = GetStructureFields(attr, attrName, text);
            if (array != null)
            {
                return new ImGearXMPBeatSpliceStretch(array);
            }
            return null;
        }

        /// <summary>
        /// Writes BeatSpliceParams. A null value becomes a null key-value array, and _root is
        /// passed as the field namespace.
        /// </summary>
        internal void SetBeatSpliceAttribute(string attrName, ImGearXMPBeatSpliceStretch value)
        {
            ImGearXMPKeyValue[] value2 = (value == null) ? null : value.GetKeyValues();
            string attr = GetNamespacePrefixValue(_root);
            string arg = _root;
            string text = GetNamespacePrefixValue(arg);
            if (text == null)
            {
                text = _preferedPrefix;
            }
            SetStructureFields(attr, attrName, text, _root, value2);
        }

        /// <summary>
        /// Unlike the other structure helpers, the field prefix here is looked up for a second
        /// namespace decoded from its own two bytes, with its own two-byte fallback. Meanwhile,
        /// attr is still the prefix registered for _root. The structure is therefore located with
        /// the _root prefix, but its fields are read with the prefix of the other namespace. Only
        /// VideoAlphaPremultipleColor goes through this method.
        /// </summary>
        internal ImGearXMPColorant GetColorantAttibute(string attrName)
        {
            string attr = GetNamespacePrefixValue(_root);
            string arg = ImGearEncoding.ASCII.Decode(new byte[]
			{
				49,
				3
			});
            string text = GetNamespacePrefixValue(arg);
            if (text == null)
            {
                // Used only when the document registers no prefix for the second namespace, the
                // same way _preferedPrefix backs up _root in the other helpers.
                text = ImGearEncoding.ASCII.Decode(new byte[]
				{
					11,
					5
				});
            }
            ImGearXMPKeyValue[] array = GetStructureFields(attr, attrName, text);
            if (array != null)
            {
                return new ImGearXMPColorant(array);
            }
            return null;
        }

        /// <summary>
        /// Setter counterpart of GetColorantAttibute. A null colorant is passed on as a null
        /// key-value array.
        /// </summary>
        internal void SetColorantAttribute(string attrName, ImGearXMPColorant value)
        {
            ImGearXMPKeyValue[] value2 = (value == null) ? null : value.GetKeyValues();
            string attr = GetNamespacePrefixValue(_root);
            string arg = ImGearEncoding.ASCII.Decode(new byte[]
			{
				49,
				3
			});
            string text = GetNamespacePrefixValue(arg);
            if (text == null)
            {
                text = ImGearEncoding.ASCII.Decode(new byte[]
				{
					11,
					5
				});
            }
            // Where the other setters pass _root, this passes the second namespace. The three
            // decodings of it in this method and the one in the getter must stay identical, since
            // both the prefix lookup and the stored namespace come from them.
            SetStructureFields(attr, attrName, text, ImGearEncoding.ASCII.Decode(new byte[]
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
            // Each property below decodes its name from a byte array on every get and set. Its
            // getter and setter carry identical arrays, so both must change together or reads and
            // writes would address different properties.
            get
            {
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
                // A plain string read by name alone through the base GetString; unlike the
                // structure helpers, no prefix lookup is done in this class.
                return GetString(ImGearEncoding.ASCII.Decode(new byte[]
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
            // The wrapper, null included, is handed to SetString without any check in this class.
            set
            {
                SetString(ImGearEncoding.ASCII.Decode(new byte[]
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
                // String property; no parsing into numerator and denominator happens here, so
                // callers receive and supply the raw text.
                return GetString(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetString(ImGearEncoding.ASCII.Decode(new byte[]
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
                // This class does no path handling; the value comes straight from GetString and
                // goes straight to SetString.
                return GetString(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetString(ImGearEncoding.ASCII.Decode(new byte[]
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
                // Stored under its own name, separate from AbsPeakAudioFilePath; nothing in this
                // class keeps the two paths consistent.
                return GetString(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetString(ImGearEncoding.ASCII.Decode(new byte[]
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
                // Held as a string rather than a number or rational, so any parsing of the rate is
                // left to callers.
                return GetString(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetString(ImGearEncoding.ASCII.Decode(new byte[]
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
                // Uses GetDimensions, so the value comes back as an ImGearXMPDimensions wrapper;
                // the helper pair used must match the property's wrapper type.
                return GetDimensions(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetDimensions(ImGearEncoding.ASCII.Decode(new byte[]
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
                // Rational-typed, going through GetRational and SetRational rather than the string
                // helpers.
                return GetRational(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetRational(ImGearEncoding.ASCII.Decode(new byte[]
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
                // String property; no range or format check is made in this class before the value
                // reaches SetString.
                return GetString(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetString(ImGearEncoding.ASCII.Decode(new byte[]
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
                // String property read and written by its decoded name; no value list is enforced
                // here.
                return GetString(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetString(ImGearEncoding.ASCII.Decode(new byte[]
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
                // String property. The colorant and boolean alpha properties that follow are
                // stored separately, and this class does not check them against this mode.
                return GetString(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetString(ImGearEncoding.ASCII.Decode(new byte[]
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
                // The only property that uses the colorant helpers. Its fields therefore carry the
                // prefix of the second namespace described at GetColorantAttibute, while the
                // structure itself is looked up under the _root prefix.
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
                // Boolean property through GetBoolean and SetBoolean; the wrapper, null included,
                // is passed through unchanged.
                return GetBoolean(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetBoolean(ImGearEncoding.ASCII.Decode(new byte[]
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
                // String property handled the same way as VideoColorSpace; only the name bytes
                // differ.
                return GetString(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetString(ImGearEncoding.ASCII.Decode(new byte[]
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
                // String property; any text is accepted, with no check against a fixed set of
                // field orders.
                return GetString(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetString(ImGearEncoding.ASCII.Decode(new byte[]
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
                // String property; like every other property here, its name is decoded anew on
                // each access rather than cached in a field.
                return GetString(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetString(ImGearEncoding.ASCII.Decode(new byte[]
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
                // Integer property through GetInteger and SetInteger, unlike the string-typed
                // audio properties that follow it.
                return GetInteger(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetInteger(ImGearEncoding.ASCII.Decode(new byte[]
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
                // String property; it is not tied in this class to AudioSampleRate, so the two can
                // be set independently.
                return GetString(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetString(ImGearEncoding.ASCII.Decode(new byte[]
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
                // String property; the channel description is kept as free text, with no count or
                // layout derived from it.
                return GetString(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetString(ImGearEncoding.ASCII.Decode(new byte[]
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
                // String property handled like VideoCompressor, stored under its own name.
                return GetString(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetString(ImGearEncoding.ASCII.Decode(new byte[]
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
                // String property; no validation of the placement text happens before SetString.
                return GetString(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetString(ImGearEncoding.ASCII.Decode(new byte[]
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
                // Rational-typed like VideoPixelAspectRatio, so the rate is kept as a ratio
                // wrapper rather than a string.
                return GetRational(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetRational(ImGearEncoding.ASCII.Decode(new byte[]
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
                // String property passed straight through GetString and SetString.
                return GetString(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetString(ImGearEncoding.ASCII.Decode(new byte[]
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
                // Stored under its own name and independent of TapeName in this class; setting one
                // does not touch the other here.
                return GetString(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetString(ImGearEncoding.ASCII.Decode(new byte[]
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
                // Time structure read through GetTimeAttibute. It is located with the _root prefix
                // and rebuilt from its key-value fields on each read, or comes back null when none
                // are found.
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
                // String property; a null wrapper on set goes to SetString as is.
                return GetString(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetString(ImGearEncoding.ASCII.Decode(new byte[]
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
                // String property read and written by its decoded name.
                return GetString(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetString(ImGearEncoding.ASCII.Decode(new byte[]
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
                // Date-typed, through GetDate and SetDate; no time-zone or format handling happens
                // in this class.
                return GetDate(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetDate(ImGearEncoding.ASCII.Decode(new byte[]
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
                // String property; the location is free text with no structure imposed here.
                return GetString(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetString(ImGearEncoding.ASCII.Decode(new byte[]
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
                // String property; the comment text is not trimmed or length-checked before
                // storing.
                return GetString(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetString(ImGearEncoding.ASCII.Decode(new byte[]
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
                // Reads the sequence of marker structures by passing the name and _root. Unlike
                // the structure-field helpers, this class resolves no prefix for the read.
                return GetStructureSeq<ImGearXMPMarker>(ImGearEncoding.ASCII.Decode(new byte[]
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
                // Passes the fixed _preferedPrefix together with _root, not a prefix looked up
                // from the document as the structure-field helpers do.
                SetStructureSeq(ImGearEncoding.ASCII.Decode(new byte[]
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
                // Unordered bag of media structures, read and written like Markers but through the
                // bag helpers; the getter passes only the name and _root.
                return GetStructureBag<ImGearXMPMedia>(ImGearEncoding.ASCII.Decode(new byte[]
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
                // Like the Markers setter, this passes the fixed _preferedPrefix with _root.
                SetStructureBag(ImGearEncoding.ASCII.Decode(new byte[]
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
                // Date-typed. No other setter in this class updates it, so it changes only when
                // assigned directly.
                return GetDate(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetDate(ImGearEncoding.ASCII.Decode(new byte[]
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
                // Date-typed like VideoModDate; it is likewise never refreshed by the audio
                // setters in this class.
                return GetDate(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetDate(ImGearEncoding.ASCII.Decode(new byte[]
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
                // Date-typed. Writes to other properties through this class do not touch it, so
                // callers must set it themselves if it should track edits.
                return GetDate(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetDate(ImGearEncoding.ASCII.Decode(new byte[]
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
                // String property read and written by its decoded name.
                return GetString(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetString(ImGearEncoding.ASCII.Decode(new byte[]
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
                // String property, stored independently of Artist.
                return GetString(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetString(ImGearEncoding.ASCII.Decode(new byte[]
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
                // Integer property through GetInteger and SetInteger; no range check on the track
                // number is made here.
                return GetInteger(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetInteger(ImGearEncoding.ASCII.Decode(new byte[]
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
                // String property; any genre text is accepted.
                return GetString(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetString(ImGearEncoding.ASCII.Decode(new byte[]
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
                // String property passed straight to SetString and read back with GetString.
                return GetString(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetString(ImGearEncoding.ASCII.Decode(new byte[]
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
                // Date-typed, through GetDate and SetDate like the modification dates above.
                return GetDate(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetDate(ImGearEncoding.ASCII.Decode(new byte[]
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
                // String property, stored separately from Artist and Engineer.
                return GetString(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetString(ImGearEncoding.ASCII.Decode(new byte[]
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
                // String property handled like Composer.
                return GetString(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetString(ImGearEncoding.ASCII.Decode(new byte[]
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
                // Real-valued, through GetReal and SetReal, so fractional tempos are kept rather
                // than rounded to an integer.
                return GetReal(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetReal(ImGearEncoding.ASCII.Decode(new byte[]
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
                // String property; the instrument is free text here.
                return GetString(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetString(ImGearEncoding.ASCII.Decode(new byte[]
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
                // Time structure through the same helper pair as Duration, so a missing structure
                // reads as null.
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
                // Time structure read through GetTimeAttibute; a null assignment is passed on as a
                // null key-value array.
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
                // Time structure through the time helpers; this class does not relate it to
                // IntroTime or OutCue.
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
                // Boolean property through GetBoolean and SetBoolean.
                return GetBoolean(ImGearEncoding.ASCII.Decode(new byte[]
				{
					50,
					42,
					34,
					57
				}));
            }
            set
            {
                SetBoolean(ImGearEncoding.ASCII.Decode(new byte[]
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
                // Real-valued like Tempo, so fractional beat counts are preserved.
                return GetReal(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetReal(ImGearEncoding.ASCII.Decode(new byte[]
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
                // String property; the key is not validated against any list in this class.
                return GetString(ImGearEncoding.ASCII.Decode(new byte[]
				{
					108,
					54,
					38
				}));
            }
            set
            {
                SetString(ImGearEncoding.ASCII.Decode(new byte[]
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
                // String property. Nothing here ties it to the time-scale and beat-splice
                // parameters that follow.
                return GetString(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetString(ImGearEncoding.ASCII.Decode(new byte[]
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
                // Goes through the time-scale helpers, the only caller of that pair, so the value
                // is rebuilt from key-value fields on each read or returned as null when they are
                // absent.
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
                // Goes through the beat-splice helpers. As with TimeScaleParams, a new wrapper is
                // built on each read when fields exist.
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
                // String property read and written by its decoded name through GetString and
                // SetString.
                return GetString(ImGearEncoding.ASCII.Decode(new byte[]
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
                SetString(ImGearEncoding.ASCII.Decode(new byte[]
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
