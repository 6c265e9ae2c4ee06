using System;
using ImageGear.Core;
using ImageGear.Evaluation;
using Xunit;

// The tests share the evaluation module's and the FFT's static state, so no two run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ImageGear.Processing.Tests
{
    /// <summary>The effects, started in the evaluation module's mode, which their verifier's licence check lets through.</summary>
    public class EffectsTests
    {
        private static ImGearRasterPage MakePage(int width, int height, ImGearColorSpaceIDs space, Func<int, int, int, int> value, int depth = 8)
        {
            ImGearEvaluationManager.Mode = ImGearEvaluationMode.Watermark;
            ImGearEvaluationManager.Initialize();
            int channels = space == ImGearColorSpaceIDs.RGB ? 3 : 1;
            int[] depths = new int[channels];
            for (int c = 0; c < channels; c++)
            {
                depths[c] = depth;
            }
            ImGearRasterPage page = new ImGearRasterPage(width, height, new ImGearColorSpace(space), depths, true);
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    ImGearPixel pixel = new ImGearPixel(channels, depth);
                    for (int c = 0; c < channels; c++)
                    {
                        pixel[c] = value(x, y, c);
                    }
                    page.DIB.UpdatePixelFrom(x, y, pixel);
                }
            }
            return page;
        }

        private static int At(ImGearRasterPage page, int x, int y, int channel = 0)
        {
            return page.DIB.GetPixelCopy(x, y)[channel];
        }

        [Fact]
        public void DirectionalLightModulatesAcrossItsDirection()
        {
            ImGearRasterPage page = MakePage(8, 3, ImGearColorSpaceIDs.Gy, (x, y, c) => 100);
            ImGearEffects.DirectionalLight(page, 0f, new float[] { 0.5f }, 0.25f, 0f, 0f);
            // Period 4: rows 0 and 2 lie half a wave apart, one brightened, one darkened; each row is even.
            Assert.Equal(122, At(page, 0, 0));
            Assert.Equal(77, At(page, 0, 2));
            Assert.Equal(At(page, 0, 2), At(page, 7, 2));
        }

        [Fact]
        public void ShearWrapsEachRowByItsFactor()
        {
            ImGearRasterPage page = MakePage(6, 3, ImGearColorSpaceIDs.Gy, (x, y, c) => x == 1 ? 200 : 0);
            ImGearEffects.Shear(page, new double[] { 0, 0.5, 1.25 }, ImGearShearFillStyle.WRAP, false, true, new ImGearPixel(1, 8));
            // Half the width moves the mark from 1 to 4; 1.25 shifts like 0.25 (1.5 rounded to 2).
            Assert.Equal(200, At(page, 1, 0));
            Assert.Equal(200, At(page, 4, 1));
            Assert.Equal(200, At(page, 3, 2));
            Assert.Equal(0, At(page, 1, 2));
        }

        [Fact]
        public void GlowingEdgesLightsAStepAndRefusesAPalettePage()
        {
            ImGearRasterPage page = MakePage(8, 4, ImGearColorSpaceIDs.RGB, (x, y, c) => x < 4 ? 0 : 200);
            ImGearEffects.GlowingEdges(page, 5, 10, 1.0);
            Assert.Equal(new[] { 0, 255, 255, 0 }, new[] { At(page, 1, 2), At(page, 3, 2), At(page, 4, 2, 1), At(page, 6, 2) });

            ImGearRasterPage indexed = MakePage(2, 2, ImGearColorSpaceIDs.I, (x, y, c) => 0);
            ImGearException e = Assert.Throws<ImGearException>(() => ImGearEffects.GlowingEdges(indexed, 5, 10, 1.0));
            Assert.Equal(ImGearErrorCodes.NotSupportedForPage, e.ErrorCode);
        }

        [Fact]
        public void SketchTakesTheTextureByBrightness()
        {
            ImGearRasterPage page = MakePage(4, 2, ImGearColorSpaceIDs.RGB, (x, y, c) => x < 2 ? 255 : 128);
            ImGearRasterPage texture = MakePage(2, 2, ImGearColorSpaceIDs.Gy, (x, y, c) => 200);
            ImGearEffects.Sketch(page, texture, 1.0);
            // 200 * 765 / 768 and 200 * 384 / 768.
            Assert.Equal(199, At(page, 0, 0));
            Assert.Equal(100, At(page, 3, 1, 2));
        }

        [Fact]
        public void MonochromeFilmWeighsEachHue()
        {
            ImGearRasterPage page = MakePage(2, 1, ImGearColorSpaceIDs.RGB, (x, y, c) => x == 0 ? (c == 0 ? 200 : 0) : (c == 2 ? 200 : 0));
            ImGearEffects.MonochromeFilm(page, ImGearMonochromeFilmPreset.KodakTriX);
            // Red takes the preset's first weight (0.38), blue its fifth (0.68).
            Assert.Equal(76, At(page, 0, 0));
            Assert.Equal(76, At(page, 0, 0, 2));
            Assert.Equal(136, At(page, 1, 0));
        }

        [Fact]
        public void HighDensityRangeLiftsTheShadows()
        {
            ImGearRasterPage page = MakePage(4, 4, ImGearColorSpaceIDs.RGB, (x, y, c) => x < 2 ? 20 : 235);
            ImGearEffects.HighDensityRangeEffect(page, 0, 0.3, 0.5, 0, 0.3, 0.5, 0, 0.5, 1);
            Assert.Equal(65, At(page, 0, 0));
            Assert.Equal(255, At(page, 3, 3));
        }

        [Fact]
        public void RipplesMovePixelsByTheirProfileOrMap()
        {
            // A constant x profile moves every pixel by the depth: each takes the pixel two to its right, the edge repeating.
            ImGearRasterPage page = MakePage(8, 2, ImGearColorSpaceIDs.Gy, (x, y, c) => 10 * x);
            ImGearEffects.RippleFreeHand(page, 2f, new float[] { 1f, 1f }, new float[] { 0f, 0f }, 4, 0, 4, 0, 0f, 0f);
            Assert.Equal(new[] { 20, 70, 70 }, new[] { At(page, 0, 1), At(page, 5, 1), At(page, 7, 0) });

            // A map rising by 16 a column (127 its zero) moves column x by its gradient, 32, times (16x - 0) / 256: 2x.
            page = MakePage(8, 1, ImGearColorSpaceIDs.Gy, (x, y, c) => 10 * x);
            ImGearRasterPage map = MakePage(8, 1, ImGearColorSpaceIDs.Gy, (x, y, c) => 127 + 16 * x);
            ImGearEffects.RippleTexture(page, map, 1f, 1f, 0, 0, 0f, false);
            Assert.Equal(new[] { 0, 30, 60, 70 }, new[] { At(page, 0, 0), At(page, 1, 0), At(page, 2, 0), At(page, 3, 0) });
        }

        [Fact]
        public void RippleTextureScalesA32BitMapToItsDepth()
        {
            // The 8-bit map above at 32 bits: rising by 2^28 a column from its zero, 2^31 - 1, it moves column x by 2x too.
            ImGearRasterPage page = MakePage(8, 1, ImGearColorSpaceIDs.Gy, (x, y, c) => 10 * x);
            ImGearRasterPage map = new ImGearRasterPage(8, 1, new ImGearColorSpace(ImGearColorSpaceIDs.Gy), new[] { 32 }, true);
            ImGearArrayRef raster = map.DIB.GetRaster(0);
            for (int x = 0; x < 8; x++)
            {
                ((int[])raster.Content)[raster.Offset + x] = unchecked((int)(int.MaxValue + (uint)x * (1u << 28)));
            }
            ImGearEffects.RippleTexture(page, map, 1f, 1f, 0, 0, 0f, false);
            Assert.Equal(new[] { 0, 30, 60, 70 }, new[] { At(page, 0, 0), At(page, 1, 0), At(page, 2, 0), At(page, 3, 0) });
        }

        [Fact]
        public void RadialLightTakesANegativePhaseAsThePhaseAPeriodOn()
        {
            // A period of 4 samples, 0, 1/3, 2/3, 1; phase -pi starts half way, as pi does: 1 + wave / 2 times 100.
            ImGearRasterPage page = MakePage(4, 1, ImGearColorSpaceIDs.Gy, (x, y, c) => 100);
            ImGearEffects.FreeRadialLight(page, new ImGearPoint(0, 0), new float[] { 0f, 1f }, new float[] { 0.5f }, 0.25f, (float)-Math.PI, 0f);
            Assert.Equal(new[] { 133, 150, 100 }, new[] { At(page, 0, 0), At(page, 1, 0), At(page, 2, 0) });
        }

        [Fact]
        public void RippleFreeHandFoldsANegativePhaseIntoItsPeriod()
        {
            // A phase of -1 on a period of 4 is the phase 3.
            ImGearRasterPage page = MakePage(8, 2, ImGearColorSpaceIDs.Gy, (x, y, c) => 10 * x);
            ImGearRasterPage same = MakePage(8, 2, ImGearColorSpaceIDs.Gy, (x, y, c) => 10 * x);
            ImGearEffects.RippleFreeHand(page, 2f, new float[] { 0f, 1f }, new float[] { 0f, 0f }, 4, -1, 4, 0, 0f, 0f);
            ImGearEffects.RippleFreeHand(same, 2f, new float[] { 0f, 1f }, new float[] { 0f, 0f }, 4, 3, 4, 0, 0f, 0f);
            Assert.Equal(new[] { At(same, 0, 0), At(same, 1, 0), At(same, 2, 0), At(same, 3, 0) }, new[] { At(page, 0, 0), At(page, 1, 0), At(page, 2, 0), At(page, 3, 0) });
        }

        [Fact]
        public void SpotlightLightsItsConeAndDarkensTheRest()
        {
            ImGearRasterPage page = MakePage(9, 9, ImGearColorSpaceIDs.RGB, (x, y, c) => 100);
            ImGearSpotlight light = new ImGearSpotlight();
            ImGearPixel white = new ImGearPixel(3, 8);
            white[0] = 255; white[1] = 255; white[2] = 255;
            light.Color = white;
            light.OpeningAngle = 0.5;
            light.Radius = 3;
            light.Position = new ImGearPoint(4, 4);
            light.BrightnessFactor = 1;
            ImGearEffects.Spotlights(page, new[] { light }, 0.5);
            // Outside the cone: 100 * 0.5. Inside it the light (255 / 256) is added: (100 + 128) * 1.496 - 128.
            Assert.Equal(50, At(page, 4, 6));
            Assert.Equal(213, At(page, 4, 1, 2));
            Assert.Equal(50, At(page, 0, 1));
        }

        [Fact]
        public void HotWaxTintsByTheWaxColour()
        {
            ImGearRasterPage page = MakePage(6, 6, ImGearColorSpaceIDs.RGB, (x, y, c) => x < 3 ? 200 : 50);
            ImGearPixel wax = new ImGearPixel(3, 8);
            wax[0] = 255; wax[1] = 128; wax[2] = 0;
            ImGearEffects.HotWax(page, wax);
            Assert.Equal(new[] { 188, 94, 0 }, new[] { At(page, 0, 2), At(page, 0, 2, 1), At(page, 0, 2, 2) });
            Assert.True(At(page, 5, 2) < At(page, 0, 2));
        }

        [Fact]
        public void WarpsMagnifyShrinkAndWaveAboutTheirCenter()
        {
            Func<ImGearRasterPage> ramp = () => MakePage(17, 3, ImGearColorSpaceIDs.Gy, (x, y, c) => 10 * x);
            ImGearRasterPage page = ramp();
            ImGearEffects.WarpSphere(page, new ImGearPoint(8, 1), 6, 3, false, new ImGearPixel(1, 8));
            // A raised sphere takes its pixels from nearer the center, a sunken one from farther; the rest stays.
            Assert.Equal(new[] { 20, 80, 80, 80, 140 }, new[] { At(page, 2, 1), At(page, 6, 1), At(page, 8, 1), At(page, 10, 1), At(page, 14, 1) });
            page = ramp();
            ImGearEffects.WarpSphere(page, new ImGearPoint(8, 1), 6, -3, false, new ImGearPixel(1, 8));
            Assert.Equal(new[] { 50, 80, 110 }, new[] { At(page, 6, 1), At(page, 8, 1), At(page, 10, 1) });

            // A vertical wave moves pixels along the row; those moved from outside the page take the fill pixel.
            page = ramp();
            ImGearEffects.DirectionalWave(page, (float)(Math.PI / 2), 0.01f, 0.25f, 0f, 0f, false, new ImGearPixel(1, 8));
            Assert.Equal(new[] { 0, 10, 0 }, new[] { At(page, 0, 1), At(page, 1, 1), At(page, 16, 1) });
        }

        [Fact]
        public void SepiaMapsLightnessOntoTheColoursHue()
        {
            ImGearRasterPage page = MakePage(3, 1, ImGearColorSpaceIDs.RGB, (x, y, c) => x * 127);
            ImGearPixel brown = new ImGearPixel(3, 8);
            brown[0] = 112; brown[1] = 66; brown[2] = 20;
            ImGearEffects.Sepia(page, brown);
            // Black stays dark, grey turns brown, white a light cream: red over green over blue.
            Assert.Equal(new[] { 5, 0, 0 }, new[] { At(page, 0, 0), At(page, 0, 0, 1), At(page, 0, 0, 2) });
            Assert.Equal(new[] { 184, 116, 46 }, new[] { At(page, 1, 0), At(page, 1, 0, 1), At(page, 1, 0, 2) });
            Assert.Equal(new[] { 255, 236, 118 }, new[] { At(page, 2, 0), At(page, 2, 0, 1), At(page, 2, 0, 2) });
        }

        [Fact]
        public void WhiteBalanceWarmsTowardATungstenWhite()
        {
            ImGearDoublePoint daylight = new ImGearDoublePoint(0.3127, 0.3290);
            ImGearRasterPage page = MakePage(1, 1, ImGearColorSpaceIDs.RGB, (x, y, c) => 128);
            ImGearEffects.AdjustWhiteBalance(page, daylight, new ImGearDoublePoint(0.4476, 0.4074));
            Assert.Equal(new[] { 170, 117, 64 }, new[] { At(page, 0, 0), At(page, 0, 0, 1), At(page, 0, 0, 2) });

            // The same white on both sides leaves the pixels as they were.
            page = MakePage(1, 1, ImGearColorSpaceIDs.RGB, (x, y, c) => 128);
            ImGearEffects.AdjustWhiteBalance(page, daylight, daylight);
            Assert.Equal(new[] { 128, 128, 128 }, new[] { At(page, 0, 0), At(page, 0, 0, 1), At(page, 0, 0, 2) });
        }

        [Fact]
        public void PerspectiveMapsThePageOntoItsCorners()
        {
            ImGearRasterPage page = MakePage(8, 8, ImGearColorSpaceIDs.Gy, (x, y, c) => 10 * x + y);
            ImGearPixel fill = new ImGearPixel(1, 8);
            fill[0] = 255;
            ImGearEffects.Perspective(page, new ImGearPoint(0, 0), new ImGearPoint(3, 0), new ImGearPoint(0, 3), new ImGearPoint(3, 3), fill);
            // The whole page shrinks into the top-left square, its corners onto the corners; the rest takes the fill.
            Assert.Equal(new[] { 0, 70, 77, 7 }, new[] { At(page, 0, 0), At(page, 3, 0), At(page, 3, 3), At(page, 0, 3) });
            Assert.Equal(new[] { 255, 255 }, new[] { At(page, 4, 0), At(page, 0, 7) });
        }

        [Fact]
        public void PerspectiveWithoutAFillPixelFillsWithZero()
        {
            ImGearRasterPage page = MakePage(8, 8, ImGearColorSpaceIDs.Gy, (x, y, c) => 10 * x + y);
            ImGearEffects.Perspective(page, new ImGearPoint(0, 0), new ImGearPoint(3, 0), new ImGearPoint(0, 3), new ImGearPoint(3, 3), null);
            Assert.Equal(new[] { 77, 0, 0 }, new[] { At(page, 3, 3), At(page, 4, 0), At(page, 0, 7) });
        }

        [Fact]
        public void BoostSpreadsColourAndContrastAndKeepsStrengthAtLeastOne()
        {
            ImGearRasterPage page = MakePage(1, 1, ImGearColorSpaceIDs.RGB, (x, y, c) => 100 + 28 * c);
            ImGearEffects.Boost(page, 1.5);
            // Grey 128: red 100 -> 86 by colour, 65 by contrast; blue 156 -> 170 -> 191.
            Assert.Equal(new[] { 65, 128, 191 }, new[] { At(page, 0, 0), At(page, 0, 0, 1), At(page, 0, 0, 2) });

            page = MakePage(1, 1, ImGearColorSpaceIDs.RGB, (x, y, c) => 100 + 28 * c);
            ImGearEffects.Boost(page, 0.5);
            Assert.Equal(new[] { 100, 128, 156 }, new[] { At(page, 0, 0), At(page, 0, 0, 1), At(page, 0, 0, 2) });
        }

        [Fact]
        public void SolarizeTurnsRoundWhatLiesAboveTheThreshold()
        {
            ImGearRasterPage page = MakePage(4, 1, ImGearColorSpaceIDs.Gy, (x, y, c) => new[] { 0, 100, 200, 255 }[x]);
            ImGearEffects.Solarize(page, 128);
            Assert.Equal(new[] { 0, 100, 55, 0 }, new[] { At(page, 0, 0), At(page, 1, 0), At(page, 2, 0), At(page, 3, 0) });
        }

        private sealed class Halver : IImGearPixelProcessor
        {
            public void ProcessPixel(ImGearPixel pixel)
            {
                pixel[0] = pixel[0] / 2;
            }
        }

        [Fact]
        public void ProcessAreaHandsTheRegionsPixelsToTheProcessor()
        {
            ImGearRasterPage page = MakePage(4, 4, ImGearColorSpaceIDs.Gy, (x, y, c) => 100);
            page.ROI = new ImGearROIRectangle(1, 1, 2, 2);
            ImGearEffects.ProcessArea(page, new Halver());
            Assert.Equal(new[] { 50, 50, 100, 100 }, new[] { At(page, 1, 1), At(page, 2, 2), At(page, 0, 0), At(page, 3, 2) });
        }

        [Fact]
        public void DetectAreaMarksTheConnectedPixelsWithinTheThreshold()
        {
            ImGearRasterPage page = MakePage(6, 5, ImGearColorSpaceIDs.Gy, (x, y, c) => x >= 1 && x <= 3 && y >= 1 && y <= 2 ? 20 + x : 200);
            ImGearPixel start = new ImGearPixel(1, 8);
            start[0] = 20;
            ImGearEffects.DetectArea(page, new ImGearPoint(2, 1), new ImGearPixelCheckerThreshold(start, 10));
            ImGearRectangle bounds = page.ROI.BoundRectangle;
            Assert.Equal(new[] { 1, 1, 3, 2 }, new[] { bounds.Left, bounds.Top, bounds.Width, bounds.Height });
            Assert.True(page.ROI.PointInRegion(3, 2));
            Assert.False(page.ROI.PointInRegion(4, 1));
        }

        [Fact]
        public void VignetteFillsOutsideTheShapeFadingOverItsSmoothWidth()
        {
            ImGearRasterPage page = MakePage(9, 9, ImGearColorSpaceIDs.RGB, (x, y, c) => 100);
            ImGearEllipse circle = new ImGearEllipse();
            circle.LeftTop = new ImGearPoint(2, 2);
            circle.RightBottom = new ImGearPoint(6, 6);
            ImGearPixel red = new ImGearPixel(3, 8);
            red[0] = 255;
            ImGearEffects.Vignette(page, circle, 2, 0.5, red, false);
            // Inside kept; one pixel beyond the edge half way to red; two and more pixels out all red.
            Assert.Equal(new[] { 100, 100, 177, 50, 255, 0 }, new[] { At(page, 4, 4), At(page, 4, 4, 1), At(page, 4, 7), At(page, 4, 7, 1), At(page, 0, 0), At(page, 0, 0, 1) });
        }

        [Fact]
        public void NightVisionTintsByTheInnerColourAndDarkensOutsideTheOutline()
        {
            ImGearRasterPage page = MakePage(20, 20, ImGearColorSpaceIDs.RGB, (x, y, c) => 100);
            ImGearEffects.NightVision(page, ImGearNightVisionPresets.LEARectangle, 0, 0);
            // Grey level from the outer colour's weights, times the inner colour; outside the rectangle at 0.35 of it.
            Assert.Equal(new[] { 48, 61, 86 }, new[] { At(page, 10, 10), At(page, 10, 10, 1), At(page, 10, 10, 2) });
            Assert.Equal(new[] { 16, 21, 30 }, new[] { At(page, 0, 0), At(page, 0, 0, 1), At(page, 0, 0, 2) });
        }

        [Fact]
        public void ToyCameraDesaturatesAndDarkensBeyondItsVignette()
        {
            ImGearRasterPage page = MakePage(20, 20, ImGearColorSpaceIDs.RGB, (x, y, c) => 200 - 100 * c);
            ImGearEffects.ToyCamera(page, 4, 0, 0.5, 1, 0, 0.5, 0);
            // Half way to the grey level inside the circle, and half as bright again outside it.
            Assert.Equal(new[] { 150, 100, 50 }, new[] { At(page, 10, 10), At(page, 10, 10, 1), At(page, 10, 10, 2) });
            Assert.Equal(new[] { 75, 50, 25 }, new[] { At(page, 0, 0), At(page, 0, 0, 1), At(page, 0, 0, 2) });
        }

        [Fact]
        public void LensFlareLightsItsCentreAndGhostsAlongItsAxis()
        {
            ImGearRasterPage page = MakePage(160, 120, ImGearColorSpaceIDs.RGB, (x, y, c) => 50);
            ImGearEffects.LensFlare(page, new ImGearPoint(40, 30), 1, 1, ImGearLensFlareType.FixedFocusLens);
            // The glow saturates its centre and fades out; a ghost lies on the line through the page's
            // middle at one and a half times the way; the corner away from that line is left.
            Assert.Equal(255, At(page, 40, 30));
            Assert.InRange(At(page, 40, 10), 60, 120);
            Assert.True(At(page, 100, 75) > 50);
            Assert.Equal(50, At(page, 159, 0));
        }

        [Fact]
        public void LensFlareAtThePageCentreTakesTheHorizontalAxis()
        {
            ImGearRasterPage page = MakePage(160, 120, ImGearColorSpaceIDs.RGB, (x, y, c) => 50);
            // The hexagonal preset orients its hexagons by the way to the centre, which is none here.
            ImGearEffects.LensFlare(page, new ImGearPoint(80, 60), 1, 1, ImGearLensFlareType.SingleLens35);
            Assert.Equal(255, At(page, 80, 60));
        }

        [Fact]
        public void AgingPullsColourToGreyAndShiftsItsTint()
        {
            ImGearRasterPage page = MakePage(8, 4, ImGearColorSpaceIDs.RGB, (x, y, c) => 200 - 100 * c);
            ImGearEffects.Aging(page, 0.5, 0, 1, 0, 0, new double[] { 0.1, 0, 0 });
            // Half way to the grey level 100, then a tenth of full scale added to red.
            Assert.Equal(new[] { 175, 100, 50 }, new[] { At(page, 5, 2), At(page, 5, 2, 1), At(page, 5, 2, 2) });
        }

        [Fact]
        public void AgingKeepsToARectangleAwayFromTheLeftEdge()
        {
            ImGearRasterPage page = MakePage(8, 4, ImGearColorSpaceIDs.RGB, (x, y, c) => 200 - 100 * c);
            page.ROI = new ImGearROIRectangle(2, 1, 4, 2);
            ImGearEffects.Aging(page, 0.5, 0, 1, 0, 0, new double[] { 0.1, 0, 0 });
            Assert.Equal(new[] { 175, 100, 50 }, new[] { At(page, 5, 2), At(page, 5, 2, 1), At(page, 5, 2, 2) });
            Assert.Equal(new[] { 200, 100, 0 }, new[] { At(page, 6, 2), At(page, 6, 2, 1), At(page, 6, 2, 2) });
        }

        [Fact]
        public void FragmentSpreadsAPixelIntoFourShiftedCopies()
        {
            ImGearRasterPage page = MakePage(9, 3, ImGearColorSpaceIDs.Gy, (x, y, c) => x == 4 && y == 1 ? 200 : 0);
            ImGearEffects.Fragment(page, 1);
            Assert.Equal(new[] { 0, 50, 50, 50, 50, 0 }, new[] { At(page, 4, 1), At(page, 3, 1), At(page, 5, 1), At(page, 4, 0), At(page, 4, 2), At(page, 2, 1) });
        }

        [Fact]
        public void DuotonePlacesEachPixelBetweenItsTwoColoursByIntensity()
        {
            ImGearRasterPage page = MakePage(3, 1, ImGearColorSpaceIDs.RGB, (x, y, c) => new[] { 0, 102, 255 }[x]);
            ImGearPixel navy = new ImGearPixel(3, 8);
            navy[2] = 128;
            ImGearPixel yellow = new ImGearPixel(3, 8);
            yellow[0] = 255;
            yellow[1] = 255;
            ImGearEffects.Duotone(page, navy, yellow);
            Assert.Equal(new[] { 0, 0, 128, 102, 102, 77, 255, 255, 0 }, new[] { At(page, 0, 0), At(page, 0, 0, 1), At(page, 0, 0, 2), At(page, 1, 0), At(page, 1, 0, 1), At(page, 1, 0, 2), At(page, 2, 0), At(page, 2, 0, 1), At(page, 2, 0, 2) });
        }

        [Fact]
        public void RemoveChromaticAberrationScalesRedAboutTheCentre()
        {
            ImGearRasterPage page = MakePage(21, 3, ImGearColorSpaceIDs.RGB, (x, y, c) => 10 * x);
            ImGearEffects.RemoveChromaticAberration(page, 1.05, 1.0, new ImGearPoint(10, 1));
            // Red at x = 20 is read 10 / 1.05 from the centre; green and blue stay.
            Assert.Equal(new[] { 195, 200, 200, 100 }, new[] { At(page, 20, 1), At(page, 20, 1, 1), At(page, 20, 1, 2), At(page, 10, 1) });
        }

        [Fact]
        public void SpatterCopiesEachPixelFromNearbyWithinItsRow()
        {
            ImGearRasterPage page = MakePage(21, 40, ImGearColorSpaceIDs.Gy, (x, y, c) => x == 10 ? 200 : 0);
            ImGearEffects.Spatter(page, 1, 0, 0);
            int moved = 0;
            for (int y = 0; y < 40; y++)
            {
                for (int x = 0; x < 21; x++)
                {
                    // Only whole pixels of the row are copied, from a few pixels away at most.
                    Assert.Contains(At(page, x, y), new[] { 0, 200 });
                    Assert.True(At(page, x, y) == 0 || Math.Abs(x - 10) <= 5);
                    moved += x != 10 && At(page, x, y) == 200 ? 1 : 0;
                }
            }
            Assert.True(moved > 0);

            // A bitonal page goes through its rows' runs: its ink column spreads the same way.
            ImGearRasterPage bitonal = MakePage(21, 40, ImGearColorSpaceIDs.Gy, (x, y, c) => x == 10 ? 0 : 1, 1);
            ImGearEffects.Spatter(bitonal, 1, 0, 0);
            int ink = 0;
            for (int y = 0; y < 40; y++)
            {
                for (int x = 0; x < 21; x++)
                {
                    Assert.True(At(bitonal, x, y) == 1 || Math.Abs(x - 10) <= 5);
                    ink += At(bitonal, x, y) == 0 ? 1 : 0;
                }
            }
            Assert.InRange(ink, 1, 40 * 11);
        }

        [Fact]
        public void SpatterOfABitonalPageLeavesWhatLiesOutsideItsRectangle()
        {
            ImGearRasterPage bitonal = MakePage(21, 4, ImGearColorSpaceIDs.Gy, (x, y, c) => x == 10 ? 0 : 1, 1);
            bitonal.ROI = new ImGearROIRectangle(0, 1, 5, 2);
            ImGearEffects.Spatter(bitonal, 1, 0, 0);
            // Only the white columns 0 to 4 of rows 1 and 2 are spattered; the ink column stays whole.
            Assert.Equal(new[] { 0, 0, 0, 0, 1, 1 }, new[] { At(bitonal, 10, 0), At(bitonal, 10, 1), At(bitonal, 10, 2), At(bitonal, 10, 3), At(bitonal, 11, 1), At(bitonal, 2, 1) });
        }

        [Fact]
        public void DropShadowGrowsThePageAndShadesItsFarSides()
        {
            ImGearRasterPage page = MakePage(8, 8, ImGearColorSpaceIDs.RGB, (x, y, c) => x >= 2 && x < 5 && y >= 2 && y < 5 ? 200 : 100);
            ImGearPixel inside = new ImGearPixel(3, 8);
            ImGearPixel outside = new ImGearPixel(3, 8);
            for (int c = 0; c < 3; c++)
            {
                outside[c] = 255;
            }
            ImGearEffects.DropShadow(page, 2, 2, 45, inside, outside);
            // The page, moved in by one, gets a shadow fading from the inside to the outside colour on its right and bottom.
            Assert.Equal(new[] { 12, 12 }, new[] { page.DIB.Width, page.DIB.Height });
            Assert.Equal(new[] { 255, 100, 200, 66, 188 }, new[] { At(page, 0, 0), At(page, 1, 1), At(page, 3, 3), At(page, 9, 5), At(page, 10, 5) });
        }

        [Fact]
        public void PointillistPaintsPointsOfTheBrush()
        {
            ImGearRasterPage page = MakePage(8, 8, ImGearColorSpaceIDs.RGB, (x, y, c) => x < 4 ? 200 : 50);
            ImGearPixel background = new ImGearPixel(3, 8);
            for (int c = 0; c < 3; c++)
            {
                background[c] = 255;
            }
            ImGearEffects.Pointillist(page, 2, ImGearBrushType.CIRCLE, 0, background);
            Assert.Equal(new[] { 200, 50, 255, 50 }, new[] { At(page, 0, 0), At(page, 7, 7), At(page, 1, 3), At(page, 2, 2) });
        }
    }
}
