/*
 * Builds the visual for a presentation connection shape. The static GenerateVisual creates a
 * short-lived draw object that copies the shape name and non-visual info, then fills the visual
 * from the shape. IsPlaceHolder checks the nested non-visual properties for placeholder data.
 */
namespace ImageGear.Formats.Office.Shapes.OpenXml.Draw 
{
    using DocumentFormat.OpenXml.Presentation;

    internal class ConnectionShapeDraw : VisualShapeDraw
    {
        private ConnectionShape _shape;

        private ConnectionShapeDraw( ConnectionShape shape, ShapeResourceOwner resourceOwner, IPlaceholderHost placeholderHost )
            : base( resourceOwner, placeholderHost )
        {
            this._shape            = shape;
        }

        #region Public methods

        /// <summary>
        /// True only when every level down to PlaceholderShape is present; any missing level gives
        /// false instead of an error.
        /// </summary>
        public static bool IsPlaceHolder( ConnectionShape shape )
        {
            return null != shape.NonVisualConnectionShapeProperties
                && null != shape.NonVisualConnectionShapeProperties.ApplicationNonVisualDrawingProperties
                && null != shape.NonVisualConnectionShapeProperties.ApplicationNonVisualDrawingProperties.PlaceholderShape;
        }

        public static ShapeVisual GenerateVisual( ConnectionShape shape, ShapeResourceOwner resourceOwner, IPlaceholderHost placeholderHost )
        {
            ConnectionShapeDraw draw = new ConnectionShapeDraw( shape, resourceOwner, placeholderHost );
            draw.GenerateVisual();
            return draw.Visual;
        }

        #endregion Public methods

        #region internal/private methods

        /// <summary>
        /// The name is copied only when it is non-empty, so an empty name leaves any existing
        /// ShapeName as it is.
        /// </summary>
        private void GenerateVisual()
        {
            if ( null != this._shape.NonVisualConnectionShapeProperties ) 
            {
                if ( null != this._shape.NonVisualConnectionShapeProperties.NonVisualDrawingProperties )
                {
                    string name = this._shape.NonVisualConnectionShapeProperties.NonVisualDrawingProperties.Name;
                    if ( ! string.IsNullOrEmpty( name ) )
                        this.Visual.ShapeName = name;
                }
            }

            this.SetNonVisualInfo( this._shape.NonVisualConnectionShapeProperties );

            this.FillShapeWithVisual( this._shape, false );
        }

        #endregion internal/private methods
    }
}
