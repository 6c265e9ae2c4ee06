/*
 * Converts one deserialized NotateXpress XML annotation layer into an ImageGear ART mark and wraps
 * it in a MarkEntry that uses image coordinates. TryCreateMark stores the source object and calls
 * CreateMark, which picks a per-shape builder by the runtime type's simple name; every builder
 * casts the stored source, copies geometry, colors, pens, fonts and visibility, and records the
 * layer's Selected flag. The caller reads the Mark and Selected properties after each call, so
 * they describe only the most recent conversion. ImageDecodePassword and the two resolutions must
 * be set before TryCreateMark: text-bearing and image layers read the password, and rulers read
 * the resolutions. A small event-args class carries a new ART page together with an IgnorePage
 * flag that can be raised but not lowered.
 */
using System;

using ARTCoordinatesType = ImageGear.ART.ImGearARTCoordinatesType;
using ARTBorder = ImageGear.ART.ImGearARTBorder;
using ARTMark = ImageGear.ART.ImGearARTMark;
using ARTRectangle = ImageGear.ART.ImGearARTRectangle;
using ARTText = ImageGear.ART.ImGearARTText;
using ARTPopupText = ImageGear.ART.ImGearARTPopupText;
using ARTThickness = ImageGear.ART.ImGearARTThickness;
using ARTLine = ImageGear.ART.ImGearARTLine;
using ARTPolyline = ImageGear.ART.ImGearARTPolyline;
using ARTEllipse = ImageGear.ART.ImGearARTEllipse;
using ARTPolygon = ImageGear.ART.ImGearARTPolygon;
using ARTFillRule = ImageGear.ART.ImGearARTFillRule;
using ARTRuler = ImageGear.ART.ImGearARTRuler;
using ARTMeasurementUnit = ImageGear.ART.ImGearARTMeasurementUnit;
using ARTImage = ImageGear.ART.ImGearARTImage;
using ARTProtractor = ImageGear.ART.ImGearARTProtractor;

using NXML = ImageGear.ART.NotateXpress.Xml;
using LowLevelCore = ImageGear.Core;

namespace AnnotationConversion
{
    internal class AnnotationMarkConverter 
    {
        /// <summary>
        /// Source object of the conversion in progress; TryCreateMark replaces it on every call,
        /// and each Create method casts it to the layer type that CreateMark matched.
        /// </summary>
        private object source;
        /// <summary>
        /// Set by whichever builder runs, or cleared by CreateMark when the type name is not
        /// recognized, so it always reflects the last TryCreateMark call that returned normally.
        /// </summary>
        bool selected;
        MarkEntry mark;
        /// <summary>
        /// When non-empty, text, stamp and note strings are decrypted with it, and it is passed
        /// along when an image layer's raster data is loaded.
        /// </summary>
        String imageDecodePassword;
        /// <summary>
        /// Horizontal resolution used to scale ruler aspect denominators; zero or negative values
        /// leave the unit's own ratio unchanged.
        /// </summary>
        int resolutionX;
        int resolutionY;

        internal bool Selected 
        {
            get
            {
                return selected;
            }
        }

        internal MarkEntry Mark 
        {
            get
            {
                return mark;
            }
        }

        internal String ImageDecodePassword 
        {
            get
            {
                return imageDecodePassword;
            }

            set
            {
                imageDecodePassword = value;
            }
        }

        /// <summary>
        /// Read only by ApplyRulerMeasurement, so it affects ruler marks alone.
        /// </summary>
        internal int ResolutionX 
        {
            get
            {
                return resolutionX;
            }

            set
            {
                resolutionX = value;
            }
        }

        internal int ResolutionY 
        {
            get
            {
                return resolutionY;
            }

            set
            {
                resolutionY = value;
            }
        }

