/*
 * Maps an Office Open XML preset shape type, or a custom geometry element, to a new drawable shape
 * object derived from OQC. The preset overload returns null for an absent type and for any type
 * its two nested switches do not list. Otherwise it builds one object per call and hands every
 * shape class the same owner, transform, adjustment values and drawing info. The custom-geometry
 * overload bypasses the preset table and passes the geometry's guides, adjustments, text rectangle
 * and paths straight to NFD. Callers must check for null before drawing, since unsupported presets
 * and missing geometry both come back that way.
 */
using System;
using ImageGear.Formats.Office;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using DocumentFormat.OpenXml.Drawing;

namespace A
{
    /// <summary>
    /// Provides methods for creating ImageGear simple shapes from a preset shape type and from custom geometry 
    /// information respectively.
    /// </summary>
    /// <remarks>
    /// Encapsulates the process of creating Office Open XML and ImageGear simple shapes.
    /// </remarks>
    internal static class SimpleShapeFactory
    {
        /// <summary>
        /// Create a new instance of the appropriate simple shape class based upon the 
        /// shape type from an Office Open XML presentationml document.
        /// </summary>
        /// <param name="owner">
        /// The shape owner.
        /// </param>
        /// <param name="shapeType">
        /// The type of shape from an Office Open XML presentationml document.
        /// </param>
        /// <param name="adjustValues">
        /// The adjustment values from an Office Open XML presentationml document.
        /// </param>
        /// <param name="transform">
        /// Shape's geometric transformation matrix.
        /// </param>
        /// <param name="drawingInfo">
        /// Object that contains drawing information relevant to shapes.
        /// </param>
        /// <returns>
        /// The new instance of the appropriate simple shape class representing a shape, or null if the shape type is not supported.
        /// </returns>
        public static OQC Create(ESC owner, DocumentFormat.OpenXml.Drawing.ShapeTypeValues? shapeType, DocumentFormat.OpenXml.Drawing.AdjustValueList adjustValues, System.Windows.Media.Transform transform, SCD drawingInfo)
        {
            // A nullable type without a value means no preset was given; returning here means
            // GetValueOrDefault below never runs on a missing value and never substitutes the
            // enum's default.
            if (!shapeType.HasValue)
            {
                return null;
            }
            // Every case of both switches assigns this, and the inner default returns instead, so
            // arc is definitely assigned whenever control reaches the final return.
            OQC arc;
            // The table is split across two switches on the same value. This outer one handles
            // basic polygons, rectangles, arrows and a few solid shapes. Every other value falls
            // to the default branch, which switches again for connectors, flowchart symbols and
            // callouts. A type listed in neither reaches the inner default and yields null.
            switch (shapeType.GetValueOrDefault())
            {
                // Each shape constructor takes transform before adjustValues, the reverse of this
                // method's parameter order, so a new case must keep that argument order; the
                // constructed class must also be assignable to OQC.
                case ShapeTypeValues.Line:
                    // Line shares this class with StraightConnector1 in the inner switch, so both
                    // presets draw through the same code.
                    arc = new UKD(owner, transform, adjustValues, drawingInfo);
                    break;
                case ShapeTypeValues.Triangle:
                    arc = new Drarivan.VectorPack.Office.OpenXml.MoonLoader(owner, transform, adjustValues, drawingInfo);
                    break;
                case ShapeTypeValues.RightTriangle:
                    arc = new NSC(owner, transform, adjustValues, drawingInfo);
                    break;
                case ShapeTypeValues.Rectangle:
                    arc = new IJD(owner, transform, adjustValues, drawingInfo);
                    break;
                case ShapeTypeValues.Diamond:
                    arc = new RQC(owner, transform, adjustValues, drawingInfo);
                    break;
                case ShapeTypeValues.Parallelogram:
                    arc = new IFD(owner, transform, adjustValues, drawingInfo);
                    break;
                case ShapeTypeValues.Trapezoid:
                    arc = new NVC(owner, transform, adjustValues, drawingInfo);
                    break;
                case ShapeTypeValues.Pentagon:
                    arc = new JJD(owner, transform, adjustValues, drawingInfo);
                    break;
                case ShapeTypeValues.Hexagon:
                    arc = new JFD(owner, transform, adjustValues, drawingInfo);
                    break;
                case ShapeTypeValues.Heptagon:
                    arc = new PSC(owner, transform, adjustValues, drawingInfo);
                    break;
                case ShapeTypeValues.Octagon:
                    arc = new ImageGear.Formats.Conversion.Octagon(owner, transform, adjustValues, drawingInfo);
                    break;
                case ShapeTypeValues.Decagon:
                    arc = new SQC(owner, transform, adjustValues, drawingInfo);
                    break;
                case ShapeTypeValues.Dodecagon:
                    // The dodecagon registers eight guide formulas and insets its text rectangle
                    // by four of them. It then outlines a closed twelve-point path and returns it
                    // as a single normally filled draw command.
                    arc = new DodecagonShape(owner, transform, adjustValues, drawingInfo);
                    break;
                case ShapeTypeValues.RoundRectangle:
                    arc = new ShapeWithSymmetricMarginOnlyDrawer(owner, transform, adjustValues, drawingInfo);
                    break;
                case ShapeTypeValues.Snip1Rectangle:
                    arc = new TKD(owner, transform, adjustValues, drawingInfo);
                    break;
                case ShapeTypeValues.Snip2SameRectangle:
                    arc = new ImageGear.Formats.Conversion.Snip2SameRectangle(owner, transform, adjustValues, drawingInfo);
                    break;
                case ShapeTypeValues.Snip2DiagonalRectangle:
                    arc = new MSC(owner, transform, adjustValues, drawingInfo);
                    break;
                case ShapeTypeValues.Ellipse:
                    arc = new MFD(owner, transform, adjustValues, drawingInfo);
                    break;
                case ShapeTypeValues.HomePlate:
                    arc = new OXC(owner, transform, adjustValues, drawingInfo);
                    break;
                case ShapeTypeValues.Chevron:
                    arc = new ChevronShape(owner, transform, adjustValues, drawingInfo);
                    break;
                case ShapeTypeValues.RightArrow:
                    arc = new VYC(owner, transform, adjustValues, drawingInfo);
                    break;
                case ShapeTypeValues.LeftArrow:
                    arc = new XTC(owner, transform, adjustValues, drawingInfo);
                    break;
                case ShapeTypeValues.UpArrow:
                    arc = new NCD(owner, transform, adjustValues, drawingInfo);
                    break;
                case ShapeTypeValues.DownArrow:
                    arc = new Drarivan.ImagXpressSdk.OverlayProcess.Shapes.WedgeRectCallout(owner, transform, adjustValues, drawingInfo);
                    break;
                case ShapeTypeValues.BentUpArrow:
                    arc = new XKD(owner, transform, adjustValues, drawingInfo);
                    break;
                case ShapeTypeValues.LeftRightArrow:
                    arc = new OSC(owner, transform, adjustValues, drawingInfo);
                    break;
                case ShapeTypeValues.UpDownArrow:
                    arc = new NXC(owner, transform, adjustValues, drawingInfo);
                    break;
                case ShapeTypeValues.LeftUpArrow:
                    arc = new WTC(owner, transform, adjustValues, drawingInfo);
                    break;
                case ShapeTypeValues.CurvedRightArrow:
                    arc = new HalfFramePresetGeometry(owner, transform, adjustValues, drawingInfo);
                    break;
                case ShapeTypeValues.CurvedLeftArrow:
                    arc = new CurvedArrowShape(owner, transform, adjustValues, drawingInfo);
                    break;
                case ShapeTypeValues.Cube:
                    arc = new PVC(owner, transform, adjustValues, drawingInfo);
                    break;
                case ShapeTypeValues.Can:
                    arc = new PlaqueTabsPresetGeometry(owner, transform, adjustValues, drawingInfo);
                    break;
                case ShapeTypeValues.FoldedCorner:
                    arc = new YTC(owner, transform, adjustValues, drawingInfo);
                    break;
                // Reached for every preset the outer switch does not list, including types the
                // inner switch does not know either.
                default:
                    switch (shapeType.GetValueOrDefault())
                    {
                        // Same class as the outer Line case, so a straight connector is drawn
                        // exactly like a line.
                        case ShapeTypeValues.StraightConnector1:
                            arc = new UKD(owner, transform, adjustValues, drawingInfo);
                            break;
                        case ShapeTypeValues.Cloud:
                            arc = new QVC(owner, transform, adjustValues, drawingInfo);
                            break;
                        case ShapeTypeValues.BentConnector3:
                            arc = new Drarivan.ImageGearFormatsOfficeSdk.ElbowConnectorShape(owner, transform, adjustValues, drawingInfo);
                            break;
                        case ShapeTypeValues.CurvedConnector3:
                            arc = new Drarivan.ImagXpressSdk.OverlayProcess.Shapes.DoubleWave(owner, transform, adjustValues, drawingInfo);
                            break;
                        case ShapeTypeValues.FlowChartProcess:
                            arc = new QSC(owner, transform, adjustValues, drawingInfo);
                            break;
                        case ShapeTypeValues.FlowChartAlternateProcess:
                            arc = new OVC(owner, transform, adjustValues, drawingInfo);
                            break;
                        case ShapeTypeValues.FlowChartDecision:
                            arc = new Drarivan.PPTXTool.PPTX.DiamondShape(owner, transform, adjustValues, drawingInfo);
                            break;
                        case ShapeTypeValues.FlowChartInputOutput:
                            arc = new PQC(owner, transform, adjustValues, drawingInfo);
                            break;
                        case ShapeTypeValues.FlowChartPredefinedProcess:
                            arc = new Drarivan.ImageGearFormatsOfficeSdk.VerticalDividersRectangle(owner, transform, adjustValues, drawingInfo);
                            break;
                        case ShapeTypeValues.FlowChartInternalStorage:
                            arc = new QXC(owner, transform, adjustValues, drawingInfo);
                            break;
                        case ShapeTypeValues.FlowChartDocument:
                            arc = new WKD(owner, transform, adjustValues, drawingInfo);
                            break;
                        case ShapeTypeValues.FlowChartMultidocument:
                            arc = new PCD(owner, transform, adjustValues, drawingInfo);
                            break;
                        case ShapeTypeValues.FlowChartTerminator:
                            arc = new Drarivan.VectorPack.Office.OpenXml.WedgeEllipseCalloutLoader(owner, transform, adjustValues, drawingInfo);
                            break;
                        case ShapeTypeValues.FlowChartPreparation:
                            // The preparation symbol registers four guide formulas, insets its
                            // text rectangle, and outlines a closed six-point hexagon from those
                            // guides and the shape bounds, returned as one normally filled draw
                            // command.
                            arc = new FlowChartPreparationShape(owner, transform, adjustValues, drawingInfo);
                            break;
                        case ShapeTypeValues.FlowChartManualInput:
                            arc = new Drarivan.ImagXpressSdk.OverlayProcess.Shapes.FramedTunedSquare(owner, transform, adjustValues, drawingInfo);
                            break;
                        case ShapeTypeValues.FlowChartManualOperation:
                            arc = new JID(owner, transform, adjustValues, drawingInfo);
                            break;
                        case ShapeTypeValues.FlowChartConnector:
                            arc = new LFD(owner, transform, adjustValues, drawingInfo);
                            break;
                        case ShapeTypeValues.FlowChartOffpageConnector:
                            arc = new KJD(owner, transform, adjustValues, drawingInfo);
                            break;
                        case ShapeTypeValues.FlowChartPunchedCard:
                            arc = new PXC(owner, transform, adjustValues, drawingInfo);
                            break;
                        case ShapeTypeValues.FlowChartPunchedTape:
                            arc = new IID(owner, transform, adjustValues, drawingInfo);
                            break;
                        case ShapeTypeValues.FlowChartMagneticDisk:
                            arc = new KFD(owner, transform, adjustValues, drawingInfo);
                            break;
                        case ShapeTypeValues.FlowChartMagneticDrum:
                            arc = new Drarivan.PPTXTool.PPTX.HorizontalCylinderShape(owner, transform, adjustValues, drawingInfo);
                            break;
                        case ShapeTypeValues.WedgeRectangleCallout:
                            arc = new Drarivan.VectorPack.Office.OpenXml.TextBoxLoader(owner, transform, adjustValues, drawingInfo);
                            break;
                        case ShapeTypeValues.WedgeRoundRectangleCallout:
                            arc = new OCD(owner, transform, adjustValues, drawingInfo);
                            break;
                        case ShapeTypeValues.WedgeEllipseCallout:
                            arc = new QQC(owner, transform, adjustValues, drawingInfo);
                            break;
                        case ShapeTypeValues.CloudCallout:
                            arc = new RVC(owner, transform, adjustValues, drawingInfo);
                            break;
                        default:
                            // Returns immediately so no shape object is built; arc is left
                            // unassigned here but is never read on this path.
                            return null;
                    }
                    // Leaves the outer switch after an inner case has assigned arc.
                    break;
            }
            // A new instance every call with nothing cached, so two calls with equal inputs give
            // two distinct shape objects.
            return arc;
        }

