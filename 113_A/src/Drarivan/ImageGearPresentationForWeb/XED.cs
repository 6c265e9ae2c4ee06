using System.Windows.Media;

namespace Drarivan.ImageGearPresentationForWeb
{
    internal class XED : WED
    {
        private XED( JSD pBindedElement, JSD pParentElement ) : base(pBindedElement, pParentElement)
        {}

        public double ShapeWidth
        {
            get
            {
                return GetValue<double>( WLD.B( 14107 ) );
            }
            set
            {
                SetValue<double>(WLD.B(14107), value);
            }
        }

        public double ShapeHeight
        {
            get
            {
                return GetValue<double>(WLD.B(14118));
            }
            set
            {
                SetValue<double>(WLD.B(14118), value);
            }
        }

        /// <summary>
        /// Builds a closed frame with corners rounded by quadratic curves of radius 20 inside the
        /// given box.
        /// </summary>
        public static XED Create( JSD pRelatedElement, JSD pParentElement, OTD pBoundingBox, Brush pStrokeBrush )
        {
            JSD aBindingElement = pRelatedElement.Document.CreateElement( System.String.Empty, WLD.B( 15618 ), WLD.B( 1738 ) ) as JSD;
            XED aXED = new XED( aBindingElement, pRelatedElement );

            aXED.Left = pBoundingBox.Left;
            aXED.Top = pBoundingBox.Top;
            aXED.ShapeWidth = pBoundingBox.Width;
            aXED.ShapeHeight = pBoundingBox.Height;

            aXED.StrokeBrush = pStrokeBrush;

            double aLeft = pBoundingBox.Left;
            double aTop = pBoundingBox.Top;

            double aRight = pBoundingBox.Left + pBoundingBox.Width;
            double aBottom = pBoundingBox.Top + pBoundingBox.Height;

            aXED.IsClosed = true;
            aXED.Reset();

            // Starting 20 below the top-left corner lets the first curve turn into the top edge.
            aXED.MoveTo( aLeft, aTop + 20, true );
            aXED.Bezier3CurveTo( aLeft, aTop, aLeft + 20, aTop, true );

            aXED.LineTo( aRight - 20, aTop, true );
            aXED.Bezier3CurveTo( aRight, aTop, aRight, aTop + 20, true );
            
            aXED.LineTo( aRight, aBottom - 20, true );
            aXED.Bezier3CurveTo( aRight, aBottom, aRight - 20, aBottom, true );

            aXED.LineTo( aLeft + 20, aBottom, true );
            aXED.Bezier3CurveTo( aLeft, aBottom, aLeft, aBottom - 20, true );

            aXED.UpdateData();

            // The computed bounds are overwritten with the caller's box, so the frame keeps the
            // given size rather than its stroke-widened one.
            aXED.Refresh();
            aXED.BoundingBox.Left = pBoundingBox.Left;
            aXED.BoundingBox.Top = pBoundingBox.Top;
            aXED.BoundingBox.Width = pBoundingBox.Width;
            aXED.BoundingBox.Height = pBoundingBox.Height;

            // The frame is inserted before the parent element only when one is given; otherwise it
            // is left detached.
            if (pParentElement != null)
                pParentElement.ParentNode.InsertBefore(aXED.BindingElement, pParentElement);
            return aXED;
        }
    }
}
