using System;
using System.Collections.Generic;
using ImageGear.Core;
using ImageGear.Formats.XMP;

namespace ImageGear.Formats.XMP.MediaManagement
{
   /// <summary>
   ///		Summary:
   ///			Provides access to the Media Management XMP metadata.
   ///		Remarks:
   ///			This class implements the Media Management XMP Specification data types.
   ///			This metadata type accessed through the <see cref="ImGearXMPFormatMetadata"/>.
   /// </summary>
   public class ImGearMediaManagementXMPMetadata : ImGearXMPFormatMetadata
   {
      /// <summary>
      /// xmlAbbr is the child-node name that Parse searches for and that SetXMPMetadata checks.
      /// MetadataName and MetadataNameSpacePrefix return the same text as literals, so a change
      /// must be made in all three places.
      /// </summary>
      private const string xmlNS = "http://ns.adobe.com/xap/1.0/mm/";
      private const string xmlAbbr = "xmpMM";

      /// <summary>
      /// Used by Parse to wrap a node that already exists in the tree.
      /// </summary>
      internal ImGearMediaManagementXMPMetadata( ImGearMetadataTree treeNode ) : base( treeNode ) {}

      /// <summary>
      ///		Summary:
      ///			Constructs an instance of the <c>ImGearMediaManagementXMPMetadata</c> class.
      ///		Returns:
      ///			A new instance of the <c>ImGearMediaManagementXMPMetadata</c> class.
      ///	</summary>
      public ImGearMediaManagementXMPMetadata()
      {
      }

      #region Internal Members
      /// <summary>
      /// Returns a string that the <see cref="ImGearXMPFormatMetadata"/> should use as it's name when writing XMP
      /// information.
      /// </summary>
      internal string MetadataName
      {
         get { return "xmpMM"; }
      }

      internal override string SchemaNamespace
      {
         get { return xmlNS; }
      }

      internal override string SchemaPrefix
      {
         get { return MetadataNameSpacePrefix; }
      }

      /// <summary>
      /// Returns the XML namespace prefix. For example "dc" for DublinCore, "xmpMM" for the Media Management tags, etc.
      /// </summary>
      internal string MetadataNameSpacePrefix
      {
         get { return "xmpMM"; }
      }

      /// <summary>
      /// Gets the Media Management XMP Metadata object from the metadata tree.
      /// </summary>
      internal new static ImGearMediaManagementXMPMetadata Parse(ImGearMetadataTree metadataTree)
      {
         // The group is treated as absent, and null is returned, when the tree has no child named
         // xmpMM.
         ImGearMetadataTree treeNode = metadataTree.Children.LookUpTree(xmlAbbr);
         if (treeNode != null)
         {
            // The wrapper is cached in treeNode.T so repeated Parse calls return the same object;
            // a cached object of any other type is replaced.
            if (treeNode.T == null || !(treeNode.T is ImGearMediaManagementXMPMetadata))
               treeNode.T = new ImGearMediaManagementXMPMetadata(treeNode);
            return treeNode.T as ImGearMediaManagementXMPMetadata;
         }
         return null;
      }

      internal new static void SetXMPMetadata(ImGearMetadataTree metadataTree, ImGearMediaManagementXMPMetadata metadata)
      {
         // Only a metadata object whose node is named xmpMM may be attached; any other name throws
         // InvalidParam before the tree is changed.
         if (metadata != null && metadata.Node.Name != xmlAbbr)
            ImGearException.ThrowError(ImGearErrorCodes.InvalidParam, "metadata");

         // Removing before adding keeps at most one xmpMM child; passing null only removes the
         // group.
         metadataTree.Children.Remove(xmlAbbr);
         if (metadata != null)
            metadataTree.Children.Add(metadata.Node);
      }

      /// <summary>
      /// Gets the resource reference stored under the specified property.
      /// </summary>

      internal ImGearXMPResourceReference ParseResourceReference(string variableName)
      {
         string baseName = GetNamespacePrefixValue(xmlAbbr);
         string strType = ImGearXMPResourceReference.StructResourceReferenceType;
         // The prefix for the stRef fields is looked up by type URI, with "stRef" used when the
         // lookup returns null.
         string prefix = GetNamespacePrefixValue(strType);

         if (prefix == null)
            prefix = ImGearXMPResourceReference.StructResourceReferencePrefix;

         // Null key-values means the property is not in the tree, and the getter then returns
         // null.
         ImGearXMPKeyValue[] keyValues = GetStructureFields(baseName, variableName, prefix);
         if (keyValues != null)
            return new ImGearXMPResourceReference(keyValues);

         return null;
      }

