using System;
using System.Collections.Generic;
using ImageGear.Core;


namespace ImageGear.Formats.XMP.IPTC
{
    //--------------------------------------------------------------------------
    // XMP IPTC core metadata
    //
    public class ImGearIPTC4XMPCoreMetadata : ImGearXMPFormatMetadata
    {
        /// <summary>
        /// The schema URI and prefix are static and shared by every instance. The static
        /// constructor sets them before any Read, Write or SchemaName access can use them.
        /// </summary>
        private static string m_strSchemaName;
        private static string m_strPrefixName;

        //----------------------------------------------------------------------
        // Static constructor
        //
        static ImGearIPTC4XMPCoreMetadata()
        {
            m_strSchemaName = "http://iptc.org/std/Iptc4xmpCore/1.0/xmlns/";
            m_strPrefixName = "Iptc4xmpCore";
        }

        //----------------------------------------------------------------------
        // Constructors
        //
        internal ImGearIPTC4XMPCoreMetadata(ImGearMetadataTree node) : base(node) { }
        public ImGearIPTC4XMPCoreMetadata() : base() { }

        //----------------------------------------------------------------------
        // Internal overrides
        //
        internal override String SchemaName
        {
            get { return m_strSchemaName; }
        }
        internal override String PrefixName
        {
            get { return m_strPrefixName; }
        }

        /// <summary>
        /// Looks up this schema's child by its URI and returns null when the container has none. If
        /// the node's Value holds nothing or a different object, a new wrapper is attached.
        /// Repeated reads of the same node then return the same instance, and the node and wrapper
        /// refer to each other.
        /// </summary>
        internal static ImGearIPTC4XMPCoreMetadata Read(ImGearMetadataTree node)
        {
            //------------------------------------------------------------------
            // Find our node on the Container node
            //
            node = node.Children.Find(m_strSchemaName);
            if (node != null)
            {
                //--------------------------------------------------------------
                // If needed, create an instance of the wrapper object and make
                // sure both point to each other.
                //
                if (node.Value == null || !(node.Value is ImGearIPTC4XMPCoreMetadata))
                {
                    node.Value = new ImGearIPTC4XMPCoreMetadata(node);
                }
                return node.Value as ImGearIPTC4XMPCoreMetadata;
            }
            return null;
        }
        /// <summary>
        /// Replaces rather than merges. Any existing child with this schema URI is removed first,
        /// so at most one remains. Passing null only deletes the schema. A wrapper whose node has a
        /// different name is rejected before anything is removed.
        /// </summary>
        internal static void Write(ImGearMetadataTree node, ImGearIPTC4XMPCoreMetadata metadata)
        {
            //------------------------------------------------------------------
            // Validate the node and raise an error if it's incorrect.
            //
            if (metadata != null && metadata.Node.Name != m_strSchemaName)
            {
                ImGearException.ThrowError(ImGearErrorCodes.WrongType, "ImGearExif");
            }
            //------------------------------------------------------------------
            // Remove the metadata from the Container if it already exists.
            //
            node.Children.Remove(m_strSchemaName);

            //------------------------------------------------------------------
            // Add the node to the children.
            //
            if (metadata != null)
            {
                node.Children.Add(metadata.Node);
            }
        }

        //======================================================================
        // Complex properties
        //
        internal ImGearXMPContactInfo InternalCreatorContactInfo(string tag)
        {
            // Field names inside the structure take whatever prefix is already bound to the IPTC
            // core URI. When none is bound they fall back to "Iptc4xmpCore". The setter resolves
            // the prefix the same way, so reads and writes use the same field names.
            string schema = GetPrefixByURI(SchemaName);
            string schemaE = "http://iptc.org/std/Iptc4xmpCore/1.0/xmlns/";
            string prefixE = GetPrefixByURI(schemaE);

            if (prefixE == null)
                prefixE = "Iptc4xmpCore";

            ImGearTagValuePair[] pairs = ReadStructure(schema, tag, prefixE);

            // When no fields are stored, the result is null rather than an empty contact object.
            if (pairs != null)
                return new ImGearXMPContactInfo(pairs);
            return null;
            
        }

        internal void InternalCreatorContactInfo(string tag, ImGearXMPContactInfo info)
        {
            // A null info becomes null pairs, which are passed on to WriteStructure unchanged.
            ImGearTagValuePair[] pairs = (info == null) ? null : info.ToTagValuePairs();

            string schema = GetPrefixByURI(SchemaName);
            string schemaE = "http://iptc.org/std/Iptc4xmpCore/1.0/xmlns/";
            string prefixE = GetPrefixByURI(schemaE);

            if (prefixE == null)
                prefixE = "Iptc4xmpCore";

            // The namespace URI goes along with the prefix, so the written fields can be bound to
            // the IPTC core namespace.
            WriteStructure(schema, tag, prefixE, "http://iptc.org/std/Iptc4xmpCore/1.0/xmlns/", pairs);
        }

