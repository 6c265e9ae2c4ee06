/*
 * Represents a path shape bound to an XML element. Callers reset it with UE and append segments,
 * each starting where the previous one ended as tracked in mLastSegmentEnd. VE then joins the
 * segment strings in path syntax and passes them to OD, and UC derives BoundingBox from the
 * segment bounds plus the stroke width. The GE factories create the element and place it beside or
 * inside a related element, and VC repeats that placement later. WC, XC and WE move or transform
 * every segment in place, then rewrite the path data or the bounding box.
 */
using System;
using System.Xml;
using System.Globalization;
using System.Windows;
using System.Collections.Generic;
using System.Windows.Media;

using DocumentFormat.OpenXml.Wordprocessing;

namespace Drarivan.ImageGearPresentationForWeb
{
    internal partial class WED : KRC
    {
        #region Fields

        /// <summary>
        /// Path segments in the order they were added; VE serialises them in this order.
        /// </summary>
        List<PED> iItems = new List<PED>();
        /// <summary>
        /// Set by the first GE overload and copied by ZC; VC reads it, with true placing the
        /// element before the related element and false after it.
        /// </summary>
        bool iInsertBeforeRelatesElement;
        /// <summary>
        /// Null when created by the second GE overload; VC then appends instead of inserting beside
        /// a sibling.
        /// </summary>
        JSD iOwnerElement;

        /// <summary>
        /// End point of the newest segment and start of the next one. UE resets it to (0,0), and ZC
        /// does not copy it.
        /// </summary>
        KJE mLastSegmentEnd = new KJE(0, 0);
        /// <summary>
        /// When true, VE appends a closing token after the segments.
        /// </summary>
        bool mIsClosed;

        #endregion Fields


        #region Constructors

        /// <summary>
        /// Protected, so instances come from GE, SC or derived types; every instance starts open.
        /// </summary>
        protected WED(JSD pElement, JSD pOwnerElement)
            : base(pElement)
        {
            OwnerElement = pOwnerElement;
            IsClosed = false;
        }

        #endregion Constructors


        #region Properties

        public JSD OwnerElement
        {
            get
            {
                return iOwnerElement;
            }
            private set
            {
                iOwnerElement = value;
            }
        }

        public bool IsClosed
        {
            get
            {
                return mIsClosed;
            }
            set
            {
                mIsClosed = value;
            }
        }

        /// <summary>
        /// Uses key WLD.B(761), while VE writes under WLD.B(2413), so setting Data does not change
        /// what VE produces.
        /// </summary>
        public string Data
        {
            get
            {
                return ND<string>(WLD.B(761));
            }
            set
            {
                OD<string>(WLD.B(761), value);
            }
        }

        #endregion Properties


        #region Methods

        /// <summary>
        /// Creates the element in the related element's document and sets FD only for a non-empty
        /// id. The related element becomes OwnerElement and must have a parent node, since the new
        /// element becomes its sibling.
        /// </summary>
        public static WED GE(JSD pRelatedElement, string pId, bool pInsertBeforeRelatesElement)
        {
            JSD aBindingElement = pRelatedElement.Document.CreateElement(System.String.Empty, WLD.B(15618), WLD.B(1738)) as JSD;
            WED aWED = new WED(aBindingElement, pRelatedElement);

            if (!String.IsNullOrEmpty(pId))
                aWED.FD = pId;

            // The assignment stores the flag for VC and is tested at once: true inserts before the
            // related element, false after it.
            if (aWED.iInsertBeforeRelatesElement = pInsertBeforeRelatesElement)
                pRelatedElement.ParentNode.InsertBefore(aWED.BindingElement, pRelatedElement);
            else
                pRelatedElement.ParentNode.InsertAfter(aWED.BindingElement, pRelatedElement);

            return aWED;
        }

        /// <summary>
        /// Places the new element as the related element's last child; OwnerElement stays null, so
        /// a later VC also appends.
        /// </summary>
        public static WED GE(JSD pRelatedElement, string pId)
        {
            JSD aBindingElement = pRelatedElement.Document.CreateElement(System.String.Empty, WLD.B(15618), WLD.B(1738)) as JSD;
            WED aWED = new WED(aBindingElement, null);
            if (!String.IsNullOrEmpty(pId))
                aWED.FD = pId;

            pRelatedElement.AppendChild(aWED.BindingElement);
            return aWED;
        }

