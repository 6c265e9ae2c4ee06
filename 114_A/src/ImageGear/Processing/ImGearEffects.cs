using System;
using System.Diagnostics.CodeAnalysis;

using ImageGear.Core;
using ImageGear.Processing;

namespace ImageGear.Processing
{
	[SuppressMessage("Microsoft.Performance", "CA1812", Justification = "Often instantinated using reflection")]
	[SuppressMessage("Microsoft.Design", "CA1053:StaticHolderTypesShouldNotHaveDefaultConstructors", Justification = "This class should support programmatic creation.")]
	public sealed class ImGearEffects
	{
		/// <summary>
		/// One verifier instance is shared by every effect and exposed through Verifier, so all the
		/// CanApply checks below go through the same object.
		/// </summary>
		private static ImGearEffectsVerifier s_verifier = new ImGearEffectsVerifier();

		/// <summary>
		/// Throws UserParam when the verifier rejects the page. The per-effect CanApply check comes
		/// after this and throws NotSupportedForPage instead.
		/// </summary>
		private static void VerifyPage( ImGearRasterPage page )
		{
			if ( !Verifier.IsPageValid( page ) )
			{
				ImGearException.ThrowError( ImGearErrorCodes.UserParam, Internal.StringResources.Get(175) );
			}
		}

		public static ImGearEffectsVerifier Verifier { get { return s_verifier; } }


		/// <summary>
		/// Shorthand that applies the threshold to every channel of the page's color space, with
		/// default contrast options.
		/// </summary>
		public static void Solarize( ImGearRasterPage page, int threshold )
		{
			VerifyPage( page );
			Solarize( page, threshold, ImGearContrastModes.BrightnessLevel, new ImGearChannelRange( page.DIB.ColorSpace, ImGearChannelGroups.All ), new ImGearContrastOptions() );
		}

		public static void Solarize( ImGearRasterPage page, int threshold, ImGearContrastModes mode, ImGearChannelRange channels )
		{
			VerifyPage( page );
			Solarize( page, threshold, mode, channels, new ImGearContrastOptions() );
		}

		public static void Solarize( ImGearRasterPage page, int threshold, ImGearContrastModes mode, ImGearChannelRange channels, ImGearContrastOptions options )
		{
			// Overloads call VerifyPage before they build their channel range, so this repeats a
			// check that has already passed when reached through them.
			VerifyPage( page );

			if ( !Verifier.CanApplySolarize( page ) )
			{
				ImGearException.ThrowError( ImGearErrorCodes.NotSupportedForPage );
			}

			// An empty rectangle means the filter covers the whole DIB it is given.
			ImGearRectangle roiRect = ImGearRectangle.Empty;
			ImGearRasterPage src = page;

			// Mask ROIs are handled by processing a copy of the mask's bounding rectangle and
			// merging it back with ApplyChanges, so the mask shape limits the result. Other ROI
			// types only pass their bounding rectangle to the filter.
			if (page.ROI != null)
			{
				if (page.ROI is ImGearROIMask)
				{
					src = page.DuplicateRect(page.ROI.BoundRectangle);
					// If the copy cannot be made, the method returns without changing the page and
					// without raising an error.
					if (src == null)
						return; //memory error
				}
				else
				{
					roiRect = page.ROI.BoundRectangle;
				}
			}

			// DICOM display settings are applied to the page itself before filtering, so they
			// become part of the pixel data.
			if (!options.IgnoreDICOMDisplaySettings)
				page.ApplyDICOMDisplaySettings();
			
			src.ProcessingResult = global::A.SJ.E(src.DIB, threshold, channels.Start, channels.Count, roiRect, true);
			
			// Only the mask-ROI path produces a separate copy that needs to be merged back.
			if (src != page)
				page.ApplyChanges(src); //apply changes
		}

		/// <summary>
		/// Creating the operator does the processing. The final flag is false here, while Boost
		/// passes true.
		/// </summary>
		private static void Amplify(ImGearRasterPage page, double multValue)
		{
			new global::A.SaturationFilter(page, multValue, false);
		}

		public static void Boost( ImGearRasterPage page, double strength )
		{
			if ( !Verifier.CanApplyBoost( page ) )
			{
				ImGearException.ThrowError( ImGearErrorCodes.NotSupportedForPage );
			}

			// Protect against a zero entry which would cause a divide-by-zero crash so protect us againt that
			if ( strength < 1.0 )
			{
				strength = 1.0;
			}

			Internal.ProgressScope progress = new Internal.ProgressScope( page, Internal.StringResources.Get(149) );
			new global::A.SaturationFilter( page, strength, true );

			progress.Complete();
		}

