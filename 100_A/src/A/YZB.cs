/*
 * Handles ImGearFormats.RAS by forwarding every read, write, detection and header call to a VVB
 * created fresh for that call. The handler itself keeps only the values Initialize sets.
 */
using ImageGear.Core;
using ImageGear.Formats;

namespace A
{
	internal class YZB : KY
	{
		public YZB()
		{
			this.Initialize();
		}

		public override FX DP(ImGearRasterPage page, CY options, ImGearCompressions compression, ImGearSaveOptions saveOptions, bool flag)
		{
			VVB codec = new VVB();
			return codec.DP(page, options, compression, saveOptions, flag);
		}

		/// <summary>
		/// Sets the format id and three strings looked up in KBC; it runs once, from the
		/// constructor.
		/// </summary>
		private void Initialize()
		{
			base.A = ImGearFormats.RAS;
			base.B = KBC.B(33047);
			base.C = KBC.B(33054);
			base.D = KBC.B(33083);
		}

		/// <summary>
		/// Returns null, so this format supplies no CY options object.
		/// </summary>
		public override CY MO()
		{
			return null;
		}

		public override int TN(FH stream, CY options)
		{
			VVB codec = new VVB();
			return ((KY)codec).TN(stream, options);
		}

		public override JY ZO(FH stream, bool flag, CY options)
		{
			VVB codec = new VVB();
			return codec.ZO(stream, flag, options);
		}

		/// <summary>
		/// GO and BP both pass VVB.OVB.B to VVB, so detection and saving use the same flag.
		/// </summary>
		public override bool GO(FH stream)
		{
			VVB codec = new VVB();
			return codec.AEB(stream, VVB.OVB.B);
		}

		public override HY OO(FH stream, int pageIndex, bool flag, CY options)
		{
			VVB codec = new VVB();
			return codec.OO(stream, pageIndex, flag, options);
		}

		public override void FO(FH source, FH target, ImGearMetadataHead metadata, int pageIndex)
		{
			((KY)new VVB()).FO(source, target, metadata, pageIndex);
		}

		public override void BP(ImGearRasterPage page, FH stream, int pageIndex, ImGearCompressions compression, ImGearSavingModes mode, ImGearSaveOptions saveOptions, CY options)
		{
			VVB codec = new VVB();
			codec.XDB(page, stream, compression, options, VVB.OVB.B, saveOptions);
		}

		public override void QO(ImGearRasterPage page, FH stream, HY header)
		{
			VVB codec = new VVB();
			codec.QO(page, stream, header);
		}

		public override ImGearRasterPage RO(HY header)
		{
			VVB codec = new VVB();
			return codec.RO(header);
		}
	}
}
