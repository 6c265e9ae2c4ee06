/*
 * Keeps a drawing path as an ordered list of commands, each starting where the previous one ended,
 * and writes them as one text value on an XML element. The static GH methods create the element
 * and place it next to an owner element or under a parent. The drawing methods then append line,
 * curve and arc commands through AddCommand, which moves the current point. ME, VK and WK
 * recompute the bounding box with IE, while LE and ME rewrite the stored text with UK. The
 * bounding box is widened by half the stroke weight on each side.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Xml;
using System.Globalization;

namespace Drarivan.ImageGearOfficeFormatsSdk
{
    internal partial class KBD : CQC
    {
        /// <summary>
        /// Chooses whether JE and GH place the element before or after its neighbour; it only
        /// matters when an owner element is set.
        /// </summary>
        private bool isInsertedBefore;
        private JSD owner;
        /// <summary>
        /// When true, UK appends a closing token after the command text.
        /// </summary>
        private bool isClosed;
        /// <summary>
        /// Commands in drawing order; UK writes them in this order.
        /// </summary>
        private List<CBcommand> commands = new List<CBcommand>();
        /// <summary>
        /// End point of the last added command, which becomes the start of the next one; TK resets
        /// it to 0,0.
        /// </summary>
        private KJE currentPoint = new KJE(0.0, 0.0);


        #region Constructors
        /// <summary>
        /// Only GH and GE create instances, each after making a fresh blank element for the base to
        /// bind to; the owner is null for paths appended under a parent.
        /// </summary>
        private KBD(JSD blankElement, JSD ownerElement)
            : base(blankElement)
        {
            this.OwnerElement = ownerElement;
            this.IsClosed = false;
        }
        #endregion


        #region Public properties

        public JSD OwnerElement
        {
            get
            {
                return owner;
            }
            private set
            {
                owner = value;
            }
        }
        public bool IsClosed
        {
            get
            {
                return isClosed;
            }
            set
            {
                isClosed = value;
            }
        }
        public string SK
        {
            get
            {
                return AG<string>(WLD.B(761));
            }
            set
            {
                BG<string>(WLD.B(761), value);
            }
        }

        #endregion

        #region Overriden methods
        /// <summary>
        /// Creates the element through the owner's SP and inserts it as a sibling of the owner,
        /// before it when insertLeft is true. OwnerElement keeps the owner, so JE later uses the
        /// same side. The owner must already have a parent node.
        /// </summary>
        public static KBD GH(JSD ownerElement, string strokeAttributes, bool insertLeft)
        {
            JSD stub = ownerElement.SP.CreateElement(string.Empty, WLD.B(15618), WLD.B(1738)) as JSD;
            KBD vmlPath = new KBD(stub, ownerElement);
            // Null or empty stroke text leaves OF untouched.
            if (!string.IsNullOrEmpty(strokeAttributes))
            {
                vmlPath.OF = strokeAttributes;
            }
            vmlPath.isInsertedBefore = insertLeft;
            if (vmlPath.isInsertedBefore)
            {
                ownerElement.ParentNode.InsertBefore(vmlPath.BindingElement, ownerElement);
            }
            else
            {
                ownerElement.ParentNode.InsertAfter(vmlPath.BindingElement, ownerElement);
            }
            return vmlPath;
        }
        /// <summary>
        /// Creates a path with no owner and appends it as the last child of parentNode; JE also
        /// appends it for such paths.
        /// </summary>
        public static KBD GH(JSD parentNode, string strokeAttributes)
        {
            JSD stub = parentNode.SP.CreateElement(string.Empty, WLD.B(15618), WLD.B(1738)) as JSD;
            KBD vmlInk = new KBD(stub, null);
            if (!string.IsNullOrEmpty(strokeAttributes))
            {
                vmlInk.OF = strokeAttributes;
            }
            parentNode.AppendChild(vmlInk.BindingElement);
            return vmlInk;
        }
        /// <summary>
        /// The copy gets its own copies of the commands, so moving, transforming or clearing
        /// commands on either one leaves the other as it was.
        /// </summary>
        public override CQC GE(OIE maker)
        {
            JSD stub = maker.CreateElement(string.Empty, WLD.B(15618), WLD.B(1738)) as JSD;
            KBD vmlInk = new KBD(stub, null);
            vmlInk.CG(this);
            // Each command is copied through Copy, so the two lists hold separate command objects.
            vmlInk.commands = this.commands.ConvertAll(command => command.Copy());
            vmlInk.isInsertedBefore = this.isInsertedBefore;
            // The owner is shared rather than copied, so the copy keeps the source's before/after
            // placement in JE.
            vmlInk.OwnerElement = this.OwnerElement;
            vmlInk.IsClosed = this.IsClosed;
            return vmlInk;
        }
        /// <summary>
        /// With an owner, inserts next to nodeToMerge on the side chosen at creation; without one,
        /// appends to parentNode and ignores nodeToMerge.
        /// </summary>
        public override void JE(XmlNode parentNode, XmlNode nodeToMerge)
        {
            if (this.OwnerElement != null)
            {
                if (isInsertedBefore)
                {
                    parentNode.InsertBefore(BindingElement, nodeToMerge);
                }
                else
                {
                    var res = parentNode.InsertAfter(BindingElement, nodeToMerge);
                }
            }
            else
            {
                parentNode.AppendChild(BindingElement);
            }
        }
        /// <summary>
        /// Unions the Left, Top, Right and Bottom of every command into BoundingBox, then pads it
        /// by half the stroke weight on each side. Example: commands spanning X 10 to 50 with
        /// stroke weight 4 give X 8 and width 44.
        /// </summary>
        public override void IE()
        {
            double minX = double.PositiveInfinity, minY = double.PositiveInfinity,
                maxX = double.NegativeInfinity, maxY = double.NegativeInfinity;
            foreach (CBcommand item in this.commands)
            {
                if (item.Left < minX)
                {
                    minX = item.Left;
                }
                if (item.Top < minY)
                {
                    minY = item.Top;
                }

                if (item.Right > maxX)
                {
                    maxX = item.Right;
                }

                if (item.Bottom > maxY)
                {
                    maxY = item.Bottom;
                }
            }

            this.BoundingBox.X = minX;
            this.BoundingBox.Y = minY;
            this.BoundingBox.Width = maxX - minX;
            this.BoundingBox.Height = maxY - minY;
            double strokeWeight = AG<double>(WLD.B(685));
            // A zero or negative weight leaves the box at the bare geometry.
            if (strokeWeight > 0.0)
            {
                this.BoundingBox.X -= (strokeWeight / 2.0);
                this.BoundingBox.Y -= (strokeWeight / 2.0);
                this.BoundingBox.Width += strokeWeight;
                this.BoundingBox.Height += strokeWeight;
            }
        }
        /// <summary>
        /// Shifts every command and rewrites the stored text; a zero offset returns early without
        /// touching the text.
        /// </summary>
        public override void LE(double dx, double dy)
        {
            if ((dx == 0) && (dy == 0)) return;
            foreach (CBcommand item in this.commands)
            {
                item.Offset(dx, dy);
            }
            UK();
        }
        /// <summary>
        /// Moves the path so that its padded bounding box starts at originLeft, originTop; the box
        /// is refreshed first so the offset uses current bounds. Example: geometry starting at X 10
        /// with stroke weight 2 gives box X 9, so with originLeft 0 every command moves by -9. An
        /// empty path returns before any change.
        /// </summary>
        public override void ME(
            double originLeft,
            double originTop,
            double newWidth,
            double newHeight,
            double dpiScaleFactor,
            System.Windows.FlowDirection FlowDirection,
            WordCore pageBorder)
        {
            if (!(commands.Count > 0)) return;

            IE();
            foreach (CBcommand item in this.commands)
            {
                item.Offset(originLeft - BoundingBox.X, originTop - BoundingBox.Y);
            }
            // Recomputed so BoundingBox matches the moved commands before the text is rewritten.
            IE();
            UK();
        }

        #endregion

        #region Public methods
        /// <summary>
        /// Drops all commands and resets the current point, so the next command starts at 0,0; the
        /// stored text stays as UK last wrote it.
        /// </summary>
        public void TK()
        {
            this.commands.Clear();
            this.currentPoint.C = this.currentPoint.D = 0;
        }

        /// <summary>
        /// Joins the commands' text with single spaces and stores it through BG under WLD.B(2413);
        /// a closed path gets a space and the closing token at the end. Example: commands rendering
        /// as A and B give "A B". With no commands it returns without writing, so any earlier text
        /// stays.
        /// </summary>
        public void UK()
        {
            if (this.commands.Count == 0)
                return;

            string strCommands = string.Empty;
            int count = this.commands.Count;
            for (int i = 0; i < count; i++)
            {
                strCommands += this.commands[i].ToString();
                if (i < count - 1)
                {
                    strCommands += ' ';
                }
            }

            if (this.IsClosed)
            {
                strCommands += ' ';
                strCommands += WLD.B(15627);
            }

            BG<string>(WLD.B(2413), strCommands);
        }

        /// <summary>
        /// Applies tr to every command and refreshes the bounding box if at least one reported
        /// success. Returns true only when every command did, and false for an empty path. The
        /// stored text is not rewritten here; UK has to run afterwards for it to match.
        /// </summary>
        public bool VK(Transform tr)
        {
            if (this.commands.Count == 0)
                return false;

            int count = 0;
            foreach (CBcommand cmd in commands)
            {
                if (cmd.ApplyTransform(tr))
                    count++;
            }

            if (count > 0)
                IE();

            return count == this.commands.Count;
        }

        /// <summary>
        /// Clamps every command to the given limits, where null means no limit on that side.
        /// Returns true only when every command returned true, so a path that is partly inside the
        /// limits returns false even though some commands changed.
        /// </summary>
        public bool WK(double? newLeft, double? newTop, double? newRight, double? newBottom)
        {
            if (this.commands.Count == 0)
                return false;

            int count = 0;
            foreach (CBcommand cmd in commands)
            {
                if (cmd.Clamp(newLeft, newTop, newRight, newBottom))
                    count++;
            }
            if (count > 0)
                IE();

            return count == this.commands.Count;
        }
        public void ME(double endX, double endY, bool relative)
        {
            var cmdLine = new CBlineTo(currentPoint.C, currentPoint.D, endX, endY, relative);
            AddCommand(cmdLine);
        }
        public void XK(double endX, double endY, bool relative)
        {
            var cmdLine = new CBlineToHV(currentPoint.C, currentPoint.D, endX, endY, relative);
            AddCommand(cmdLine);
        }
        public void YK(double coorX1, double coorY1, double coorX2, double coorY2,
            double endX, double endY, bool relative)
        {
            var cmd = new CBcurveTo(currentPoint.C, currentPoint.D, coorX1, coorY1, coorX2, coorY2,
                endX, endY, relative);
            AddCommand(cmd);
        }
        public void ZK(double coorX1, double coorY1,
            double endX, double endY, bool relative)
        {
            var cmd = new CBqcurveTo(currentPoint.C, currentPoint.D, coorX1, coorY1, endX, endY, relative);
            AddCommand(cmd);
        }
        public void AL(double radiusX, double radiusY,
            double angle, bool isLargeArc, bool isSweephFlag,
            double endX, double endY, bool isRelative)
        {
            var cmd = new CBarcTo(currentPoint.C, currentPoint.D, radiusX, radiusY, angle, isLargeArc,
                isSweephFlag, endX, endY, isRelative);
            AddCommand(cmd);
        }
        /// <summary>
        /// The command-adding methods go through here, so the next command starts at this one's
        /// EndX and EndY.
        /// </summary>
        private void AddCommand(CBcommand command)
        {
            this.commands.Add(command);

            this.currentPoint.C = command.EndX;
            this.currentPoint.D = command.EndY;
        }
        #endregion

        /// <summary>
        /// Base for one drawing step: holds start and end points and a text prefix, and exposes the
        /// bounds that IE combines. Subclasses add extra values and override text, movement and
        /// transformation.
        /// </summary>
        abstract class CBcommand : object
        {
            private double startX;
            private double startY;
            private double endX;
            private double endY;
            private string command;
            public abstract double Left
            {
                get;
            }
            public abstract double Top
            {
                get;
            }
            public abstract double Right
            {
                get;
            }
            public abstract double Bottom
            {
                get;
            }

            protected CBcommand(string cmd,
                double start_X, double start_Y, double end_X, double end_Y)
            {
                this.Command = cmd;
                this.StartX = start_X;
                this.StartY = start_Y;
                this.EndX = end_X;
                this.EndY = end_Y;
            }

            /// <summary>
            /// MemberwiseClone is enough here because the base holds only numbers and a string;
            /// CBpathCommand overrides it for its bounds.
            /// </summary>
            public virtual CBcommand Copy()
            {
                return (CBcommand)MemberwiseClone();
            }

            public double StartX { get { return startX; } private set { startX = value; } }
            public double StartY { get { return startY; } private set { startY = value; } }
            public double EndX { get { return endX; } private set { endX = value; } }
            public double EndY { get { return endY; } private set { endY = value; } }
            protected string Command { get { return command; } private set { command = value; } }

            /// <summary>
            /// Writes the prefix followed by the end point with invariant formatting, so the
            /// decimal separator is a dot under every culture. Example: prefix P and end (1.5, 2)
            /// give "P1.5,2".
            /// </summary>
            public override string ToString()
            {
                string text = Command;
                text += Convert.ToString(EndX, CultureInfo.InvariantCulture);
                text += ',';
                text += Convert.ToString(EndY, CultureInfo.InvariantCulture);

                return text;
            }
            public virtual void Offset(double dx, double dy)
            {
                StartX += dx;
                StartY += dy;
                EndX += dx;
                EndY += dy;
            }

            /// <summary>
            /// Replaces each point the transform can map; a point that fails keeps its old value.
            /// Returns true only when both start and end were mapped, and false for a null
            /// transform.
            /// </summary>
            public virtual bool ApplyTransform(Transform transform)
            {
                if (transform == null)
                {
                    return false;
                }
                int count = 0;
                Point point;
                if (transform.TryTransform(new Point(StartX, StartY), out point))
                {
                    StartX = point.X;
                    StartY = point.Y;
                    count++;
                }

                if (transform.TryTransform(new Point(EndX, EndY), out point))
                {
                    EndX = point.X;
                    EndY = point.Y;
                    count++;
                }

                return count == 2;
            }

            /// <summary>
            /// Pulls points inside the given limits one side at a time, and null skips that side.
            /// Returns true if any coordinate moved. Example: newLeft 0 with start X -5 and end X 3
            /// sets start X to 0 and returns true.
            /// </summary>
            public virtual bool Clamp(double? newLeft, double? newTop, double? newRight, double? newBottom)
            {
                bool bRet = false;
                if (newLeft.HasValue)
                {
                    //coords can not be less than newLeft
                    if (StartX < newLeft.Value)
                    {
                        StartX = newLeft.Value;
                        bRet = true;
                    }

                    if (EndX < newLeft.Value)
                    {
                        EndX = newLeft.Value;
                        bRet = true;
                    }
                }
                if (newTop.HasValue)
                {
                    //coords can not be less than newTop
                    if (StartY < newTop.Value)
                    {
                        StartY = newTop.Value;
                        bRet = true;
                    }

                    if (EndY < newTop.Value)
                    {
                        EndY = newTop.Value;
                        bRet = true;
                    }
                }
                if (newRight.HasValue)
                {
                    //coords can not be more than newRight
                    if (StartX > newRight.Value)
                    {
                        StartX = newRight.Value;
                        bRet = true;
                    }

                    if (EndX > newRight.Value)
                    {
                        EndX = newRight.Value;
                        bRet = true;
                    }
                }
                if (newBottom.HasValue)
                {
                    //coords can not be more than newBottom
                    if (StartY > newBottom.Value)
                    {
                        StartY = newBottom.Value;
                        bRet = true;
                    }

                    if (EndY > newBottom.Value)
                    {
                        EndY = newBottom.Value;
                        bRet = true;
                    }
                }
                return bRet;
            }

        }
        partial class CBlineTo : CBcommand
        {
            /// <summary>
            /// A line's bounds are only its end point, so IE covers the line's start only through
            /// the command before it.
            /// </summary>
            public override double Left { get { return EndX; } }
            public override double Top { get { return EndY; } }
            public override double Right { get { return EndX; } }
            public override double Bottom { get { return EndY; } }
        }
        partial class CBlineToHV : CBcommand
        {
            /// <summary>
            /// Uses both start and end, so this command alone spans its whole segment.
            /// </summary>
            public override double Left { get { return Math.Min(StartX, EndX); } }
            public override double Top { get { return Math.Min(StartY, EndY); } }
            public override double Right { get { return Math.Max(StartX, EndX); } }
            public override double Bottom { get { return Math.Max(StartY, EndY); } }
        }

        /// <summary>
        /// Base for curved commands: measures exact bounds once from a WPF path geometry, then
        /// moves, transforms and clamps those bounds together with the points.
        /// </summary>
        abstract class CBpathCommand : CBcommand
        {
            private RZC bounds;

            protected CBpathCommand(string cmd,
                double start_X,
                double start_Y,
                double end_X,
                double end_Y,
                System.Windows.Media.PathSegment segment)
                : base(cmd, start_X, start_Y, end_X, end_Y)
            {
                // A one-segment figure from the start point gives the segment's own extents,
                // including any bulge of a curve past its end points.
                var figure = new System.Windows.Media.PathFigure();
                figure.StartPoint = new Point(start_X, start_Y);
                figure.Segments.Add(segment);

                var pathGeometry = new System.Windows.Media.PathGeometry();
                pathGeometry.Figures.Add(figure);
                pathGeometry.Freeze();

                Rect geometryBounds = pathGeometry.Bounds;
                this.bounds = new RZC(geometryBounds.X, geometryBounds.Y, geometryBounds.Width, geometryBounds.Height);
            }
            /// <summary>
            /// The clone's bounds come from bounds.P() instead of the original's field value.
            /// </summary>
            public override CBcommand Copy()
            {
                CBpathCommand copy = (CBpathCommand)base.Copy();
                copy.bounds = bounds.P();
                return copy;
            }
            public override double Left
            {
                get { return bounds.X; }
            }
            public override double Top
            {
                get { return bounds.Y; }
            }
            public override double Right
            {
                get { return bounds.X + bounds.Width; }
            }
            public override double Bottom
            {
                get { return bounds.Y + bounds.Height; }
            }

            /// <summary>
            /// The bounds shift by the same offset as the points and keep their width and height.
            /// </summary>
            public override void Offset(double dx, double dy)
            {
                base.Offset(dx, dy);
                this.bounds.X += dx;
                this.bounds.Y += dy;
            }

            /// <summary>
            /// Only when both end points mapped are the bounds replaced by the box around the
            /// transformed old bounds; an empty result keeps the old bounds.
            /// </summary>
            public override bool ApplyTransform(Transform transform)
            {
                var bRet = base.ApplyTransform(transform);
                if (!bRet)
                    return bRet;

                var rect = transform.TransformBounds(new Rect(bounds.X, bounds.Y, bounds.Width, bounds.Height));
                if (!rect.IsEmpty)
                    this.bounds = new RZC(rect.X, rect.Y, rect.Width, rect.Height);
                return bRet;
            }

            /// <summary>
            /// After clamping the points, rescales the command when both limits on an axis are
            /// given and imply a new size. Example: bounds 50 wide with newLeft 0 and newRight 100
            /// give scaleX 2; with only one horizontal limit the width stays. The scale is about
            /// 0,0, so it moves points as well as resizing them. Returns the transform's result, or
            /// false when the size is unchanged.
            /// </summary>
            public override bool Clamp(double? newLeft, double? newTop, double? newRight, double? newBottom)
            {
                base.Clamp(newLeft, newTop, newRight, newBottom);

                double newWidth = bounds.Width;
                double newHeight = bounds.Height;
                if (newLeft.HasValue)
                {
                    if (newRight.HasValue)
                    {
                        newWidth = Math.Abs(newRight.Value - newLeft.Value);
                    }
                }

                if (newTop.HasValue && newBottom.HasValue)
                {
                    newHeight = Math.Abs(newBottom.Value - newTop.Value);
                }

                if (newWidth != bounds.Width || newHeight != bounds.Height)
                {
                    // A zero width or height keeps a scale of one on that axis.
                    var scaleX = bounds.Width != 0 ? newWidth / bounds.Width : 1.0;
                    var scaleY = bounds.Height != 0 ? newHeight / bounds.Height : 1.0;
                    return ApplyTransform(new ScaleTransform(scaleX, scaleY));
                }

                return false;
            }
        }

        partial class CBcurveTo : CBpathCommand
        {
            private double G;
            private double H;
            private double I;
            private double J;
            /// <summary>
            /// Writes the prefix, then G,H, then I,J, then the end point, separated by spaces.
            /// Example: prefix P, G,H 1,2, I,J 3,4 and end 5,6 give "P1,2 3,4 5,6".
            /// </summary>
            public override string ToString()
            {
                string text = Command;
                text += Convert.ToString(G, CultureInfo.InvariantCulture);
                text += ',';
                text += Convert.ToString(H, CultureInfo.InvariantCulture);
                text += ' ';
                text += Convert.ToString(I, CultureInfo.InvariantCulture);
                text += ',';
                text += Convert.ToString(J, CultureInfo.InvariantCulture);
                text += ' ';
                text += Convert.ToString(EndX, CultureInfo.InvariantCulture);
                text += ',';
                text += Convert.ToString(EndY, CultureInfo.InvariantCulture);

                return text;
            }

            /// <summary>
            /// G,H and I,J shift with the points, so the command's shape is unchanged.
            /// </summary>
            public override void Offset(double dx, double dy)
            {
                base.Offset(dx, dy);
                G += dx;
                H += dy;
                I += dx;
                J += dy;
            }

            /// <summary>
            /// The extra pairs are transformed only after the base mapped both end points; the
            /// result is true only when both pairs mapped as well.
            /// </summary>
            public override bool ApplyTransform(Transform transform)
            {
                var bRet = base.ApplyTransform(transform);
                if (!bRet)
                {
                    return bRet;
                }
                int count = 0;
                Point point;
                if (transform.TryTransform(new Point(G, H), out point))
                {
                    G = point.X;
                    H = point.Y;
                    count++;
                }

                if (transform.TryTransform(new Point(I, J), out point))
                {
                    I = point.X;
                    J = point.Y;
                    count++;
                }

                return count == 2;
            }
        }
        partial class CBqcurveTo : CBpathCommand
        {
            private double K;
            private double L;
            /// <summary>
            /// Example: prefix P, K,L 1,2 and end 3,4 give "P1,2 3,4".
            /// </summary>
            public override string ToString()
            {
                string text = Command;
                text += Convert.ToString(K, CultureInfo.InvariantCulture);
                text += ',';
                text += Convert.ToString(L, CultureInfo.InvariantCulture);
                text += ' ';
                text += Convert.ToString(EndX, CultureInfo.InvariantCulture);
                text += ',';
                text += Convert.ToString(EndY, CultureInfo.InvariantCulture);

                return text;
            }

            public override void Offset(double dx, double dy)
            {
                base.Offset(dx, dy);
                K += dx;
                L += dy;
            }

            /// <summary>
            /// K,L is transformed only after the base succeeded; the result is true only when it
            /// maps as well.
            /// </summary>
            public override bool ApplyTransform(Transform transform)
            {
                var bRet = base.ApplyTransform(transform);
                if (!bRet)
                {
                    return bRet;
                }
                Point point;
                if (transform.TryTransform(new Point(K, L), out point))
                {
                    K = point.X;
                    L = point.Y;
                    return true;
                }

                return false;
            }
        }
        partial class CBarcTo : CBpathCommand
        {
            private double M;
            private double N;
            private double O;
            private bool P;
            private bool Q;

            /// <summary>
            /// P and Q are written as 1 or 0. Example: M,N 10,5, O 30, P true, Q false and end 7,8
            /// give the prefix followed by "10,5 30 1,0 7,8".
            /// </summary>
            public override string ToString()
            {
                string text = Command;
                text += Convert.ToString(M, CultureInfo.InvariantCulture);
                text += ',';
                text += Convert.ToString(N, CultureInfo.InvariantCulture);
                text += ' ';
                text += Convert.ToString(O, CultureInfo.InvariantCulture);
                text += ' ';
                text += P ? '1' : '0';
                text += ',';
                text += Q ? '1' : '0';
                text += ' ';
                text += Convert.ToString(EndX, CultureInfo.InvariantCulture);
                text += ',';
                text += Convert.ToString(EndY, CultureInfo.InvariantCulture);

                return text;
            }

            /// <summary>
            /// A rotation adds its angle to O and a scale multiplies M and N; any other transform
            /// type changes only the points. Offset isn't overridden here, so moving the arc keeps
            /// M, N and O.
            /// </summary>
            public override bool ApplyTransform(Transform transform)
            {
                var bRet = base.ApplyTransform(transform);
                if (!bRet)
                {
                    return bRet;
                }
                var rotateTransform = transform as RotateTransform;
                if (rotateTransform != null)
                {
                    O += rotateTransform.Angle;
                }
                else
                {
                    var scaleTransform = transform as ScaleTransform;
                    if (scaleTransform != null)
                    {
                        M *= scaleTransform.ScaleX;
                        N *= scaleTransform.ScaleY;
                    }
                }
                return true;
            }
        }
    }
}