		/// <summary>
		/// Each preset builds a shape mask from the page size, then passes fixed inner and outer
		/// colors, a darkening amount, a border color offset and a border darkening factor to
		/// PerformNightVision. The colors are 3-channel, 8-bit pixels.
		/// </summary>
		public static void NightVision
			( ImGearRasterPage page
			, ImGearNightVisionPresets preset
			, int borderWidth
			, double noise
			)
		{
			if (!Verifier.CanApplyNightVision(page))
			{
				ImGearException.ThrowError(ImGearErrorCodes.NotSupportedForPage);
			}

			global::A.ShapeMask mask;
			ImGearPixel innerColor, outterColor;

			switch (preset)
			{
				case ImGearNightVisionPresets.Binocular:
					{
						ImGearBinocular binocular = new ImGearBinocular();
						int pageHeight = page.DIB.Height;
						int pageWidth = page.DIB.Width;
						int singleWidth = 0;

						// Wide pages are those whose width-to-height ratio exceeds 5/3. For
						// example, a 1000x500 page (ratio 2) gives singleWidth = 416, LeftTop =
						// (146, 41), RightBottom = (854, 459) and Distance = 291.
						if (((1.0f * pageWidth) / pageHeight) > (5.0 / 3))
						{
							// On wide pages each eyepiece is sized from the height; otherwise it
							// is sized from the width.
							singleWidth = (int)(pageHeight / 1.2f);

							binocular.LeftTop = new ImGearPoint((int)((pageWidth - singleWidth * 1.7) / 2), (int)(pageHeight / 12));
							// RightBottom mirrors LeftTop, so the shape is centered on the page.
							binocular.RightBottom = new ImGearPoint(pageWidth - binocular.LeftTop.X, pageHeight - binocular.LeftTop.Y);
							binocular.Distance = (int)(singleWidth * 0.7);
						}
						else
						{
							singleWidth = (int)(pageWidth / 1.2f);

							binocular.LeftTop = new ImGearPoint((int)((pageWidth - singleWidth * 1.8) / 2), (int)(pageHeight / 12));
							binocular.RightBottom = new ImGearPoint(pageWidth - binocular.LeftTop.X, pageHeight - binocular.LeftTop.Y);
							binocular.Distance = (int)(singleWidth / 2);
						}

						// The fade width is one twentieth of a single eyepiece's width.
						mask = global::A.ShapeRegion.Create(binocular, singleWidth / 20, 1);

						innerColor = new ImGearPixel(3, 8);
						outterColor = new ImGearPixel(3, 8);

						innerColor[0] = 0; innerColor[1] = 255; innerColor[2] = 85;
						outterColor[0] = 255; outterColor[1] = 0; outterColor[2] = 0;

						PerformNightVision(page, mask, innerColor, outterColor, noise, 0.35f, 2, 0.25f);
						break;
					}
				case ImGearNightVisionPresets.ClassicRound:
					{
						ImGearRoundedRectangle roundRect = new ImGearRoundedRectangle();
						int pageHeight = page.DIB.Height;
						int pageWidth = page.DIB.Width;

						// A fixed 95-pixel inset on every side. RightBottom uses 96 so that the
						// inset matches on the far edge, whose last pixel index is size - 1.
						roundRect.LeftTop = new ImGearPoint(95, 95);
						roundRect.RightBottom = new ImGearPoint(pageWidth - 96, pageHeight - 96);

						// The corner radius is one twentieth of the shorter page side.
						if (pageWidth > pageHeight)
						{
							roundRect.Radius = pageHeight / 20;
						}
						else
						{
							roundRect.Radius = pageWidth / 20;
						}

						mask = global::A.ShapeRegion.Create(roundRect, 95, 1);

						innerColor = new ImGearPixel(3, 8);
						outterColor = new ImGearPixel(3, 8);

						innerColor[0] = 0; innerColor[1] = 255; innerColor[2] = 85;
						outterColor[0] = 255; outterColor[1] = 0; outterColor[2] = 0;

						PerformNightVision(page, mask, innerColor, outterColor, noise, 0.35f, 2, 0.25f);
						break;
					}
				case ImGearNightVisionPresets.ClassicSquare:
					{
						ImGearEllipse ellipse = new ImGearEllipse();
						int pageHeight = page.DIB.Height;
						int pageWidth = page.DIB.Width;
						int border = 0;

						// The ellipse diameter is half the shorter side. For example, an 800x600
						// page gives border = 300, LeftTop = (250, 150) and RightBottom = (550,
						// 450).
						if (pageWidth > pageHeight)
						{
							border = pageHeight / 2;
						}
						else
						{
							border = pageWidth / 2;
						}

						ellipse.LeftTop = new ImGearPoint((pageWidth - border) / 2, (pageHeight - border) / 2);
						ellipse.RightBottom = new ImGearPoint(pageWidth - (pageWidth - border) / 2, pageHeight - (pageHeight - border) / 2);

						// The fade width is one twentieth of the diameter, so 15 pixels in the
						// example above.
						mask = global::A.ShapeRegion.Create(ellipse, border / 20, 1);

						innerColor = new ImGearPixel(3, 8);
						outterColor = new ImGearPixel(3, 8);

						innerColor[0] = 0; innerColor[1] = 255; innerColor[2] = 0;
						outterColor[0] = 255; outterColor[1] = 0; outterColor[2] = 0;

						PerformNightVision(page, mask, innerColor, outterColor, noise, 0.35f, 0, 0.25f);
						break;
					}
				case ImGearNightVisionPresets.EuropeanRound:
					{
						ImGearRoundedRectangle roundRect = new ImGearRoundedRectangle();
						int pageHeight = page.DIB.Height;
						int pageWidth = page.DIB.Width;

						// A 15-pixel inset on every side. The fade width of 25 is larger than this
						// inset.
						roundRect.LeftTop = new ImGearPoint(15, 15);
						roundRect.RightBottom = new ImGearPoint(pageWidth - 16, pageHeight - 16);

						if (pageWidth > pageHeight)
						{
							roundRect.Radius = pageHeight / 20;
						}
						else
						{
							roundRect.Radius = pageWidth / 20;
						}

						mask = global::A.ShapeRegion.Create(roundRect, 25, 1);


						innerColor = new ImGearPixel(3, 8);
						outterColor = new ImGearPixel(3, 8);
						innerColor[0] = 255; innerColor[1] = 255; innerColor[2] = 255;
						outterColor[0] = 77; outterColor[1] = 151; outterColor[2] = 28;

						PerformNightVision(page, mask, innerColor, outterColor, noise, 0, 1, 0.25f);
						break;
					}
				case ImGearNightVisionPresets.LEAEllipse:
					{
						ImGearEllipse ellipse = new ImGearEllipse();
						int pageHeight = page.DIB.Height;
						int pageWidth = page.DIB.Width;

						// A 35-pixel inset with a fade width that is also 35.
						ellipse.LeftTop = new ImGearPoint(35, 35);
						ellipse.RightBottom = new ImGearPoint(pageWidth - 36, pageHeight - 36);

						mask = global::A.ShapeRegion.Create(ellipse, 35, 1);

						innerColor = new ImGearPixel(3, 8);
						outterColor = new ImGearPixel(3, 8);

						innerColor[0] = 245; innerColor[1] = 134; innerColor[2] = 55;
						outterColor[0] = 255; outterColor[1] = 0; outterColor[2] = 0;

						PerformNightVision(page, mask, innerColor, outterColor, noise, 0.35f, 2, 0.35f);
						break;
					}
				case ImGearNightVisionPresets.LEARectangle:
					{
						ImGearRectangle rect = new ImGearRectangle();
						int pageHeight = page.DIB.Height;
						int pageWidth = page.DIB.Width;

						// All four margins, including top and bottom, are a tenth of the width.
						// For a 1000x400 page this gives a rectangle from (100, 100) to (900,
						// 300).
						rect.Left = pageWidth / 10;
						rect.Top = pageWidth / 10;
						rect.Right = pageWidth - pageWidth / 10;
						rect.Bottom = pageHeight - pageWidth / 10;

						mask = global::A.ShapeRegion.Create(rect, pageWidth / 10, 1);

						innerColor = new ImGearPixel(3, 8);
						outterColor = new ImGearPixel(3, 8);

						innerColor[0] = 124; innerColor[1] = 158; innerColor[2] = 222;
						outterColor[0] = 77; outterColor[1] = 151; outterColor[2] = 28;

						PerformNightVision(page, mask, innerColor, outterColor, noise, 0.35f, 0, 0.35f);
						break;
					}
				case ImGearNightVisionPresets.UK:
					{
						ImGearRoundedRectangle roundRect = new ImGearRoundedRectangle();
						int pageHeight = page.DIB.Height;
						int pageWidth = page.DIB.Width;

						// The inset is a seventh of the width on every side, and the corner radius
						// is fixed at 5 pixels whatever the page size.
						roundRect.LeftTop = new ImGearPoint(pageWidth / 7, pageWidth / 7);
						roundRect.RightBottom = new ImGearPoint(pageWidth - pageWidth / 7, pageHeight - pageWidth / 7);
						roundRect.Radius = 5;

						mask = global::A.ShapeRegion.Create(roundRect, pageWidth / 10, 1);

						innerColor = new ImGearPixel(3, 8);
						outterColor = new ImGearPixel(3, 8);
						innerColor[0] = 255; innerColor[1] = 255; innerColor[2] = 255;
						outterColor[0] = 77; outterColor[1] = 151; outterColor[2] = 28;

						PerformNightVision(page, mask, innerColor, outterColor, noise, 0.8, 0, 0.35f);
						break;
					}
			}
		}

		/// <summary>
		/// Runs the night-vision operator row by row over the whole DIB. Rows are passed with their
		/// raster offset, because a row's data need not start at index 0 of its array.
		/// </summary>
		internal static void PerformNightVision
			( ImGearRasterPage page
			, global::A.ShapeMask mask
			, ImGearPixel innerColor
			, ImGearPixel outterColor
			, double noise
			, double darkenBy
			, int borderColorOffset
			, double borderDarkenFactor
			)
		{
			Internal.ProgressScope prg = new Internal.ProgressScope(page, Internal.StringResources.Get(149));
			global::A.RowProcessor nightVisionOperator = null; // dedicated interation class
			// An operator is created only for 8-bit RGB pages. It receives the page itself
			// as well as each row.
			if (page.DIB.ColorSpace.Value == ImGearColorSpaceIDs.RGB)
			{
				if (page.DIB.ChannelDepths[0] == 8)
				{
					nightVisionOperator = new global::A.AYE(page, mask, innerColor, outterColor, noise, darkenBy, borderColorOffset, borderDarkenFactor);
				}
			}

			for (int i = 0; i < page.DIB.Height; i++)
			{
				ImGearArrayRef raster = page.DIB.GetRaster(i);
				nightVisionOperator.ProcessRow(raster.Content, i, raster.Offset, page.DIB.Width);
			}
			prg.Complete();
		}

		/// <summary>
		/// darkenBy is passed on as the factor 1.0 - darkenBy. For example, 0.3 keeps 70% of the
		/// brightness outside the lights.
		/// </summary>
		public static void Spotlights( ImGearRasterPage page, ImGearSpotlight[] lights, double darkenBy )
		{
			if ( !Verifier.CanApplySpotlights( page ) )
			{
				ImGearException.ThrowError( ImGearErrorCodes.NotSupportedForPage );
			}

			// convert spotlights to the same color space
			
			ImGearColorSpace pageColorSpace = page.DIB.ColorSpace;
			// The depths array is cloned so that color conversion works on its own copy rather
			// than on the DIB's live array.
			int[] pageDepths = (int[])page.DIB.ChannelDepths.Clone();

			Internal.ProgressScope prg = new Internal.ProgressScope( page, Internal.StringResources.Get(149) );

			ImGearPixel[] spotlightColors = new ImGearPixel[lights.Length];
			for ( int i = 0; i < lights.Length; ++i )
			{
				// The caller's colors are converted in place to the page format for the operator,
				// so the originals are saved here and restored after the effect.
				spotlightColors[i] = lights[i].Color.Clone();
				ImGearRasterProcessing.ConvertPixelFormat(lights[i].Color, pageColorSpace, pageDepths, null, page);
				// Parameters are checked after conversion, so the check sees the colors in page
				// format.
				lights[i].V();
			}

			global::A.OYE op = new global::A.OYE(page, lights, 1.0 - darkenBy);
			op.D();
			
			//change spotlights colors back
			for (int i = 0; i < lights.Length; ++i)
			{
				lights[i].Color = spotlightColors[i];
			}

			prg.Complete();
		}

