/*
 * Defines one shape outline as an OQC subclass. S registers three base formula entries that share
 * one expression, and R registers twenty more before reading any value. R then reads point
 * coordinates from them, sets the four edges of T and builds a single closed path. Values from V
 * always give the first coordinate of a point and values from W the second.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using D = DocumentFormat.OpenXml.Drawing;

namespace ImageGear.Formats.Office
{
  internal class WTC : OQC
  {
    public WTC( ESC model, Transform modelTransform, D.AdjustValueList adjustments, SCD shadow ) : base( model, modelTransform, adjustments, shadow ) { }

    protected override void S()
    {
      base.Formula.D( WLD.B( 3607 ), WLD.B( 5012 ) );
      base.Formula.D( WLD.B( 3637 ), WLD.B( 5012 ) );
      base.Formula.D( WLD.B( 5050 ), WLD.B( 5012 ) );
    }

    protected override ICollection<VKD> R( ICollection<OPC> A )
    {
      base.Formula.D( WLD.B( 5101 ), WLD.B( 9481 ) );
      base.Formula.D( WLD.B( 14212 ), WLD.B( 14227 ) );
      base.Formula.D( WLD.B( 5143 ), WLD.B( 14246 ) );
      base.Formula.D( WLD.B( 5452 ), WLD.B( 14283 ) );
      base.Formula.D( WLD.B( 5500 ), WLD.B( 5505 ) );
      base.Formula.D( WLD.B( 3403 ), WLD.B( 5547 ) );
      base.Formula.D( WLD.B( 4061 ), WLD.B( 14322 ) );
      base.Formula.D( WLD.B( 3413 ), WLD.B( 14351 ) );
      base.Formula.D( WLD.B( 3418 ), WLD.B( 14372 ) );
      base.Formula.D( WLD.B( 14393 ), WLD.B( 5216 ) );
      base.Formula.D( WLD.B( 4936 ), WLD.B( 14400 ) );
      base.Formula.D( WLD.B( 4992 ), WLD.B( 14421 ) );
      base.Formula.D( WLD.B( 10330 ), WLD.B( 14442 ) );
      base.Formula.D( WLD.B( 4931 ), WLD.B( 14473 ) );
      base.Formula.D( WLD.B( 3528 ), WLD.B( 14496 ) );
      base.Formula.D( WLD.B( 4987 ), WLD.B( 14519 ) );
      base.Formula.D( WLD.B( 5719 ), WLD.B( 14542 ) );
      base.Formula.D( WLD.B( 4598 ), WLD.B( 14565 ) );
      base.Formula.D( WLD.B( 14592 ), WLD.B( 14599 ) );
      base.Formula.D( WLD.B( 14620 ), WLD.B( 14627 ) );
      double hbar = base.V( WLD.B( 3550 ) );
      double hbar2 = base.V( WLD.B( 3487 ) );
      double vbar0 = base.W( WLD.B( 3553 ) );
      double vbar = base.W( WLD.B( 3556 ) );
      double hbar0 = base.V( WLD.B( 3403 ) );
      double hbar3 = base.V( WLD.B( 3413 ) );
      double hbar4 = base.V( WLD.B( 4931 ) );
      double hbar5 = base.V( WLD.B( 4936 ) );
      double hbar6 = base.V( WLD.B( 3528 ) );
      double vbar2 = base.W( WLD.B( 3403 ) );
      double vbar3 = base.W( WLD.B( 3418 ) );
      double vbar4 = base.W( WLD.B( 4987 ) );
      double vbar5 = base.W( WLD.B( 4992 ) );
      double vbar6 = base.W( WLD.B( 5719 ) );
      // Left and Top are taken straight from formula values, while Right and Bottom are Width and
      // Height minus a formula value, so all four are measured inward from their own side.
      base.T.Left = base.Formula.E( WLD.B( 4598 ) );
      base.T.Top = base.Formula.E( WLD.B( 4987 ) );
      base.T.Right = base.Width - base.Formula.E( WLD.B( 4936 ) );
      base.T.Bottom = base.Height - base.Formula.E( WLD.B( 5719 ) );
      YUC path = YUC.AG( base.Shape.BindingElement, WLD.B( 14648 ) );
      path.IsClosed = true;
      path.IH();
      // The outline has twelve points, the start set by CE and eleven added by LH, and it is
      // closed because IsClosed is set.
      path.CE( hbar, vbar5, true );
      path.LH( hbar0, vbar3, true );
      path.LH( hbar0, vbar4, true );
      path.LH( hbar4, vbar4, true );
      path.LH( hbar4, vbar2, true );
      path.LH( hbar3, vbar2, true );
      path.LH( hbar5, vbar0, true );
      path.LH( hbar2, vbar2, true );
      path.LH( hbar6, vbar2, true );
      path.LH( hbar6, vbar6, true );
      path.LH( hbar0, vbar6, true );
      path.LH( hbar0, vbar, true );
      // ShapeTransform is applied through KH only after all points are added, and JH and ZD follow
      // in that order.
      path.KH( base.ShapeTransform );
      path.JH();
      path.ZD();
      // The single path is returned with true and Norm fill.
      VKD item = new VKD( path, true, D.PathFillModeValues.Norm );
      List<VKD> list = new List<VKD>( 1 );
      list.Add( item );
      return list;
    }
  }
}
