/*
 * Reads Word documents as whole-document objects for the base filter type. Format detection hands
 * the stream's OB to WordCore.V. FO loads the stream into a new WordCore with a white background,
 * then wraps it in an ImGearWordDocument that paginates it and keeps the requested page range. The
 * other overrides return -1, null or false, or throw InvalidOperation.
 */
using System.Windows.Media;
using ImageGear.Core;

namespace A
{
	internal class WordFormatFilter : XU
    {
        public WordFormatFilter()
            : base()
        {
            // The identity fields are set here, so they hold values before any other member is
            // called.
            InitializeData();
        }

        public override TU IO()
        {
            return new WordOptions(); // default option object
        }

		public override bool CO(FH stream)
		{
			// A null stream is reported as not this format instead of throwing.
			if (stream == null)
			{
				return false;
			}
			return WordCore.V(stream.OB);
		}

		public override int PN(FH stream, TU options)
		{
			return -1;
		}

		public override ImageGear.Core.ImGearRasterPage EO(FH stream, int pageIndex, IW callback, TU options)
		{
			return null;
		}

		public override ImageGear.Core.ImGearPage DO(FH stream, int pageIndex, IW callback, TU options)
		{
            ImageGear.Core.ImGearException.ThrowError(ImageGear.Core.ImGearErrorCodes.InvalidOperation, "DO not implemented");
            return null;
		}

		public override void GO(ImageGear.Core.ImGearPage page, FH stream, int pageIndex, ImageGear.Formats.ImGearCompressions compression, ImageGear.Formats.ImGearSavingModes savingMode, ImageGear.Formats.ImGearSaveOptions saveOptions, TU options)
		{
            ImageGear.Core.ImGearException.ThrowError(ImageGear.Core.ImGearErrorCodes.InvalidOperation, "GO not implemented");
		}

		public override ImageGear.Core.ImGearDocument FO(FH stream, int firstPage, int pageCount, IW callback, TU options)
		{
			// A null stream yields no document rather than an error.
			if (stream == null)
			{
				return null;
			}

			WordCore lcd = new WordCore();
			EFD convertOptions = new EFD();
		    // The white background travels in the conversion options that Y receives.
		    convertOptions.Background = Color.FromRgb(255, 255, 255);

			// A failed load becomes a FileReadError through ThrowError.
			if (!lcd.Y(stream.OB, false, convertOptions))
			{
				ImageGear.Core.ImGearException.ThrowError(ImageGear.Core.ImGearErrorCodes.FileReadError, "cannot load Word Document");
			}

			// firstPage and pageCount pass through unchecked; ImGearWordDocument clamps them when
			// it paginates.
			return new ImageGear.Formats.Office.ImGearWordDocument(lcd, firstPage, pageCount);
		}

		public override void HO(ImageGear.Core.ImGearDocument document, FH stream, int pageIndex, ImageGear.Formats.ImGearCompressions compression, ImageGear.Formats.ImGearSavingModes savingMode, ImageGear.Formats.ImGearSaveOptions saveOptions, TU options)
		{
            ImageGear.Core.ImGearException.ThrowError(ImageGear.Core.ImGearErrorCodes.InvalidOperation, "HO not implemented");
		}

		public override bool VN(ImageGear.Core.ImGearPage page, ImageGear.Formats.ImGearCompressions compression, ImageGear.Formats.ImGearSaveOptions saveOptions)
		{
			return false;
		}

		private void InitializeData()
		{
            this.A = ImageGear.Formats.ImGearFormats.Word;
			B = "Word";
			C = "doc";
			D = "doc;dot;wiz";
			F = "Microsoft Word";
		}

		private class WordOptions : TU
		{
		}
	}
}
