/*
 * Maps a DrawingML preset shape type, or a custom geometry, to the object that builds that shape.
 * The preset overload is a single switch in which every supported case constructs its class from
 * the same four arguments in the same order. Any type without a case yields null, so callers must
 * handle a null result for unsupported presets. The custom-geometry overload builds a path shape
 * from the geometry's guides, adjust values, rectangle and paths, and returns null only when no
 * geometry is given. Neither overload keeps state between calls.
 */
namespace Drarivan.ImagXpressOfficeSdk
{
    using System.Windows.Media;

    using vA = DocumentFormat.OpenXml.Drawing;
    using vP = DocumentFormat.OpenXml.Presentation;

    /// <summary>
    /// Both overloads are named A and are told apart by the type of their second parameter.
    /// </summary>
    internal static class MAD
    {
        /// <summary>
        /// Creates the shape for the given preset ShapeType, or null when the type is not supported
        /// </summary>
        public static ZQC A(OED graphicElement, vA.ShapeTypeValues? shapeType, vA.AdjustValueList adjustValueList, Transform mt, SCD documentInfo)
        {
            // A missing preset type returns null before the switch, the same outcome as an
            // unsupported type.
            if (shapeType == null)
            {
                return null;
            }

            // The value is read only after the null check above, so it is always present here.
            var s = shapeType.Value;


            // Stays null unless a case assigns a shape.
            ZQC result = null;

            // Every call constructs a new shape object; nothing is cached between calls.
            switch (s)
            {
                // Both straight-line presets share one class.
                case vA.ShapeTypeValues.Line:
                case vA.ShapeTypeValues.StraightConnector1:
                    result = new HED(graphicElement, mt, adjustValueList, documentInfo);
                    break;




                // Several cases name their class with a full namespace path, which keeps classes
                // sharing a short name apart, such as the two HexagonShape and two CanShape
                // classes below.
                case vA.ShapeTypeValues.Triangle:
                    result = new Drarivan.PPTXTool.PPTX.TriangleShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.RightTriangle:
                    result = new ImageGear.Formats.Common.Shapes.RightTrianglePolygon(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                // adjustValueList is passed on unchanged to every shape, including those whose
                // geometry takes no adjustments.
                case vA.ShapeTypeValues.Rectangle:
                    result = new JED(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.Diamond:
                    result = new RFD(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.Parallelogram:
                    result = new VCD(graphicElement, mt, adjustValueList, documentInfo);
                    break;


                case vA.ShapeTypeValues.Trapezoid:
                    result = new ImageGear.Formats.Common.Shapes.TrapezoidPolygon(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.Pentagon:
                    result = new PentagonShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                // This HexagonShape comes from Drarivan.ImageGearOfficeSdk; FlowChartPreparation
                // further down uses a different class of the same short name.
                case vA.ShapeTypeValues.Hexagon:
                    result = new Drarivan.ImageGearOfficeSdk.HexagonShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.Heptagon:
                    result = new OFD(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.Octagon:
                    result = new EZC(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.Decagon:
                    result = new SFD(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.Dodecagon:
                    result = new ARC(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                // Rectangle variants without a case, such as Round2SameRectangle or
                // Snip2DiagonalRectangle, fall to default and return null.
                case vA.ShapeTypeValues.RoundRectangle:
                    result = new Drarivan.VectorPack.Office.OpenXml.ArcLoader(graphicElement, mt, adjustValueList, documentInfo);
                    break;



                case vA.ShapeTypeValues.Snip1Rectangle:
                    result = new ImageGear.Formats.Conversion.Snip1Rectangle(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.Snip2SameRectangle:
                    result = new TCD(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.Ellipse:
                    result = new EllipseShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.HomePlate:
                    result = new ATC(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.Chevron:
                    result = new UFD(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                // Only some arrow presets have cases; LeftArrow, for one, has none and returns
                // null.
                case vA.ShapeTypeValues.RightArrow:
                    result = new UCD(graphicElement, mt, adjustValueList, documentInfo);
                    break;


                case vA.ShapeTypeValues.UpArrow:
                    result = new YVC(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.DownArrow:
                    result = new XCD(graphicElement, mt, adjustValueList, documentInfo);
                    break;


                case vA.ShapeTypeValues.BentUpArrow:
                    result = new Drarivan.ImagXpressSdk.OverlayProcess.Shapes.FramedWave(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.LeftRightArrow:
                    result = new FZC(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.UpDownArrow:
                    result = new YSC(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.LeftUpArrow:
                    result = new ImageGear.Formats.Common.Shapes.LeftUpArrowPolygon(graphicElement, mt, adjustValueList, documentInfo);
                    break;



                // All four curved arrow directions have cases, each with its own class.
                case vA.ShapeTypeValues.CurvedRightArrow:
                    result = new ImageGear.Formats.Common.Shapes.CurvedRightArrowPolygon(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.CurvedLeftArrow:
                    result = new BRC(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.CurvedUpArrow:
                    result = new ImageGear.Formats.Conversion.CurvedUpArrow(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.CurvedDownArrow:
                    result = new ImageGear.Formats.Conversion.CurvedDownArrow(graphicElement, mt, adjustValueList, documentInfo);
                    break;



                case vA.ShapeTypeValues.Cube:
                    result = new IZC(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.Can:
                    result = new Drarivan.PPTXTool.PPTX.CanShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.FoldedCorner:
                    result = new IED(graphicElement, mt, adjustValueList, documentInfo);
                    break;


                // Of the elbow and curved connectors, only the three-segment forms have cases; the
                // other variants, such as BentConnector2, return null.
                case vA.ShapeTypeValues.BentConnector3:
                    result = new ImageGear.Formats.Common.Shapes.BentConnectorPolygon(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.CurvedConnector3:
                    result = new Drarivan.ImageGearOfficeSdk.CurvedConnectorShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                // Of the callout presets, only the two wedge rectangle forms have cases;
                // WedgeEllipseCallout, for one, returns null.
                case vA.ShapeTypeValues.WedgeRectangleCallout:
                    result = new ImageGear.Formats.Common.Shapes.WedgeRectCalloutPolygon(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.WedgeRoundRectangleCallout:
                    result = new ZSC(graphicElement, mt, adjustValueList, documentInfo);
                    break;





                // Star10 is the only star preset with a case.
                case vA.ShapeTypeValues.Star10:
                    result = new Drarivan.DrawLightInternal.TenPointStarShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.Cloud:
                    result = new CRC(graphicElement, mt, adjustValueList, documentInfo);
                    break;


                // Flowchart presets without a case, such as FlowChartProcess, return null.
                case vA.ShapeTypeValues.FlowChartAlternateProcess:
                    result = new KED(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.FlowChartDecision:
                    result = new GZC(graphicElement, mt, adjustValueList, documentInfo);
                    break;


                case vA.ShapeTypeValues.FlowChartPredefinedProcess:
                    result = new WCD(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.FlowChartInternalStorage:
                    result = new QFD(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.FlowChartDocument:
                    result = new AWC(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.FlowChartMultidocument:
                    result = new BTC(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.FlowChartTerminator:
                    result = new ImageGear.Formats.Common.Shapes.FlowChartTerminatorPolygon(graphicElement, mt, adjustValueList, documentInfo);
                    break;




                // Drawn by the Drarivan.PPTXTool.PPTX HexagonShape, not the class used for the
                // Hexagon preset.
                case vA.ShapeTypeValues.FlowChartPreparation:
                    result = new Drarivan.PPTXTool.PPTX.HexagonShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.FlowChartManualInput:
                    result = new PFD(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.FlowChartManualOperation:
                    result = new ZVC(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.FlowChartPunchedCard:
                    result = new ShapeWithSymmetricMarginDrawer(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.FlowChartPunchedTape:
                    result = new Drarivan.ImagXpressSdk.OverlayProcess.Shapes.Cylinder(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                // The unqualified CanShape resolves through the enclosing namespace, so it is not
                // the Drarivan.PPTXTool.PPTX.CanShape used for the Can preset.
                case vA.ShapeTypeValues.FlowChartMagneticDisk:
                    result = new CanShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.FlowChartMagneticDrum:
                    result = new ImageGear.Formats.Common.Shapes.FlowChartMagneticDrumPolygon(graphicElement, mt, adjustValueList, documentInfo);
                    break;







                // Later flowchart presets such as FlowChartDelay have no case and fall to default.
                case vA.ShapeTypeValues.FlowChartOffpageConnector:
                    result = new Drarivan.ImageGearOfficeSdk.OffpageConnectorShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                // These action buttons return null explicitly, the same result the default case
                // gives any other unlisted type.
                case vA.ShapeTypeValues.ActionButtonEnd:
                case vA.ShapeTypeValues.ActionButtonHome:
                case vA.ShapeTypeValues.ActionButtonInformation:
                case vA.ShapeTypeValues.ActionButtonMovie:
                case vA.ShapeTypeValues.ActionButtonReturn:
                    result = null;
                    break;

                default:
                    result = null;
                    break;
            }

            // A null result means unsupported; no exception is thrown for an unknown type.
            return result;
        }
        /// <summary>
        /// Creates a custom shape from the given custom geometry
        /// </summary>
        public static ZQC A(OED graphicElement, vA.CustomGeometry customGeometry, Transform mt, SCD docinfo)
        {
            // A null geometry returns null; otherwise a shape is always created, whatever the
            // geometry contains.
            if (customGeometry == null)
            {
                return null;
            }

            // The guide list, adjust values, rectangle and path list are read from the geometry's
            // child elements and passed as they stand. The SDK's typed child accessors return null
            // for absent children, so PathShape receives null for any part the geometry omits.
            Drarivan.DrawLightInternal.PathShape customShape = new Drarivan.DrawLightInternal.PathShape(
                graphicElement,
                mt,
                customGeometry.ShapeGuideList,
                customGeometry.AdjustValueList,
                customGeometry.Rectangle,
                customGeometry.PathList,
                docinfo
            );

            return customShape;

        }
    }
}
