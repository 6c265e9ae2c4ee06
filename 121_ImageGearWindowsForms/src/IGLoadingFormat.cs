/*
 * Builds the list of image formats offered in open-file dialogs. GetAvailable adds one "All Files"
 * entry, made from a null format, and then one entry for each format in ImGearFileFormats.Filters.
 * It then sorts the list with CompareTo, so the All Files entry comes before every entry whose ID
 * is not None. Callers use each entry's Filter text for the dialog and its ID to say which format
 * was picked.
 */
namespace ImageGear.Windows.Forms
{
	using System;
	using System.Collections;
	using System.Text;
	using System.Windows.Forms;

	using ImageGear.Core;
	using ImageGear.Formats;
	using ImageGear.Formats.PDF;
    
	internal class IGLoadingFormat : IComparable
	{
		public readonly ImGearFormats ID;
		public readonly string Name;
		public readonly string Filter;

		public int CompareTo(Object obj)
		{
			IGLoadingFormat other = (IGLoadingFormat)obj;
			// Entries with ID None sort ahead of all others and count as equal to each other; the
			// rest sort by their Filter text, which begins with the full name.
			if (this.ID == ImGearFormats.None)
			{
				return (other.ID == ImGearFormats.None) ? 0 : -1;
			}
			else if (other.ID == ImGearFormats.None)
			{
				return 1;
			}
			else
			{
				return this.Filter.CompareTo(other.Filter);
			}
		}

		public override string ToString()
		{
			return this.Name;
		}

		public static IGLoadingFormat[] GetAvailable()
		{
			ArrayList formats = new ArrayList();

			// The null argument makes the constructor produce the All Files entry with ID None.
			formats.Add(new IGLoadingFormat(null));

			foreach (IImGearFormat format in ImGearFileFormats.Filters)
			{
				formats.Add(new IGLoadingFormat(format));
			}

			formats.Sort();

			return (IGLoadingFormat[])formats.ToArray(typeof(IGLoadingFormat));
		}

		private IGLoadingFormat(IImGearFormat format)
		{
			if (format == null)
			{
				this.ID = ImGearFormats.None;
				this.Name = "All Files (*.*)";
				this.Filter = this.Name + @"|*.*";
			}
			else
			{
				// Filter takes the form "FullName (DefaultExtension)|DefaultExtension": the text
				// before the pipe is what the dialog shows, and the text after it is the pattern.
				StringBuilder filter = new StringBuilder();

				filter.Append(format.FullName);
				filter.Append(" (");
				filter.Append(format.DefaultExtension);
				filter.Append(")|");
				filter.Append(format.DefaultExtension);

				this.ID = format.ID;
				this.Name = format.FullName;
				this.Filter = filter.ToString();
			}
		}
	} // class IGLoadingFormat
} // namespace ImageGear.Windows.Forms