		/// <summary>
		/// Same as Spotlights, but the result goes to previewPage. The lights and the color
		/// conversion are still based on page. Both pages get a progress scope.
		/// </summary>
		public static void SpotlightsPreview( ImGearRasterPage page, ImGearRasterPage previewPage, ImGearSpotlight[] lights, double darkenBy )
		{
			if ( !Verifier.CanApplySpotlights( page ) )
			{
				ImGearException.ThrowError( ImGearErrorCodes.NotSupportedForPage );
			}

			// convert spotlights to the same color space

			ImGearColorSpace pageColorSpace = page.DIB.ColorSpace;
			int[] pageDepths = (int[])page.DIB.ChannelDepths.Clone();

			Internal.ProgressScope prg1 = new Internal.ProgressScope( previewPage, Internal.StringResources.Get(149) );
			Internal.ProgressScope prg2 = new Internal.ProgressScope( page, Internal.StringResources.Get(149) );

			ImGearPixel[] spotlightColors = new ImGearPixel[lights.Length];
			for ( int i = 0; i < lights.Length; ++i )
			{
				spotlightColors[i] = lights[i].Color.Clone();
				ImGearRasterProcessing.ConvertPixelFormat( lights[i].Color, pageColorSpace, pageDepths, null, page );
				lights[i].V();
			}


			global::A.OYE op = new global::A.OYE(page, lights, 1.0 - darkenBy);
			op.E(previewPage);
			
			//change spotlights colors back
			for (int i = 0; i < lights.Length; ++i)
			{
				lights[i].Color = spotlightColors[i];
			}

			prg1.Complete();
			prg2.Complete();
		}

		public static void Vignette( ImGearRasterPage page, IImGearShape shape, int smoothWidth, double smoothFactor, ImGearPixel fillColor, bool fillInside )
		{
			if ( !Verifier.CanApplyVignette( page ) )
			{
				ImGearException.ThrowError( ImGearErrorCodes.NotSupportedForPage );
			}

			// The smoothing factor is squared and scaled by 4 to give the mask spread. For
			// example, 0.5 gives 1.0 and 1.5 gives 9.0.
			double spread = 4.0 * smoothFactor * smoothFactor;
			global::A.ShapeMask transparency = global::A.ShapeRegion.Create( shape, smoothWidth, spread );
			PerformVignette(page, transparency, fillColor, fillInside);
		}

		/// <summary>
		/// The fill color is cloned before conversion, so the caller's pixel keeps its own format.
		/// </summary>
		internal static void PerformVignette(ImGearRasterPage page, global::A.ShapeMask transparency, ImGearPixel fillColor, bool fillInside)
		{
			// convert fill color to the same color space

			ImGearColorSpace pageColorSpace = page.DIB.ColorSpace;
			int[] pageDepths = (int[])page.DIB.ChannelDepths.Clone();

			Internal.ProgressScope prg = new Internal.ProgressScope(page, Internal.StringResources.Get(158));

			global::A.RowProcessor vignetteOperator = null; // dedicated interation class

			ImGearPixel colorFill = fillColor.Clone();
			ImGearRasterProcessing.ConvertPixelFormat(colorFill, pageColorSpace, pageDepths, null, page);

			// The operator depends on color space and depth: 8 or 16-bit RGB, or 8 or 16-bit
			// RGB with alpha.
			if ( page.DIB.ColorSpace.Value == ImGearColorSpaceIDs.RGB )
			{
				if ( page.DIB.ChannelDepths[0] == 8 )
				{
					vignetteOperator = new global::A.Rgb8Blender( transparency, colorFill, fillInside );
				}
				else if ( page.DIB.ChannelDepths[0] == 16 )
				{
					vignetteOperator = new global::A.Rgb16Blender( transparency, colorFill, fillInside );
				}
			}

			if ( page.DIB.ColorSpace.Value == ImGearColorSpaceIDs.RGBA )
			{
				if ( page.DIB.ChannelDepths[0] == 8 )
				{
					vignetteOperator = new global::A.Alpha8Blender( transparency, colorFill, fillInside );
				}
			}

			if ( page.DIB.ColorSpace.Value == ImGearColorSpaceIDs.RGBA )
			{
				if ( page.DIB.ChannelDepths[0] == 16 )
				{
					vignetteOperator = new global::A.Alpha16Blender( transparency, colorFill, fillInside );
				}
			}

			// Iterate through the image

			for ( int i = 0; i < page.DIB.Height; i++ )
			{
				ImGearArrayRef or = page.DIB.GetRaster( i );
				vignetteOperator.ProcessRow( or.Content, i, or.Offset, page.DIB.Width );
			}

			prg.Complete();
		}

#if IG_EFFECT_OPERATORS // Picturize: its matching matrix is in no file (see the csproj)
		/// <summary>
		/// Uses no page. It only builds per-channel weights and lets the matching matrix compose
		/// the result.
		/// </summary>
		public static ImGearRasterPage Picturize(ImGearPicturizeMatchingMatrix matchingMatrix,
			ImGearPicturizeDistributionSettings distributionSettings,
			ImGearPicturizeMixingSettings mixingSettings)
		{
			double[] canBright;
			double[] canPixel;

			// The first entry uses the brightness allowance and the other two use the color
			// allowance. All three pixel-change entries share one value.
			canBright = new double[3] { mixingSettings.AllowBrightnessChange,
				mixingSettings.AllowColorChange, mixingSettings.AllowColorChange };
			canPixel = new double[3] { mixingSettings.AllowPixelsChange,
				mixingSettings.AllowPixelsChange, mixingSettings.AllowPixelsChange };

			return matchingMatrix.Compose(distributionSettings.MaxRepeatCount, canBright, canPixel);
		}
#endif
			
		/// <summary>
		/// Imitates the output of a toy camera, applying a vignette, noise, saturation, and alters
		/// the perspective of the image.
		/// </summary>
		/// <param name="page">The document to toy camerify</param>
		/// <param name="vignetteRadius">The base radius of the vignette. A value of 1000 would make for a very strong vignette on a large image.</param>
		/// <param name="vignetteWidth">The fade width of the vignette. Again, 1000 would be a lot.</param>
		/// <param name="vignetteDarkness">A double between 0 and 1 that indicates how darkened the edges should be. 1 is very.</param>
		/// <param name="vignetteBlur">Blur around the vignetteWidth</param>
		/// <param name="noiseAmount">The amount of noise. 0 indicates no noise. 1 indicates a lot.</param>
		/// <param name="saturationAmount">A double in the range [0,1] to indicate how colorful the image should be</param>
		/// <param name="fisheyeAmount">A double in the range [-1,1] to change the fisheye amount</param>
		public static void ToyCamera( ImGearRasterPage page, int vignetteRadius, int vignetteWidth, double vignetteDarkness, int vignetteBlur, double noiseAmount, double saturationAmount, double fisheyeAmount )
		{
			if ( !Verifier.CanApplyToyCamera( page ) )
			{
				ImGearException.ThrowError( ImGearErrorCodes.NotSupportedForPage );
			}

			Internal.ProgressScope prg = new Internal.ProgressScope( page, Internal.StringResources.Get(149) );
			global::A.RowProcessor to = null;

			// Make a transparency mask
			global::A.ShapeMask transparency;
			ImGearEllipse el = new ImGearEllipse();
			int w = page.DIB.Width;
			int h = page.DIB.Height;

			// Calculate how large the circle we'll need to use to just cover the image
			int pinchRadius = (int)(Math.Sqrt((w * w) + (h * h)) / 2.0);

			// The vignette is a circle of radius vignetteRadius centered on the image. The mask is
			// built before the pinch, so it uses the image size from before the warp.
			el.LeftTop = new ImGearPoint(w / 2 - vignetteRadius, h / 2 - vignetteRadius);
			el.RightBottom = new ImGearPoint(w / 2 + vignetteRadius, h / 2 + vignetteRadius);
			transparency = global::A.ShapeRegion.Create(el, vignetteWidth, 1);

			// Do first a fish eye to get the perspective to be limited-looking
			Pinch( page, new ImGearPoint(page.DIB.Width / 2, page.DIB.Height / 2), pinchRadius, (float)-fisheyeAmount, true, null );

			// Change the brightness
			if ( page.DIB.ColorSpace.Value == ImGearColorSpaceIDs.RGB && page.DIB.ChannelDepths[0] == 8 )
			{
				to = new global::A.ZXE( page, transparency, vignetteDarkness, vignetteBlur, noiseAmount, saturationAmount );
			}
			for ( int i = 0; i < page.DIB.Height; i++ )
			{
				ImGearArrayRef or = page.DIB.GetRaster( i );
				to.ProcessRow( or.Content, i, or.Offset, page.DIB.Width );
			}

			prg.Complete();
		}