        /// <summary>
        /// iItems is assigned, not duplicated, so afterwards both objects hold the same list. A
        /// segment added, moved or transformed through either one shows in both.
        /// </summary>
        public override void ZC(KRC pElement)
        {
            base.ZC(pElement);

            WED aWEDElement = pElement as WED;
            if (aWEDElement != null)
            {
                iItems = aWEDElement.iItems;
                iInsertBeforeRelatesElement = aWEDElement.iInsertBeforeRelatesElement;
                OwnerElement = aWEDElement.OwnerElement;
                IsClosed = aWEDElement.IsClosed;
            }
        }

        /// <summary>
        /// The fresh element starts with a null owner, but ZC then takes OwnerElement and the
        /// insert flag from this instance, so the copy is placed the way this one is.
        /// </summary>
        public override KRC SC(OIE factory)
        {
            WED aWED = new WED(factory.CreateElement(String.Empty, WLD.B(15618), WLD.B(1738)) as JSD, null);
            aWED.ZC(this);
            return aWED;
        }

        /// <summary>
        /// With an owner, inserts before or after pRelatesElement under pSourceOfElement according
        /// to the stored flag. Without one, appends to pSourceOfElement and ignores
        /// pRelatesElement.
        /// </summary>
        public override void VC(XmlNode pSourceOfElement, XmlNode pRelatesElement)
        {
            if (OwnerElement != null)
            {
                if (iInsertBeforeRelatesElement)
                    pSourceOfElement.InsertBefore(BindingElement, pRelatesElement);
                else
                    pSourceOfElement.InsertAfter(BindingElement, pRelatesElement);
            }
            else
            {
                pSourceOfElement.AppendChild(this.BindingElement);
            }
        }

        /// <summary>
        /// Takes the union of every segment's bounds, then widens it by the stroke thickness read
        /// under WLD.B(685). With no segments, Left and Top stay at positive infinity and Width and
        /// Height come out as negative infinity. XC returns early on an empty list, and WE only
        /// calls UC after at least one segment transformed.
        /// </summary>
        public override void UC()
        {
            double aMinX = double.PositiveInfinity;
            double aMinY = double.PositiveInfinity;
            double aMaxX = double.NegativeInfinity;
            double aMaxY = double.NegativeInfinity;

            foreach (PED aPED in iItems)
            {
                if (aPED.BoundingLeft < aMinX) aMinX = aPED.BoundingLeft;
                if (aPED.BoundingTop < aMinY) aMinY = aPED.BoundingTop;
                if (aPED.BoundingRight > aMaxX) aMaxX = aPED.BoundingRight;
                if (aPED.BoundingBottom > aMaxY) aMaxY = aPED.BoundingBottom;
            }

            BoundingBox.Left = aMinX;
            BoundingBox.Top = aMinY;
            BoundingBox.Width = aMaxX - aMinX;
            BoundingBox.Height = aMaxY - aMinY;

            double aStrokeThiness = ND<double>(WLD.B(685));
            // Half the thickness goes on each side: a box at Left 10, Width 50 with thickness 2
            // becomes Left 9, Width 52. A thickness of zero or less leaves the box at the geometry
            // bounds.
            if (aStrokeThiness > 0)
            {
                BoundingBox.Left -= aStrokeThiness / 2;
                BoundingBox.Top -= aStrokeThiness / 2;
                BoundingBox.Width += aStrokeThiness;
                BoundingBox.Height += aStrokeThiness;
            }
        }

        /// <summary>
        /// The arguments are an offset added to every coordinate, not a target position, and (0,0)
        /// returns at once. The path data is rewritten, but BoundingBox is not recomputed here.
        /// </summary>
        public override void WC(double pNewLeft, double pNewTop)
        {
            if ((pNewLeft == 0) && (pNewTop == 0))
                return;

            foreach (PED aItem in iItems)
            {
                aItem.MoveTo(pNewLeft, pNewTop);
            }

            VE();
        }

