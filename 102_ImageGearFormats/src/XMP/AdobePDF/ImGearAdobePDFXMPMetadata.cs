using System;
using System.Collections.Generic;
using ImageGear.Core;
using A;

namespace ImageGear.Formats.XMP.AdobePDF
{
	/// <summary>
	/// Provides a wrapper for the AdobePDF XMP schema.
	/// </summary>
	public class ImGearAdobePDFXMPMetadata : ImGearXMPFormatMetadata
	{
		#region internal ImGearAdobePDFXMPMetadata(ImGearMetadataTree metadataTree)
		/// <summary>
		/// Initializes a new instance of the <see cref="ImGearAdobePDFXMPMetadata"/> class using
		/// the tree specified.
		/// </summary>
		/// <param name="metadataTree">
		/// The metadata tree from which the XMP Data will be read.
		/// </param>
		internal ImGearAdobePDFXMPMetadata(ImGearMetadataTree metadataTree) :
			base(metadataTree)
		{
		} // internal ImGearAdobePDFXMPMetadata(ImGearMetadataTree metadataTree)
		#endregion // internal ImGearAdobePDFXMPMetadata(ImGearMetadataTree metadataTree)

		#region public ImGearAdobePDFXMPMetadata()
		/// <summary>
		/// Initializes a new instance of the <see cref="ImGearAdobePDFXMPMetadata"/> class.
		/// </summary>
		public ImGearAdobePDFXMPMetadata()
		{
		} // public ImGearAdobePDFXMPMetadata()
		#endregion // public ImGearAdobePDFXMPMetadata()

		/// <summary>
		/// The schema namespace also names the schema's node in a parent tree, so lookup and the
		/// check in SetImGearAdobePDFXMPMetadata depend on this value and the node name matching
		/// exactly.
		/// </summary>
		private static string schema = MUD.B(305);
		/// <summary>
		/// Written as the namespace prefix of a fresh instance and used as the fallback prefix when
		/// the tree declares none for this namespace.
		/// </summary>
		private static string schemaName = MUD.B(362);

		#region Properties

		internal override string SchemaNamespace
		{
			get
			{
				return schema;
			}
		}

		internal override string SchemaPrefix
		{
			get
			{
				return schemaName;
			}
		}

		/// <summary>
		/// Gets or sets the <see cref='ImGearXMPString'/> value for PDF Keywords.
		/// </summary>
		/// <value>
		/// A <see cref="ImGearXMPString"/> value for PDF Keywords.
		/// </value>
		public ImGearXMPString Keywords
		{
			get
			{
				// Keywords are stored as one simple string, not as an array; null comes back when
				// the property is missing.
				return GetString(MUD.B(250));
			}
			set
			{
				// Assigning null removes the property from the tree instead of storing an empty
				// value.
				SetString(MUD.B(250), value);
			}
		}

		/// <summary>
		/// Gets or sets the <see cref='ImGearXMPString'/> value for PDF Version.
		/// </summary>
		/// <value>
		/// A <see cref="ImGearXMPString"/> value for PDF Version.
		/// </value>
		public ImGearXMPString PDFVersion
		{
			get
			{
				return GetString(MUD.B(267));
			}
			set
			{
				SetString(MUD.B(267), value);
			}
		}

		/// <summary>
		/// Gets or sets the <see cref='ImGearXMPString'/> value for PDF Producer.
		/// </summary>
		/// <value>
		/// A <see cref="ImGearXMPString"/> value for PDF Producer.
		/// </value>
		public ImGearXMPString Producer
		{
			get
			{
				return GetString(MUD.B(288));
			}
			set
			{
				SetString(MUD.B(288), value);
			}
		}

		#endregion // Properties

		#region Internal Methods

		#region internal static ImGearAdobePDFXMPMetadata GetImGearAdobePDFXMPMetadata(ImGearMetadataTree metadataTree)
		/// <summary>
		/// Gets the <see cref="ImGearAdobePDFXMPMetadata"/> saved in an metadata tree.
		/// </summary>
		/// <param name="metadataTree">
		/// The metadata from which the data will be read.
		/// </param>
		/// <returns>
		/// Gets the <see cref="ImGearAdobePDFXMPMetadata"/> saved in an image.
		/// </returns>
		/// <seealso cref="ImGearFormatMetadata.SaveMetadata(ImGearMetadataTree)">Saving metadata.</seealso>
		internal static ImGearAdobePDFXMPMetadata GetImGearAdobePDFXMPMetadata(ImGearMetadataTree metadataTree)
		{
			// Finds the child by its name, which is the schema namespace.
			ImGearMetadataTree metadataNode = metadataTree.Children.M(schema);

			if (metadataNode != null)
			{
				// Reuses a wrapper cached on the node only when it has the right type, so every
				// call on the same node returns the same instance once one exists.
				if (metadataNode.T == null || !(metadataNode.T is ImGearAdobePDFXMPMetadata))
				{
					metadataNode.T = new ImGearAdobePDFXMPMetadata(metadataNode);
				}

				return (metadataNode.T as ImGearAdobePDFXMPMetadata);
			}

			return null;

		}// internal static ImGearAdobePDFXMPMetadata GetImGearAdobePDFXMPMetadata(ImGearMetadataTree metadataTree)
		#endregion

		#region internal static void SetImGearAdobePDFXMPMetadata(ImGearMetadataTree metadataTree, ImGearAdobePDFXMPMetadata metadataValue)
		/// <summary>
		/// Saves the <see cref="ImGearAdobePDFXMPMetadata"/> into a metadata tree.
		/// </summary>
		/// <param name="metadataTree">
		/// The metadata tree to which the data should be saved.
		/// </param>
		/// <param name="metadataValue">
		/// A <see cref="ImGearAdobePDFXMPMetadata"/> instance containing the data.
		/// </param>
		/// <seealso cref="ImGearFormatMetadata.SaveMetadata(ImGearMetadataTree)">Saving metadata.</seealso>
		internal static void SetImGearAdobePDFXMPMetadata(ImGearMetadataTree metadataTree, ImGearAdobePDFXMPMetadata metadataValue)
		{
			// A value whose root node is named for another schema is rejected before the tree is
			// touched, so a bad argument leaves the existing entry in place.
			if (metadataValue != null && metadataValue.I.Name != schema)
			{
				ImGearException.ThrowError(ImGearErrorCodes.PARAMETER_HAS_INVALID_VALUE, MUD.B(118));
			}

			// Remove comes before Add so the tree never holds two nodes for this schema; passing
			// null just clears it.
			metadataTree.Children.Remove(schema);

			if (metadataValue != null)
			{
				// Attaches the instance's own root node, not a copy, so later property changes on
				// the instance show up in this tree.
				metadataTree.Children.Add(metadataValue.I);
			}
		}// internal static void SetImGearAdobePDFXMPMetadata(ImGearMetadataTree metadataTree, ImGearAdobePDFXMPMetadata metadataValue)
		#endregion

		#endregion // Internal Methods
	} // public class ImGearAdobePDFXMPMetadata : ImGearXMPFormatMetadata
} // namespace ImageGear.Formats.XMP.AdobePDF