		public static void RemoveChromaticAberration(ImGearRasterPage page, double redScale, double blueScale, ImGearPoint centerPoint)
		{
			if (!Verifier.CanApplyRemoveChromaticAberration(page))
			{
				ImGearException.ThrowError(ImGearErrorCodes.NotSupportedForPage);
			}

			Internal.ProgressScope prg = new Internal.ProgressScope(page, Internal.StringResources.Get(149));

			// Both scales are clamped to [0.95, 1.05].
			if (redScale < 0.95) { redScale = 0.95; }
			if (blueScale < 0.95) { blueScale = 0.95; }
			if (redScale > 1.05) { redScale = 1.05; }
			if (blueScale > 1.05) { blueScale = 1.05; }

			// Eqn for fixing CA is not exactly right.  Need to move points inward.  We could do this generally with pointers
			// be we take a clever easy way out. We simple scale the size of the image by dividing by the smallest source divisor.

			// That puts a lot of data in the innaccessible area to be border filled in a round about way, but this is just an 

			// heuristic effect anyway.

			double[] scaleArr = new double[3] { redScale, 1, blueScale };
			// Despite its name, maxScale ends up holding the smallest of the three scales, with
			// green fixed at 1.
			double maxScale = scaleArr[0];
			for (int i = 0; i < 3; ++i)
			{
				if (scaleArr[i] < maxScale) { maxScale = scaleArr[i]; }
			}
			// Dividing by the smallest scale makes every scale at least 1. For example, red 0.97
			// and blue 1.03 give [1.0, 1.031, 1.062].
			for (int j = 0; j < 3; ++j)
			{
				scaleArr[j] /= maxScale;
			}
			new Internal.ChromaticAberrationOperator(page, scaleArr, centerPoint);  // Creating an instance of the operator does all the processing.
			prg.Complete();
		}

		public static void AdjustWhiteBalance( ImGearRasterPage page, ImGearDoublePoint sourceWhiteXY, ImGearDoublePoint destinationWhiteXY )
		{
			if ( !Verifier.CanApplyAdjustWhiteBalance( page ) )
			{
				ImGearException.ThrowError( ImGearErrorCodes.NotSupportedForPage );
			}
			Internal.ProgressScope prg = new Internal.ProgressScope( page, Internal.StringResources.Get(149) );
			new global::A.ChromaticAdaptation( page, sourceWhiteXY, destinationWhiteXY );
			prg.Complete();
		}

		/// <summary>
		/// Presets are turned into white-point xy coordinates, then the same operator as the other
		/// overload is used.
		/// </summary>
		public static void AdjustWhiteBalance( ImGearRasterPage page, ImGearWhiteBalancePreset sourceWhite, ImGearWhiteBalancePreset destinationWhite )
		{
			if ( !Verifier.CanApplyAdjustWhiteBalance( page ) )
			{
				ImGearException.ThrowError( ImGearErrorCodes.NotSupportedForPage );
			}
			Internal.ProgressScope prg = new Internal.ProgressScope( page, Internal.StringResources.Get(149) );
			ImGearWhiteBalance bal1 = new ImGearWhiteBalance( sourceWhite );
			ImGearWhiteBalance bal2 = new ImGearWhiteBalance( destinationWhite );
			new global::A.ChromaticAdaptation( page, bal1.GetWhiteXY(), bal2.GetWhiteXY() );
			prg.Complete();
		}

		public static void RoundCorners( ImGearRasterPage page, int radius, ImGearPixel fillColor )
		{
			if ( !Verifier.CanApplyRoundCorners( page ) )
			{
				ImGearException.ThrowError( ImGearErrorCodes.NotSupportedForPage );
			}

			// The shape covers the whole page, from (0, 0) to (Width - 1, Height - 1). fillInside
			// is false, so only the area outside the rounded corners is filled.
			ImGearRoundedRectangle shape = new ImGearRoundedRectangle();
			shape.LeftTop = new ImGearPoint( 0, 0 );
			shape.RightBottom = new ImGearPoint( page.DIB.Width - 1, page.DIB.Height - 1 );
			shape.Radius = radius;
			// A fade width of 1 with spread 2 gives a nearly hard corner edge.
			global::A.ShapeMask transparency = global::A.ShapeRegion.Create( shape, 1, 2 );

			PerformVignette( page, transparency, fillColor, false );
		}

		public static void Duotone( ImGearRasterPage page, ImGearPixel color1, ImGearPixel color2 )
		{
			if ( !Verifier.CanApplyDuotone( page ) )
			{
				ImGearException.ThrowError( ImGearErrorCodes.NotSupportedForPage );
			}

			ImGearColorSpace pageColorSpace = page.DIB.ColorSpace;
			int[] pageDepths = (int[])page.DIB.ChannelDepths.Clone();

			Internal.ProgressScope prg = new Internal.ProgressScope( page, Internal.StringResources.Get(149) );

			// Both colors are cloned before conversion, so the caller's pixels are left unchanged.
			ImGearPixel endColor1 = color1.Clone();
			ImGearPixel endColor2 = color2.Clone();
			ImGearRasterProcessing.ConvertPixelFormat( endColor1, pageColorSpace, pageDepths, null, page );
			ImGearRasterProcessing.ConvertPixelFormat( endColor2, pageColorSpace, pageDepths, null, page );

			Internal.DuotoneOperator.Apply( page, endColor1, endColor2 );

			prg.Complete();
		}

		public static void Sepia( ImGearRasterPage page, ImGearPixel sepiaColor )
		{
			if ( !Verifier.CanApplySepia( page ) )
			{
				ImGearException.ThrowError( ImGearErrorCodes.NotSupportedForPage );
			}

			ImGearColorSpace pageColorSpace = page.DIB.ColorSpace;
			int[] pageDepths = (int[])page.DIB.ChannelDepths.Clone();

			Internal.ProgressScope prg = new Internal.ProgressScope( page, Internal.StringResources.Get(149) );

			ImGearPixel sepiaColorCopy = sepiaColor.Clone();
			ImGearRasterProcessing.ConvertPixelFormat( sepiaColorCopy, pageColorSpace, pageDepths, null, page );

			new global::A.DYE( page, sepiaColorCopy );

			prg.Complete();
		}

		public static void HotWax( ImGearRasterPage page, ImGearPixel waxColor )
		{
			if ( !Verifier.CanApplyHotWax( page ) )
			{
				ImGearException.ThrowError( ImGearErrorCodes.NotSupportedForPage );
			}

			ImGearColorSpace pageColorSpace = page.DIB.ColorSpace;
			int[] pageDepths = (int[])page.DIB.ChannelDepths.Clone();

			Internal.ProgressScope prg = new Internal.ProgressScope( page, Internal.StringResources.Get(149) );
			ImGearPixel colorWax = waxColor.Clone();
			ImGearRasterProcessing.ConvertPixelFormat( colorWax, pageColorSpace, pageDepths, null, page );
			// Each channel is divided by 2^bits, not by the channel's maximum value. For example,
			// an 8-bit 255 becomes 255/256 ≈ 0.996, so 1.0 is never reached.
			double[] waxRGB = { 1.0 * colorWax[0] / (1 << colorWax.BitsPerChannel),
				1.0 * colorWax[1] / (1 << colorWax.BitsPerChannel),
				1.0 * colorWax[2] / (1 << colorWax.BitsPerChannel) };
			new global::A.SketchFilter( page, waxRGB );

			prg.Complete();
		}

		public static void DetectArea(ImGearRasterPage page, ImGearPoint point, IImGearPixelChecker checker)
		{
			if (!Verifier.CanApplyProcessArea(page))
			{
				ImGearException.ThrowError(ImGearErrorCodes.NotSupportedForPage);
			}

			// Replaces any existing ROI with the detected area. It uses the same verifier check as
			// ProcessArea.
			page.ROI = global::A.LYE.MarkPixels(page.DIB, point, checker);
		}

		public static void ProcessArea(ImGearRasterPage page, IImGearPixelProcessor processor)
		{
			if (!Verifier.CanApplyProcessArea(page))
			{
				ImGearException.ThrowError(ImGearErrorCodes.NotSupportedForPage);
			}

			ImGearRectangle roiRect = ImGearRectangle.Empty;
			ImGearRasterPage src = page;

			if (page.ROI != null)
			{
				if (page.ROI is ImGearROIMask)
				{
					src = page.DuplicateRect(page.ROI.BoundRectangle);
					if (src == null)
						return; //memory error
				}
				else
				{
					roiRect = page.ROI.BoundRectangle;
				}
			}

			global::A.SJ.J(src.DIB, processor, roiRect);

			if (src != page)
				page.ApplyChanges(src); //apply changes
		}

#if IG_EFFECT_OPERATORS // Pixelate, Mosaic: their operators are in no file (see the csproj)
		public static void Pixelate
			( ImGearRasterPage page
			, ImGearPixelateFillParams fillParameters
			, ImGearPixelateCellParams cellParameters
			, ImGearPixelateBorderParams borderParameters
			)
		{
			if (!Verifier.CanApplyMosaic(page))
			{
				ImGearException.ThrowError(ImGearErrorCodes.NotSupportedForPage);
			}

			ImGearRectangle roiRect = ImGearRectangle.Empty;
			ImGearRasterPage src = page;

			if (page.ROI != null)
			{
				if (page.ROI is ImGearROIMask)
				{
					src = page.DuplicateRect(page.ROI.BoundRectangle);
					if (src == null)
						return; //memory error
				}
				else
				{
					roiRect = page.ROI.BoundRectangle;
				}
			}

			src.ProcessingResult = Internal.MosaicFilter.Pixelate(
												 src.DIB,
												 fillParameters,
												 cellParameters,
												 borderParameters,
												 0,
												 -1,
				                         roiRect);
			
			if (src != page)
				page.ApplyChanges(src); //apply changes
		}