        /// <summary>
        /// Moves the path so its bounding box's top-left lands at (pLeftOffset, pTopOffset). With
        /// BoundingBox.Left 30 and pLeftOffset 10, every segment shifts by -20.
        /// </summary>
        public override void XC(double pLeftOffset, double pTopOffset, double pParentWidth, double pParentHeight, double pScale, FlowDirection pFlowDirection, PowerPointCore pMoveBy)
        {
            if (iItems.Count == 0)
                return;

            // UC must run first so the shift is measured from the current box; the second
            // UC recomputes the box after the move.
            UC();

            foreach (PED aItem in iItems)
            {
                // The box already includes the stroke padding, so with thickness 2 the geometry
                // itself ends up 1 unit right of and below the requested corner.
                aItem.MoveTo(pLeftOffset - BoundingBox.Left, pTopOffset - BoundingBox.Top);
            }

            UC();

            VE();
        }

        /// <summary>
        /// Empties the list and restarts from (0,0), so the next segment starts at the origin. Path
        /// data written earlier stays until VE runs again with segments.
        /// </summary>
        public void UE()
        {
            iItems.Clear();

            mLastSegmentEnd.C = mLastSegmentEnd.D = 0;
        }

        public void VE()
        {
            // An empty list leaves whatever path data was last written in place.
            if (iItems.Count == 0)
                return;
            
            // Segments are joined with single spaces: strings s1 and s2 yield "s1 s2".
            string aData = String.Empty;
            for (int i = 0, ii = iItems.Count; i < ii; i++)
            {
                aData += iItems[i].ToString();
                if (i < ii - 1)
                    aData += ' ';
            }

            // Closing is recorded only in the string, after one more space, not as a segment in
            // iItems.
            if (IsClosed)
            {
                aData += ' ';
                aData += WLD.B(15627);
            }

            OD<string>(WLD.B(2413), aData);
        }

        /// <summary>
        /// Returns true only when every segment reports a full transform; a segment that partly
        /// fails keeps the coordinates that did transform. UC runs when at least one segment
        /// succeeded, but the path data is not rewritten, so VE must be called to serialise the
        /// change.
        /// </summary>
        public bool WE(Transform pTransform)
        {
            if (iItems.Count == 0)
                return false;

            int aTransformedItemsCount = 0;
            foreach (PED aItem in iItems)
            {
                if (aItem.Transform(pTransform))
                    ++aTransformedItemsCount;
            }

            if (aTransformedItemsCount != 0)
                UC();

            return aTransformedItemsCount == iItems.Count;
        }

        /// <summary>
        /// Adds a QED from the previous end to the given point. The coordinates are stored as given
        /// either way, and pRelative only selects the command text.
        /// </summary>
        public void XC(double pTo_X, double pTo_Y, bool pRelative)
        {
            AddPathElement(new QED(mLastSegmentEnd.C, mLastSegmentEnd.D, pTo_X, pTo_Y, pRelative));
        }

        /// <summary>
        /// Adds a RED from the previous end to the given point, with bounds spanning both points.
        /// </summary>
        public void XE(double pTo_X, double pTo_Y, bool pRelative)
        {
            AddPathElement(new RED(mLastSegmentEnd.C, mLastSegmentEnd.D, pTo_X, pTo_Y, pRelative));
        }

        /// <summary>
        /// Adds a cubic Bezier (TED) with two control points; its bounds come from WPF geometry
        /// measured at construction.
        /// </summary>
        public void YE(double pControl1_X, double pControl1_Y, double pControl2_X, double pControl2_Y, double pTo_X, double pTo_Y, bool pRelative)
        {
            AddPathElement(new TED(mLastSegmentEnd.C, mLastSegmentEnd.D, pControl1_X, pControl1_Y, pControl2_X, pControl2_Y, pTo_X, pTo_Y, pRelative));
        }

