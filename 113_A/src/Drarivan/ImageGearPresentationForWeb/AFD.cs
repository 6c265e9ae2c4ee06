using System;
using DocumentFormat.OpenXml.Wordprocessing;
using System.Windows;

namespace Drarivan.ImageGearPresentationForWeb
{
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

        /// <summary>
        /// Explicit left and right borders are set first so start and end borders, mapped by flow
        /// direction, override them.
        /// </summary>
        public static void Init(TableBorders pTableBorders, DGD pMaker, FlowDirection pDirection, LCD pRect)
        {
            AFD aBorsers = new AFD();
            if (pTableBorders.LeftBorder != null)
                aBorsers.Left = PKD.Create(pTableBorders.LeftBorder, pRect);

            if (pTableBorders.TopBorder != null)
                aBorsers.Top = PKD.Create(pTableBorders.TopBorder, pRect);

            if (pTableBorders.RightBorder != null)
                aBorsers.Right = PKD.Create(pTableBorders.RightBorder, pRect);

            if (pTableBorders.BottomBorder != null)
                aBorsers.Bottom = PKD.Create(pTableBorders.BottomBorder, pRect);

            if (pTableBorders.InsideHorizontalBorder != null)
                aBorsers.InsideH = PKD.Create(pTableBorders.InsideHorizontalBorder, pRect);

            if (pTableBorders.InsideVerticalBorder != null)
                aBorsers.InsideV = PKD.Create(pTableBorders.InsideVerticalBorder, pRect);

            if (pTableBorders.StartBorder != null)
            {
                if (pDirection == FlowDirection.LeftToRight)
                    aBorsers.Left = PKD.Create(pTableBorders.StartBorder, pRect);
                else
                    aBorsers.Right = PKD.Create(pTableBorders.StartBorder, pRect);
            }

            if (pTableBorders.EndBorder != null)
            {
                if (pDirection == FlowDirection.LeftToRight)
                    aBorsers.Right = PKD.Create(pTableBorders.EndBorder, pRect);
                else
                    aBorsers.Left = PKD.Create(pTableBorders.EndBorder, pRect);
            }

            // If no table border setter exists yet one is added; otherwise its value is replaced
            // by the merge result.
            BHD aStyle = pMaker.FindResource(ZUC.VB);
            if (aStyle == null)
            {
                pMaker.Setters.Add(BHD.SettersFactory(ZUC.VB, aBorsers));
                return;
            }

            aStyle.Value = CreateTableBorder(aStyle, BHD.SettersFactory(ZUC.VB, aBorsers)).Value;
        }

        /// <summary>
        /// Whichever side lacks a border set is replaced by the other; when both have one, the
        /// current set wins whole, with no per-edge merge.
        /// </summary>
        public static BHD CreateTableBorder( BHD pParent, BHD pCurrent )
        {
            AFD aParent = pParent.Value as AFD;
            if ( aParent == null )
                return pCurrent.Clone();

            AFD aCurrent = pCurrent.Value as AFD;
            if ( aCurrent == null )
                return pParent.Clone();

            return BHD.SettersFactory( ZUC.VB, aCurrent.Clone() );
        }

        /// <summary>
        /// Shallow copy: the border objects themselves are shared with the clone.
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

        object ICloneable.Clone()
        {
            return Clone();
        }
        #endregion Explicit Interface Members
    }
}