		public static void Mosaic
			(ImGearRasterPage page
			, ImGearMosaicFillParams fillParameters
			, ImGearMosaicCellParams cellParameters
			, ImGearMosaicBorderParams borderParameters
			, ImGearMosaicShadowParams shadowParameters
			)
		{
			if (!Verifier.CanApplyMosaic(page))
			{
				ImGearException.ThrowError(ImGearErrorCodes.NotSupportedForPage);
			}

			ImGearRectangle roiRect = ImGearRectangle.Empty;
			ImGearRasterPage src = page;
			ImGearMosaicCellParams curCellParameters = cellParameters;

			if (page.ROI != null)
			{
				if (page.ROI is ImGearROIMask)
				{
					src = page.DuplicateRect(page.ROI.BoundRectangle);
					if (src == null)
						return; //memory error
					
					// For mask ROIs the polar center is moved into the copy's coordinates. A bound
					// offset of 0 or less leaves it unchanged. For example, a center at X 300 with
					// ROI Left 100 becomes 200. When cellParameters is null, the null is passed on
					// unchanged.
					if (cellParameters != null)
					{
						//copy the passed cellParameters and correct PolarCenterX,Y depending on ROI
						curCellParameters = new ImGearMosaicCellParams();
						curCellParameters.Width = cellParameters.Width;
						curCellParameters.Type = cellParameters.Type;
						curCellParameters.Height = cellParameters.Height;
						if (page.ROI.BoundRectangle.Left > 0)
						{
							curCellParameters.PolarCenterX = cellParameters.PolarCenterX -
																							 page.ROI.BoundRectangle.Left;
						}
						else
						{
							curCellParameters.PolarCenterX = cellParameters.PolarCenterX;
						}
						if (page.ROI.BoundRectangle.Top > 0)
						{
							curCellParameters.PolarCenterY = cellParameters.PolarCenterY -
																							 page.ROI.BoundRectangle.Top;
						}
						else
						{
							curCellParameters.PolarCenterY = cellParameters.PolarCenterY;
						}
					}

				}
				else
				{
					roiRect = page.ROI.BoundRectangle;
				}
			}

			src.ProcessingResult = Internal.MosaicFilter.Mosaic(
					src.DIB,
					fillParameters,
					curCellParameters,
					borderParameters,
					shadowParameters,
					5.0,
					0,
					-1,
					roiRect
				);

			if (src != page)
				page.ApplyChanges(src); //apply changes
		}
#endif

		public static void Pinch(ImGearRasterPage page, ImGearPoint center, int radius, float strength, bool interpolate, ImGearPixel color)
		{
			if (!Verifier.CanApplyPinch(page, interpolate))
			{
				ImGearException.ThrowError(ImGearErrorCodes.NotSupportedForPage);
			}

			ImGearRectangle roiRect = ImGearRectangle.Empty;
			ImGearRasterPage src = page;

			if (page.ROI != null)
			{
				if (page.ROI is ImGearROIMask)
				{
					src = page.DuplicateRect(page.ROI.BoundRectangle);
					if (src == null)
						return; //memory error
					// The copy starts at the ROI's top-left corner, so the center is moved into
					// the copy's coordinates. center is a local copy of the point, so the change
					// stays inside this method.
					center.X = center.X - page.ROI.BoundRectangle.Left;
					center.Y = center.Y - page.ROI.BoundRectangle.Top;
				}
				else
				{
					roiRect = page.ROI.BoundRectangle;
				}
			}

			src.ProcessingResult = global::A.OVE.A(
												 src.DIB,
												 center,
												 radius,
												 strength,
												 interpolate,
												 color,
												 0,
												 -1,
				                         roiRect
				);

			if (src != page)
				page.ApplyChanges(src); //apply changes
		}

		public static void WarpCylinder(ImGearRasterPage page, int distance, int radius, int height, bool horizontal, bool interpolate, ImGearPixel color)
		{
			if (!Verifier.CanApplyCylinder(page, interpolate))
			{
				ImGearException.ThrowError(ImGearErrorCodes.NotSupportedForPage);
			}

			ImGearRectangle roiRect = ImGearRectangle.Empty;
			ImGearRasterPage src = page;

			if (page.ROI != null)
			{
				if (page.ROI is ImGearROIMask)
				{
					src = page.DuplicateRect(page.ROI.BoundRectangle);
					if (src == null)
						return; //memory error
					// A horizontal cylinder's distance is measured vertically and is shifted by
					// Top. A vertical one is shifted by Left.
					if (horizontal)
					{
						distance -= page.ROI.BoundRectangle.Top;
					}
					else
					{
						distance -= page.ROI.BoundRectangle.Left;
					}
				}
				else
				{
					roiRect = page.ROI.BoundRectangle;
				}
			}

			src.ProcessingResult = global::A.WVE.A(
												 src.DIB,
												 distance,
												 radius,
												 height,
												 horizontal,
												 interpolate,
												 color,
												 0,
												 -1,
				                         roiRect
				);

			if (src != page)
				page.ApplyChanges(src); //apply changes
		}

		public static void WarpSphere(ImGearRasterPage page, ImGearPoint center, int radius, int height, bool interpolate, ImGearPixel color)
		{
			if (!Verifier.CanApplySphere(page, interpolate))
			{
				ImGearException.ThrowError(ImGearErrorCodes.NotSupportedForPage);
			}

			ImGearRectangle roiRect = ImGearRectangle.Empty;
			ImGearRasterPage src = page;

			if (page.ROI != null)
			{
				if (page.ROI is ImGearROIMask)
				{
					src = page.DuplicateRect(page.ROI.BoundRectangle);
					if (src == null)
						return; //memory error
					
					center.X = center.X - page.ROI.BoundRectangle.Left;
					center.Y = center.Y - page.ROI.BoundRectangle.Top;
				}
				else
				{
					roiRect = page.ROI.BoundRectangle;
				}
			}

			src.ProcessingResult = global::A.YVE.A(
					src.DIB,
					center,
					radius,
					height,
					interpolate,
					color,
					0,
					-1,
				  roiRect
			);

			if (src != page)
				page.ApplyChanges(src); //apply changes
		}

		public static void WarpParabolic(ImGearRasterPage page, ImGearPoint center, float strength, int radiusX, int radiusY, bool interpolate, ImGearPixel color)
		{
			// Uses the same capability check as Pinch.
			if (!Verifier.CanApplyPinch(page, interpolate))
			{
				ImGearException.ThrowError(ImGearErrorCodes.NotSupportedForPage);
			}

			ImGearRectangle roiRect = ImGearRectangle.Empty;
			ImGearRasterPage src = page;

			if (page.ROI != null)
			{
				if (page.ROI is ImGearROIMask)
				{
					src = page.DuplicateRect(page.ROI.BoundRectangle);
					if (src == null)
						return; //memory error
					center.X = center.X - page.ROI.BoundRectangle.Left;
					center.Y = center.Y - page.ROI.BoundRectangle.Top;
				}
				else
				{
					roiRect = page.ROI.BoundRectangle;
				}
			}

			src.ProcessingResult = global::A.AWE.A(
					src.DIB,
					center,
					strength,
					radiusX,
					radiusY,
					interpolate,
					color,
					0,
					-1,
				  roiRect
			);

			if (src != page)
				page.ApplyChanges(src); //apply changes
		}

		/// <summary>
		/// There is no verifier check here, unlike most effects in this class.
		/// </summary>
		public static void RadialWave
			(ImGearRasterPage page
			, ImGearPoint center
			, float amplitude
			, float frequency
			, float phase
			, float attenuation
			, bool interpolate
			, ImGearPixel color
			)
		{
			ImGearRectangle roiRect = ImGearRectangle.Empty;
			ImGearRasterPage src = page;

			if (page.ROI != null)
			{
				if (page.ROI is ImGearROIMask)
				{
					src = page.DuplicateRect(page.ROI.BoundRectangle);
					if (src == null)
						return; //memory error
					center.X = center.X - page.ROI.BoundRectangle.Left;
					center.Y = center.Y - page.ROI.BoundRectangle.Top;
				}
				else
				{
					roiRect = page.ROI.BoundRectangle;
				}
			}

			src.ProcessingResult = global::A.QVE.A(
					src.DIB,
					center,
					amplitude,
					frequency,
					phase,
					attenuation,
					interpolate,
					color,
					0,
					-1,
				  roiRect
			);

			if (src != page)
				page.ApplyChanges(src); //apply changes
		}