        /// <summary>
        /// Adds a quadratic Bezier (UED) with one control point, measured the same way.
        /// </summary>
        public void ZE(double pControlPoint_X, double pControlPoint_Y, double pTo_X, double pTo_Y, bool pRelative)
        {
            AddPathElement(new UED(mLastSegmentEnd.C, mLastSegmentEnd.D, pControlPoint_X, pControlPoint_Y, pTo_X, pTo_Y, pRelative));
        }

        /// <summary>
        /// Adds a VED from the previous end; its string carries the ellipse size, the angle and
        /// both flags as 1 or 0.
        /// </summary>
        public void AF(double pElpseWidth, double pElpseHeight, double pRotationAngle, bool largeArc, bool pSweepFlag, double pTo_X, double pTo_Y, bool pRelative)
        {
            AddPathElement(new VED(mLastSegmentEnd.C, mLastSegmentEnd.D, pElpseWidth, pElpseHeight, pRotationAngle, largeArc, pSweepFlag, pTo_X, pTo_Y, pRelative));
        }

        /// <summary>
        /// Keeps mLastSegmentEnd at the end of the newest segment. Later moves or transforms of
        /// existing segments do not update it.
        /// </summary>
        private void AddPathElement(PED pElement)
        {
            iItems.Add(pElement);

            mLastSegmentEnd.C = pElement.EndX;
            mLastSegmentEnd.D = pElement.EndY;
        }

        #endregion Methods

        #region Nested Types

        /// <summary>
        /// Base of all segments: holds start and end points and the command text, and by default
        /// serialises as the command followed by the end point. Subclasses supply bounds and extend
        /// the string, the move and the transform with their own control data.
        /// </summary>
        private abstract class PED
        {
            #region Fields

            private double mStartX;
            private double mStartY;

            private double mEndX;
            private double mEndY;

            private string mCommand;

            #endregion Fields


            #region Constructors

            protected PED(string pCommand, double pStartX, double pStartY, double pEndX, double pEndY)
            {
                Command = pCommand;

                StartX = pStartX;
                StartY = pStartY;
                EndX = pEndX;
                EndY = pEndY;
            }

            #endregion Constructors


            #region Properties

            public double StartX
            {
                get
                {
                    return mStartX;
                }
                private set
                {
                    mStartX = value;
                }
            }

            public double StartY
            {
                get
                {
                    return mStartY;
                }
                private set
                {
                    mStartY = value;
                }
            }

            public double EndX
            {
                get
                {
                    return mEndX;
                }
                private set
                {
                    mEndX = value;
                }
            }

            public double EndY
            {
                get
                {
                    return mEndY;
                }
                private set
                {
                    mEndY = value;
                }
            }

            public abstract double BoundingLeft { get; }

            public abstract double BoundingTop { get; }

            public abstract double BoundingRight { get; }

            public abstract double BoundingBottom { get; }

            protected string Command
            {
                get
                {
                    return mCommand;
                }
                private set
                {
                    mCommand = value;
                }
            }

            #endregion Properties


            #region Methods

            /// <summary>
            /// Invariant culture keeps '.' as the decimal mark whatever the thread culture, so EndX
            /// 1.5 and EndY 2 give the command followed by "1.5,2".
            /// </summary>
            public override string ToString()
            {
                string aSvgDataSegment = Command;

                aSvgDataSegment += Convert.ToString(EndX, CultureInfo.InvariantCulture);
                aSvgDataSegment += ',';
                aSvgDataSegment += Convert.ToString(EndY, CultureInfo.InvariantCulture);

                return aSvgDataSegment;
            }

            /// <summary>
            /// Despite the parameter names, adds an offset to both points rather than setting a
            /// position.
            /// </summary>
            public virtual void MoveTo(double pNewLeft, double pNewTop)
            {
                StartX += pNewLeft;
                StartY += pNewTop;
                EndX += pNewLeft;
                EndY += pNewTop;
            }

