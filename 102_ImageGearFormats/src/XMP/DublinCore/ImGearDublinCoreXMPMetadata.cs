using System;
using System.Collections.Generic;
using ImageGear.Core;
using ImageGear.Formats.XMP;

namespace ImageGear.Formats.XMP.DublinCore
{
   /// <summary>
   ///		Summary:
   ///			Provides access to the Dublin Core XMP metadata.
   ///		Remarks:
   ///			This class implements the Dublin Core XMP Specification data types.
   ///			This metadata type accessed through the <see cref="ImGearXMPFormatMetadata"/>.
   /// </summary>
   public class ImGearDublinCoreXMPMetadata : ImGearXMPFormatMetadata
   {
      /// <summary>
      /// Used by Parse to wrap a node that already exists in the tree.
      /// </summary>
      internal ImGearDublinCoreXMPMetadata( ImGearMetadataTree treeNode ) : base( treeNode ) {}

      /// <summary>
      ///		Summary:
      ///			Constructs an instance of the <c>ImGearDublinCoreXMPMetadata</c> class.
      ///		Returns:
      ///			A new instance of the <c>ImGearDublinCoreXMPMetadata</c> class.
      ///	</summary>
      public ImGearDublinCoreXMPMetadata()
      {
      }

      /// <summary>
      /// DublinCoreName is the child-node name used by Parse and SetXMPMetadata and is also
      /// returned as MetadataName. MetadataNameSpacePrefix returns the namespace URI held in the
      /// second field.
      /// </summary>
      private static string DublinCoreName = "dc";
      private static string DublinCoreNameSpacePrefix = "http://purl.org/dc/elements/1.1/";


      #region /// Internal Members ///
      internal string MetadataName
      {
         get { return DublinCoreName; }
      }

      internal string MetadataNameSpacePrefix
      {
         get { return DublinCoreNameSpacePrefix; }
      }

      internal override string SchemaNamespace
      {
         get { return MetadataNameSpacePrefix; }
      }

      internal override string SchemaPrefix
      {
         get { return MetadataName; }
      }

      /// <summary>
      /// Gets the Dublin Core XMP Metadata object from the metadata tree.
      /// </summary>
      internal new static ImGearDublinCoreXMPMetadata Parse(ImGearMetadataTree metadataTree)
      {
         // Returns null when the tree has no child named "dc".
         ImGearMetadataTree treeNode = metadataTree.Children.LookUpTree(DublinCoreName);
         if (treeNode != null)
         {
            // The wrapper is cached in treeNode.T so repeated calls return the same object; a
            // cached object of another type is replaced.
            if (treeNode.T == null || !(treeNode.T is ImGearDublinCoreXMPMetadata))
               treeNode.T = new ImGearDublinCoreXMPMetadata(treeNode);

            return treeNode.T as ImGearDublinCoreXMPMetadata;
         }
         return null;
      }

      internal new static void SetXMPMetadata(ImGearMetadataTree metadataTree, ImGearDublinCoreXMPMetadata metadata)
      {
         // A metadata object whose node is not named "dc" throws InvalidParam before the tree is
         // changed.
         if (metadata != null && metadata.Node.Name != DublinCoreName)
            ImGearException.ThrowError(ImGearErrorCodes.InvalidParam, "metadata");

         // Removing before adding keeps at most one "dc" child; null only removes the group.
         metadataTree.Children.Remove(DublinCoreName);
         if (metadata != null)
            metadataTree.Children.Add(metadata.Node);
      }

      /// <summary>
      /// Gets the Dublin Core XMP date-time sequence stored under the specified property.
      /// </summary>
      internal ImGearXMPSeq<ImGearXMPDate> ParseDateTimeSequence(string variableName)
      {
         // Dates are read under the date-time array tag so each element becomes an ImGearXMPDate
         // rather than a string. Returns null when the property is absent.
         string[] str = GetArrayValues(MetadataName, ImGearXMPTagIDs.XMPDateTimeArray, variableName);
         if (str != null)
            return new ImGearXMPSeq<ImGearXMPDate>(str);
         return null;
      }

      /// <summary>
      /// Stores the Dublin Core XMP date-time sequence under the specified property.
      /// </summary>
      internal void SetDateTimeSequence(string variableName, ImGearXMPSeq<ImGearXMPDate> dateTimeSeq)
      {
         // A null sequence passes a null array to SetBagOrArray.
         string[] str = dateTimeSeq == null ? null : dateTimeSeq.ToArray();
         SetArrayValues(MetadataName, ImGearXMPTagIDs.XMPDateTimeArray, variableName, str);
      }
      #endregion

      #region /// Public Properties ///

      /// <summary>
		/// Summary:
		///   {dc:contributor}
		///   Gets or sets contributors to the resource (other than the authors).
		/// </summary>
      public ImGearXMPBag<ImGearXMPString> Contributor
      {
         get { return GetStringBag("Contributor"); }
         set { SetStringBag("Contributor", value); }
      }