		public static void DirectionalWave
			(ImGearRasterPage page
			, float angle
			, float amplitude
			, float frequency
			, float phase
			, float attenuation
			, bool interpolate
			, ImGearPixel color
			)
		{
			ImGearRectangle roiRect = ImGearRectangle.Empty;
			ImGearRasterPage src = page;

			if (page.ROI != null)
			{
				if (page.ROI is ImGearROIMask)
				{
					src = page.DuplicateRect(page.ROI.BoundRectangle);
					if (src == null)
						return; //memory error
				}
				else
				{
					roiRect = page.ROI.BoundRectangle;
				}
			}

			src.ProcessingResult = global::A.SVE.A(
					src.DIB,
					angle,
					amplitude,
					frequency,
					phase,
					attenuation,
					interpolate,
					color,
					0,
					-1,
				  roiRect
			);

			if (src != page)
				page.ApplyChanges(src); //apply changes
		}

#if IG_EFFECT_OPERATORS // EdgeDetection, EdgeMap: their operators are in no file (see the csproj)
		/// <summary>
		/// Applies edge detection to every channel of the page's color space.
		/// </summary>
		public static void EdgeDetection( ImGearRasterPage page, ImGearEdgeDetectionMethods method )
		{
			VerifyPage( page );
			EdgeDetection( page, method, new ImGearChannelRange( page.DIB.ColorSpace, ImGearChannelGroups.All ) );
		}

		private static void EdgeDetection( ImGearRasterPage page, ImGearEdgeDetectionMethods method, ImGearChannelRange channels )
		{
			VerifyPage( page );

			if ( !Verifier.CanApplyEdgeDetection( page ) )
			{
				// An unsupported page raises WrongImageType here, unlike the NotSupportedForPage
				// used by most effects.
				ImGearException.ThrowError( ImGearErrorCodes.WrongImageType );
			}

			ImGearRectangle roiRect = ImGearRectangle.Empty;
			ImGearRasterPage src = page;

			if ( page.ROI != null )
			{
				if ( page.ROI is ImGearROIMask )
				{
					src = page.DuplicateRect( page.ROI.BoundRectangle );
					if ( src == null )
						return; //memory error
				}
				else
				{
					roiRect = page.ROI.BoundRectangle;
				}
			}

			src.ProcessingResult = Internal.EdgeFilters.DetectEdges( src.DIB, method, channels.Start, channels.Count, roiRect );
			if ( src != page )
				page.ApplyChanges( src ); //apply changes
		}

		public static void EdgeMap( ImGearRasterPage page, ImGearEdgeMapMethods method )
		{
			VerifyPage( page );
			EdgeMap( page, method, new ImGearChannelRange( page.DIB.ColorSpace, ImGearChannelGroups.All ) );
		}

		public static void EdgeMap( ImGearRasterPage page, ImGearEdgeMapMethods method, ImGearChannelRange channels )
		{
			VerifyPage( page );

			if ( !Verifier.CanApplyEdgeMap( page ) )
			{
				ImGearException.ThrowError( ImGearErrorCodes.NotSupportedForPage );
			}

			ImGearRectangle roiRect = ImGearRectangle.Empty;
			ImGearRasterPage src = page;

			if ( page.ROI != null )
			{
				if ( page.ROI is ImGearROIMask )
				{
					src = page.DuplicateRect( page.ROI.BoundRectangle );
					if ( src == null )
						return; //memory error
				}
				else
				{
					roiRect = page.ROI.BoundRectangle;
				}
			}

			src.ProcessingResult = Internal.EdgeFilters.MapEdges( src.DIB, method, channels.Start, channels.Count, roiRect );
			if ( src != page )
				page.ApplyChanges( src ); //apply changes
		}
#endif

		public static void Perspective( ImGearRasterPage page, ImGearPoint point0, ImGearPoint point1, ImGearPoint point2, ImGearPoint point3, ImGearPixel color )
		{
			if ( !Verifier.CanApplyPerspective( page ) )
			{
				ImGearException.ThrowError( ImGearErrorCodes.NotSupportedForPage );
			}

			ImGearRectangle roiRect = ImGearRectangle.Empty;
			ImGearRasterPage src = page;

			if ( page.ROI != null )
			{
				if ( page.ROI is ImGearROIMask )
				{
					src = page.DuplicateRect( page.ROI.BoundRectangle );
					if ( src == null )
						return; //memory error
				}
				else
				{
					roiRect = page.ROI.BoundRectangle;
				}
			}

			src.ProcessingResult = global::A.UVE.A( src.DIB, point0, point1, point2, point3, color, 0, -1, roiRect );

			if ( src != page )
				page.ApplyChanges( src ); //apply changes
		}

		public static void DropShadow(ImGearRasterPage page, int width, int distance, int angle, ImGearPixel insideColor, ImGearPixel outsideColor)
		{
			if (!Verifier.CanApplyDropShadow(page))
			{
				ImGearException.ThrowError(ImGearErrorCodes.NotSupportedForPage);
			}
			page.ProcessingResult = global::A.LVE.B(page.DIB, width, distance, angle, insideColor, outsideColor);
		}

		public static void RadialLight( ImGearRasterPage page, ImGearPoint center, float[] amplitude, float frequency, float phase, float attenuation )
		{
			if ( !Verifier.CanApplyFunctionalLights( page ) )
			{
				ImGearException.ThrowError( ImGearErrorCodes.NotSupportedForPage );
			}

			ImGearRectangle roiRect = ImGearRectangle.Empty;
			ImGearRasterPage src = page;

			if ( page.ROI != null )
			{
				if ( page.ROI is ImGearROIMask )
				{
					src = page.DuplicateRect( page.ROI.BoundRectangle );
					if ( src == null )
						return; //memory error
				}
				else
				{
					roiRect = page.ROI.BoundRectangle;
				}
			}

			page.ProcessingResult = global::A.WaveEffects.ApplyRadialWave( page.DIB, center, amplitude, frequency, phase, attenuation, roiRect );

			if ( src != page )
				page.ApplyChanges( src ); //apply changes
		}

		public static void DirectionalLight( ImGearRasterPage page, float direction, float[] amplitude, float frequency, float phase, float attenuation )
		{
			if ( !Verifier.CanApplyFunctionalLights( page ) )
			{
				ImGearException.ThrowError( ImGearErrorCodes.NotSupportedForPage );
			}

			ImGearRectangle roiRect = ImGearRectangle.Empty;
			ImGearRasterPage src = page;

			if ( page.ROI != null )
			{
				if ( page.ROI is ImGearROIMask )
				{
					src = page.DuplicateRect( page.ROI.BoundRectangle );
					if ( src == null )
						return; //memory error
				}
				else
				{
					roiRect = page.ROI.BoundRectangle;
				}
			}

			page.ProcessingResult = global::A.WaveEffects.ApplyLinearWave( page.DIB, direction, amplitude, frequency, phase, attenuation, roiRect );

			if ( src != page )
				page.ApplyChanges( src ); //apply changes
		}

		public static void FreeRadialLight( ImGearRasterPage page, ImGearPoint center, float[] points, float[] amplitude, float frequency, float phase, float attenuation )
		{
			if ( !Verifier.CanApplyFunctionalLights( page ) )
			{
				ImGearException.ThrowError( ImGearErrorCodes.NotSupportedForPage );
			}

			ImGearRectangle roiRect = ImGearRectangle.Empty;
			ImGearRasterPage src = page;

			if ( page.ROI != null )
			{
				if ( page.ROI is ImGearROIMask )
				{
					src = page.DuplicateRect( page.ROI.BoundRectangle );
					if ( src == null )
						return; //memory error
				}
				else
				{
					roiRect = page.ROI.BoundRectangle;
				}
			}

			page.ProcessingResult = global::A.WaveEffects.ApplyRadialPaletteWave( page.DIB, center, points, amplitude, frequency, phase, attenuation, roiRect );

			if ( src != page )
				page.ApplyChanges( src ); //apply changes
		}

		public static void FreeDirectionalLight( ImGearRasterPage page, float direction, float[] points, float[] amplitude, float frequency, float phase, float attenuation )
		{
			if ( !Verifier.CanApplyFunctionalLights( page ) )
			{
				ImGearException.ThrowError( ImGearErrorCodes.NotSupportedForPage );
			}

			ImGearRectangle roiRect = ImGearRectangle.Empty;
			ImGearRasterPage src = page;

			if ( page.ROI != null )
			{
				if ( page.ROI is ImGearROIMask )
				{
					src = page.DuplicateRect( page.ROI.BoundRectangle );
					if ( src == null )
						return; //memory error
				}
				else
				{
					roiRect = page.ROI.BoundRectangle;
				}
			}

			page.ProcessingResult = global::A.WaveEffects.ApplyLinearPaletteWave( page.DIB, direction, points, amplitude, frequency, phase, attenuation, roiRect );

			if ( src != page )
				page.ApplyChanges( src ); //apply changes
		}

