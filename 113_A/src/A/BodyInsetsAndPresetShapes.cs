/*
 * Builds outlines for preset shapes and holds the inset values used with them. SKD keeps four edge
 * distances that can be filled from Open XML body insets or table cell margins, and summed with
 * another SKD. TKD, WKD and XKD each run a fixed series of Formula.D calls, read coordinates
 * through V and W, and set the four edges of T. They then pass a closed point sequence to a YUC
 * created from the shape's binding element. UKD builds an open two-point path instead and may add
 * end decorations. Each R wraps its single YUC in a VKD and returns a one-item list.
 */
namespace A
{
    using DocumentFormat.OpenXml.Drawing;
    using ImageGear.Formats.Office;
    using System.Collections.Generic;
    using System.Windows.Media;

    /// <summary>
    /// All four edges are zero on a new instance until an E overload sets them or adds to them.
    /// </summary>
    internal class SKD
    {
        private double left;
        private double top;
        private double right;
        private double bottom;

        public SKD()
        {
        }

        /// <summary>
        /// Copies only the insets that the body properties carry, each converted through XAD.C. An
        /// absent inset leaves that edge at its previous value, so calling this after the SKD
        /// overload overwrites only the sides present in the XML.
        /// </summary>
        public void E(DocumentFormat.OpenXml.Drawing.BodyProperties properties)
        {
            if (properties.LeftInset != null)
            {
                this.Left = XAD.C(properties.LeftInset.Value);
            }
            if (properties.TopInset != null)
            {
                this.Top = XAD.C(properties.TopInset.Value);
            }
            if (properties.RightInset != null)
            {
                this.Right = XAD.C(properties.RightInset.Value);
            }
            if (properties.BottomInset != null)
            {
                this.Bottom = XAD.C(properties.BottomInset.Value);
            }
        }

        /// <summary>
        /// Same pattern as the body-properties overload but reads the table cell's margin
        /// attributes; a missing margin keeps its current value.
        /// </summary>
        public void E(DocumentFormat.OpenXml.Drawing.TableCellProperties properties)
        {
            if (properties.LeftMargin != null)
            {
                this.Left = XAD.C(properties.LeftMargin.Value);
            }
            if (properties.TopMargin != null)
            {
                this.Top = XAD.C(properties.TopMargin.Value);
            }
            if (properties.RightMargin != null)
            {
                this.Right = XAD.C(properties.RightMargin.Value);
            }
            if (properties.BottomMargin != null)
            {
                this.Bottom = XAD.C(properties.BottomMargin.Value);
            }
        }

        /// <summary>
        /// Adds the other instance edge by edge, so Left 5 plus another Left of 2 gives 7. A null
        /// argument leaves this instance unchanged.
        /// </summary>
        public void E(SKD other)
        {
            if (other != null)
            {
                this.Left += other.Left;
                this.Top += other.Top;
                this.Right += other.Right;
                this.Bottom += other.Bottom;
            }
        }

        public double Left
        {
            get
            {
                return this.left;
            }
            set
            {
                this.left = value;
            }
        }

        public double Top
        {
            get
            {
                return this.top;
            }
            set
            {
                this.top = value;
            }
        }

        public double Right
        {
            get
            {
                return this.right;
            }
            set
            {
                this.right = value;
            }
        }

        public double Bottom
        {
            get
            {
                return this.bottom;
            }
            set
            {
                this.bottom = value;
            }
        }
    }

    internal class TKD : OQC
    {
        public TKD(ESC shape, System.Windows.Media.Transform transform, DocumentFormat.OpenXml.Drawing.AdjustValueList adjustValues, SCD context) : base(shape, transform, adjustValues, context)
        {
        }

        /// <summary>
        /// Produces one stroked, normally filled path through five points: (left, top), (cornerX,
        /// top), (right, cornerY), (right, bottom), (left, bottom). The edge from the second to the
        /// third point takes the place of the top-right corner whenever cornerX is left of right
        /// and cornerY is below top.
        /// </summary>
        protected override ICollection<VKD> R(ICollection<OPC> decorations)
        {
            base.Formula.D(WLD.B(1993), WLD.B(14761));
            base.Formula.D(WLD.B(3993), WLD.B(6414));
            base.Formula.D(WLD.B(3403), WLD.B(12246));
            base.Formula.D(WLD.B(4654), WLD.B(29622));
            base.Formula.D(WLD.B(4626), WLD.B(12267));
            double left = base.V(WLD.B(3550));
            double right = base.V(WLD.B(3487));
            double top = base.W(WLD.B(3553));
            double bottom = base.W(WLD.B(3556));
            double cornerX = base.V(WLD.B(3403));
            double cornerY = base.W(WLD.B(3993));
            // Left and Top of T take the formula values directly. Right and Bottom become
            // distances measured back from Width and Height: with Width 100 and a formula value of
            // 80, Right is 20.
            base.T.Left = base.Formula.E(WLD.B(3550));
            base.T.Top = base.Formula.E(WLD.B(4654));
            base.T.Right = base.Width - base.Formula.E(WLD.B(4626));
            base.T.Bottom = base.Height - base.Formula.E(WLD.B(3556));
            YUC yuc = YUC.AG(base.Shape.BindingElement, WLD.B(29643));
            // IsClosed is set before any point is added; no explicit point back at (left, top) is
            // added to the sequence.
            yuc.IsClosed = true;
            yuc.IH();
            yuc.CE(left, top, true);
            yuc.LH(cornerX, top, true);
            yuc.LH(right, cornerY, true);
            yuc.LH(right, bottom, true);
            yuc.LH(left, bottom, true);
            // Every shape class in this file follows its points with the same KH, JH, ZD sequence,
            // passing the shape transform to KH.
            yuc.KH(base.ShapeTransform);
            yuc.JH();
            yuc.ZD();
            VKD item = new VKD(yuc, true, PathFillModeValues.Norm);
            List<VKD> list = new List<VKD>(1);
            list.Add(item);
            return list;
        }

