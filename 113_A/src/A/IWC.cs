using System.Windows.Media;
using ImageGear.Core;

namespace A
{
	/// <summary>
	/// Format handler for Word files: it can detect and open them but cannot save them.
	/// </summary>
	internal class IWC : GY
    {
        public IWC()
            : base()
        {
            InitializeData();
        }

        public override CY MO()
        {
            return new WordOptions(); // default option object
        }

		/// <summary>
		/// A null stream is reported as not recognised rather than throwing.
		/// </summary>
		public override bool GO(FH stream)
		{
			if (stream == null)
			{
				return false;
			}
			return LCD.V(stream.OB);
		}

		public override int TN(FH stream, CY options)
		{
			// -1 here does not report a page count.
			return -1;
		}

		public override ImageGear.Core.ImGearRasterPage IO(FH stream, int pageIndex, IW callback, CY options)
		{
			// Single-page raster loading returns null; Word files open through FO as whole
			// documents.
			return null;
		}

		public override ImageGear.Core.ImGearPage HO(FH stream, int pageIndex, IW callback, CY options)
		{
            ImageGear.Core.ImGearException.ThrowError(ImageGear.Core.ImGearErrorCodes.InvalidOperation, "DO not implemented");
            return null;
		}

		public override void KO(ImageGear.Core.ImGearPage page, FH stream, int pageIndex, ImageGear.Formats.ImGearCompressions compression, ImageGear.Formats.ImGearSavingModes savingMode, ImageGear.Formats.ImGearSaveOptions saveOptions, CY options)
		{
            ImageGear.Core.ImGearException.ThrowError(ImageGear.Core.ImGearErrorCodes.InvalidOperation, "GO not implemented");
		}

		public override ImageGear.Core.ImGearDocument JO(FH stream, int firstPage, int pageCount, IW callback, CY options)
		{
			if (stream == null)
			{
				return null;
			}

			LCD lcd = new LCD();
			EFD convertOptions = new EFD();
		    // White background so page areas that nothing is drawn on render as white.
		    convertOptions.Background = Color.FromRgb(255, 255, 255);

			// A failed load throws FileReadError rather than returning null; only a null stream
			// yields null.
			if (!lcd.Y(stream.OB, false, convertOptions))
			{
				ImageGear.Core.ImGearException.ThrowError(ImageGear.Core.ImGearErrorCodes.FileReadError, "cannot load Word Document");
			}

			return new ImageGear.Formats.Office.ImGearWordDocument(lcd, firstPage, pageCount);
		}

		public override void LO(ImageGear.Core.ImGearDocument document, FH stream, int pageIndex, ImageGear.Formats.ImGearCompressions compression, ImageGear.Formats.ImGearSavingModes savingMode, ImageGear.Formats.ImGearSaveOptions saveOptions, CY options)
		{
            ImageGear.Core.ImGearException.ThrowError(ImageGear.Core.ImGearErrorCodes.InvalidOperation, "HO not implemented");
		}

		public override ImageGear.Core.ImGearMetadataHead CO(FH stream, ImageGear.Formats.ImGearLoadOptions loadOptions)
		{
			return new ImageGear.Core.ImGearMetadataHead();
		}

		public override void EO(FH source, FH target, ImageGear.Core.ImGearMetadataHead metadata)
		{
            ImageGear.Core.ImGearException.ThrowError(ImageGear.Core.ImGearErrorCodes.InvalidOperation, "EO not implemented");
		}

		public override bool ZN(ImageGear.Core.ImGearPage page, ImageGear.Formats.ImGearCompressions compression, ImageGear.Formats.ImGearSaveOptions saveOptions)
		{
			return false;
		}

		private void InitializeData()
		{
            this.A = ImageGear.Formats.ImGearFormats.Word;
			B = "Word";
			C = "doc";
			// Semicolon-separated list of extensions this handler claims.
			D = "doc;dot;wiz";
			F = "Microsoft Word";
		}

		private class WordOptions : CY
		{
		}
	}
}
