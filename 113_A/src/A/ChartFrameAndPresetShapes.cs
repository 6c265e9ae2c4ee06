/*
 * Turns shape geometry into drawable path elements and reads charts held in spreadsheet graphic
 * frames. MXC.AG builds one closed outline straight from a bounds record. The OQC subclasses each
 * register named formulas and read the resulting coordinates through V and W. They then set the T
 * insets, trace a point sequence into one or two YUC elements and return those as VKD entries with
 * a fill mode. TXC.PG accepts a frame only when its graphic data URI matches. An instance then
 * copies the frame's name and transform before passing the graphic data to its subclass.
 */
using System.Windows.Media;
using DocumentFormat.OpenXml.Drawing;
namespace A
{
    // MXC - vector shape drawing implementation
    internal class MXC : YUC
    {
        /// <summary>
        /// Private, so instances come only from AG, which creates the bound element and then fills
        /// in the geometry.
        /// </summary>
        private MXC(JSD bindingElement, JSD bindingSource) : base(bindingElement, bindingSource)
        {
        }

        /// <summary>
        /// Stored under the WLD.B(14107) key; AG sets it from bounds.H, the amount it adds to
        /// bounds.F to get the right edge.
        /// </summary>
        public double AH
        {
            get
            {
                return GF<double>(WLD.B(14107));
            }
            set
            {
                HF(WLD.B(14107), value);
            }
        }

        /// <summary>
        /// Stored under the WLD.B(14118) key; AG sets it from bounds.I, the amount it adds to
        /// bounds.G to get the bottom edge.
        /// </summary>
        public double BH
        {
            get
            {
                return GF<double>(WLD.B(14118));
            }
            set
            {
                HF(WLD.B(14118), value);
            }
        }

        /// <summary>
        /// Builds a closed eight-segment outline whose corners are set 20 units in from each corner
        /// of bounds. The same four bounds values go into VD, WD, AH, BH and BoundingBox.
        /// </summary>
        public static MXC AG(JSD owner, JSD insertBefore, OTD bounds, Brush fill)
        {
            MXC shape = new MXC(owner.SP.CreateElement(string.Empty, WLD.B(15618), WLD.B(1738)) as JSD, owner);
            shape.VD = bounds.F;
            shape.WD = bounds.G;
            shape.AH = bounds.H;
            shape.BH = bounds.I;
            shape.DF = fill;
            double left = bounds.F;
            double top = bounds.G;
            double right = bounds.F + bounds.H;
            double bottom = bounds.G + bounds.I;
            shape.IsClosed = true;
            shape.IH();
            shape.CE(left, top + 20.0, true);
            shape.NH(left, top, left + 20.0, top, true);
            shape.LH(right - 20.0, top, true);
            shape.NH(right, top, right, top + 20.0, true);
            shape.LH(right, bottom - 20.0, true);
            shape.NH(right, bottom, right - 20.0, bottom, true);
            shape.LH(left + 20.0, bottom, true);
            shape.NH(left, bottom, left, bottom - 20.0, true);
            shape.JH();
            shape.ZD();
            // BoundingBox is filled separately from VD and WD, and only after the trace has been
            // finished with JH and ZD.
            shape.BoundingBox.F = bounds.F;
            shape.BoundingBox.G = bounds.G;
            shape.BoundingBox.H = bounds.H;
            shape.BoundingBox.I = bounds.I;

            // With a null insertBefore the element is created but not placed in the tree here.
            // Otherwise it becomes the sibling just before insertBefore, which needs
            // insertBefore.ParentNode to be set.
            if (insertBefore != null)
            {
                insertBefore.ParentNode.InsertBefore(shape.BindingElement, insertBefore);
            }

            return shape;
        }
    }

    // NXC - vector shape drawing implementation
    internal class NXC : OQC
    {
        public NXC(ESC shape, Transform transform, AdjustValueList adjustValues, SCD context) : base(shape, transform, adjustValues, context)
        {
        }

        /// <summary>
        /// Registers two named formulas that share the WLD.B(5031) expression, apart from the
        /// eleven that R registers.
        /// </summary>
        protected override void S()
        {
            Formula.D(WLD.B(3607), WLD.B(5031));
            Formula.D(WLD.B(3637), WLD.B(5031));
        }