            /// <summary>
            /// Tries start and end separately and keeps whichever succeeds, returning true only if
            /// both did. A null transform returns false and changes nothing.
            /// </summary>
            public virtual bool Transform(Transform pTransform)
            {
                if (pTransform == null)
                    return false;

                int aTransformedCoords = 0;
                Point aPoint;
                if (pTransform.TryTransform(new Point(StartX, StartY), out aPoint))
                {
                    StartX = aPoint.X;
                    StartY = aPoint.Y;
                    ++aTransformedCoords;
                }

                if (pTransform.TryTransform(new Point(EndX, EndY), out aPoint))
                {
                    EndX = aPoint.X;
                    EndY = aPoint.Y;
                    ++aTransformedCoords;
                }

                return aTransformedCoords == 2;
            }

            #endregion Methods
        }

        /// <summary>
        /// Its bounds are its end point alone, so it adds one point to the path's box with no width
        /// or height of its own.
        /// </summary>
        private class QED : PED
        {
            #region Constructors

            public QED(double pStartX, double pStartY, double pEndX, double pEndY, bool pRelative)
                : base(pRelative ? WLD.B(8664) : WLD.B(2434), pStartX, pStartY, pEndX, pEndY)
            {
            }

            #endregion Constructors


            public override double BoundingLeft
            {
                get
                {
                    return EndX;
                }
            }

            public override double BoundingTop
            {
                get
                {
                    return EndY;
                }
            }

            public override double BoundingRight
            {
                get
                {
                    return EndX;
                }
            }

            public override double BoundingBottom
            {
                get
                {
                    return EndY;
                }
            }
        }

        private partial class RED : PED
        {
            /// <summary>
            /// Bounds are the box spanned by the start and end points.
            /// </summary>
            public override double BoundingLeft
            {
                get
                {
                    return Math.Min(StartX, EndX);
                }
            }

            public override double BoundingTop
            {
                get
                {
                    return Math.Min(StartY, EndY);
                }
            }

            public override double BoundingRight
            {
                get
                {
                    return Math.Max(StartX, EndX);
                }
            }

            public override double BoundingBottom
            {
                get
                {
                    return Math.Max(StartY, EndY);
                }
            }
        }

        /// <summary>
        /// Base for curved segments whose extent is not given by their end points. The box is
        /// measured once from a WPF PathGeometry, then kept current by MoveTo and Transform instead
        /// of being measured again.
        /// </summary>
        private abstract class SED : PED
        {
            #region Fields

            private OTD mBoundingBox;

            #endregion Fields


            #region Constructors

            protected SED(string pCommand, double pStartX, double pStartY, double pEndX, double pEndY, PathSegment pSegment)
                : base(pCommand, pStartX, pStartY, pEndX, pEndY)
            {
                PathFigure aFigure = new PathFigure();
                aFigure.StartPoint = new Point(pStartX, pStartY);
                aFigure.Segments.Add(pSegment);

                PathGeometry aGeometry = new PathGeometry();
                aGeometry.Figures.Add(aFigure);
                // The geometry is frozen and used only to read Bounds; it is not kept after the
                // constructor.
                aGeometry.Freeze();

                Rect aBox = aGeometry.Bounds;

                mBoundingBox = new OTD(aBox.X, aBox.Y, aBox.Width, aBox.Height);
            }

            #endregion Constructors


            #region Properties

            public override double BoundingLeft
            {
                get
                {
                    return mBoundingBox.Left;
                }
            }

            public override double BoundingTop
            {
                get
                {
                    return mBoundingBox.Top;
                }
            }

            public override double BoundingRight
            {
                get
                {
                    return mBoundingBox.Left + mBoundingBox.Width;
                }
            }

            public override double BoundingBottom
            {
                get
                {
                    return mBoundingBox.Top + mBoundingBox.Height;
                }
            }

            #endregion Properties


            #region Methods

            /// <summary>
            /// Shifts the stored box by the same offset as the points, keeping the two in step.
            /// </summary>
            public override void MoveTo(double pNewLeft, double pNewTop)
            {
                base.MoveTo(pNewLeft, pNewTop);

                mBoundingBox.Left += pNewLeft;
                mBoundingBox.Top += pNewTop;
            }

