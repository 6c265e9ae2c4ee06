/*
 * Draws a preset shape geometry from formulas as three paths: a closed fill path, a closed shaded
 * region and an open outline that is only stroked. The formula entries are added under
 * string-table keys before any coordinate is read, and the same keys are then read back as x and y
 * values and arc radii. Each path is mapped through ShapeTransform, and the three are returned
 * together in one list.
 */
namespace ImageGear.Formats.Office.Shapes.OpenXml.Draw 
{ 
    using System.Collections.Generic;
    using System.Windows.Media;
    using DocumentFormat.OpenXml.Drawing;

    internal class ChevronShapeDraw : PrstGeomShapeDraw
    {
        public ChevronShapeDraw( ShapeVisual formulasOwner,
                                 System.Windows.Media.Transform transform,
                                 AdjustValueList adjustValues,
                                 IShapeDraw parentDraw )
            : base( formulasOwner, transform, adjustValues, parentDraw )
        {
        }

        #region Overriden methods

        /// <summary>
        /// Binds three formula names to base names; GenerateGeometryPath adds the rest.
        /// </summary>
        protected override void DefineFormulas()
        {
            Formula.Add    ( NameOf.wd  , NameOf.l            );
            Formula.Add    ( NameOf.adj , NameOf.a            );
            Formula.Add    ( NameOf.x7  , NameOf.l            );
        }

