namespace ImageGear.Formats.EXIF
{
  using System;
  using System.Diagnostics.CodeAnalysis;
  using ImageGear.Core;
  using ImageGear.Formats;

  /// <summary>
  /// Contains EXIF Interop metadata tags support.  
  /// </summary>
  [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
  public class ImGearEXIFInteropMetadata : ImGearFormatMetadata
  {
    /// <summary>
    /// Internal constructor.
    /// </summary>
    /// <param name="node">Metadata node.</param>
    internal ImGearEXIFInteropMetadata(ImGearMetadataTree node)
      : base(node)
    {
    }

    /// <summary>
    /// Initializes a new instance of the ImGearEXIFInterOpMetadata class.
    /// </summary>
    public ImGearEXIFInteropMetadata()
      : base(new ImGearMetadataTree(ImGearMetadataFormats.EXIFInterop, Convert.ToInt32(ImGearEXIFInterOpTagIDs.InterOpStart)))
    {
    }

    /// <summary>
    /// Gets or sets the InteroperabilityIndex string.
    /// </summary>
    public string InteroperabilityIndex
    {
      // Interoperability tags are all read and written in the EXIFInterop format, unlike the GPS
      // class, which uses EXIFGPS.
      get
      {
        return this.Node.GetString(ImGearEXIFInterOpTagIDs.InteroperabilityIndex);
      }
      set
      {
        this.Node.SetString(ImGearMetadataFormats.EXIFInterop, ImGearEXIFInterOpTagIDs.InteroperabilityIndex, value);
      }
    }

    /// <summary>
    /// Gets or sets the InteroperabilityVersion set.
    /// </summary>
    public byte[] InteroperabilityVersion
    {
      get
      {
        return this.Node.GetUByteArray(ImGearEXIFInterOpTagIDs.InteroperabilityVersion);
      }
      set
      {
        this.Node.SetUByteArray(ImGearMetadataFormats.EXIFInterop, ImGearEXIFInterOpTagIDs.InteroperabilityVersion, value);
      }
    }

    /// <summary>
    /// Gets or sets the relatedImageFileFormat string.
    /// </summary>
    public string RelatedImageFileFormat
    {
      get
      {
        return this.Node.GetString(ImGearEXIFInterOpTagIDs.RelatedImageFileFormat);
      }
      set
      {
        this.Node.SetString(ImGearMetadataFormats.EXIFInterop, ImGearEXIFInterOpTagIDs.RelatedImageFileFormat, value);
      }
    }

    /// <summary>
    /// Gets or sets the RelatedImageWidth set.
    /// </summary>
    public ushort? RelatedImageWidth
    {
      // Width is exposed as an unsigned short, so values above 65535 can't be set through this
      // property.
      get
      {
        return this.Node.GetUShort(ImGearEXIFInterOpTagIDs.RelatedImageWidth);
      }
      set
      {
        this.Node.SetUShort(ImGearMetadataFormats.EXIFInterop, ImGearEXIFInterOpTagIDs.RelatedImageWidth, value);
      }
    }

    /// <summary>
    /// Gets or sets the RelatedImageLength set.
    /// </summary>
    public ushort? RelatedImageLength
    {
      get
      {
        return this.Node.GetUShort(ImGearEXIFInterOpTagIDs.RelatedImageLength);
      }
      set
      {
        this.Node.SetUShort(ImGearMetadataFormats.EXIFInterop, ImGearEXIFInterOpTagIDs.RelatedImageLength, value);
      }
    }
  }
}
