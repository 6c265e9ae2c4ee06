using System;

using ImageGear.Formats;

namespace A
{
	// This class describes a known metadata tag
	internal class MetadataTagEntry
	{
		/// <summary>
		/// Create a tag entry object.
		/// </summary>
		/// <param name="format">format of the source metadata</param>
		/// <param name="id">numeric TagId</param>
		/// <param name="name">String descriptor</param>
		/// <param name="description">Long String description</param>
		/// <param name="unknown">Is this a predefined tag</param>
		/// <param name="includebinarydata">Include binary data</param>
		public MetadataTagEntry(ImageGear.Formats.ImGearMetadataFormats format,
			int id,
			String name,
			String description,
			String unknown,
			bool includebinarydata)
		{	
			// All values are stored as given; only Description substitutes text when the
			// description is empty.
			this.id = id;
			this.name = name;
			this.description = description;
			this.unknown = unknown;
			this.binaryDataOption = includebinarydata;
			fmttype = format;
		}

		/// <summary>
		/// Create a tag entry object.
		/// </summary>
		/// <param name="format">format of the source metadata</param>
		/// <param name="id">numeric TagId</param>
		/// <param name="name">String descriptor</param>
		/// <param name="description">Long String description</param>
		/// <param name="unknown">Is this a predefined tag</param>
		public MetadataTagEntry(ImageGear.Formats.ImGearMetadataFormats format,
			int id,
			String name,
			String description,
			String unknown)
			: this(format, id, name, description, unknown, false)
		{
		}


		// return tagname
		public string TagName
		{
			get
			{
				return name;
			}
		}

		public ImGearMetadataFormats Format
		{
			get
			{
				return fmttype;
			}
		}

		public bool IsBinaryDataOption
		{
			get
			{
				return binaryDataOption;
			}
		}

		// return tag description
		public string Description
		{
			get
			{
				// An empty description is replaced by text built around the numeric id, so every
				// tag has a readable description; null is not treated as empty and is returned as
				// it is.
				if (description != String.Empty)
				{
					return description;
				}
				else
				{
					string desc = VHF.B(4890);
					desc += id;
					desc += VHF.B(4909);
					return desc;
				}
			}
		}

		public int TagID
		{
			get
			{
				return id;
			}
		}

		public string TagUnknown
		{
			get
			{
				return unknown;
			}
		}

		// metadata type ImGear/Tiff
		private string name;
		private string description;
		private int id;
		private string unknown;
		private bool binaryDataOption;
		private ImGearMetadataFormats fmttype;
	}
}