      /// <summary>
      /// Stores the resource reference under the specified property.
      /// </summary>
      internal void SetResourceReference(string variableName, ImGearXMPResourceReference resourceReference)
      {
         // A null reference and a reference with no fields both produce null here, because
         // GetKeyValues returns null when empty, so both are stored the same way.
         ImGearXMPKeyValue[] keyValues = resourceReference == null ? null : resourceReference.GetKeyValues();

         string baseName = GetNamespacePrefixValue(xmlAbbr);
         string strType = ImGearXMPResourceReference.StructResourceReferenceType;
         string prefix = GetNamespacePrefixValue(strType);

         if (prefix == null)
            prefix = ImGearXMPResourceReference.StructResourceReferencePrefix;

         SetStructureFields(baseName, variableName, prefix, strType, keyValues);
      }
      
      /// <summary>
      /// Gets the resource event stored under the specified property.
      /// </summary>
      internal ImGearXMPResourceEvent ParseResourceEvent(string variableName)
      {
         // Same lookup as for resource references, using the stEvt URI and its fallback prefix.
         string baseName = GetNamespacePrefixValue(xmlAbbr);
         string strType = ImGearXMPResourceEvent.StructResourceEventType;
         string prefix = GetNamespacePrefixValue(strType);

         if (prefix == null)
            prefix = ImGearXMPResourceEvent.StructResourceEventPrefix;

         ImGearXMPKeyValue[] keyValues = GetStructureFields(baseName, variableName, prefix);
         if (keyValues != null)
            return new ImGearXMPResourceEvent(keyValues);
         return null;
      }
      /// <summary>
      /// Stores the resource event under the specified property.
      /// </summary>
      internal void SetResourceReferenceEvent(string variableName, ImGearXMPResourceEvent resourceEvent)
      {
         // As with references, a null event and an event with no fields both pass null key-values.
         ImGearXMPKeyValue[] keyValues = resourceEvent == null ? null : resourceEvent.GetKeyValues();
         string baseName = GetNamespacePrefixValue(xmlAbbr);
         string strType = ImGearXMPResourceEvent.StructResourceEventType;
         string prefix = GetNamespacePrefixValue(strType);

         if (prefix == null)
            prefix = ImGearXMPResourceEvent.StructResourceEventPrefix;

         SetStructureFields(baseName, variableName, prefix, strType, keyValues);

      }
      #endregion


      #region /// Public Properties ///
      /// <summary>
		/// Summary:
		///   {xmpMM:DerivedFrom}
		///   Gets or sets a reference to the resource from which this one is directly derived.
		/// </summary>
      public ImGearXMPResourceReference DerivedFrom
      {
         // Each get builds a new object from the tree. Changing the returned object stores nothing
         // until it is assigned back through this setter.
         get { return ParseResourceReference("DerivedFrom"); }
         set { SetResourceReference("DerivedFrom", value); }
      }

      /// <summary>
		/// Summary:   
      ///     {xmpMM:DocumentID}
      ///		Gets or sets the common identifier for all versions and renditions of this resource.
		/// </summary>
      public ImGearXMPString DocumentID
      {
         get { return GetString("DocumentID"); }
         set { SetString("DocumentID", value); }
      }

      /// <summary>
		/// Summary:
		///   {xmpMM:History Seq/ResourceRef}
		///   History of actions taken upon the document right back to, but not including, the initial derivation of the document from a parent document. For example, each change to a document would append an entry to this history log.
		/// </summary>
      public ImGearXMPSeq<ImGearXMPResourceEvent> History
      {
         // The getter needs only the type URI; the setter also passes the prefix used to write
         // each element's fields.
         get { return GetStructureSeq<ImGearXMPResourceEvent>("History", ImGearXMPResourceEvent.StructResourceEventType); }
         set { SetStructureSeq<ImGearXMPResourceEvent>("History", ImGearXMPResourceEvent.StructResourceEventPrefix, ImGearXMPResourceEvent.StructResourceEventType, value); }
      }

      /// <summary>
		/// Summary:   
		///   {xmpMM:InstanceID}
      ///		Gets or sets the unique identifier for the version of the document identified by xmpMM:DocumentID. Can be based on URL, UUID, InChI, and so on.
		/// </summary>
      public ImGearXMPString InstanceID
      {
         get { return GetString("InstanceID"); }
         set { SetString("InstanceID", value); }
      }