        protected override void S()
        {
            base.Formula.D(WLD.B(6332), WLD.B(9429));
        }
    }

    internal class UKD : OQC
    {
        public UKD(ESC shape, System.Windows.Media.Transform transform, DocumentFormat.OpenXml.Drawing.AdjustValueList adjustValues, SCD context) : base(shape, transform, adjustValues, context)
        {
        }

        /// <summary>
        /// Builds an open two-point path from (StartX, StartY) to (EndX, EndY) that is stroked and
        /// has no fill. When the caller passes null for decorations, BB and CB are not called at
        /// all.
        /// </summary>
        protected override ICollection<VKD> R(ICollection<OPC> decorations)
        {
            YUC yuc = YUC.AG(base.Shape.BindingElement, WLD.B(15387));
            yuc.IH();
            yuc.CE(this.StartX, this.StartY, true);
            yuc.LH(this.EndX, this.EndY, true);
            yuc.KH(base.ShapeTransform);
            yuc.JH();
            yuc.ZD();
            if (decorations != null)
            {
                System.Windows.Point start = new System.Windows.Point(this.StartX, this.StartY);
                System.Windows.Point end = new System.Windows.Point(this.EndX, this.EndY);
                // BB and CB receive the same start and end points. Either may return null, and
                // then nothing is added for that end.
                OPC item = this.BB(start, end);
                if (item != null)
                {
                    decorations.Add(item);
                }
                item = this.CB(start, end);
                if (item != null)
                {
                    decorations.Add(item);
                }
            }
            VKD line = new VKD(yuc, true, PathFillModeValues.None);
            List<VKD> list = new List<VKD>(1);
            list.Add(line);
            return list;
        }
    }

    /// <summary>
    /// Pairs a drawable element with its stroke flag and fill mode. All three are set only in the
    /// constructor, because the setters are private.
    /// </summary>
    internal class VKD
    {
        private OPC element;
        private bool stroke;
        private PathFillModeValues fill;

        public VKD(OPC element, bool stroke, PathFillModeValues fill)
        {
            this.Element = element;
            this.Stroke = stroke;
            this.Fill = fill;
        }

        public OPC Element
        {
            get
            {
                return this.element;
            }
            private set
            {
                this.element = value;
            }
        }

        public bool Stroke
        {
            get
            {
                return this.stroke;
            }
            private set
            {
                this.stroke = value;
            }
        }

        public PathFillModeValues Fill
        {
            get
            {
                return this.fill;
            }
            private set
            {
                this.fill = value;
            }
        }
    }

    internal class WKD : OQC
    {
        public WKD(ESC shape, System.Windows.Media.Transform transform, DocumentFormat.OpenXml.Drawing.AdjustValueList adjustValues, SCD context) : base(shape, transform, adjustValues, context)
        {
        }

        /// <summary>
        /// Closed path from (left, top) to (right, top) to (right, edgeY). One MH call then takes
        /// three points: (controlX, edgeY), (controlX, controlY) and the final point (left, endY).
        /// </summary>
        protected override ICollection<VKD> R(ICollection<OPC> decorations)
        {
            base.Formula.D(WLD.B(3408), WLD.B(18856));
            base.Formula.D(WLD.B(3418), WLD.B(18889));
            base.Formula.D(WLD.B(4987), WLD.B(18922));
            base.Formula.D(WLD.B(3403), WLD.B(18955));
            double left = base.V(WLD.B(3550));
            double right = base.V(WLD.B(3487));
            double top = base.W(WLD.B(3553));
            double edgeY = base.W(WLD.B(3408));
            double endY = base.W(WLD.B(3418));
            double controlY = base.W(WLD.B(4987));
            double controlX = base.V(WLD.B(3403));
            base.T.Left = base.Formula.E(WLD.B(3550));
            base.T.Top = base.Formula.E(WLD.B(3553));
            base.T.Right = base.Width - base.Formula.E(WLD.B(3487));
            // Bottom reads the same key as edgeY, measured back from Height, so the text area ends
            // at the height where the straight right edge stops.
            base.T.Bottom = base.Height - base.Formula.E(WLD.B(3408));
            YUC yuc = YUC.AG(base.Shape.BindingElement, WLD.B(18988));
            yuc.IsClosed = true;
            yuc.IH();
            yuc.CE(left, top, true);
            yuc.LH(right, top, true);
            yuc.LH(right, edgeY, true);
            yuc.MH(controlX, edgeY, controlX, controlY, left, endY, true);
            yuc.KH(base.ShapeTransform);
            yuc.JH();
            yuc.ZD();
            VKD item = new VKD(yuc, true, PathFillModeValues.Norm);
            List<VKD> list = new List<VKD>(1);
            list.Add(item);
            return list;
        }
    }