        //======================================================================
        // Simple properties
        //
        public ImGearXMPString City
        {
            get { return this.ReadString("City"); }
            set { this.WriteString("City", value); }
        }

        /// <summary>
        /// Several properties are stored under a tag that differs from the property name: Rights,
        /// AuthorsPosition, TransmissionReference, Credit and Province. Files contain the tag
        /// string, so changing it breaks reading of existing data.
        /// </summary>
        public ImGearXMPLangAlt CopyrightNotice
        {
            get { return this.ReadLangAlt("Rights"); }
            set { this.WriteLangAlt("Rights", value); }
        }

        public ImGearXMPString Country
        {
            get { return this.ReadString("Country"); }
            set { this.WriteString("Country", value); }
        }

        public ImGearXMPString CountryCode
        {
            get { return this.ReadString("CountryCode"); }
            set { this.WriteString("CountryCode", value); }
        }

        public ImGearXMPSeq<ImGearXMPString> Creator
        {
            get { return this.ReadStringSeq("CreatorContactInfoCiAdrRegion"); }
            set { this.WriteStringSeq("CreatorContactInfoCiAdrRegion", value); }
        }

        public ImGearXMPContactInfo CreatorContactInfo
        {
            get { return InternalCreatorContactInfo("CreatorContactInfo"); }
            set { InternalCreatorContactInfo("CreatorContactInfo", value);  }
        }

        public ImGearXMPString JobTitle
        {
            get { return this.ReadString("AuthorsPosition"); }
            set { this.WriteString("AuthorsPosition", value); }
        }

        public ImGearXMPDate DateCreated
        {
            get { return this.ReadDate("DateCreated"); }
            set { this.WriteDate("DateCreated", value); }
        }
        public ImGearXMPLangAlt Description
        {
            // These tag strings are passed through unchanged, including their lower-case spelling,
            // so keep them exactly as written.
            get { return this.ReadLangAlt("description"); }
            set { this.WriteLangAlt("description", value); }
        }

        public ImGearXMPString DescriptionWriter
        {
            get { return this.ReadString("captionWriter"); }
            set { this.WriteString("captionWriter", value); }
        }

        public ImGearXMPString HeadLine
        {
            get { return this.ReadString("Headline"); }
            set { this.WriteString("Headline", value); }
        }

        public ImGearXMPString Instructions
        {
            get { return this.ReadString("Instructions"); }
            set { this.WriteString("Instructions", value); }
        }

        public ImGearXMPString IntellectualGenre
        {
            get { return this.ReadString("IntellectualGenre"); }
            set { this.WriteString("IntellectualGenre", value); }
        }

        public ImGearXMPString JobID
        {
            get { return this.ReadString("TransmissionReference"); }
            set { this.WriteString("TransmissionReference", value); }
        }

        /// <summary>
        /// Keywords, Scene2 and SubjectCode are written as bags, while Creator is a seq. Each
        /// property's read and write calls must use the same collection kind.
        /// </summary>
        public ImGearXMPBag<ImGearXMPString> Keywords
        {
            get { return this.ReadStringBag("subject"); }
            set { this.WriteStringBag("subject", value); }
        }

        public ImGearXMPString Location
        {
            get { return this.ReadString("Location"); }
            set { this.WriteString("Location", value); }
        }

        public ImGearXMPString Provider
        {
            get { return this.ReadString("Credit"); }
            set { this.WriteString("Credit", value); }
        }

        public ImGearXMPString ProvinceState
        {
            get { return this.ReadString("Province"); }
            set { this.WriteString("Province", value); }
        }

        public ImGearXMPLangAlt RightsUsageTerms
        {
            get { return this.ReadLangAlt("UsageTerms"); }
            set { this.WriteLangAlt("UsageTerms", value); }
        }

        public ImGearXMPBag<ImGearXMPString> Scene2
        {
            get { return this.ReadStringBag("scene"); }
            set { this.WriteStringBag("scene", value); }
        }

        public ImGearXMPString Source
        {
            get { return this.ReadString("Source"); }
            set { this.WriteString("Source", value); }
        }

        public ImGearXMPBag<ImGearXMPString> SubjectCode
        {
            get { return this.ReadStringBag("SubjectReference"); }
            set { this.WriteStringBag("SubjectReference", value); }
        }

        public ImGearXMPLangAlt Title
        {
            get { return this.ReadLangAlt("title"); }
            set { this.WriteLangAlt("title", value); }
        }
    }
}
