/*
 * Builds a closed path tracing a rectangle with 20-unit rounded corners around a given box, and
 * sets its position, size and stroke brush. The steps run UE, the segment calls, VE for the path
 * data, then UC, after which the box fields are overwritten with those of the input box. The
 * result can optionally be placed before a given element.
 */
using System.Windows.Media;

namespace Drarivan.ImageGearPresentationForWeb
{
    internal class XED : WED
    {
        /// <summary>
        /// Private, so instances come only from GE.
        /// </summary>
        private XED( JSD pBindedElement, JSD pParentElement ) : base(pBindedElement, pParentElement)
        {}

        public double ShapeWidth
        {
            get
            {
                return ND<double>( WLD.B( 14107 ) );
            }
            set
            {
                OD<double>(WLD.B(14107), value);
            }
        }

        public double ShapeHeight
        {
            get
            {
                return ND<double>(WLD.B(14118));
            }
            set
            {
                OD<double>(WLD.B(14118), value);
            }
        }

        public static XED GE( JSD pRelatedElement, JSD pParentElement, OTD pBoundingBox, Brush pStrokeBrush )
        {
            JSD aBindingElement = pRelatedElement.Document.CreateElement( System.String.Empty, WLD.B( 15618 ), WLD.B( 1738 ) ) as JSD;
            XED aXED = new XED( aBindingElement, pRelatedElement );

            aXED.QC = pBoundingBox.Left;
            aXED.RC = pBoundingBox.Top;
            aXED.ShapeWidth = pBoundingBox.H;
            aXED.ShapeHeight = pBoundingBox.I;

            aXED.KD = pStrokeBrush;

            double aLeft = pBoundingBox.Left;
            double aTop = pBoundingBox.Top;

            double aRight = pBoundingBox.Left + pBoundingBox.H;
            double aBottom = pBoundingBox.Top + pBoundingBox.I;

            aXED.IsClosed = true;
            aXED.UE();

            // For a box at (0,0) with H 100 and I 50: start at (0,20), curve with control (0,0) to
            // (20,0), then a straight run to (80,0) and a curve to (100,20). The path continues
            // round to (0,30), and closing joins it back to the start. A side shorter than 40
            // makes the straight runs go backwards: width 30 sends the top run from x 20 to x 10.
            aXED.XC( aLeft, aTop + 20, true );
            aXED.ZE( aLeft, aTop, aLeft + 20, aTop, true );

            aXED.XE( aRight - 20, aTop, true );
            aXED.ZE( aRight, aTop, aRight, aTop + 20, true );
            
            aXED.XE( aRight, aBottom - 20, true );
            aXED.ZE( aRight, aBottom, aRight - 20, aBottom, true );

            aXED.XE( aLeft + 20, aBottom, true );
            aXED.ZE( aLeft, aBottom, aLeft, aBottom - 20, true );

            aXED.VE();

            // UC's result is replaced, so the box matches the input rather than the curve bounds
            // plus stroke.
            aXED.UC();
            aXED.BoundingBox.F = pBoundingBox.Left;
            aXED.BoundingBox.G = pBoundingBox.Top;
            aXED.BoundingBox.H = pBoundingBox.H;
            aXED.BoundingBox.I = pBoundingBox.I;

            // Without a parent element, this method does not place the new element in the
            // document.
            if (pParentElement != null)
                pParentElement.ParentNode.InsertBefore(aXED.BindingElement, pParentElement);
            return aXED;
        }
    }
}