        /// <summary>
        /// R registers eleven formulas, reads coordinates by name, sets the T insets and returns
        /// one closed, normally filled outline.
        /// </summary>
        protected override System.Collections.Generic.ICollection<VKD> R(System.Collections.Generic.ICollection<OPC> items)
        {
            Formula.D(WLD.B(5059), WLD.B(5074));
            Formula.D(WLD.B(5143), WLD.B(9896));
            Formula.D(WLD.B(5101), WLD.B(5106));
            Formula.D(WLD.B(3418), WLD.B(5216));
            Formula.D(WLD.B(4987), WLD.B(11104));
            Formula.D(WLD.B(3993), WLD.B(11123));
            Formula.D(WLD.B(3403), WLD.B(4134));
            Formula.D(WLD.B(3413), WLD.B(4226));
            Formula.D(WLD.B(4027), WLD.B(11152));
            Formula.D(WLD.B(3408), WLD.B(11177));
            Formula.D(WLD.B(4992), WLD.B(11200));
            // Every read follows the D calls above, so names such as WLD.B(3403) and WLD.B(4987)
            // resolve to formulas just registered. Throughout these classes V is used for
            // horizontal values and W for vertical ones.
            double left = V(WLD.B(3550));
            double right = V(WLD.B(3487));
            double top = W(WLD.B(3553));
            double bottom = W(WLD.B(3556));
            double x1 = V(WLD.B(3403));
            double x2 = V(WLD.B(3413));
            double y1 = W(WLD.B(3418));
            double y2 = W(WLD.B(4987));
            double centerX = V(WLD.B(4129));
            // T.Left and T.Top are taken as formula values, but T.Right and T.Bottom are distances
            // from the far edge: with Width 200 and a formula value of 150, T.Right is 50.
            T.Left = Formula.E(WLD.B(3403));
            T.Top = Formula.E(WLD.B(3408));
            T.Right = Width - Formula.E(WLD.B(3413));
            T.Bottom = Height - Formula.E(WLD.B(4992));

            // Ten points: apexes at centerX on the top and bottom edges, the outer edges at y1 and
            // y2, and inner sides at x1 and x2 between y1 and y2.
            YUC path = YUC.AG(Shape.BindingElement, WLD.B(11223));
            path.IsClosed = true;
            path.IH();
            path.CE(left, y1, true);
            path.LH(centerX, top, true);
            path.LH(right, y1, true);
            path.LH(x2, y1, true);
            path.LH(x2, y2, true);
            path.LH(right, y2, true);
            path.LH(centerX, bottom, true);
            path.LH(left, y2, true);
            path.LH(x1, y2, true);
            path.LH(x1, y1, true);
            // Each shape here applies ShapeTransform after its last point and before JH and ZD.
            path.KH(ShapeTransform);
            path.JH();
            path.ZD();

            // Only one path is returned, so the list is sized for one entry.
            VKD outline = new VKD(path, true, PathFillModeValues.Norm);
            System.Collections.Generic.List<VKD> paths = new System.Collections.Generic.List<VKD>(1);
            paths.Add(outline);
            return paths;
        }
    }

    // OXC - vector shape drawing implementation
    internal class OXC : OQC
    {
        public OXC(ESC shape, Transform transform, AdjustValueList adjustValues, SCD context) : base(shape, transform, adjustValues, context)
        {
        }

        /// <summary>
        /// Registers the single WLD.B(6332) formula that R's own formulas can be evaluated
        /// alongside.
        /// </summary>
        protected override void S()
        {
            Formula.D(WLD.B(6332), WLD.B(5031));
        }