            /// <summary>
            /// After the base moves the points, the stored box is replaced by the axis-aligned
            /// bounds of the transformed box. An empty result keeps the old box, and the method
            /// returns true whenever the base did.
            /// </summary>
            public override bool Transform(Transform pTransform)
            {
                if (!base.Transform(pTransform))
                    return false;

                Rect aBox = pTransform.TransformBounds(new Rect(mBoundingBox.Left, mBoundingBox.Top, mBoundingBox.Width, mBoundingBox.Height));
                if (!aBox.IsEmpty)
                    mBoundingBox = new OTD(aBox.X, aBox.Y, aBox.Width, aBox.Height);
                return true;
            }

            #endregion Methods
        }

        /// <summary>
        /// Cubic Bezier, serialised as the command followed by first control, second control and
        /// end point, each as "x,y" separated by spaces.
        /// </summary>
        private class TED : SED
        {
            #region Fields

            private double mControl1_X;
            private double mControl1_Y;
            private double mControl2_X;
            private double mControl2_Y;

            #endregion Fields


            #region Constructors

            public TED(double pStartX, double pStartY, double pControl1_X, double pControl1_Y, double pControl2_X, double pControl2_Y, double pEndX, double pEndY, bool pRelative)
                : base(pRelative ? WLD.B(8680) : WLD.B(8254), pStartX, pStartY, pEndX, pEndY, new BezierSegment(new Point(pControl1_X, pControl1_Y), new Point(pControl2_X, pControl2_Y), new Point(pEndX, pEndY), true))
            {
                mControl1_X = pControl1_X;
                mControl1_Y = pControl1_Y;
                mControl2_X = pControl2_X;
                mControl2_Y = pControl2_Y;
            }

            #endregion Constructors


            #region Methods

            public override string ToString()
            {
                string aSvgDataSegment = Command;

                aSvgDataSegment += Convert.ToString(mControl1_X, CultureInfo.InvariantCulture);
                aSvgDataSegment += ',';
                aSvgDataSegment += Convert.ToString(mControl1_Y, CultureInfo.InvariantCulture);

                aSvgDataSegment += ' ';

                aSvgDataSegment += Convert.ToString(mControl2_X, CultureInfo.InvariantCulture);
                aSvgDataSegment += ',';
                aSvgDataSegment += Convert.ToString(mControl2_Y, CultureInfo.InvariantCulture);

                aSvgDataSegment += ' ';

                aSvgDataSegment += Convert.ToString(EndX, CultureInfo.InvariantCulture);
                aSvgDataSegment += ',';
                aSvgDataSegment += Convert.ToString(EndY, CultureInfo.InvariantCulture);

                return aSvgDataSegment;
            }

            /// <summary>
            /// Control points move with the end points, so the curve keeps its shape.
            /// </summary>
            public override void MoveTo(double pNewLeft, double pNewTop)
            {
                base.MoveTo(pNewLeft, pNewTop);

                mControl1_X += pNewLeft;
                mControl1_Y += pNewTop;
                mControl2_X += pNewLeft;
                mControl2_Y += pNewTop;
            }

            /// <summary>
            /// Returns true only if the base and both control points transformed. The base has
            /// already changed the points and box before a control point can fail.
            /// </summary>
            public override bool Transform(Transform pTransform)
            {
                if (!base.Transform(pTransform))
                    return false;

                int aTransformedCoords = 0;
                Point aPoint;
                if (pTransform.TryTransform(new Point(mControl1_X, mControl1_Y), out aPoint))
                {
                    mControl1_X = aPoint.X;
                    mControl1_Y = aPoint.Y;
                    ++aTransformedCoords;
                }

                if (pTransform.TryTransform(new Point(mControl2_X, mControl2_Y), out aPoint))
                {
                    mControl2_X = aPoint.X;
                    mControl2_Y = aPoint.Y;
                    ++aTransformedCoords;
                }

                return aTransformedCoords == 2;
            }

            #endregion Methods
        }

        /// <summary>
        /// Quadratic Bezier with one control point, serialised as the command, the control point
        /// and the end point.
        /// </summary>
        private class UED : SED
        {
            #region Fields

            private double mControl_X;
            private double mControl_Y;

            #endregion Fields


            #region Constructors