        /// <summary>
        /// Returns true and sets Mark when the source's type name is one of the handled layer
        /// kinds; otherwise it returns false and Mark stays null because it is cleared first. The
        /// markId is stored unchanged in the resulting MarkEntry.
        /// </summary>
        internal bool TryCreateMark(object source, int markId) 
        {
            this.source = source;

            // Cleared before conversion so that a failed call does not leave the previous call's
            // mark visible through the Mark property.
            mark = null;

            ARTMark created = CreateMark();

            if (created != null)
            {
                created.Attach(null);
                mark = new MarkEntry(created, ARTCoordinatesType.IMAGE_COORD, markId);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Dispatches on the exact simple class name, not on a type test, so a derived class or a
        /// type with any other name falls through to null. Each case returns its builder's result
        /// directly, which means the selected flag is set inside that builder.
        /// </summary>
        ARTMark CreateMark() 
        {
            String typeName = source.GetType().Name;

            switch (typeName) 
            {
                case "NotateXpressAnnotationsPageLayerRectangle": return CreateRectangle();
                case "NotateXpressAnnotationsPageLayerBlockHighlight": return CreateBlockHighlight();
                case "NotateXpressAnnotationsPageLayerEllipse": return CreateEllipse();
                case "NotateXpressAnnotationsPageLayerPolygon": return CreatePolygon();
                case "NotateXpressAnnotationsPageLayerPolyLine": return CreatePolyline();
                case "NotateXpressAnnotationsPageLayerFreehand": return CreateFreehand();
                case "NotateXpressAnnotationsPageLayerLine": return CreateLine();
                case "NotateXpressAnnotationsPageLayerText": return CreateText();
                case "NotateXpressAnnotationsPageLayerStamp": return CreateStamp();
                case "NotateXpressAnnotationsPageLayerNote": return CreateNote();
                case "NotateXpressAnnotationsPageLayerRuler": return CreateRuler();
                case "NotateXpressAnnotationsPageLayerImage": return CreateImage();
                case "NotateXpressAnnotationsPageLayerProtractor": return CreateProtractor();
            }
            
            selected = false;

            return null;
        }

        ARTMark CreateRectangle() 
        {
            // The cast cannot fail here because CreateMark chose this builder from the same
            // object's type name.
            NXML::NotateXpressAnnotationsPageLayerRectangle layer = (NXML::NotateXpressAnnotationsPageLayerRectangle)source;

            String colorText = layer.FillColor;
            LowLevelCore::IImGearRGBQuad color = NotateConverter.ParseColor(colorText);

            // Uses the first two BoundingRectangle entries as opposite corners, so the array needs
            // at least two items; the double coordinates are truncated toward zero, e.g. 10.7
            // becomes 10 and -0.5 becomes 0.
            LowLevelCore::ImGearRectangle bounds = new LowLevelCore.ImGearRectangle(new LowLevelCore.ImGearPoint((int)layer.BoundingRectangle[0].X, (int)layer.BoundingRectangle[0].Y),
                                                     new LowLevelCore.ImGearPoint((int)layer.BoundingRectangle[1].X, (int)layer.BoundingRectangle[1].Y));
            ARTRectangle result = new ARTRectangle((LowLevelCore.IImGearRectangle)bounds, color);

            result.Border = NotateConverter.CreateBorder(layer.PenColor, layer.PenWidth);
            result.Opacity = NotateConverter.GetBackOpacity(layer.BackStyle);

            // Runs after the opacity is set so that a transparent layer keeps its border but ends
            // up with no fill color at all.
            if (layer.BackStyle == NXML.BackStyle.Transparent) 
            {
                result.FillColor = null;
            }

            result.Visible = layer.Visible;

            selected = layer.Selected;

            return result;
        }

        /// <summary>
        /// Builds a plain ART rectangle with no border, whatever the layer's pen settings are.
        /// </summary>
        ARTMark CreateBlockHighlight() 
        {
            NXML::NotateXpressAnnotationsPageLayerBlockHighlight layer = (NXML::NotateXpressAnnotationsPageLayerBlockHighlight)source;

            String colorText = layer.FillColor;
            LowLevelCore::IImGearRGBQuad color = NotateConverter.ParseColor(colorText);

            LowLevelCore::ImGearRectangle bounds = new LowLevelCore.ImGearRectangle(new LowLevelCore.ImGearPoint((int)layer.BoundingRectangle[0].X, (int)layer.BoundingRectangle[0].Y),
                                                     new LowLevelCore.ImGearPoint((int)layer.BoundingRectangle[1].X, (int)layer.BoundingRectangle[1].Y));
            ARTRectangle result = new ARTRectangle((LowLevelCore.IImGearRectangle)bounds, color);

            // Always uses the translucent opacity and ignores the layer's own back style.
            result.Opacity = NotateConverter.GetBackOpacity(NXML::BackStyle.Translucent);

            result.Visible = layer.Visible;

            selected = layer.Selected;

            return result;
        }

        ARTMark CreateEllipse() 
        {
            NXML::NotateXpressAnnotationsPageLayerEllipse layer = (NXML::NotateXpressAnnotationsPageLayerEllipse)source;

            String colorText = layer.FillColor;
            LowLevelCore::IImGearRGBQuad color = NotateConverter.ParseColor(colorText);

            LowLevelCore::ImGearRectangle bounds = new LowLevelCore.ImGearRectangle(new LowLevelCore.ImGearPoint((int)layer.BoundingRectangle[0].X, (int)layer.BoundingRectangle[0].Y),
                                                     new LowLevelCore.ImGearPoint((int)layer.BoundingRectangle[1].X, (int)layer.BoundingRectangle[1].Y));
            ARTEllipse result = new ARTEllipse((LowLevelCore.IImGearRectangle)bounds, color);

            result.Border = NotateConverter.CreateBorder(layer.PenColor, layer.PenWidth);
            result.Opacity = NotateConverter.GetBackOpacity(layer.BackStyle);

            if (layer.BackStyle == NXML::BackStyle.Transparent) 
            {
                result.FillColor = null;
            }

            result.Visible = layer.Visible;

            selected = layer.Selected;

            return result;
        }

        /// <summary>
        /// Copies every point in order; the point count is not checked here, so the result has
        /// exactly as many vertices as the source layer.
        /// </summary>
        ARTMark CreatePolygon() 
        {
            NXML::NotateXpressAnnotationsPageLayerPolygon layer = (NXML::NotateXpressAnnotationsPageLayerPolygon)source;

            String colorText = layer.FillColor;
            LowLevelCore::IImGearRGBQuad color = NotateConverter.ParseColor(colorText);

            LowLevelCore::ImGearPoint[] points = new LowLevelCore.ImGearPoint[layer.Points.Length];
            int index = 0;
            // The index runs alongside the foreach so that the array, which is sized to
            // Points.Length, is filled from slot 0 up to the last slot.
            foreach (NXML::NotateXpressPointType point in layer.Points) 
            {
                points[index++] = new LowLevelCore.ImGearPoint((int)point.X, (int)point.Y);
            }

            ARTPolygon result = new ARTPolygon(points, color);

            result.Border = NotateConverter.CreateBorder(layer.PenColor, layer.PenWidth);
            result.Opacity = NotateConverter.GetBackOpacity(layer.BackStyle);
            result.FillRule = ARTFillRule.NonZero;

            if (layer.BackStyle == NXML::BackStyle.Transparent) 
            {
                result.FillColor = null;
            }

            result.Visible = layer.Visible;

            selected = layer.Selected;

            return result;
        }

        /// <summary>
        /// Unlike the filled shapes, this takes its color from the pen, because a polyline has no
        /// fill; the same color is reused for the head fill.
        /// </summary>
        ARTMark CreatePolyline() 
        {
            NXML::NotateXpressAnnotationsPageLayerPolyLine layer = (NXML::NotateXpressAnnotationsPageLayerPolyLine)source;
            
            String colorText = layer.PenColor;
            LowLevelCore::IImGearRGBQuad color = NotateConverter.ParseColor(colorText);

            LowLevelCore::ImGearPoint[] points = new LowLevelCore.ImGearPoint[layer.Points.Length];
            int index = 0;
            foreach (NXML::NotateXpressPointType point in layer.Points) 
            {
                points[index++] = new LowLevelCore.ImGearPoint((int)point.X, (int)point.Y);
            }

            ARTPolyline result = new ARTPolyline(points, color);

            result.Width = NotateConverter.ParseIntOrDefault(layer.PenWidth);
            result.Style = NotateConverter.ConvertPenStyle(layer.PenStyle);
            result.Opacity = NotateConverter.GetPenFillOpacity(layer.PenFillStyle);
            result.HeadFillColor = color;
            result.Visible = layer.Visible;

            selected = layer.Selected;
            
            return result;
        }

        /// <summary>
        /// Produces the same ART polyline type as CreatePolyline with identical settings, so
        /// freehand strokes become ordinary polylines made of their sampled points.
        /// </summary>
        ARTMark CreateFreehand() 
        {
            NXML::NotateXpressAnnotationsPageLayerFreehand layer = (NXML::NotateXpressAnnotationsPageLayerFreehand)source;
            
            LowLevelCore::IImGearRGBQuad color = NotateConverter.ParseColor(layer.PenColor);

            LowLevelCore::ImGearPoint[] points = new LowLevelCore.ImGearPoint[layer.Points.Length];
            int index = 0;
            foreach (NXML::NotateXpressPointType point in layer.Points) 
            {
                points[index++] = new LowLevelCore.ImGearPoint((int)point.X, (int)point.Y);
            }

            ARTPolyline result = new ARTPolyline(points, color);

            result.Width = NotateConverter.ParseIntOrDefault(layer.PenWidth);
            result.Style = NotateConverter.ConvertPenStyle(layer.PenStyle);
            result.Opacity = NotateConverter.GetPenFillOpacity(layer.PenFillStyle);
            result.HeadFillColor = color;
            result.Visible = layer.Visible;

            selected = layer.Selected;

            return result;
        }

        /// <summary>
        /// Only the first two source points are used as the line's endpoints, so a line layer must
        /// provide at least two points or the indexing throws.
        /// </summary>
        ARTMark CreateLine()
        {
            NXML::NotateXpressAnnotationsPageLayerLine layer = (NXML::NotateXpressAnnotationsPageLayerLine)source;
            
            LowLevelCore::IImGearRGBQuad color = NotateConverter.ParseColor(layer.PenColor);

            LowLevelCore::ImGearPoint[] points = new LowLevelCore.ImGearPoint[layer.Points.Length];
            int index = 0;
            foreach (NXML::NotateXpressPointType point in layer.Points) 
            {
                points[index++] = new LowLevelCore.ImGearPoint((int)point.X, (int)point.Y);
            }

            ARTLine result = new ARTLine(points[0], points[1], color);

            int headLength, headAngle;

            // The out variables are reused for both ends, so the start head's angle and length
            // must be copied before the second ConvertLineHead call overwrites them.
            result.StartHeadType = NotateConverter.ConvertLineHead(layer.BeginPointStyle, out headLength, out headAngle);
            result.StartHeadAngle = headAngle;
            result.StartHeadLength = headLength;
            result.HeadFillColor = color;
            result.EndHeadType = NotateConverter.ConvertLineHead(layer.EndPointStyle, out headLength, out headAngle);
            result.EndHeadAngle = headAngle;
            result.EndHeadLength = headLength;
            result.Width = NotateConverter.ParseIntOrDefault(layer.PenWidth);
            result.Style = NotateConverter.ConvertPenStyle(layer.PenStyle);
            result.Opacity = NotateConverter.GetPenFillOpacity(layer.PenFillStyle);
            result.Visible = layer.Visible;

            selected = layer.Selected;

            return result;
        }

        /// <summary>
        /// The bounding box, the text string, the colors and the font settings all come from the
        /// layer, and the decrypted text replaces the layer's TextString in place.
        /// </summary>
        ARTMark CreateText() 
        {
            NXML::NotateXpressAnnotationsPageLayerText layer = (NXML::NotateXpressAnnotationsPageLayerText)source;
            
            String colorText = layer.TextColor;
            LowLevelCore::IImGearRGBQuad color = NotateConverter.ParseColor(colorText);
            LowLevelCore::ImGearRectangle bounds = new LowLevelCore.ImGearRectangle(new LowLevelCore.ImGearPoint((int)layer.BoundingRectangle[0].X, (int)layer.BoundingRectangle[0].Y), new LowLevelCore.ImGearPoint((int)layer.BoundingRectangle[1].X, (int)layer.BoundingRectangle[1].Y));
            
            // The decrypted value is written back into the source layer object, so passing that
            // same object in again would run Decrypt on text that is already plain.
            if (!String.IsNullOrEmpty(ImageDecodePassword)) 
            {
                layer.TextString = LayerPasswordHelper.Decrypt(layer.TextString, ImageDecodePassword);
            }

            ARTText result = new ARTText((LowLevelCore::IImGearRectangle)bounds, layer.TextString, color);

            result.Border = NotateConverter.CreateBorder(layer.PenColor, layer.PenWidth);
            result.Opacity = NotateConverter.GetBackOpacity(layer.BackStyle);
            // The back color is assigned before the transparency check further down, so a
            // transparent back style still ends with a null fill.
            result.FillColor = NotateConverter.ParseColor(layer.BackColor);
            result.AlignmentH = NotateConverter.ConvertJustification(layer.TextJustification);
            result.Orientation = NotateConverter.ConvertOrientation(layer.TextOrientation);

            result.FontName = FontConverter.GetFontFace(layer.Font);
            result.FontSize = FontConverter.GetFontHeight(layer.Font);
            result.FontStyleART = FontConverter.GetFontStyles(layer.Font);
            result.FontDisablePPM = false;

            // Auto-sizing is on only for SizeToContents; any other AutoSize value keeps the
            // bounding box as given.
            result.AutoSize = (layer.AutoSize == NXML::AutoSize.SizeToContents);

            if (layer.BackStyle == NXML::BackStyle.Transparent) 
            {
                result.FillColor = null;
            }

            result.Visible = layer.Visible;

            selected = layer.Selected;
            
            return result;
        }

        /// <summary>
        /// Builds the same ART text mark as CreateText, field for field, from the stamp layer's
        /// text, colors, font and back style.
        /// </summary>
        ARTMark CreateStamp() 
        {
            NXML::NotateXpressAnnotationsPageLayerStamp layer = (NXML::NotateXpressAnnotationsPageLayerStamp)source;
            
            String colorText = layer.TextColor;
            LowLevelCore::IImGearRGBQuad color = NotateConverter.ParseColor(colorText);
            LowLevelCore::ImGearRectangle bounds = new LowLevelCore.ImGearRectangle(new LowLevelCore.ImGearPoint((int)layer.BoundingRectangle[0].X, (int)layer.BoundingRectangle[0].Y), new LowLevelCore.ImGearPoint((int)layer.BoundingRectangle[1].X, (int)layer.BoundingRectangle[1].Y));
            
            if (!String.IsNullOrEmpty(ImageDecodePassword)) 
            {
                layer.TextString = LayerPasswordHelper.Decrypt(layer.TextString, ImageDecodePassword);
            }

            ARTText result = new ARTText((LowLevelCore::IImGearRectangle)bounds, layer.TextString, color);
            result.Border = NotateConverter.CreateBorder(layer.PenColor, layer.PenWidth);
            result.Opacity = NotateConverter.GetBackOpacity(layer.BackStyle);
            result.FillColor = NotateConverter.ParseColor(layer.BackColor);
            result.AlignmentH = NotateConverter.ConvertJustification(layer.TextJustification);
            result.Orientation = NotateConverter.ConvertOrientation(layer.TextOrientation);

            result.FontName = FontConverter.GetFontFace(layer.Font);
            result.FontSize = FontConverter.GetFontHeight(layer.Font);
            result.FontStyleART = FontConverter.GetFontStyles(layer.Font);
            result.FontDisablePPM = false;

            result.AutoSize = (layer.AutoSize == NXML::AutoSize.SizeToContents);

            if (layer.BackStyle == NXML::BackStyle.Transparent) 
            {
                result.FillColor = null;
            }

            result.Visible = layer.Visible;
            
            selected = layer.Selected;
            
            return result;
        }

        /// <summary>
        /// Only the first corner of BoundingRectangle is used; the popup box is a fixed 150 by 100
        /// from it, e.g. a corner at (40, 60) gives (40, 60) to (190, 160), and AutoSize is then
        /// turned on.
        /// </summary>
        ARTMark CreateNote() 
        {
            NXML::NotateXpressAnnotationsPageLayerNote layer = (NXML::NotateXpressAnnotationsPageLayerNote)source;
            
            ARTPopupText result = null;
            
            LowLevelCore::IImGearRGBQuad color = NotateConverter.ParseColor(layer.TextColor);
            LowLevelCore::ImGearRectangle bounds = new LowLevelCore.ImGearRectangle(new LowLevelCore.ImGearPoint((int)layer.BoundingRectangle[0].X, (int)layer.BoundingRectangle[0].Y), new LowLevelCore.ImGearPoint((int)layer.BoundingRectangle[0].X + 150, (int)layer.BoundingRectangle[0].Y + 100));
            
            if (!String.IsNullOrEmpty(ImageDecodePassword)) 
            {
                layer.TextString = LayerPasswordHelper.Decrypt(layer.TextString, ImageDecodePassword);
            }

            result = new ARTPopupText((LowLevelCore::IImGearRectangle)bounds, layer.TextString, color);
            // The border uses a default-constructed RGB quad with width 1 rather than any pen
            // setting from the layer.
            result.Border = new ARTBorder(new LowLevelCore.ImGearRGBQuad(), 1);
            result.FillColor = NotateConverter.ParseColor(layer.BackColor);
            result.AlignmentH = NotateConverter.ConvertJustification(layer.TextJustification);

            result.FontName = FontConverter.GetFontFace(layer.Font);
            result.FontSize = FontConverter.GetFontHeight(layer.Font);
            result.FontStyleART = FontConverter.GetFontStyles(layer.Font);
            result.FontDisablePPM = false;

            result.AutoSize = true;
            result.Padding = new ARTThickness(20);
            result.Visible = layer.Visible;
            
            selected = layer.Selected;
            
            return result;
        }

        /// <summary>
        /// Needs at least two points for the ruler's ends; the numeric settings are strings and are
        /// applied only when they parse.
        /// </summary>
        ARTMark CreateRuler()
        {
            NXML::NotateXpressAnnotationsPageLayerRuler layer = (NXML::NotateXpressAnnotationsPageLayerRuler)source;
            
            String colorText = layer.PenColor;
            LowLevelCore::IImGearRGBQuad color = NotateConverter.ParseColor(colorText);
            ARTRuler result = new ARTRuler(new LowLevelCore.ImGearPoint((int)layer.Points[0].X, (int)layer.Points[0].Y), new LowLevelCore.ImGearPoint((int)layer.Points[1].X, (int)layer.Points[1].Y), color);

            int parsed;

            // The gauge length sets both end-tick lengths together; an empty or unparsable value
            // sets both to 0 instead of leaving the defaults.
            if (!String.IsNullOrEmpty(layer.GaugeLength) && int.TryParse(layer.GaugeLength, out parsed)) 
            {
                result.EndLineLength = parsed;
                result.StartLineLength = parsed;
            }
            else 
            {
                result.EndLineLength = 0;
                result.StartLineLength = 0;
            }

            // A width that is missing or does not parse leaves the ruler at the width its
            // constructor gave it.
            if (!String.IsNullOrEmpty(layer.PenWidth)) 
            {
                if (int.TryParse(layer.PenWidth, out parsed)) 
                {
                    result.Width = parsed;
                }
            }

            // int.TryParse returns false for null or empty text, so no separate emptiness check is
            // needed before the precision is applied.
            if (int.TryParse(layer.Precision, out parsed)) 
            {
                result.Precision = parsed;
            }

            result.Visible = layer.Visible;

            selected = layer.Selected;

            result.Opacity = NotateConverter.GetBackOpacity(layer.BackStyle);

            ApplyRulerMeasurement(result, layer.MeasureChoice, layer.ShowLength, layer.ShowAbbreviations);
            result.FontName = FontConverter.GetFontFace(layer.Font);
            result.FontSize = FontConverter.GetFontHeight(layer.Font);
            result.FontStyleART = FontConverter.GetFontStyles(layer.Font);
            result.FontDisablePPM = false;
            
            return result;
        }

        /// <summary>
        /// Sets the label text and the per-axis aspect ratio from the chosen unit. The label is
        /// either the unit's abbreviation or its plural name, and a positive resolution scales that
        /// axis's denominator.
        /// </summary>
        void ApplyRulerMeasurement(ARTRuler ruler, NXML::Measurement measurement, bool showLength, bool showAbbreviations) 
        {
            ARTMeasurementUnit unit = GetMeasurementUnit(measurement);

            ruler.IsLabelVisible = showLength;

            if (showAbbreviations)
            {
                ruler.Label = unit.Abbreviation;
            }
            else 
            {
                String label = unit.Name;

                // Pluralizes the unit name: Inch gives Inches, Foot gives Feet, Kilometer gives
                // Kilometres, and every other name, Dekameter included, just gets an s added, e.g.
                // Mile becomes Miles.
                switch (label) 
                {
                    case "Dekameter": label += "s"; break;
                    case "Kilometer": label = "Kilometres"; break;
                    case "Inch": label = "Inches"; break;
                    case "Foot": label = "Feet"; break;
                    default: label += "s"; break;
                }

                ruler.Label = label;
            }

            // Both axes start from the unit's own ratio, so an axis whose resolution is not
            // positive keeps it.
            ruler.AspectNumeratorX = unit.AspectNumerator;
            ruler.AspectDenominatorX = unit.AspectDenominator;
            ruler.AspectNumeratorY = unit.AspectNumerator;
            ruler.AspectDenominatorY = unit.AspectDenominator;

            if (ResolutionX > 0) 
            {
                ruler.AspectNumeratorX = unit.AspectNumerator;
                // The denominator is multiplied by the resolution and by 39.37 and then truncated;
                // e.g. with a denominator of 1 and a resolution of 300, the product is about 11811
                // before the cast drops the fraction.
                ruler.AspectDenominatorX = (int)((double)unit.AspectDenominator * ResolutionX * 39.37);
            }

            if (ResolutionY > 0) 
            {
                ruler.AspectNumeratorY = unit.AspectNumerator;
                ruler.AspectDenominatorY = (int)((double)unit.AspectDenominator * ResolutionY * 39.37);
            }
        }

        /// <summary>
        /// Maps each named source unit to the matching ART unit; any value that is not listed falls
        /// back to Pixel.
        /// </summary>
        ARTMeasurementUnit GetMeasurementUnit(NXML.Measurement measurement) 
        {
            switch (measurement) 
            {
                case NXML::Measurement.Inches:  return ARTMeasurementUnit.Inch;
                case NXML::Measurement.Feet:  return ARTMeasurementUnit.Foot;
                case NXML::Measurement.Yards:  return ARTMeasurementUnit.Yard;
                case NXML::Measurement.Miles:  return ARTMeasurementUnit.Mile;
                case NXML::Measurement.Micrometers:  return ARTMeasurementUnit.Micrometer;
                case NXML::Measurement.Millimeters:  return ARTMeasurementUnit.Millimeter;
                case NXML::Measurement.Centimeters:  return ARTMeasurementUnit.Centimeter;
                case NXML::Measurement.Decimeters:  return ARTMeasurementUnit.Decimeter;
                case NXML::Measurement.Meters:  return ARTMeasurementUnit.Meter;
                case NXML::Measurement.Dekameters:  return ARTMeasurementUnit.Dekameter;
                case NXML::Measurement.Kilometers:  return ARTMeasurementUnit.Kilometer;
                case NXML::Measurement.Pixels:  return ARTMeasurementUnit.Pixel;
                case NXML::Measurement.Twips:  return ARTMeasurementUnit.Twip;
            }

            return ARTMeasurementUnit.Pixel;
        }

        /// <summary>
        /// The bounding box comes from the first two corners, and the pixels come from the layer's
        /// embedded image data, loaded with the current decode password.
        /// </summary>
        ARTMark CreateImage()
        {
            NXML::NotateXpressAnnotationsPageLayerImage layer = (NXML::NotateXpressAnnotationsPageLayerImage)source;
            
            LowLevelCore::ImGearRectangle bounds = new LowLevelCore.ImGearRectangle(new LowLevelCore.ImGearPoint((int)layer.BoundingRectangle[0].X, (int)layer.BoundingRectangle[0].Y), new LowLevelCore.ImGearPoint((int)layer.BoundingRectangle[1].X, (int)layer.BoundingRectangle[1].Y));

            ARTImage result = new ARTImage((LowLevelCore::IImGearRectangle)bounds);

            result.Page = NotateConverter.LoadRasterPage(layer.ImageData, ImageDecodePassword);

            result.Border = NotateConverter.CreateBorder(layer.PenColor, layer.PenWidth);
            result.Visible = layer.Visible;
            
            selected = layer.Selected;
            
            return result;
        }

        /// <summary>
        /// Uses the first three source points in order as the protractor's defining points, so
        /// fewer than three points makes the indexing throw.
        /// </summary>
        ARTProtractor CreateProtractor() 
        {
            NXML::NotateXpressAnnotationsPageLayerProtractor layer = (NXML::NotateXpressAnnotationsPageLayerProtractor)source;
            
            LowLevelCore::IImGearRGBQuad color = NotateConverter.ParseColor(layer.PenColor);
            ARTProtractor result = new ARTProtractor(new LowLevelCore.ImGearPoint((int)layer.Points[0].X, (int)layer.Points[0].Y), new LowLevelCore.ImGearPoint((int)layer.Points[1].X, (int)layer.Points[1].Y), new LowLevelCore.ImGearPoint((int)layer.Points[2].X, (int)layer.Points[2].Y), color);
            
            result.FontName = FontConverter.GetFontFace(layer.Font);
            result.FontSize = FontConverter.GetFontHeight(layer.Font);
            result.FontStyleART = FontConverter.GetFontStyles(layer.Font);
            result.FontDisablePPM = false;
            
            result.Width = NotateConverter.ParseIntOrDefault(layer.PenWidth);
            result.Style = NotateConverter.ConvertPenStyle(layer.PenStyle);
            result.Opacity = NotateConverter.GetPenFillOpacity(layer.PenFillStyle);
            // The angle label shows only when ShowAngle was explicitly specified and is true; if
            // it is unspecified, the label is hidden whatever ShowAngle holds.
            result.IsLabelVisible = (layer.ShowAngleSpecified == true) ? (layer.ShowAngle == true) : false;

            // The arc radius changes only when the gauge is shown and its length parses; otherwise
            // the constructor's radius remains.
            if (layer.ShowGauge) 
            {
                int gaugeLength = 0;

                if (!String.IsNullOrEmpty(layer.GaugeLength)) 
                {
                    if (int.TryParse(layer.GaugeLength, out gaugeLength)) 
                    {
                        result.ArcRadius = gaugeLength;
                    }
                }
            }

            // An empty or unparsable precision leaves the protractor's default precision in place.
            int precision = 0;
            
            if (!String.IsNullOrEmpty(layer.Precision)) 
            {
                if (int.TryParse(layer.Precision, out precision)) 
                {
                    result.Precision = precision;
                }
            }
            
            result.Visible = layer.Visible;

            selected = layer.Selected;

            return result;
        }
    }
}

namespace ImageGear.ART
{
    /// <summary>
    /// Event arguments for the <see cref="ImGearARTPage.CreatingPage"/> event.
    /// </summary>
    public class ImGearARTCreatingPageEventArgs : System.EventArgs
    {
        ImGearARTPage page;
        Boolean ignorePage;

        /// <summary>
        /// Only code in this assembly can create these arguments; the page is fixed for the
        /// lifetime of the object.
        /// </summary>
        internal ImGearARTCreatingPageEventArgs(ImGearARTPage page) 
        {
            this.page = page;
        }

        /// <summary>
        /// The new page. 
        /// </summary>
        /// <value>The new page (read-only).</value>
        public ImGearARTPage Page
        {
            get 
            {
                return this.page;
            }
        }

        /// <summary>
        /// Flag indicating whether to ignore this page or not.
        /// </summary>
        /// <remarks>
        /// <para>Setting this to <b>true</b> ignores this page and <b>false</b> does nothing. In either case, the event will be allowed to continue calling other attached delegates.</para>
        /// </remarks>
        /// <value>Flag indicating whether to ignore this page or not (read-write).</value>
        public Boolean IgnorePage
        {
            get 
            {
                return ignorePage;
            }
            // The flag latches: once any handler sets it to true, later assignments of false are
            // dropped, so one handler cannot undo another's choice to ignore the page.
            set 
            {
                if (value) 
                {
                    ignorePage = true;
                }
            }
        }
    }
}