        protected override System.Collections.Generic.ICollection<VKD> R(System.Collections.Generic.ICollection<OPC> items)
        {
            // Six formulas are registered before any value is read; only x1 and centerY are then
            // used for the trace.
            Formula.D(WLD.B(6339), WLD.B(6352));
            Formula.D(WLD.B(1993), WLD.B(6381));
            Formula.D(WLD.B(3993), WLD.B(6414));
            Formula.D(WLD.B(3403), WLD.B(12246));
            Formula.D(WLD.B(4626), WLD.B(12267));
            Formula.D(WLD.B(3413), WLD.B(12286));
            double left = V(WLD.B(3550));
            double right = V(WLD.B(3487));
            double top = W(WLD.B(3553));
            double bottom = W(WLD.B(3556));
            double x1 = V(WLD.B(3403));
            double centerY = W(WLD.B(4787));
            T.Left = Formula.E(WLD.B(3550));
            T.Top = Formula.E(WLD.B(3553));
            // The right inset comes from the WLD.B(4626) formula rather than the right edge,
            // measured back from Width.
            T.Right = Width - Formula.E(WLD.B(4626));
            T.Bottom = Height - Formula.E(WLD.B(3556));
            // Five points: the left edge runs full height, the top and bottom stop at x1, and both
            // meet at (right, centerY).
            YUC path = YUC.AG(Shape.BindingElement, WLD.B(12305));
            path.IsClosed = true;
            path.IH();
            path.CE(left, top, true);
            path.LH(x1, top, true);
            path.LH(right, centerY, true);
            path.LH(x1, bottom, true);
            path.LH(left, bottom, true);
            path.KH(ShapeTransform);
            path.JH();
            path.ZD();

            VKD outline = new VKD(path, true, PathFillModeValues.Norm);
            System.Collections.Generic.List<VKD> paths = new System.Collections.Generic.List<VKD>(1);
            paths.Add(outline);
            return paths;
        }
    }

    // PXC - vector shape drawing implementation
    internal class PXC : OQC
    {
        public PXC(ESC shape, Transform transform, AdjustValueList adjustValues, SCD context) : base(shape, transform, adjustValues, context)
        {
        }

        /// <summary>
        /// No S override here, so R's two formulas are the only ones this class registers.
        /// </summary>
        protected override System.Collections.Generic.ICollection<VKD> R(System.Collections.Generic.ICollection<OPC> items)
        {
            Formula.D(WLD.B(3408), WLD.B(18790));
            Formula.D(WLD.B(3403), WLD.B(3511));
            double left = V(WLD.B(3550));
            double right = V(WLD.B(3487));
            double top = W(WLD.B(3553));
            double bottom = W(WLD.B(3556));
            double x1 = V(WLD.B(3403));
            double y1 = W(WLD.B(3408));
            T.Left = Formula.E(WLD.B(3550));
            // The top inset uses WLD.B(21178), a name not registered in this method.
            T.Top = Formula.E(WLD.B(21178));
            T.Right = Width - Formula.E(WLD.B(3487));
            T.Bottom = Height - Formula.E(WLD.B(3556));

            // Five points: the top-left corner is replaced by a diagonal from (left, y1) to (x1,
            // top), and the other three corners are kept.
            YUC path = YUC.AG(Shape.BindingElement, WLD.B(21185));
            path.IsClosed = true;
            path.IH();
            path.CE(left, y1, true);
            path.LH(x1, top, true);
            path.LH(right, top, true);
            path.LH(right, bottom, true);
            path.LH(left, bottom, true);
            path.KH(ShapeTransform);
            path.JH();
            path.ZD();

            VKD outline = new VKD(path, true, PathFillModeValues.Norm);
            System.Collections.Generic.List<VKD> paths = new System.Collections.Generic.List<VKD>(1);
            paths.Add(outline);
            return paths;
        }
    }

    // QXC - vector shape drawing implementation
    internal class QXC : OQC
    {
        public QXC(ESC shape, Transform transform, AdjustValueList adjustValues, SCD context) : base(shape, transform, adjustValues, context)
        {
        }