            public UED(double pStartX, double pStartY, double pControl_X, double pControl_Y, double pEndX, double pEndY, bool pRelative)
                : base(pRelative ? WLD.B(15633) : WLD.B(15630), pStartX, pStartY, pEndX, pEndY, new QuadraticBezierSegment(new Point(pControl_X, pControl_Y), new Point(pEndX, pEndY), true))
            {
                mControl_X = pControl_X;
                mControl_Y = pControl_Y;
            }

            #endregion Constructors


            #region Methods

            public override string ToString()
            {
                string aSvgDataSegment = Command;

                aSvgDataSegment += Convert.ToString(mControl_X, CultureInfo.InvariantCulture);
                aSvgDataSegment += ',';
                aSvgDataSegment += Convert.ToString(mControl_Y, CultureInfo.InvariantCulture);

                aSvgDataSegment += ' ';

                aSvgDataSegment += Convert.ToString(EndX, CultureInfo.InvariantCulture);
                aSvgDataSegment += ',';
                aSvgDataSegment += Convert.ToString(EndY, CultureInfo.InvariantCulture);

                return aSvgDataSegment;
            }

            public override void MoveTo(double pNewLeft, double pNewTop)
            {
                base.MoveTo(pNewLeft, pNewTop);

                mControl_X += pNewLeft;
                mControl_Y += pNewTop;
            }

            /// <summary>
            /// True only if the control point transformed too, after the base already changed the
            /// end points and box.
            /// </summary>
            public override bool Transform(Transform pTransform)
            {
                if (!base.Transform(pTransform))
                    return false;

                Point aPoint;
                if (pTransform.TryTransform(new Point(mControl_X, mControl_Y), out aPoint))
                {
                    mControl_X = aPoint.X;
                    mControl_Y = aPoint.Y;
                    return true;
                }

                return false;
            }

            #endregion Methods
        }

        private partial class VED : SED
        {
            #region Fields

            /// <summary>
            /// Ellipse size, rotation and flags printed by ToString; Transform adjusts them only
            /// for rotations and scales.
            /// </summary>
            private double mSizeWidth;
            private double mSizeHeight;
            private double mAngle;
            private bool mIsLargeArc;
            private bool mSweep;

            #endregion Fields


            #region Methods

            /// <summary>
            /// Flags print as '1' or '0'; a large arc with sweep off gives "1,0" between the angle
            /// and the end point.
            /// </summary>
            public override string ToString()
            {
                string aSvgDataSegment = Command;

                aSvgDataSegment += Convert.ToString(mSizeWidth, CultureInfo.InvariantCulture);
                aSvgDataSegment += ',';
                aSvgDataSegment += Convert.ToString(mSizeHeight, CultureInfo.InvariantCulture);

                aSvgDataSegment += ' ';

                aSvgDataSegment += Convert.ToString(mAngle, CultureInfo.InvariantCulture);

                aSvgDataSegment += ' ';

                aSvgDataSegment += mIsLargeArc ? '1' : '0';
                aSvgDataSegment += ',';
                aSvgDataSegment += mSweep ? '1' : '0';

                aSvgDataSegment += ' ';

                aSvgDataSegment += Convert.ToString(EndX, CultureInfo.InvariantCulture);
                aSvgDataSegment += ',';
                aSvgDataSegment += Convert.ToString(EndY, CultureInfo.InvariantCulture);

                return aSvgDataSegment;
            }

            /// <summary>
            /// A rotation adds its angle and a scale multiplies width and height. Any other
            /// transform type, a TransformGroup included, moves only the points and box and leaves
            /// size and angle as they were.
            /// </summary>
            public override bool Transform(Transform pTransform)
            {
                if (!base.Transform(pTransform))
                    return false;

                if (pTransform is RotateTransform)
                {
                    mAngle += (pTransform as RotateTransform).Angle;
                }
                else if (pTransform is ScaleTransform)
                {
                    ScaleTransform aScaleTransform = pTransform as ScaleTransform;

                    mSizeWidth *= aScaleTransform.ScaleX;
                    mSizeHeight *= aScaleTransform.ScaleY;
                }

                return true;
            }

            #endregion Methods
        }

        #endregion Nested Types
    }
}
