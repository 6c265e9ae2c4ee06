/*
 * Connects EXIF support to the format-metadata plugin scheme. GetMetadata finds the EXIF subtree
 * under a metadata head and returns a wrapper cached on that tree. SetMetadata replaces the
 * subtree with the node of the given metadata, and Format reports EXIF.
 */
namespace ImageGear.Formats.Plugins
{
  using System.Diagnostics.CodeAnalysis;
  using ImageGear.Core;  
  using ImageGear.Formats;  
  using ImageGear.Formats.EXIF;
  
  [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
  [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
  class EXIFMetadataPlugin: IFormatMetadataPlugin
  {
    public EXIFMetadataPlugin()
    {
      
    }

    public ImGearFormatMetadata GetMetadata(ImGearMetadataHead head)
    {
      if (head.Child == null)
        return null;

      ImGearMetadataTree tree = EXIFMetadataTreeHelper.FindTree(head);

      if (tree != null)
      {
        // Reuses the wrapper cached on the tree so repeated calls return the same object. A
        // missing instance, or one of another type, is replaced.
        if (tree.Instance == null || !(tree.Instance is ImGearEXIFMetadata))
          tree.Instance = new ImGearEXIFMetadata(tree);

        return tree.Instance as ImGearEXIFMetadata;
      }

      return null;
    }

    public void SetMetadata(ImGearMetadataHead head, ImGearFormatMetadata metadata)
    {
      // Null metadata passes a null tree to ReplaceTree.
      ImGearMetadataTree parent = (metadata != null) ? metadata.Node : null;

      EXIFMetadataTreeHelper.ReplaceTree(head, parent);
    }

    public ImGearMetadataFormats Format
    {
      get
      {
        return ImGearMetadataFormats.EXIF;
      }
    }
  }
}