		public static void Spatter( ImGearRasterPage page, int horizontalDiffusion, int verticalDiffusion, int smoothness )
		{
			if ( !Verifier.CanApplySpatter( page ) )
			{
				ImGearException.ThrowError( ImGearErrorCodes.NotSupportedForPage );
			}

			ImGearRectangle roiRect = ImGearRectangle.Empty;
			ImGearRasterPage src = page;

			if ( page.ROI != null )
			{
				if ( page.ROI is ImGearROIMask )
				{
					src = page.DuplicateRect( page.ROI.BoundRectangle );
					if ( src == null )
						return; //memory error
				}
				else
				{
					roiRect = page.ROI.BoundRectangle;
				}
			}

			page.ProcessingResult = global::A.HYE.Apply( page.DIB, horizontalDiffusion, verticalDiffusion, smoothness, roiRect );

			if ( src != page )
				page.ApplyChanges( src ); //apply changes
		}


		public static void Fragment( ImGearRasterPage page, int displacement )
		{
			if ( !Verifier.CanApplyFragment( page ) )
			{
				ImGearException.ThrowError( ImGearErrorCodes.NotSupportedForPage );
			}

			ImGearRectangle roiRect = ImGearRectangle.Empty;
			ImGearRasterPage src = page;

			if ( page.ROI != null )
			{
				if ( page.ROI is ImGearROIMask )
				{
					src = page.DuplicateRect( page.ROI.BoundRectangle );
					if ( src == null )
						return; //memory error
				}
				else
				{
					roiRect = page.ROI.BoundRectangle;
				}
			}

			page.ProcessingResult = Internal.FragmentFilter.Apply( page.DIB, displacement, roiRect );

			if ( src != page )
				page.ApplyChanges( src ); //apply changes
		}

#if IG_EFFECT_OPERATORS // Oilify: its operator is in no file, and its depth test names colour-space ids (BaseTypeMask, Bitmap) that no file holds
		public static void Oilify( ImGearRasterPage page, int brushSize )
		{
			if (!Verifier.CanApplyOilify(page))
			{
				ImGearException.ThrowError(ImGearErrorCodes.NotSupportedForPage);
			}

			int[] pageTempDepths = null;

			// Pages deeper than 8 bits per channel, other than bitmap color spaces, are converted
			// to 8 bits for the filter. The saved depths are restored afterwards.
			if (page.DIB.BitsPerChannel > 8) //for 32fp & 64fp case reduce its depths to 8 level
			{
				ImGearColorSpaceIDs csId = page.DIB.ColorSpace.Value & ImGearColorSpaceIDs.BaseTypeMask;
				if (csId != ImGearColorSpaceIDs.Bitmap)
				{
					//convert temporary
					int[] newDepths = new int[page.DIB.ChannelDepths.Length];
					for (int i = 0; i < newDepths.Length; ++i)
					{
						newDepths[i] = 8;
					}
					pageTempDepths = (int[])page.DIB.ChannelDepths.Clone();
					ImGearRasterProcessing.ChangeChannelDepths(page, newDepths);
				}
			}

			ImGearRectangle roiRect = ImGearRectangle.Empty;
			ImGearRasterPage src = page;

			if (page.ROI != null)
			{
				if (page.ROI is ImGearROIMask)
				{
					src = page.DuplicateRect(page.ROI.BoundRectangle);
					if (src == null)
						return; //memory error
				}
				else
				{
					roiRect = page.ROI.BoundRectangle;
				}
			}

			page.ProcessingResult = Internal.OilifyFilter.Apply(page.DIB, brushSize, roiRect);

			// The merge happens before the original depths are restored.
			if (src != page)
				page.ApplyChanges(src); //apply changes
			
			// return original channel depths
			if (pageTempDepths != null)
			{
				ImGearRasterProcessing.ChangeChannelDepths(page, pageTempDepths);
			}
		}
#endif

		public static void Pointillist( ImGearRasterPage page, int pointSize, ImGearBrushType pointType, int smoothness, ImGearPixel color )
		{
			if ( !Verifier.CanApplyPointillist( page ) )
			{
				ImGearException.ThrowError( ImGearErrorCodes.NotSupportedForPage );
			}
			//Black & White image smoothness should be replaced to 0
			if (page.DIB.Palette != null)
			{
				if (!Internal.PaletteUtils.IsGrayscale(page.DIB.Palette))
				{
				 if (!ImGearRasterProcessing.IsPseudocolorPalette( page.DIB.Palette))
				 {
				   smoothness = 0;
				 }
				}
			}

			//because of SSE optimization we can't change dimensions
			//we can only copy image and make changes in the copy
			//and then apply the copy again
			ImGearRasterPage src = page;

			if (page.ROI != null)
			{
				if (page.ROI is ImGearROIMask)
				{
					src = page.DuplicateRect(page.ROI.BoundRectangle);
					if (src == null)
						return; //memory error
				}
			}

			page.ProcessingResult = global::A.KVE.J( page.DIB, pointSize, pointType, smoothness, color );

			if (src != page)
				page.ApplyChanges(src); //apply changes
		}

		public static void LensFlare(ImGearRasterPage page, ImGearPoint flareCenter, double primaryBrightness, double secondaryBrightness, ImGearLensFlareType flareType)
		{
			if (!Verifier.CanApplyLensFlare(page))
			{
				ImGearException.ThrowError(ImGearErrorCodes.NotSupportedForPage);
			}

			ImGearRectangle roiRect = ImGearRectangle.Empty;
			ImGearRasterPage src = page;

			if (page.ROI != null)
			{
				if (page.ROI is ImGearROIMask)
				{
					src = page.DuplicateRect(page.ROI.BoundRectangle);
					if (src == null)
						return; //memory error
				}
				else
				{
					roiRect = page.ROI.BoundRectangle;
				}
			}

			// Negative brightness values are raised to 0.
			if (primaryBrightness < 0.0)
			{
				primaryBrightness = 0.0;
			}
			if (secondaryBrightness < 0.0)
			{
				secondaryBrightness = 0.0;
			}

			// Initialize runs before the preset configurations are read. Any type other than the
			// first three uses the special-lens configuration.
			global::A.TWE.PI();
            global::A.SWE flareCfg;
            if (flareType == ImGearLensFlareType.FixedFocusLens)
                flareCfg = global::A.TWE.SD;
            else if (flareType == ImGearLensFlareType.SingleLens35)
                flareCfg = global::A.TWE.TD;
            else if (flareType == ImGearLensFlareType.SoftFocus)
                flareCfg = global::A.TWE.UD;
            else
                flareCfg = global::A.TWE.VD;

            // The brightness values are written into the chosen preset configuration.
            flareCfg.A = primaryBrightness;
            flareCfg.B = secondaryBrightness;

            page.ProcessingResult = global::A.TWE.IJ(page.DIB, flareCenter, flareCfg, roiRect);
	
			if (src != page)
				page.ApplyChanges(src); //apply changes

		}

		public static void Shear( ImGearRasterPage page, double[] curvePoints, ImGearShearFillStyle fillStyle, bool interpolate, bool vertical, ImGearPixel color )
		{
			if ( !Verifier.CanApplyShear( page ) )
			{
				ImGearException.ThrowError( ImGearErrorCodes.NotSupportedForPage );
			}
			//Black & White image interpolate should be replaced to false
			if (page.DIB.Palette != null)
			{
				if (!Internal.PaletteUtils.IsGrayscale(page.DIB.Palette))
				{
				  if (!ImGearRasterProcessing.IsPseudocolorPalette(page.DIB.Palette))
				  {
				    interpolate = false;
				  }
				}
			}
			page.ProcessingResult = global::A.ShearProcessor.Shear( page.DIB, curvePoints, fillStyle, interpolate, vertical, color );
		}

