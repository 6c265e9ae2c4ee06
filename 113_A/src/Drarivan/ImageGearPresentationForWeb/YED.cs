/*
 * Creates a container element that other shapes are appended to, with a sequential id, a fixed
 * description and position 0,0. Create uses the first element with tag WLD.B(3255) in the
 * document, or creates one and inserts it after the root's first child, then appends the new
 * element to it. Add appends a shape's element and then calls TC.
 */
using System;
using System.Xml;

namespace Drarivan.ImageGearPresentationForWeb
{
    internal class YED : KRC
    {
        #region Constructors

        private YED( JSD pBindedElement ) : base(pBindedElement)
        {
        }

        #endregion Constructors


        #region Properties

        public string Description
        {
            get
            {
                return ND<string>( WLD.B( 29265 ) );
            }
            set
            {
                OD<string>( WLD.B( 29265 ), value );
            }
        }

        public double ShapeWidth
        {
            get
            {
                return ND<double>( WLD.B( 14107 ) );
            }
            set
            {
                OD<double>( WLD.B( 14107 ), value );
            }
        }

        public double ShapeHeight
        {
            get
            {
                return ND<double>( WLD.B( 14118 ) );
            }
            set
            {
                OD<double>( WLD.B( 14118 ), value );
            }
        }

        public string BoundaryMode
        {
            get
            {
                return ND<string>( WLD.B( 22614 ) );
            }
            set
            {
                OD<string>( WLD.B( 22614 ), value );
            }
        }

        #endregion Properties


        #region Methods

        /// <summary>
        /// Static, so it is shared by every Create call in the process across documents. Each call
        /// takes the current number and then increments it, giving 0, 1, 2 in call order.
        /// </summary>
        static int gShapeId = 0;
        public static YED Create( OIE pDocument )
        {
            YED aYED = new YED( pDocument.CreateElement( String.Empty, WLD.B( 29290 ), WLD.B( 1738 ) ) as JSD );

            aYED.FD = String.Format( WLD.B( 29305 ), gShapeId++ );

            aYED.Description = WLD.B( 15584 );

            aYED.QC = aYED.RC = 0;

            JSD aCanvasElement;
            XmlNodeList aCanvasItems = pDocument.GetElementsByTagName( WLD.B( 3255 ), WLD.B( 1738 ) );
            // Only the first match is used, so all containers from one document share one parent
            // element.
            if ( aCanvasItems.Count > 0 )
                aCanvasElement = aCanvasItems[ 0 ] as JSD;
            else
            {
                aCanvasElement = pDocument.CreateElement( String.Empty, WLD.B( 3255 ), WLD.B( 1738 ) ) as JSD;
                JSD aRootElement = pDocument.SN as JSD;
                // When the root has no children, FirstChild is null and XmlNode.InsertAfter puts
                // the element at the start of the root.
                XmlNode aInserted = aRootElement.InsertAfter( aCanvasElement, aRootElement.FirstChild );
            }

            XmlNode aInserted2 = aCanvasElement.AppendChild( aYED.BindingElement );

            return aYED;
        }

        /// <summary>
        /// Each shape is appended after those already added, so later shapes come last among the
        /// children.
        /// </summary>
        public void Add( KRC pShape )
        {
            BindingElement.AppendChild( pShape.BindingElement );
            TC();
        }

        /// <summary>
        /// The copy gets a fresh element from factory, and SC itself draws no new number from
        /// gShapeId.
        /// </summary>
        public override KRC SC( OIE factory )
        {
            YED aYED = new YED( factory.CreateElement( String.Empty, WLD.B( 29290 ), WLD.B( 1738 ) ) as JSD );
            aYED.ZC( this );

            return aYED;
        }

        #endregion Methods
    }
}