    internal class XKD : OQC
    {
        public XKD(ESC shape, System.Windows.Media.Transform transform, DocumentFormat.OpenXml.Drawing.AdjustValueList adjustValues, SCD context) : base(shape, transform, adjustValues, context)
        {
        }

        /// <summary>
        /// Closed nine-point path: (left, shaftTopY), (shaftLeft, shaftTopY), (shaftLeft,
        /// headBaseY), (headLeft, headBaseY), the peak (tipX, top), (right, headBaseY),
        /// (shaftRight, headBaseY), (shaftRight, bottom), then (left, bottom).
        /// </summary>
        protected override ICollection<VKD> R(ICollection<OPC> decorations)
        {
            // Sixteen Formula.D pairs run here before any coordinate is read through V or W.
            base.Formula.D(WLD.B(5143), WLD.B(9448));
            base.Formula.D(WLD.B(5101), WLD.B(9481));
            base.Formula.D(WLD.B(5500), WLD.B(29772));
            base.Formula.D(WLD.B(3408), WLD.B(5547));
            base.Formula.D(WLD.B(3993), WLD.B(14322));
            base.Formula.D(WLD.B(3403), WLD.B(12246));
            base.Formula.D(WLD.B(10330), WLD.B(5216));
            base.Formula.D(WLD.B(4931), WLD.B(29805));
            base.Formula.D(WLD.B(4061), WLD.B(14442));
            base.Formula.D(WLD.B(3413), WLD.B(29826));
            base.Formula.D(WLD.B(4936), WLD.B(29849));
            base.Formula.D(WLD.B(4095), WLD.B(5180));
            base.Formula.D(WLD.B(3418), WLD.B(14857));
            base.Formula.D(WLD.B(29872), WLD.B(17295));
            base.Formula.D(WLD.B(4987), WLD.B(29877));
            base.Formula.D(WLD.B(29896), WLD.B(17257));
            double left = base.V(WLD.B(3550));
            double right = base.V(WLD.B(3487));
            double top = base.W(WLD.B(3553));
            double bottom = base.W(WLD.B(3556));
            double headLeft = base.V(WLD.B(3403));
            double shaftLeft = base.V(WLD.B(3413));
            double tipX = base.V(WLD.B(4931));
            double shaftRight = base.V(WLD.B(4936));
            double headBaseY = base.W(WLD.B(3408));
            double shaftTopY = base.W(WLD.B(3418));
            // The T edges use the same keys as left, shaftTopY, shaftRight and bottom. The text
            // area therefore spans from left to shaftRight and from shaftTopY to bottom, with
            // Right and Bottom again taken as Width or Height minus the formula value.
            base.T.Left = base.Formula.E(WLD.B(3550));
            base.T.Top = base.Formula.E(WLD.B(3418));
            base.T.Right = base.Width - base.Formula.E(WLD.B(4936));
            base.T.Bottom = base.Height - base.Formula.E(WLD.B(3556));
            YUC yuc = YUC.AG(base.Shape.BindingElement, WLD.B(29903));
            yuc.IsClosed = true;
            yuc.IH();
            yuc.CE(left, shaftTopY, true);
            yuc.LH(shaftLeft, shaftTopY, true);
            yuc.LH(shaftLeft, headBaseY, true);
            yuc.LH(headLeft, headBaseY, true);
            yuc.LH(tipX, top, true);
            yuc.LH(right, headBaseY, true);
            yuc.LH(shaftRight, headBaseY, true);
            yuc.LH(shaftRight, bottom, true);
            yuc.LH(left, bottom, true);
            yuc.KH(base.ShapeTransform);
            yuc.JH();
            yuc.ZD();
            VKD item = new VKD(yuc, true, PathFillModeValues.Norm);
            List<VKD> list = new List<VKD>(1);
            list.Add(item);
            return list;
        }

        /// <summary>
        /// All three calls pass the same second argument, WLD.B(5012), each with a different first
        /// key.
        /// </summary>
        protected override void S()
        {
            base.Formula.D(WLD.B(3607), WLD.B(5012));
            base.Formula.D(WLD.B(3637), WLD.B(5012));
            base.Formula.D(WLD.B(5050), WLD.B(5012));
        }
    }
}