		public static void Aging( ImGearRasterPage page, double saturation, double deviation, double imageContrast, double lineContrast, int lineDensity, double[] backgroundColor )
		{
			if ( !Verifier.CanApplyAging( page ) )
			{
				ImGearException.ThrowError( ImGearErrorCodes.NotSupportedForPage );
			}

			ImGearRectangle roiRect = ImGearRectangle.Empty;
			ImGearRasterPage src = page;

			if ( page.ROI != null )
			{
				if ( page.ROI is ImGearROIMask )
				{
					src = page.DuplicateRect( page.ROI.BoundRectangle );
					if ( src == null )
						return; //memory error
				}
				else
				{
					roiRect = page.ROI.BoundRectangle;
				}
			}

			page.ProcessingResult = global::A.NYE.RJ(page.DIB, saturation, deviation, imageContrast, lineContrast, lineDensity, backgroundColor, roiRect);

			if ( src != page )
				page.ApplyChanges( src ); //apply changes
		}

#if IG_EFFECT_OPERATORS // Ripple: its mosaic map operator is in no file (see the csproj)
		public static void Ripple( ImGearRasterPage page, float depth, int periodX, int periodY, ImGearRipplePattern pattern, float smoothness, bool invert )
		{
			if ( !Verifier.CanApplyRipple( page ) )
			{
				ImGearException.ThrowError( ImGearErrorCodes.NotSupportedForPage );
			}

			ImGearRectangle roiRect = ImGearRectangle.Empty;
			ImGearRasterPage src = page;

			if ( page.ROI != null )
			{
				if ( page.ROI is ImGearROIMask )
				{
					src = page.DuplicateRect( page.ROI.BoundRectangle );
					if ( src == null )
						return; //memory error
				}
				else
				{
					roiRect = page.ROI.BoundRectangle;
				}
			}

			page.ProcessingResult = Internal.RippleFilter.Apply(page.DIB, depth, periodX, periodY, pattern, smoothness, invert, roiRect);
			if ( src != page )
				page.ApplyChanges( src ); //apply changes
		}
#endif

		public static void RippleTexture( ImGearRasterPage page, ImGearRasterPage texture, float depth, float scale, int offsetX, int offsetY, float smoothness, bool invert )
		{
			if ( !Verifier.CanApplyRipple( page ) )
			{
				ImGearException.ThrowError( ImGearErrorCodes.NotSupportedForPage );
			}
			// A missing texture, or one whose DIB is the empty type, is rejected the same way as
			// an unsupported page.
			if ( texture == null || texture.DIB.IsEmpty()) //texture is empty or unknown type
			{
				ImGearException.ThrowError( ImGearErrorCodes.NotSupportedForPage );
			}

			ImGearRectangle roiRect = ImGearRectangle.Empty;
			ImGearRasterPage src = page;

			if ( page.ROI != null )
			{
				if ( page.ROI is ImGearROIMask )
				{
					src = page.DuplicateRect( page.ROI.BoundRectangle );
					if ( src == null )
						return; //memory error
				}
				else
				{
					roiRect = page.ROI.BoundRectangle;
				}
			}

			page.ProcessingResult = global::A.DisplacementWarp.Apply(page.DIB, texture.DIB, depth, scale, offsetX, offsetY, smoothness, invert, roiRect);

			if ( src != page )
				page.ApplyChanges( src ); //apply changes
		}

		public static void RippleFreeHand( ImGearRasterPage page, float depth, float[] distributionX, float[] distributionY, int periodX, int phaseX, int periodY, int phaseY, float smoothness, float angle )
		{
			if ( !Verifier.CanApplyRipple( page ) )
			{
				ImGearException.ThrowError( ImGearErrorCodes.NotSupportedForPage );
			}
			// Both distributions must contain at least one value.
			if ( (distributionX == null || distributionX.Length < 1) ||
				(distributionY == null || distributionY.Length < 1) )
			{
				ImGearException.ThrowError( ImGearErrorCodes.UserParam );
			}

			ImGearRectangle roiRect = ImGearRectangle.Empty;
			ImGearRasterPage src = page;

			if ( page.ROI != null )
			{
				if ( page.ROI is ImGearROIMask )
				{
					src = page.DuplicateRect( page.ROI.BoundRectangle );
					if ( src == null )
						return; //memory error
				}
				else
				{
					roiRect = page.ROI.BoundRectangle;
				}
			}

			page.ProcessingResult = global::A.WaveWarp.Apply(page.DIB, depth, distributionX, distributionY, periodX, phaseX, periodY, phaseY, smoothness, angle, roiRect);

			if ( src != page )
				page.ApplyChanges( src ); //apply changes
		}

		public static void GlowingEdges(ImGearRasterPage page, int intensity, int sharpness, double saturation)
		{
			if (!Verifier.CanApplyGlowingEdges(page))
			{
				ImGearException.ThrowError(ImGearErrorCodes.NotSupportedForPage);
			}

			Internal.ProgressScope prg = new Internal.ProgressScope(page, Internal.StringResources.Get(149));
			new global::A.EdgeFilter(page, intensity, sharpness, saturation);
			prg.Complete();
		}

		public static void Sketch( ImGearRasterPage page, ImGearRasterPage texture, double scaling )
		{
			if (!Verifier.CanApplySketch(page))
			{
				ImGearException.ThrowError(ImGearErrorCodes.NotSupportedForPage);
			}

			// The texture is cloned so that resizing never touches the caller's page. For example,
			// scaling 0.5 on a 300x200 texture gives 150x100.
			ImGearRasterPage texCopy = (ImGearRasterPage)texture.Clone();
			if ( scaling != 1.0 )
			{
				// The progress scope is opened before the resize when enlarging and after it when
				// shrinking. When the scale is exactly 1 there is no resize.
				if ( scaling >= 1.0 )
				{
					new Internal.ProgressScope( texCopy, Internal.StringResources.Get(149) );
				}
				ImGearBicubicInterpolationOptions opt = new ImGearBicubicInterpolationOptions();
				ImGearProcessing.Resize( texCopy, (int)(texCopy.DIB.Width * scaling), (int)(texCopy.DIB.Height * scaling), opt );
				if ( scaling < 1.0 )
				{
					new Internal.ProgressScope( texCopy, Internal.StringResources.Get(149) );
				}
			}
			else
			{
				new Internal.ProgressScope( texCopy, Internal.StringResources.Get(149) );
			}
			Internal.ProgressScope prg = new Internal.ProgressScope( page, Internal.StringResources.Get(149) );

			new global::A.TextureFilter( page, texCopy );
			prg.Complete();
		}

		public static void HighDensityRangeEffect(ImGearRasterPage page, double shadowStart, double shadowEnd, double shadowThreshold, double highlightStart, double highlightEnd, double highlightThreshold, double midtoneStart, double midtoneEnd, double radius)
		{
			if (!Verifier.CanApplyHighDensityRangeEffect(page))
			{
				ImGearException.ThrowError(ImGearErrorCodes.NotSupportedForPage);
			}

			Internal.ProgressScope prg = new Internal.ProgressScope( page, Internal.StringResources.Get(149) );
			new global::A.ShadowHighlightFilter( page, shadowStart, shadowEnd, shadowThreshold, highlightStart, highlightEnd, highlightThreshold, midtoneStart, midtoneEnd, radius );
			prg.Complete();

		}

		public static void MonochromeFilm(ImGearRasterPage page, ImGearMonochromeFilmPreset preset)
		{
			if (!Verifier.CanApplyMonochromeFilm(page))
			{
				ImGearException.ThrowError(ImGearErrorCodes.NotSupportedForPage);
			}

			// Each preset passes its own seven coefficients to the operator. The presets are
			// tested independently, so an unmatched preset applies nothing but still completes the
			// progress scope.
			Internal.ProgressScope prg = new Internal.ProgressScope(page, Internal.StringResources.Get(109));
			if (preset.Equals(ImGearMonochromeFilmPreset.AgfaPanAPX))
			{
				new global::A.HueCurveGrayscale(
					page,
					new double[] { 0.4, 0.9, 0.62, 0.51, 0.35, 0.83, 0.4 }
					);
			}
			if (preset.Equals(ImGearMonochromeFilmPreset.IIfordDelta))
			{
				new global::A.HueCurveGrayscale(
					page,
					new double[] { 0.52, 0.65, 0.68, 0.7, 0.45, 0.65, 0.52 }
					);
			}
			if (preset.Equals(ImGearMonochromeFilmPreset.IIfordFP4))
			{
				new global::A.HueCurveGrayscale(
					page,
					new double[] { 0.45, 0.9, 0.65, 0.56, 0.4, 0.5, 0.45 }
					);
			}
			if (preset.Equals(ImGearMonochromeFilmPreset.KodakTriX))
			{
				new global::A.HueCurveGrayscale(
					page,
					new double[] { 0.38, 0.82, 0.63, 0.72, 0.68, 0.9, 0.38 }
					);
			}
			if (preset.Equals(ImGearMonochromeFilmPreset.Linear))
			{
				new global::A.HueCurveGrayscale(
					page,
					new double[] { 0.5, 0.5, 0.5, 0.5, 0.5, 0.5, 0.5 }
					);
			}
			if (preset.Equals(ImGearMonochromeFilmPreset.SilverHalide))
			{
				new global::A.HueCurveGrayscale(
					page,
					new double[] { 0.05, 0.05, 0.05, 0.2, 0.7, 0.8, 0.05 }
					);
			}

			prg.Complete();
		}
	}
}
