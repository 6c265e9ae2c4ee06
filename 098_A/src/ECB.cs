/*
 * Growable dictionary whose G adds a record, replacing any earlier record with the same tag.
 */
using System.Drawing.Imaging;
using System.Collections;
using ImageGear.Formats;
using ImageGear.Core;

namespace A
{
	internal class ECB : CCB
	{
		public ECB(ImGearMetadataFormats format, string name) : base(format, name)
		{
			this.records = new ArrayList();
		}

		/// <summary>
		/// The older record is removed and the new one appended, so a replaced tag moves to the
		/// end. Records added only through G keep one entry per tag.
		/// </summary>
		public void G(IImGearMetadataDictRecord record)
		{
		    for (int i = 0; i < this.records.Count; i++)
		    {
		        IImGearMetadataDictRecord existing =
		            (IImGearMetadataDictRecord)this.records[i];
		        if (existing.Tag == record.Tag)
		        {
		            this.records.RemoveAt(i);
		            break;
		        }
		    }
		    this.records.Add(record);
		}

		protected override IImGearMetadataDictRecord D(int index)
		{
			return (IImGearMetadataDictRecord)this.records[index];
		}

		protected override int E()
		{
			return this.records.Count;
		}

		private ArrayList records;
	}
}
