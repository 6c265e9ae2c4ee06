/*
 * Abstract tag-keyed record dictionary with a format and a name. Subclasses supply the record
 * count and indexed access, and F scans through them.
 */
using System.Drawing.Imaging;
using ImageGear.Formats;
using ImageGear.Core;

namespace A
{
    public abstract class CCB
	{
		protected abstract IImGearMetadataDictRecord D(int index);

		protected abstract int E();

		public CCB(ImGearMetadataFormats format, string name)
		{
			this.A = format;
			this.B = name;
		}

		/// <summary>
		/// Scans in index order and returns the first record with the tag, or null if none has it.
		/// </summary>
		public IImGearMetadataDictRecord F(int tag)
		{
		    IImGearMetadataDictRecord result = null;
		    int count = this.E();
		    for (int i = 0; i < count; i++)
		    {
		        IImGearMetadataDictRecord record = this.D(i);
		        if (record.Tag == tag)
		        {
		            result = record;
		            break;
		        }
		    }
		    return result;
		}

		public ImGearMetadataFormats A;

		public string B;
	}
}