      /// <summary>
		/// Summary:   
		///   {xmpMM:ManagedFrom}
      ///		Gets or sets a reference to the resource from which this one is managed.
		/// </summary>
      public ImGearXMPResourceReference ManagedFrom
      {
         get { return ParseResourceReference("ManagedFrom"); }
         set { SetResourceReference("ManagedFrom", value); }
      }

      /// <summary>
		/// Summary:   
		///   {xmpMM:Manager}
      ///		Gets or sets the name of the asset management system that manages this resource.
		/// </summary>
      public ImGearXMPString Manager
      {
         get { return GetString("Manager"); }
         set { SetString("Manager", value); }
      }

      /// <summary>
      /// Summary:   
      ///		{xmpMM:ManageTo}
      ///		Gets or sets an internal asset management URL at which this document can be located.
      /// </summary>
      public ImGearXMPString ManageTo
      {
         get { return GetString("ManageTo"); }
         set { SetString("ManageTo", value); }
      }

      /// <summary>
		/// Summary:   
      ///     {xmpMM:ManageUI}
      ///		Gets or sets the URL to the user interface on the managed system.
		/// </summary>
      public ImGearXMPString ManageUI
      {
         get { return GetString("ManageUI"); }
         set { SetString("ManageUI", value); }
      }

      /// <summary>
		/// Summary:   
		///   {xmpMM:ManagerVariant}
      ///		Gets or sets an optional variant of the asset management system that determines the manageTo URL.
		/// </summary>
      public ImGearXMPString ManagerVariant
      {
         get { return GetString("ManagerVariant"); }
         set { SetString("ManagerVariant", value); }
      }

      /// <summary>
		/// Summary:
		///   {xmpMM:RenditionClass}
		///   Gets or sets the rendition class of this resource. A rendition class of default or proof denotes a document that is a direct rendering of (possibly a subset of) the resource. Values of this property should be chosen from a registry that is under development and that relates values to media versions, sizes, resolutions, profiles, etc.
		/// </summary>
      public ImGearXMPString RenditionClass
      {
         get { return GetString("RenditionClass"); }
         set { SetString("RenditionClass", value); }
      }
      /// <summary>
		/// Summary:
		///   {xmpMM:RenditionParams}
		///   Gets or sets provides additional parameters for a rendition, such as the resizing or cropping parameters. The format is not specified. Use of this property is discouraged except as necessary to refer to a derived renditions from the Plus product type.
		/// </summary>
      public ImGearXMPString RenditionParams
      {
         get { return GetString("RenditionParams"); }
         set { SetString("RenditionParams", value); }
      }
      /// <summary>
		/// Summary:
		///   {xmpMM:RenditionVersionID}
		///   Gets or sets the document version identifier for this rendition.
		/// </summary>
      public ImGearXMPString VersionID
      {
         get { return GetString("VersionID"); }
         set { SetString("VersionID", value); }
      }

      /// <summary>
		/// Summary:   
		///   {xmpMM:Version Seq/ResourceVersion}
      ///		Gets or sets version information about this file. The array is unordered.
		/// </summary>
      public ImGearXMPSeq<ImGearXMPVersion> Version
      {
         get { return GetStructureSeq<ImGearXMPVersion>("version", "ResourceVersion"); }
         set { SetStructureSeq<ImGearXMPVersion>("version", "Version", "ResourceVersion", value); }
      }

      /// <summary>
		/// Summary:
		///   {xmpMM:LastURL}
		///   Gets or sets URL for the last reference to this resource.
		/// </summary>
      public ImGearXMPString LastURL
      {
         get { return GetString("LastURL"); }
         set { SetString("LastURL", value); }
      }
      /// <summary>
		/// Summary:
		///   {xmpMM:RenditionOf}
		///   Gets or sets a reference to a larger document of which this resource is a rendition.
		/// </summary>
      public ImGearXMPResourceReference RenditionOf
      {
         get { return ParseResourceReference("RenditionOf"); }
         set { SetResourceReference("RenditionOf", value); }
      }

      /// <summary>
		/// Summary:   
		///   {xmpMM:SaveID}
      ///		Gets or sets the save sequence number when the file is saved.
		/// </summary>
      public ImGearXMPInteger SaveID
      {
         // SaveID is stored through the integer helpers, not the string ones.
         get { return GetInteger("SaveID"); }
         set { SetInteger("SaveID", value); }
      }
      #endregion
   }
}
