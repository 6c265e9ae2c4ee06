/*
 * Dictionary over a fixed array of records, read in order by F's scan.
 */
using System.Drawing.Imaging;
using ImageGear.Formats;
using ImageGear.Core;

namespace A
{
	internal class DCB : CCB
	{
		/// <summary>
		/// The array is stored as given, so later changes to it show through.
		/// </summary>
		public DCB(ImGearMetadataFormats format, string name, ImGearCommonMetadataDictRecord[] records) : base(format, name)
		{
			this.records = records;
		}

		protected override IImGearMetadataDictRecord D(int index)
		{
			return this.records[index];
		}

		protected override int E()
		{
			return this.records.Length;
		}

		private ImGearCommonMetadataDictRecord[] records;
	}
}
