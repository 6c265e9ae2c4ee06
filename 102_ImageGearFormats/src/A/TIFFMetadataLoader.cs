/*
 * Gets and sets TIFF metadata on a metadata head. GetMetadata finds the format node through
 * MetadataLoaderUtils and caches a TIFF wrapper in that node's SimplifiedMetadata. SetMetadata
 * passes the given format's tree to AddFormatNodeToHead.
 */
using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Formats.ExportFormatBase;
using ImageGear.Formats.ImportFormatBase;
using ImageGear.Formats.TIF;

namespace A
{
	/// <summary>
	/// Loads and stores simplified TIFF metadata in a metadata tree.
	/// </summary>
	internal class TIFFMetadataLoader : IMetadataLoader
	{
		public ImGearFormatMetadata GetMetadata(ImGearMetadataHead metadataHead)
		{
			// An empty head has no format node to search, so null is returned at once.
			if (metadataHead.Child == null)
			{
				return null;
			}

			ImGearMetadataTree child = MetadataLoaderUtils.FindFormatNode(metadataHead);
			if (child != null)
			{
				// A missing cached wrapper, or one of another metadata type, is replaced, so the
				// cast below always yields a TIFF wrapper.
				if (child.SimplifiedMetadata == null || !(child.SimplifiedMetadata is ImGearTIFFMetadata))
				{
					child.SimplifiedMetadata = new ImGearTIFFMetadata(child);
				}
				return child.SimplifiedMetadata as ImGearTIFFMetadata;
			}
			else
			{
				return null;
			}
		}

		public void SetMetadata(ImGearMetadataHead metadataHead, ImGearFormatMetadata format)
		{
			// A null format passes a null tree on.
			ImGearMetadataTree formatImgnrMetadata = (format != null) ? format.TreeMetadata : null;
			MetadataLoaderUtils.AddFormatNodeToHead(metadataHead, formatImgnrMetadata);
		}

		/// <summary>
		/// Metadata format handled by this loader.
		/// </summary>
		public ImGearMetadataFormats MetadataFormat
		{
			get
			{
				return ImGearMetadataFormats.TIF;
			}
		}
	}
}
