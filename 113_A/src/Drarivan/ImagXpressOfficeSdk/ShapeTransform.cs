namespace Drarivan.ImagXpressOfficeSdk
{
    using System.Windows.Media;

    using vA = DocumentFormat.OpenXml.Drawing;
    using vP = DocumentFormat.OpenXml.Presentation;

    /// <summary>
    /// Maps DrawingML geometry to shape objects: one method handles preset shape types and the
    /// other handles custom geometry.
    /// </summary>
    internal static class ShapeTransform
    {
        /// <summary>
        /// Creates the shape for the given preset ShapeType, or null when the type is not supported
        /// </summary>
        public static ZQC A(OED graphicElement, vA.ShapeTypeValues? shapeType, vA.AdjustValueList adjustValueList, Transform mt, SCD documentInfo)
        {
            // A missing preset type yields null, the same result as an unsupported type, so
            // callers must handle null.
            if (shapeType == null)
            {
                return null;
            }

            var s = shapeType.Value;


            ZQC result = null;

            switch (s)
            {
                // Plain lines and straight connectors share one implementation.
                case vA.ShapeTypeValues.Line:
                case vA.ShapeTypeValues.StraightConnector1:
                    result = new LineShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                // The inverse line gets its own class, separate from the plain line.
                case vA.ShapeTypeValues.LineInverse:
                    result = new LineInverseShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.Triangle:
                    result = new TriangleShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.RightTriangle:
                    result = new RightTriangleShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.Rectangle:
                    result = new RectangleShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.Diamond:
                    result = new DiamondShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.Parallelogram:
                    result = new ParallelogramShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.Trapezoid:
                    result = new TrapezoidShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.Pentagon:
                    result = new PentagonShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.Hexagon:
                    result = new HexagonShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.Heptagon:
                    result = new HeptagonShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.Octagon:
                    result = new OctagonShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.Decagon:
                    result = new DecagonShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.Dodecagon:
                    result = new DodecagonShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                // Each rectangle variant with rounded or snipped corners maps to its own class and
                // receives the adjust values for its corner sizes.
                case vA.ShapeTypeValues.RoundRectangle:
                    result = new RoundRectangleShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.Snip1Rectangle:
                    result = new Snip1RectangleShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.Snip2SameRectangle:
                    result = new Snip2SameRectangleShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.Snip2DiagonalRectangle:
                    result = new Snip2DiagonalRectangleShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.Ellipse:
                    result = new EllipseShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.HomePlate:
                    result = new HomePlateShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.Chevron:
                    result = new ChevronShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.RightArrow:
                    result = new RightArrowShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.LeftArrow:
                    result = new LeftArrowShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.UpArrow:
                    result = new UpArrowShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.DownArrow:
                    result = new DownArrowShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.BentUpArrow:
                    result = new BentUpArrowShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.LeftRightArrow:
                    result = new LeftRightArrowShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.UpDownArrow:
                    result = new UpDownArrowShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.LeftUpArrow:
                    result = new LeftUpArrowShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.CurvedRightArrow:
                    result = new CurvedRightArrowShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.CurvedLeftArrow:
                    result = new CurvedLeftArrowShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.CurvedUpArrow:
                    result = new CurvedUpArrowShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.CurvedDownArrow:
                    result = new CurvedDownArrowShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.Cube:
                    result = new CubeShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.Can:
                    result = new CanShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.FoldedCorner:
                    result = new FoldedCornerShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                // Among the connector presets only BentConnector3 and CurvedConnector3 are mapped.
                // Other connector types reach the default case and return null.
                case vA.ShapeTypeValues.BentConnector3:
                    result = new BentConnector3Shape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.CurvedConnector3:
                    result = new CurvedConnector3Shape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                // Callout presets also receive the adjust value list along with the other
                // arguments.
                case vA.ShapeTypeValues.WedgeRectangleCallout:
                    result = new WedgeRectangleCalloutShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.WedgeRoundRectangleCallout:
                    result = new WedgeRoundRectangleCalloutShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.WedgeEllipseCallout:
                    result = new WedgeEllipseCalloutShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.CloudCallout:
                    result = new CloudCalloutShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.Cloud:
                    result = new CloudShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                // Flowchart presets map one to one onto shape classes of the same name.
                case vA.ShapeTypeValues.FlowChartProcess:
                    result = new FlowChartProcessShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.FlowChartDecision:
                    result = new FlowChartDecisionShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.FlowChartInputOutput:
                    result = new FlowChartInputOutputShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.FlowChartPredefinedProcess:
                    result = new FlowChartPredefinedProcessShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.FlowChartInternalStorage:
                    result = new FlowChartInternalStorageShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.FlowChartDocument:
                    result = new FlowChartDocumentShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.FlowChartMultidocument:
                    result = new FlowChartMultidocumentShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.FlowChartTerminator:
                    result = new FlowChartTerminatorShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.FlowChartPreparation:
                    result = new FlowChartPreparationShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.FlowChartManualInput:
                    result = new FlowChartManualInputShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.FlowChartManualOperation:
                    result = new FlowChartManualOperationShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.FlowChartConnector:
                    result = new FlowChartConnectorShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.FlowChartPunchedCard:
                    result = new FlowChartPunchedCardShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.FlowChartPunchedTape:
                    result = new FlowChartPunchedTapeShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.FlowChartMagneticDisk:
                    result = new FlowChartMagneticDiskShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.FlowChartMagneticDrum:
                    result = new FlowChartMagneticDrumShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.FlowChartAlternateProcess:
                    result = new FlowChartAlternateProcessShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                case vA.ShapeTypeValues.FlowChartOffpageConnector:
                    result = new FlowChartOffpageConnectorShape(graphicElement, mt, adjustValueList, documentInfo);
                    break;

                // Action buttons are listed on their own yet return null exactly like the default
                // case, so they are not drawn.
                case vA.ShapeTypeValues.ActionButtonEnd:
                case vA.ShapeTypeValues.ActionButtonHome:
                case vA.ShapeTypeValues.ActionButtonInformation:
                case vA.ShapeTypeValues.ActionButtonMovie:
                case vA.ShapeTypeValues.ActionButtonReturn:
                    result = null;
                    break;

                // Any preset not listed above is unsupported and returns null.
                default:
                    result = null;
                    break;
            }

            return result;
        }
        /// <summary>
        /// Creates a custom shape from the given custom geometry
        /// </summary>
        public static ZQC A(OED graphicElement, vA.CustomGeometry customGeometry, Transform mt, SCD docinfo)
        {
            // A null geometry returns null, which matches the preset overload's result for no
            // type.
            if (customGeometry == null)
            {
                return null;
            }

            // Guide list, adjust list, text rectangle and path list are passed through as they
            // are, and any of them may be null.
            CustomShape customShape = new CustomShape(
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
