/*
 * Builds a text element that always yields a one-character WPF TextEndOfLine run, returns itself
 * from SC, and ignores any offset passed to WC.
 */
using System.Windows.Media.TextFormatting;

namespace Drarivan.ImageGearOfficeSdk
{
	class EndOfLineElement : DWC
	{
		public EndOfLineElement()
			: base(null)
		{
		}

		public override int CD
		{
			get { return 1; }
		}

		public override bool ED
		{
			get { return true; }
		}

		public override KRC SC(OIE context)
		{
			return this;
		}

		public override void WC(double horizontal, double vertical)
		{
		}

		public override TextRun DD(PowerPointCore textSource)
		{
			return new TextEndOfLine(1);
		}

	}
}
