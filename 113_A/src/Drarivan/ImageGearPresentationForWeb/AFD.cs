/*
 * Converts the border settings of a Word table into an AFD holding six PKD edges, and stores it on
 * a DGD under the key TableView.VB. Init reads each side through PKD.Q and maps the logical start
 * and end borders to left or right by flow direction. It then either adds a new setter or replaces
 * the value of an existing one through CreateTableBorder. Clone copies a stored border set into a
 * new setter.
 */
using System;
using DocumentFormat.OpenXml.Wordprocessing;
using System.Windows;

namespace Drarivan.ImageGearPresentationForWeb
{
    /// <summary>
    /// All property setters are private, so a set is filled only by Init or Clone.
    /// </summary>
    internal class AFD : ICloneable
    {
        #region Fields

        private PKD mLeft;
        private PKD mTop;
        private PKD mRight;
        private PKD mBottom;
        private PKD mInsideH;
        private PKD mInsideV;

        #endregion Fields


        #region Constructors

        /// <summary>
        /// Private so instances come only from Init and Clone; any edge that is never assigned
        /// stays null.
        /// </summary>
        private AFD()
        {}
        #endregion Constructors


        #region Properties

        public PKD Left
        {
            get
            {
                return mLeft;
            }
            private set
            {
                mLeft = value;
            }
        }

        public PKD Top
        {
            get
            {
                return mTop;
            }
            private set
            {
                mTop = value;
            }
        }

        public PKD Right
        {
            get
            {
                return mRight;
            }
            private set
            {
                mRight = value;
            }
        }

        public PKD Bottom
        {
            get
            {
                return mBottom;
            }
            private set
            {
                mBottom = value;
            }
        }

        public PKD InsideH
        {
            get
            {
                return mInsideH;
            }
            private set
            {
                mInsideH = value;
            }
        }

        public PKD InsideV
        {
            get
            {
                return mInsideV;
            }
            private set
            {
                mInsideV = value;
            }
        }

        #endregion Properties


        #region Methods

        public static void Init(TableBorders pTableBorders, DGD pMaker, FlowDirection pDirection, WordCore pRect)
        {
            AFD aBorsers = new AFD();
            if (pTableBorders.LeftBorder != null)
                aBorsers.Left = PKD.Q(pTableBorders.LeftBorder, pRect);

            if (pTableBorders.TopBorder != null)
                aBorsers.Top = PKD.Q(pTableBorders.TopBorder, pRect);

            if (pTableBorders.RightBorder != null)
                aBorsers.Right = PKD.Q(pTableBorders.RightBorder, pRect);

            if (pTableBorders.BottomBorder != null)
                aBorsers.Bottom = PKD.Q(pTableBorders.BottomBorder, pRect);

            if (pTableBorders.InsideHorizontalBorder != null)
                aBorsers.InsideH = PKD.Q(pTableBorders.InsideHorizontalBorder, pRect);

            if (pTableBorders.InsideVerticalBorder != null)
                aBorsers.InsideV = PKD.Q(pTableBorders.InsideVerticalBorder, pRect);

            // Start and end are read after the explicit left and right, so when both are present
            // they overwrite them. In left-to-right flow, start replaces Left and end replaces
            // Right; in right-to-left flow the two swap.
            if (pTableBorders.StartBorder != null)
            {
                if (pDirection == FlowDirection.LeftToRight)
                    aBorsers.Left = PKD.Q(pTableBorders.StartBorder, pRect);
                else
                    aBorsers.Right = PKD.Q(pTableBorders.StartBorder, pRect);
            }

            if (pTableBorders.EndBorder != null)
            {
                if (pDirection == FlowDirection.LeftToRight)
                    aBorsers.Right = PKD.Q(pTableBorders.EndBorder, pRect);
                else
                    aBorsers.Left = PKD.Q(pTableBorders.EndBorder, pRect);
            }

            // An existing setter keeps its place in pMaker.Setters and only its Value is replaced.
            // A missing one is appended, which is why the early return skips the merge.
            BHD aStyle = pMaker.X(TableView.VB);
            if (aStyle == null)
            {
                pMaker.Setters.Add(BHD.F(TableView.VB, aBorsers));
                return;
            }

            aStyle.Value = CreateTableBorder(aStyle, BHD.F(TableView.VB, aBorsers)).Value;
        }

        /// <summary>
        /// When both setters hold an AFD, the result holds a copy of the current set only, and no
        /// parent edge carries over, even where the current edge is null. If the parent's value is
        /// not an AFD, G is called on pCurrent; if only the current value is not an AFD, G is
        /// called on pParent.
        /// </summary>
        public static BHD CreateTableBorder( BHD pParent, BHD pCurrent )
        {
            AFD aParent = pParent.Value as AFD;
            if ( aParent == null )
                return pCurrent.G();

            AFD aCurrent = pCurrent.Value as AFD;
            if ( aCurrent == null )
                return pParent.G();

            return BHD.F(TableView.VB, aCurrent.Clone() );
        }

        /// <summary>
        /// Builds a new AFD and assigns it the six edges of this one. Replacing the set held by one
        /// setter therefore leaves the other setter's instance untouched.
        /// </summary>
        public AFD Clone()
        {
            AFD aClone = new AFD();

            aClone.Left = Left;
            aClone.Top = Top;
            aClone.Right = Right;
            aClone.Bottom = Bottom;
            aClone.InsideH = InsideH;
            aClone.InsideV = InsideV;

            return aClone;
        }

        #endregion Methods


        #region Explicit Interface Members

        /// <summary>
        /// Lets callers that know only ICloneable get the typed copy above, returned as object.
        /// </summary>
        object ICloneable.Clone()
        {
            return Clone();
        }
        #endregion Explicit Interface Members
    }
}