        /// <summary>
        /// Every formula is registered before the coordinate reads below, which look values up by
        /// these same keys.
        /// </summary>
        protected override ICollection<ShapeGeometryPath> GenerateGeometryPath( ICollection<IGraphToken> visualParts )
        {
            Formula.Add    ( StringTable.Get( 5059  ), StringTable.Get( 9869  ) );
            Formula.Add    ( StringTable.Get( 5101  ), StringTable.Get( 5106  ) );
            Formula.Add    ( StringTable.Get( 5143  ), StringTable.Get( 9896  ) );
            Formula.Add    ( StringTable.Get( 5175  ), StringTable.Get( 5180  ) );
            Formula.Add    ( StringTable.Get( 5211  ), StringTable.Get( 5216  ) );
            Formula.Add    ( StringTable.Get( 5247  ), StringTable.Get( 5252  ) );
            Formula.Add    ( StringTable.Get( 28121 ), StringTable.Get( 28126 ) );
            Formula.Add    ( StringTable.Get( 5301  ), StringTable.Get( 28149 ) );
            Formula.Add    ( StringTable.Get( 5325  ), StringTable.Get( 5330  ) );
            Formula.Add    ( StringTable.Get( 5351  ), StringTable.Get( 5356  ) );
            Formula.Add    ( StringTable.Get( 5377  ), StringTable.Get( 5384  ) );
            Formula.Add    ( StringTable.Get( 5405  ), StringTable.Get( 5412  ) );
            Formula.Add    ( StringTable.Get( 4570  ), StringTable.Get( 28168 ) );
            Formula.Add    ( StringTable.Get( 5452  ), StringTable.Get( 28191 ) );
            Formula.Add    ( StringTable.Get( 5500  ), StringTable.Get( 5505  ) );
            Formula.Add    ( StringTable.Get( 5542  ), StringTable.Get( 12093 ) );
            Formula.Add    ( StringTable.Get( 4931  ), StringTable.Get( 28224 ) );
            Formula.Add    ( StringTable.Get( 5599  ), StringTable.Get( 28245 ) );
            Formula.Add    ( StringTable.Get( 5621  ), StringTable.Get( 5626  ) );
            Formula.Add    ( StringTable.Get( 5647  ), StringTable.Get( 5652  ) );
            Formula.Add    ( StringTable.Get( 5673  ), StringTable.Get( 5678  ) );
            Formula.Add    ( StringTable.Get( 6481  ), StringTable.Get( 28262 ) );
            Formula.Add    ( StringTable.Get( 3528  ), StringTable.Get( 28283 ) );
            Formula.Add    ( StringTable.Get( 12816 ), StringTable.Get( 28304 ) );
            Formula.Add    ( StringTable.Get( 5771  ), StringTable.Get( 5776  ) );
            Formula.Add    ( StringTable.Get( 5797  ), StringTable.Get( 5802  ) );
            Formula.Add    ( StringTable.Get( 4936  ), StringTable.Get( 28325 ) );
            Formula.Add    ( StringTable.Get( 12852 ), StringTable.Get( 28346 ) );
            Formula.Add    ( StringTable.Get( 5868  ), StringTable.Get( 5875  ) );
            Formula.Add    ( StringTable.Get( 10554 ), StringTable.Get( 28367 ) );
            Formula.Add    ( StringTable.Get( 3408  ), StringTable.Get( 29421 ) );
            Formula.Add    ( StringTable.Get( 4484  ), StringTable.Get( 28407 ) );
            Formula.Add    ( StringTable.Get( 5958  ), StringTable.Get( 5971  ) );
            Formula.Add    ( StringTable.Get( 6022  ), StringTable.Get( 29440 ) );
            Formula.Add    ( StringTable.Get( 5996  ), StringTable.Get( 28447 ) );
            Formula.Add    ( StringTable.Get( 6048  ), StringTable.Get( 6055  ) );
            Formula.Add    ( StringTable.Get( 6074  ), StringTable.Get( 28468 ) );
            Formula.Add    ( StringTable.Get( 3921  ), StringTable.Get( 29461 ) );
            Formula.Add    ( StringTable.Get( 28562 ), StringTable.Get( 29492 ) );
            Formula.Add    ( StringTable.Get( 4440  ), StringTable.Get( 25086 ) );
            Formula.Add    ( StringTable.Get( 6141  ), StringTable.Get( 25115 ) );

            double x1        = this.XValue( StringTable.Get( 3550 ) );
            double y1        = this.YValue( StringTable.Get( 3553 ) );
            double y2        = this.YValue( StringTable.Get( 3556 ) );
            // The key used for arcWidth is also read as x8 through XValue, so one formula gives
            // both a radius and an x coordinate. Arc height comes from a key that is not added in
            // this method.
            double arcWidth  = Formula.Evaluate( StringTable.Get( 28121 ) );
            double arcHeight = Formula.Evaluate( StringTable.Get( 7777 ) );
            double x2        = this.XValue( StringTable.Get( 4931 ) );
            double x3        = this.XValue( StringTable.Get( 4936 ) );
            double x4        = this.XValue( StringTable.Get( 3528 ) );
            double x5        = this.XValue( StringTable.Get( 10554 ) );
            double x6        = this.XValue( StringTable.Get( 12816 ) );
            double x7        = this.XValue( StringTable.Get( 12852 ) );
            double y3        = this.YValue( StringTable.Get( 3408 ) );
            double x8        = this.XValue( StringTable.Get( 28121 ) );
            double x9        = this.XValue( StringTable.Get( 5175 ) );
            double x10       = this.XValue( StringTable.Get( 5996 ) );
            double y4        = this.YValue( StringTable.Get( 6022 ) );
            // One rotation is used for every arc in all three paths.
            double rotation  = this.GetArcRotation();

            // A closed fill figure made of a line run and two arcs with opposite sweep flags.
            // Flipping IsCounterClockWise reverses both arcs together.
            WindowsShape fillPath       = WindowsShape.Create( this.Shape.BindingElement, StringTable.Get( 29523 ) );
            fillPath.IsClosed           = true;

            fillPath.BeginFigure();
            fillPath.MoveTo             ( x5    , y2    , true );
            fillPath.LineTo             ( x3    , y3    , true );
            fillPath.LineTo             ( x4    , y3    , true );
            fillPath.ArcTo              ( arcWidth, arcHeight, rotation, false, !  IsCounterClockWise , x8, y1 , true );
            fillPath.LineTo             ( x2    , y1    , true );
            fillPath.ArcTo              ( arcWidth, arcHeight, rotation, false, IsCounterClockWise    , x6, y3 , true );
            fillPath.LineTo             ( x7    , y3    , true );
            // The transform is applied before EndFigure, so the figure is stored in transformed
            // coordinates.
            fillPath.TransformFigure    ( ShapeTransform );
            fillPath.EndFigure();
            fillPath.Close();

            // A second closed region built from three arcs and one line between them.
            WindowsShape shadePath      = WindowsShape.Create( this.Shape.BindingElement, StringTable.Get( 29556 ) );
            shadePath.IsClosed          = true;

            shadePath.BeginFigure();
            shadePath.MoveTo            ( x10   , y4    , true );
            shadePath.ArcTo             ( arcWidth, arcHeight, rotation, false, !  IsCounterClockWise , x9, y2 , true );
            shadePath.LineTo            ( x1    , y2    , true );
            shadePath.ArcTo             ( arcWidth, arcHeight, rotation, false, IsCounterClockWise    , x8, y1 , true );
            shadePath.ArcTo             ( arcWidth, arcHeight, rotation, false, IsCounterClockWise    , x10, y4 , true );
            shadePath.TransformFigure   ( ShapeTransform );
            shadePath.EndFigure();
            shadePath.Close();

            // IsClosed is not set here, and the outline follows both regions' edges in a single
            // figure.
            WindowsShape outlinePath    = WindowsShape.Create( this.Shape.BindingElement, StringTable.Get( 29589 ) );

            outlinePath.BeginFigure();
            outlinePath.MoveTo          ( x10   , y4    , true );
            outlinePath.ArcTo           ( arcWidth, arcHeight, rotation, false, !  IsCounterClockWise , x9, y2 , true );
            outlinePath.LineTo          ( x1    , y2    , true );
            outlinePath.ArcTo           ( arcWidth, arcHeight, rotation, false, IsCounterClockWise    , x8, y1 , true );
            outlinePath.LineTo          ( x2    , y1    , true );
            outlinePath.ArcTo           ( arcWidth, arcHeight, rotation, false, IsCounterClockWise    , x6, y3 , true );
            outlinePath.LineTo          ( x7    , y3    , true );
            outlinePath.LineTo          ( x5    , y2    , true );
            outlinePath.LineTo          ( x3    , y3    , true );
            outlinePath.LineTo          ( x4    , y3    , true );
            outlinePath.ArcTo           ( arcWidth, arcHeight, rotation, false, !  IsCounterClockWise , x8, y1 , true );
            outlinePath.TransformFigure ( ShapeTransform );
            outlinePath.EndFigure();
            outlinePath.Close();

            // Only the outline passes true, and it alone has fill mode None. The shaded region
            // uses DarkenLess.
            ShapeGeometryPath fillGeometry    = new ShapeGeometryPath( fillPath, false, PathFillModeValues.Norm );
            ShapeGeometryPath shadeGeometry   = new ShapeGeometryPath( shadePath, false, PathFillModeValues.DarkenLess );
            ShapeGeometryPath outlineGeometry = new ShapeGeometryPath( outlinePath, true, PathFillModeValues.None );

            // The list holds fill, shade, outline, in that order.
            List< ShapeGeometryPath > generatedPath = new List<ShapeGeometryPath>( 3 );
            generatedPath.Add( fillGeometry );
            generatedPath.Add( shadeGeometry );
            generatedPath.Add( outlineGeometry );

            return generatedPath;
        }

        #endregion Overriden methods
    }
}
