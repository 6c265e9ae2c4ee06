namespace ImageGear.Formats.XMP.Photoshop
{
  using System.Diagnostics.CodeAnalysis;
  using System.Collections.Generic;
  using ImageGear.Core;

  #region ImGearPhotoshopXMPMetadata class

  /// <summary>Contains the Photoshop XMP metadata.</summary>
  public class ImGearPhotoshopXMPMetadata : ImGearXMPFormatMetadata
  {
    /// <summary>
    /// Internal constructor.
    /// </summary>
    /// <param name="node">Metadata node.</param>
    internal ImGearPhotoshopXMPMetadata(ImGearMetadataTree node)
      : base(node)
    {
    }

    /// <summary>
    /// Initializes a new instance of the ImGearPhotoshopXMPMetadata class.
    /// </summary>
    public ImGearPhotoshopXMPMetadata()
    {
    }

    private static string PHOTOSHOP_XML_NAMESPACE = "http://ns.adobe.com/photoshop/1.0/";
    private static string PHOTOSHOP_NODE_NAME = "Photoshop";

    /// <summary>Gets the Photoshop XML namespace.</summary>
    internal override string SchemaNamespace
    {
      get
      {
        return PHOTOSHOP_XML_NAMESPACE;
      }
    }

    /// <summary>Gets the Photoshop XML block name.</summary>
    internal override string SchemaPrefix
    {
      get
      {
        return PHOTOSHOP_NODE_NAME;
      }
    }

    /// <summary>
    /// Looks up the child named by the namespace URI and caches a wrapper on it; null when absent.
    /// </summary>
    internal static ImGearPhotoshopXMPMetadata FindInTree(ImGearMetadataTree head)
    {
      ImGearMetadataTree treeNode = head.Children.LookUpTree(PHOTOSHOP_XML_NAMESPACE);

      // We've found the field, now we build something to use it...
      if (treeNode != null)
      {
        // A cached instance of another type is replaced so the cast below never returns null for a
        // found node.
        if (treeNode.T == null || !(treeNode.T is ImGearPhotoshopXMPMetadata))
          treeNode.T = new ImGearPhotoshopXMPMetadata(treeNode);

        return treeNode.T as ImGearPhotoshopXMPMetadata;
      }

      return null;
    }

    internal static void AddToTree(ImGearMetadataTree head, ImGearPhotoshopXMPMetadata value)
    {
      // Only a node named by the Photoshop namespace may be attached, so later lookups by that
      // name find it.
      if (value != null && value.Node.Name != PHOTOSHOP_XML_NAMESPACE)
        ImGearException.ThrowError(ImGearErrorCodes.INVALID_ARGUMENT, "The class has been tampered with incorrectly by the unscrupulous.");

      // Any existing Photoshop node is removed first so at most one stays; passing null only
      // removes it.
      head.Children.Remove(PHOTOSHOP_XML_NAMESPACE);

      if (value != null)
      {
        // The index Add returns is not needed.
        int discardUse = head.Children.Add(value.Node);
      }
    }      

    /// <summary>Gets or sets the AuthorsPosition field in the metadata.</summary>
    public ImGearXMPString AuthorsPosition
    {
      get
      {
        return this.GetString("AuthorsPosition");
      }
      set
      {
        this.SetString("AuthorsPosition", value);
      }
    }
    
    /// <summary>
    /// Gets or sets the CaptionWriter field in the metadata.
    /// </summary>
    public ImGearXMPString CaptionWriter
    {
      get
      {
        return this.GetString("CaptionWriter");
      }
      set
      {
        this.SetString("CaptionWriter", value);
      }
    }
    
    /// <summary>
    /// Gets or sets the Category field in the metadata.
    /// </summary>
    public ImGearXMPString Category
    {
      get
      {
        return this.GetString("Category");
      }
      set
      {
        this.SetString("Category", value);
      }
    }
    
    /// <summary>
    /// Gets or sets the City field in the metadata.
    /// </summary>
    public ImGearXMPString City
    {
      get
      {
        return this.GetString("City");
      }
      set
      {
        this.SetString("City", value);
      }
    }

    /// <summary>
    /// Gets or sets the Country field in the metadata.
    /// </summary>
    public ImGearXMPString Country
    {
      get
      {
        return this.GetString("Country");
      }
      set
      {
        this.SetString("Country", value);
      }
    }

    /// <summary>
    /// Gets or sets the Credit field in the metadata.
    /// </summary>
    public ImGearXMPString Credit
    {
      get
      {
        return this.GetString("Credit");
      }
      set
      {
        this.SetString("Credit", value);
      }
    }

    /// <summary>
    /// Gets or sets the DateCreated field in the metadata.
    /// </summary>
    public ImGearXMPDate DateCreated
    {
      get
      {
        return this.GetDate("DateCreated");
      }
      set
      {
        this.SetDate("DateCreated", value);
      }
    }

    /// <summary>
    /// Gets or sets the Headline field in the metadata.
    /// </summary>
    public ImGearXMPString Headline
    {
      get
      {
        return this.GetString("Headline");
      }
      set
      {
        this.SetString("Headline", value);
      }
    }

    /// <summary>
    /// Gets or sets the Instructions field in the metadata.
    /// </summary>
    public ImGearXMPString Instructions
    {
      get
      {
        return this.GetString("Instructions");
      }
      set
      {
        this.SetString("Instructions", value);
      }
    }

    /// <summary>
    /// Gets or sets the Source field in the metadata.
    /// </summary>
    public ImGearXMPString Source
    {
      get
      {
        return this.GetString("Source");
      }
      set
      {
        this.SetString("Source", value);
      }
    }

    /// <summary>
    /// Gets or sets the State field in the metadata.
    /// </summary>
    public ImGearXMPString State
    {
      get
      {
        return this.GetString("State");
      }
      set
      {
        this.SetString("State", value);
      }
    }

    /// <summary>
    /// Gets or sets the Supplemental Categories field in the metadata.
    /// Caveats:
    /// If the property does not exist, the bag is created, but only for the returned object.
    /// If any metadata exists in the bag, the bag must be cleared prior to adding additional values.
    /// </summary>
    public ImGearXMPBag<ImGearXMPString> SupplementalCategories
    {
      get
      {
        // The getter may hand back a new bag not stored in the tree; assign it back through the
        // setter to keep changes.
        return this.GetStringBag("SupplementalCategories");
      }
      set
      {
        this.SetStringBag("SupplementalCategories", value);
      }
    }

    /// <summary>
    /// Gets or sets the TransmissionReference field in the metadata.
    /// </summary>
    public ImGearXMPString TransmissionReference
    {
      get
      {
        return this.GetString("TransmissionReference");
      }
      set
      {
        this.SetString("TransmissionReference", value);
      }
    }

    /// <summary>
    /// Gets or sets the Urgency field in the metadata.
    /// </summary>
    public ImGearXMPInteger Urgency
    {
      get
      {
        return this.GetInteger("Urgency");
      }
      set
      {
        this.SetInteger("Urgency", value);
      }
    }
  }
  #endregion  
}
