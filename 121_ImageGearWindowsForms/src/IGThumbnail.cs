/*
 * Makes a thumbnail bitmap of roughly the requested size from an image page. The first step
 * computes scale ratios from the page size to the target size. Vector pages are rasterized first,
 * with PDF pages at a resolution derived from those ratios, and the ratios are then recomputed.
 * Pages that are still not raster pages give null; raster pages are scaled into the target
 * rectangle by ImGearRasterProcessing.Export, with the background color and resolution passed
 * through.
 */
namespace ImageGear.Windows.Forms
{
	using System.Drawing;

	using ImageGear.Core;
	using ImageGear.Formats;
    using ImageGear.Formats.PDF;
	using ImageGear.Processing;

	internal sealed class IGThumbnail
	{
		public static Bitmap Create(ImGearPage page, int width, int height, Color backColor, int ppmX, int ppmY)
		{
			// When no interpolation is given, the default options for Replicate are used.
			return Create(page, width, height, backColor, ppmX, ppmY, ImGearInterpolationOptions.GetDefault(ImGearInterpolations.Replicate));
		}

        public static Bitmap Create(ImGearPage page, int width, int height, Color backColor, int ppmX, int ppmY, ImGearInterpolationOptions interpolation)
		{
			int pageWidth = page.DIB.Width;
			int pageHeight = page.DIB.Height;

			// A scale of 4 means four page pixels map onto one thumbnail pixel in that direction.
			double scaleX = (double)pageWidth / (double)width;
			double scaleY = (double)pageHeight / (double)height;

			if (page is ImGearVectorPage)
			{
				if (page is ImGearPDFPage)
				{
					// The resolution is 72 divided by the scale, rounded up in most cases. For
					// example, a scale of 5 gives 14.4 + 0.99 = 15.39, which becomes 15, and a
					// scale of 4 gives 18.99, which becomes 18.
					page = ((ImGearPDFPage)page).Rasterize(page.DIB.BitDepth, (int)(72.0 / scaleX + 0.99), (int)(72.0 / scaleY + 0.99));
				}
				else
				{
					page = ((ImGearVectorPage)page).Rasterize();
				}

				// The rasterized page has a different pixel size, so the ratios are recomputed
				// from its dimensions.
				pageWidth = page.DIB.Width;
				pageHeight = page.DIB.Height;

				scaleX = (double)pageWidth / (double)width;
				scaleY = (double)pageHeight / (double)height;
			}

			if (!(page is ImGearRasterPage))
			{
				return null;
			}

			ImGearRectangle	srcRectangle = new ImGearRectangle(pageWidth, pageHeight);
			// The destination size comes out close to width by height, but truncating the division
			// can make it one pixel smaller.
			ImGearRectangle	dstRectangle = new ImGearRectangle((int)(pageWidth / scaleX), (int)(pageHeight / scaleY));
			ImGearRGBQuad	bgColor = new ImGearRGBQuad(backColor.R, backColor.G, backColor.B);

			return ImGearRasterProcessing.Export((ImGearRasterPage)page, srcRectangle, dstRectangle, dstRectangle, interpolation, bgColor, ppmX, ppmY);
		}
	} // class IGThumbnail
} // namespace ImageGear.Windows.Forms
