/*
 * Builds the list of formats offered in save dialogs. One overload asks ImGearFileFormats which
 * saving formats fit a page and raster conversion mode. The other builds a list for a whole
 * document: PDF and XPS entries are added only when the matching loading filter is registered.
 * Both overloads can include an Unknown entry, which CompareTo keeps first. The constructor takes
 * the display Name from the library's saving filter text.
 */
namespace ImageGear.Windows.Forms
{
	using System;
	using System.Collections;
	using System.Windows.Forms;

	using ImageGear.Core;
	using ImageGear.Formats;
	using ImageGear.Formats.PDF;
    
	internal class IGSavingFormat : IComparable
	{
		public readonly ImGearSavingFormats ID;
		public readonly string Name;
		public readonly string Filter;

		public int CompareTo(Object obj)
		{
			ImGearSavingFormats otherID = ((IGSavingFormat)obj).ID;
			// If either ID is Unknown, two Unknowns are equal and an Unknown sorts before anything
			// else. Otherwise entries order by their Filter text.
			if (this.ID == ImGearSavingFormats.Unknown || otherID == ImGearSavingFormats.Unknown)
			{
				return (this.ID == otherID) ? 0 : ((this.ID == ImGearSavingFormats.Unknown) ? -1 : 1);
			}
			else
			{
				return this.Filter.CompareTo(((IGSavingFormat)obj).Filter);
			}
		}

		public override string ToString()
		{
			return this.Name;
		}

		public static IGSavingFormat[] GetAvailable(ImGearPage page, bool addUnknown, ImGearRasterConversionModes rasterConversionMode)
		{
			ArrayList formats = new ArrayList();
			ImGearSavingFormats[] savingFormats = ImGearFileFormats.GetSavingFormats(page, rasterConversionMode);

			foreach (ImGearSavingFormats format in savingFormats)
			{
				// With addUnknown false, an Unknown entry returned by the library is left out;
				// with true, it is kept.
				if (addUnknown || format != ImGearSavingFormats.Unknown)
				{
					formats.Add(new IGSavingFormat(format));
				}
			}

			formats.Sort();

			return (IGSavingFormat[])formats.ToArray(typeof(IGSavingFormat));
		}

		public static IGSavingFormat[] GetAvailable(ImGearDocument doc, bool addUnknown)
		{
			ArrayList formats = new ArrayList();

			// A document that is neither a PDF nor an XPS document gets only this Unknown entry,
			// or an empty array when addUnknown is false.
			if (addUnknown)
			{
				formats.Add(new IGSavingFormat(ImGearSavingFormats.Unknown));
			}

			// One entry is added for each matching filter, so a PDF filter gives SingleWritePDF
			// and a JPEG2KPDF filter gives SingleWriteJPEG2KPDF.
			if (doc is ImGearPDFDocument)
			{
				foreach (IImGearFormat format in ImGearFileFormats.Filters)
				{
					if (format.ID == ImGearFormats.PDF)
					{
						formats.Add(new IGSavingFormat(ImGearSavingFormats.SingleWritePDF));
					}
					if (format.ID == ImGearFormats.JPEG2KPDF)
					{
					    formats.Add(new IGSavingFormat(ImGearSavingFormats.SingleWriteJPEG2KPDF));
					}
				}
			}

			Type docType = doc.GetType();
			// XPS documents are recognised by a substring of the runtime type name, not by a type
			// test.
			if (docType.Name.IndexOf("ImGearXPSDocument") >= 0)
			{
				foreach (IImGearFormat format in ImGearFileFormats.Filters)
				{
					if (format.ID == ImGearFormats.XPS)
					{
						formats.Add(new IGSavingFormat(ImGearSavingFormats.XPS));
					}
				}
			}

			formats.Sort();

			return (IGSavingFormat[])formats.ToArray(typeof(IGSavingFormat));
		}

		private IGSavingFormat(ImGearSavingFormats id)
		{
			this.ID = id;
			this.Filter = ImGearFileFormats.GetSavingFilter(this.ID);

			// Name is the text before the first pipe. For example, "A (*.a)|*.a" gives "A (*.a)";
			// a filter with no pipe is used whole.
			int pos = this.Filter.IndexOf('|');

			this.Name = (-1 == pos) ? this.Filter : this.Filter.Substring(0, pos);
		}
	} // class IGSavingFormat
} // namespace ImageGear.Windows.Forms