        protected override System.Collections.Generic.ICollection<VKD> R(System.Collections.Generic.ICollection<OPC> items)
        {
            Formula.D(WLD.B(3403), WLD.B(22860));
            Formula.D(WLD.B(3408), WLD.B(22877));
            double left = V(WLD.B(3550));
            double right = V(WLD.B(3487));
            double top = W(WLD.B(3553));
            double bottom = W(WLD.B(3556));
            double x1 = V(WLD.B(3403));
            double y1 = W(WLD.B(3408));
            // The left and top insets come from names not registered in this method, while right
            // and bottom are the plain edges.
            T.Left = Formula.E(WLD.B(22116));
            T.Top = Formula.E(WLD.B(21764));
            T.Right = Width - Formula.E(WLD.B(3487));
            T.Bottom = Height - Formula.E(WLD.B(3556));

            // Closed rectangle on the four edges, returned first with normal fill.
            YUC frame = YUC.AG(Shape.BindingElement, WLD.B(22894));
            frame.IsClosed = true;
            frame.IH();
            frame.CE(left, top, true);
            frame.LH(right, top, true);
            frame.LH(right, bottom, true);
            frame.LH(left, bottom, true);
            frame.KH(ShapeTransform);
            frame.JH();
            frame.ZD();

            // Not marked closed, and CE is called twice, giving two separate segments: a vertical
            // line at x1 and a horizontal line at y1.
            YUC lines = YUC.AG(Shape.BindingElement, WLD.B(22945));
            lines.IH();
            lines.CE(x1, top, true);
            lines.LH(x1, bottom, true);
            lines.CE(left, y1, true);
            lines.LH(right, y1, true);
            lines.KH(ShapeTransform);
            lines.JH();
            lines.ZD();

            VKD filled = new VKD(frame, true, PathFillModeValues.Norm);
            // The divider lines are returned second with fill mode None, so only the frame is
            // filled.
            VKD unfilled = new VKD(lines, true, PathFillModeValues.None);
            System.Collections.Generic.List<VKD> paths = new System.Collections.Generic.List<VKD>(2);
            paths.Add(filled);
            paths.Add(unfilled);
            return paths;
        }
    }

    // TXC - base for charts held in spreadsheet graphic frames
    internal abstract class TXC : KSC
    {
        /// <summary>
        /// Set once in the constructor and read by the parameterless JE.
        /// </summary>
        private DocumentFormat.OpenXml.Drawing.Spreadsheet.GraphicFrame graphicFrame;
        private const string ChartUri = "http://schemas.openxmlformats.org/drawingml/2006/chart";

        /// <summary>
        /// Subclass hook, called by the parameterless JE only when the frame has graphic data.
        /// </summary>
        protected abstract void JE(GraphicData graphicData);

        protected TXC(DocumentFormat.OpenXml.Drawing.Spreadsheet.GraphicFrame frame, GXC document, OIE context, IHD resolver, OTD theme)
            : base(document, context, resolver, theme)
        {
            graphicFrame = frame;
        }

        /// <summary>
        /// Returns null when Graphic or GraphicData is missing, or when the URI does not match.
        /// Callers must handle a null result.
        /// </summary>
        public static ESC PG(DocumentFormat.OpenXml.Drawing.Spreadsheet.GraphicFrame frame, GXC document, OIE context, IHD resolver, OTD theme)
        {
            GraphicData graphicData = frame.Graphic != null ? frame.Graphic.GraphicData : null;
            if (graphicData == null)
            {
                return null;
            }

            // Ordinal, case-insensitive comparison; only a match is handed to UXC.JE.
            if (string.Compare(graphicData.Uri, WLD.B(21013), System.StringComparison.OrdinalIgnoreCase) == 0)
            {
                return UXC.JE(frame, document, context, resolver, theme);
            }

            return null;
        }

        /// <summary>
        /// Copies the frame's name and transform, then passes graphic data to the subclass in that
        /// order.
        /// </summary>
        protected void JE()
        {
            if (graphicFrame.NonVisualGraphicFrameProperties != null)
            {
                if (graphicFrame.NonVisualGraphicFrameProperties.NonVisualDrawingProperties != null)
                {
                    string name = graphicFrame.NonVisualGraphicFrameProperties.NonVisualDrawingProperties.Name;
                    // A null or empty name leaves QE.XE as it was.
                    if (!string.IsNullOrEmpty(name))
                    {
                        QE.XE = name;
                    }
                }
            }

            // Runs before the subclass hook, so the transform is already applied when
            // JE(graphicData) is called.
            AF(graphicFrame.Transform);
            GraphicData graphicData = graphicFrame.Graphic != null ? graphicFrame.Graphic.GraphicData : null;
            if (graphicData != null)
            {
                JE(graphicData);
            }
        }
    }
}