        /// <summary>
        /// Create an ImageGear custom geometry shape based upon its corresponding custom geometry from an Office Open XML presentationml document.
        /// </summary>
        /// <param name="owner">
        /// The shape owner.
        /// </param>
        /// <param name="geometry">
        /// The custom geometry from an Office Open XML presentationml document.
        /// </param>
        /// <param name="transform">
        /// Shape's geometric transformation matrix.
        /// </param>
        /// <param name="drawingInfo">
        /// Object that contains drawing information relevant to shapes.
        /// </param>
        /// <returns>
        /// The new instance of the ImageGear custom geometry shape, or null if no geometry is given.
        /// </returns>
        public static OQC Create(ESC owner, DocumentFormat.OpenXml.Drawing.CustomGeometry geometry, System.Windows.Media.Transform transform, SCD drawingInfo)
        {
            // A shape without custom geometry yields null, matching the preset overload's result
            // for a missing type.
            if (geometry == null)
            {
                return null;
            }

            // Each geometry child is handed over as the Open XML SDK exposes it, and an absent
            // child element comes through as null, so NFD receives whatever subset the document
            // contains. The order is guides, adjustments, text rectangle, then path list.
            NFD customGeometry = new NFD(owner, transform, geometry.ShapeGuideList, geometry.AdjustValueList, geometry.Rectangle, geometry.PathList, drawingInfo);
            return customGeometry;
        }
    }
}