      /// <summary>
		/// Summary:   
		/// {dc:coverage}
      ///		Gets or sets the scope of the resource.
		/// </summary>
      public ImGearXMPString Coverage
      {
         get { return GetString("Coverage"); }
         set { SetString("Coverage", value); }
      }

      /// <summary>
		/// Summary:
		/// {dc:creator}
		///   Gets or sets the authors of the resource (listed in order of precedence, if significant).
		/// </summary>
      public ImGearXMPSeq<ImGearXMPString> Creator
      {
         // Creator is an ordered sequence because order expresses precedence; bag properties such
         // as Contributor carry no order.
         get { return GetStringSeq("Creator"); }
         set { SetStringSeq("Creator", value); }
      }

      /// <summary>
		/// Summary:
		/// {dc:date}
		///   Gets or sets the date the resource was last modified.
		/// </summary>
      public ImGearXMPSeq<ImGearXMPDate> Date
      {
         // Dates use their own array helpers instead of the generic string sequence helpers.
         get { return ParseDateTimeSequence("Date"); }
         set { SetDateTimeSequence("Date", value); }
      }

      /// <summary>
		/// Summary:
		/// {dc:description}
		///   Gets or sets a textual description of the content of the resource. 
		///		Multiple values may be present for different languages.
		/// <remarks>
		///		This property corresponds to XMP Text title value type.
		/// </remarks>
		/// </summary>
      public ImGearXMPLangAlt Description
      {
         // LangAlt holds alternative values of the same text, one per language.
         get { return GetLangAlt("Description"); }
         set { SetLangAlt("Description", value); }
      }

      /// <summary>
		/// Summary:   
		/// {dc:format}
      ///		Gets or sets the file format used when saving the resource (MIME type).
		/// </summary>
      public ImGearXMPString Format
      {
         get { return GetString("Format"); }
         set { SetString("Format", value); }
      }

      /// <summary>
		/// Summary:   
		/// {dc:identifier}
      ///		Gets or sets a unique URI for the resource, given by the creator or provider. When available, this should be the prefered URI to share among resource instances, external references, and so on.
		/// </summary>
      public ImGearXMPString Identifier
      {
         get { return GetString("Identifier"); }
         set { SetString("Identifier", value); }
      }

      /// <summary>
		/// Summary:
		/// {dc:language}
		///   Gets or sets the language in which the resource is written.
		/// <remarks>
		///		This is a list simple-type values.
		/// </remarks>
		/// </summary>
      public ImGearXMPBag<ImGearXMPString> Language
      {
         get { return GetStringBag("Language"); }
         set { SetStringBag("Language", value); }
      }

      /// <summary>
		/// Summary:   
		/// {dc:publisher}
      ///		Gets or sets publishers.
		/// </summary>
      public ImGearXMPBag<ImGearXMPString> Publisher
      {
         get { return GetStringBag("Publisher"); }
         set { SetStringBag("Publisher", value); }
      }

      /// <summary>
		/// Summary:
		/// {dc:relation}
		///   Gets or sets relationships to other documents.
		/// </summary>
      public ImGearXMPBag<ImGearXMPString> Relation
      {
         get { return GetStringBag("Relation"); }
         set { SetStringBag("Relation", value); }
      }

      /// <summary>
		/// Summary:
		/// {dc:rights}
		///   Gets or sets informal rights statement, selected by language.
		/// <remarks>
		///		This property corresponds to XMP Text title value type.
		/// </remarks>
		/// </summary>
		public ImGearXMPLangAlt Rights
      {
         get { return GetLangAlt("Rights"); }
         set { SetLangAlt("Rights", value); }
      }

      /// <summary>
		/// Summary:   
		/// {dc:source}
      ///		Gets or sets the unique URI for the source, if known.
		/// </summary>
      public ImGearXMPString Source
      {
         get { return GetString("Source"); }
         set { SetString("Source", value); }
      }

      /// <summary>
		/// Summary:
		/// {dc:subject}
		///   Gets or sets keywords.
		/// </summary>

      public ImGearXMPBag<ImGearXMPString> Subject
      {
         get { return GetStringBag("Subject"); }
         set { SetStringBag("Subject", value); }
      }

      /// <summary>
		/// Summary:
		/// {dc:title}
		///   Gets or sets the title of the document, or the name given to the resource.
		/// <remarks>
		///		This property corresponds to XMP Text title value type.
		/// </remarks>
		/// </summary>
      public ImGearXMPLangAlt Title
      {
         get { return GetLangAlt("Title"); }
         set { SetLangAlt("Title", value); }
      }

      /// <summary>
		/// Summary:
		/// {dc:type}
		///   Gets or sets nature or genre of the resource.
		/// </summary>
      public ImGearXMPBag<ImGearXMPString> Type
      {
         get { return GetStringBag("Type"); }
         set { SetStringBag("Type", value); }
      }
      #endregion
   }
}
