using ImageGear.Core;
using ImageGear.Formats.XMP;

namespace ImageGear.Formats.XMP.MicrosoftPhoto
{
	/// <summary>
	///		Summary:
	///			Provides access to XMP Microsoft Photo metadata.
	///		Remarks:
	///			This class implements the Metadata for the metadata
   /// that supported by third-party software like Microsoft Windows Explorer.
   /// It is somehow analogous to the Exif, but not the part of the XMP Specification.
	///			This metadata type accessed through the <see cref="ImGearSimplifiedMetadata"/>.
   ///         <seealso cref="ImGearSimplifiedMetadata"/>
   /// </summary>
	public class ImGearMicrosoftPhotoXMPMetadata : ImGearXMPFormatMetadata
	{
		/// <summary>
		/// Wraps a node already in the metadata tree; the public constructor leaves the node to the
		/// base class.
		/// </summary>
		internal ImGearMicrosoftPhotoXMPMetadata( ImGearMetadataTree treeNode ) : base( treeNode ) {}

		/// <summary>
		///		Summary:
		///			Constructs an instance of the <c>ImGearMicrosoftPhotoXMPMetadata</c> class.
		///		Returns:
		///			A new instance of the <c>ImGearMicrosoftPhotoXMPMetadata</c> class.
		///	</summary>
		public ImGearMicrosoftPhotoXMPMetadata()
		{

		}

      /// <summary>
      /// The same text "MicrosoftPhoto" serves as both the group name and the namespace prefix, so
      /// MetadataName and MetadataNameSpacePrefix return equal values.
      /// </summary>
      private static string MicrosoftPhoto = "MicrosoftPhoto";
      private static string MicrosoftPhoto_Abbreviation = "MicrosoftPhoto";

      internal string MetadataName
      {
        get { return MicrosoftPhoto; }
      }

      internal string MetadataNameSpacePrefix
      {
        get { return MicrosoftPhoto_Abbreviation; }
      }

      internal override string SchemaNamespace
      {
         get { return MetadataNameSpacePrefix; }
      }

      internal override string SchemaPrefix
      {
         get { return MetadataName; }
      }
      
      // Microsoft Photo tags

      /// <summary>
		/// Summary:
		///   {rdf:first CameraSerialNumberRepeat}
		///   Gets or sets the Camera Serial Number.
		/// </summary>
      public ImGearXMPString CameraSerialNumber
      {
         // The getter and setter must pass the same tag name; otherwise the setter would write a
         // value the getter never reads back.
         get { return GetString( "CameraSerialNumber" ); }
         set { SetString( "CameraSerialNumber", value ); }
      }

      /// <summary>
		/// Summary:
		///   {rdf:first DateAcquisitionRepeat}
		///   Gets or sets the Date time when the resource was acquired.
		/// </summary>
      public ImGearXMPDate DateAcquired
      {
         get { return GetDate( "DateAcquired" ); }
         set { SetDate( "DateAcquired", value ); }
      }

      /// <summary>
		/// Summary:
		///   {rdf:first FlashManufacturerRepeat}
		///   Gets or sets the Manufacturer name of flash device used in camera.
		/// </summary>
      public ImGearXMPString FlashManufacturer
      {
         get { return GetString( "FlashManufacturer" ); }
         set { SetString( "FlashManufacturer", value ); }
      }

      /// <summary>
		/// Summary:
		///   {rdf:first FlashModelRepeat}
		///   Gets or sets the Flash model name.
		/// </summary>
      public ImGearXMPString FlashModel
      {
         get { return GetString( "FlashModel" ); }
         set { SetString( "FlashModel", value ); }
      }


      /// <summary>
		/// Summary:
		///   {rdf:first LastKeywordIPTCBagRepeat}
		///   Gets or sets the Most recently used keywords from the Iptc tags.
		/// </summary>
      public ImGearXMPBag<ImGearXMPString> LastKeywordIPTC
      {
         // Keywords are kept as an unordered bag, so element order carries no meaning here.
         get { return GetStringBag( "LastKeywordIPTC" ); }
         set { SetStringBag( "LastKeywordIPTC", value ); }
      }

      /// <summary>
		/// Summary:
		///   {rdf:first LastKeywordXMPBagRepeat}
		///   Gets or sets the Most recently used keywords from the Xmp dc:subject tags.
		/// </summary>
      public ImGearXMPBag<ImGearXMPString> LastKeywordXMP
      {
         get { return GetStringBag( "LastKeywordXMP" ); }
         set { SetStringBag( "LastKeywordXMP", value ); }
      }

      /// <summary>
		/// Summary:
		///   {rdf:first LensManufacturerRepeat}
		///   Gets or sets the Manufacturer name of lens device used in camera.
		/// </summary>
      public ImGearXMPString LensManufacturer
      {
         get { return GetString( "LensManufacturer" ); }
         set { SetString( "LensManufacturer", value ); }
      }

      /// <summary>
		/// Summary:
		///   {rdf:first LensModelRepeat}
		///   Gets or sets the Lens model name.
		/// </summary>
      public ImGearXMPString LensModel
      {
         get { return GetString( "LensModel" ); }
         set { SetString( "LensModel", value ); }
      }

      /// <summary>
		/// Summary:
		///   {rdf:first RatingRepeat}
		///   Gets or sets the Rating field.
		/// </summary>
      public ImGearXMPInteger Rating
      {
         // Rating goes through the integer helpers rather than the string ones; no range is
         // applied in this class.
         get { return GetInteger( "Rating" ); }
         set { SetInteger( "Rating", value ); }
      }

	}
}
