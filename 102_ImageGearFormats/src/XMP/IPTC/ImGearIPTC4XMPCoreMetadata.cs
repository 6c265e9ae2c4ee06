/*
 * Exposes the IPTC Core XMP schema as typed properties on one node of the metadata tree. Read
 * finds the child named by the schema URI and caches a wrapper in that node's T field, and Write
 * swaps the child under a container node. The simple properties pass fixed key strings to the
 * typed get/set helpers of ImGearXMPFormatMetadata; several keys differ from the property names.
 * The contact info property goes through a pair of methods that first resolve namespace prefixes
 * and then read or write a structure's fields as key/value pairs.
 */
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
        /// Set once by the static constructor and shared by every instance. They serve as the node
        /// lookup name and as the values of SchemaNamespace and SchemaPrefix.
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
        internal override String SchemaNamespace
        {
            // Returns the schema URI, which is also the name of the tree node holding this
            // metadata.
            get { return m_strSchemaName; }
        }
        internal override String SchemaPrefix
        {
            get { return m_strPrefixName; }
        }

        /// <summary>
        /// Returns null if the container has no child named by the schema URI.
        /// </summary>
        internal static ImGearIPTC4XMPCoreMetadata Read(ImGearMetadataTree node)
        {
            //------------------------------------------------------------------
            // Find our node on the Container node
            //
            node = node.Children.LookUpTree(m_strSchemaName);
            if (node != null)
            {
                //--------------------------------------------------------------
                // If needed, create an instance of the wrapper object and make
                // sure both point to each other.
                //
                if (node.T == null || !(node.T is ImGearIPTC4XMPCoreMetadata))
                {
                    node.T = new ImGearIPTC4XMPCoreMetadata(node);
                }
                // The wrapper is kept in node.T, so later Read calls on the same tree return the
                // same instance instead of a fresh one.
                return node.T as ImGearIPTC4XMPCoreMetadata;
            }
            return null;
        }
        /// <summary>
        /// Passing null metadata only removes any existing IPTC Core child from node.
        /// </summary>
        internal static void Write(ImGearMetadataTree node, ImGearIPTC4XMPCoreMetadata metadata)
        {
            //------------------------------------------------------------------
            // Validate the node and raise an error if it's incorrect.
            //
            if (metadata != null && metadata.Node.Name != m_strSchemaName)
            {
                ImGearException.ThrowError(ImGearErrorCodes.WRONG_DATA_TYPE, "ImGearExif");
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
                // The earlier Remove call means this Add puts the metadata's own node under the
                // schema name in place of any previous entry.
                node.Children.Add(metadata.Node);
            }
        }

        //======================================================================
        // Complex properties
        //
        internal ImGearXMPContactInfo InternalCreatorContactInfo(string tag)
        {
            // schema holds the result of GetNamespacePrefixValue for this class's namespace, not
            // the URI itself.
            string schema = GetNamespacePrefixValue(SchemaNamespace);
            string schemaE = "http://iptc.org/std/Iptc4xmpCore/1.0/xmlns/";
            string prefixE = GetNamespacePrefixValue(schemaE);

            // When no prefix comes back for the namespace, the literal "Iptc4xmpCore" is used as
            // the field prefix.
            if (prefixE == null)
                prefixE = "Iptc4xmpCore";

            // If GetStructureFields returns null, the getter returns null and no
            // ImGearXMPContactInfo is built.
            ImGearXMPKeyValue[] pairs = GetStructureFields(schema, tag, prefixE);

            if (pairs != null)
                return new ImGearXMPContactInfo(pairs);
            return null;
            
        }

        internal void InternalCreatorContactInfo(string tag, ImGearXMPContactInfo info)
        {
            // A null info becomes null pairs, which are passed on to SetStructureFields unchanged.
            ImGearXMPKeyValue[] pairs = (info == null) ? null : info.GetKeyValues();

            string schema = GetNamespacePrefixValue(SchemaNamespace);
            string schemaE = "http://iptc.org/std/Iptc4xmpCore/1.0/xmlns/";
            string prefixE = GetNamespacePrefixValue(schemaE);

            if (prefixE == null)
                prefixE = "Iptc4xmpCore";

            // Both resolved prefixes and the namespace URI are passed on, so the structure's
            // fields are written under the same prefix rules that the getter reads with.
            SetStructureFields(schema, tag, prefixE, "http://iptc.org/std/Iptc4xmpCore/1.0/xmlns/", pairs);
        }

        //======================================================================
        // Simple properties
        //
        public ImGearXMPString City
        {
            get { return this.GetString("City"); }
            set { this.SetString("City", value); }
        }

        public ImGearXMPLangAlt CopyrightNotice
        {
            get { return this.GetLangAlt("Rights"); }
            set { this.SetLangAlt("Rights", value); }
        }

        public ImGearXMPString Country
        {
            get { return this.GetString("Country"); }
            set { this.SetString("Country", value); }
        }

        public ImGearXMPString CountryCode
        {
            get { return this.GetString("CountryCode"); }
            set { this.SetString("CountryCode", value); }
        }

        /// <summary>
        /// Creator is stored as an ordered string sequence under the key "creator".
        /// </summary>
        public ImGearXMPSeq<ImGearXMPString> Creator
        {
            get { return this.GetStringSeq("creator"); }
            set { this.SetStringSeq("creator", value); }
        }

        public ImGearXMPContactInfo CreatorContactInfo
        {
            get { return InternalCreatorContactInfo("CreatorContactInfo"); }
            set { InternalCreatorContactInfo("CreatorContactInfo", value);  }
        }

        /// <summary>
        /// JobTitle is stored under the key "AuthorsPosition".
        /// </summary>
        public ImGearXMPString JobTitle
        {
            get { return this.GetString("AuthorsPosition"); }
            set { this.SetString("AuthorsPosition", value); }
        }

        public ImGearXMPDate DateCreated
        {
            get { return this.GetDate("DateCreated"); }
            set { this.SetDate("DateCreated", value); }
        }
        /// <summary>
        /// Description and Title are language-alternative values under the lowercase keys
        /// "description" and "title".
        /// </summary>
        public ImGearXMPLangAlt Description
        {
            get { return this.GetLangAlt("description"); }
            set { this.SetLangAlt("description", value); }
        }

        /// <summary>
        /// DescriptionWriter is stored under the key "captionWriter".
        /// </summary>
        public ImGearXMPString DescriptionWriter
        {
            get { return this.GetString("captionWriter"); }
            set { this.SetString("captionWriter", value); }
        }

        public ImGearXMPString HeadLine
        {
            get { return this.GetString("Headline"); }
            set { this.SetString("Headline", value); }
        }

        public ImGearXMPString Instructions
        {
            get { return this.GetString("Instructions"); }
            set { this.SetString("Instructions", value); }
        }

        public ImGearXMPString IntellectualGenre
        {
            get { return this.GetString("IntellectualGenre"); }
            set { this.SetString("IntellectualGenre", value); }
        }

        /// <summary>
        /// JobID is stored under the key "TransmissionReference".
        /// </summary>
        public ImGearXMPString JobID
        {
            get { return this.GetString("TransmissionReference"); }
            set { this.SetString("TransmissionReference", value); }
        }

        /// <summary>
        /// Keywords is an unordered string bag under the key "subject", unlike Creator, which is an
        /// ordered sequence.
        /// </summary>
        public ImGearXMPBag<ImGearXMPString> Keywords
        {
            get { return this.GetStringBag("subject"); }
            set { this.SetStringBag("subject", value); }
        }

        public ImGearXMPString Location
        {
            get { return this.GetString("Location"); }
            set { this.SetString("Location", value); }
        }

        /// <summary>
        /// Provider is stored under "Credit" and ProvinceState under "Province".
        /// </summary>
        public ImGearXMPString Provider
        {
            get { return this.GetString("Credit"); }
            set { this.SetString("Credit", value); }
        }

        public ImGearXMPString ProvinceState
        {
            get { return this.GetString("Province"); }
            set { this.SetString("Province", value); }
        }

        public ImGearXMPLangAlt RightsUsageTerms
        {
            get { return this.GetLangAlt("UsageTerms"); }
            set { this.SetLangAlt("UsageTerms", value); }
        }

        /// <summary>
        /// Scene2 uses the key "scene" and SubjectCode uses "SubjectReference"; both are string
        /// bags.
        /// </summary>
        public ImGearXMPBag<ImGearXMPString> Scene2
        {
            get { return this.GetStringBag("scene"); }
            set { this.SetStringBag("scene", value); }
        }

        public ImGearXMPString Source
        {
            get { return this.GetString("Source"); }
            set { this.SetString("Source", value); }
        }

        public ImGearXMPBag<ImGearXMPString> SubjectCode
        {
            get { return this.GetStringBag("SubjectReference"); }
            set { this.SetStringBag("SubjectReference", value); }
        }

        public ImGearXMPLangAlt Title
        {
            get { return this.GetLangAlt("title"); }
            set { this.SetLangAlt("title", value); }
        }
    }
}
