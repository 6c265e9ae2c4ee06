/*
 * Defines another shape outline as an OQC subclass. S registers two base formula entries that
 * share one expression, and R registers ten more. R then reads coordinates, with V giving the
 * first and W the second value of each point, sets the edges of T and returns one closed path with
 * Norm fill.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using D = DocumentFormat.OpenXml.Drawing;

namespace ImageGear.Formats.Office
{
  internal class XTC : OQC
  {
    public XTC( ESC model, Transform modelTransform, D.AdjustValueList adjustments, SCD shadow ) : base( model, modelTransform, adjustments, shadow ) { }

    protected override void S()
    {
      base.Formula.D( WLD.B( 3607 ), WLD.B( 5031 ) );
      base.Formula.D( WLD.B( 3637 ), WLD.B( 5031 ) );
    }

    protected override ICollection<VKD> R( ICollection<OPC> A )
    {
      base.Formula.D( WLD.B( 5059 ), WLD.B( 6352 ) );
      base.Formula.D( WLD.B( 5143 ), WLD.B( 9896 ) );
      base.Formula.D( WLD.B( 5101 ), WLD.B( 5106 ) );
      base.Formula.D( WLD.B( 4061 ), WLD.B( 5216 ) );
      base.Formula.D( WLD.B( 3413 ), WLD.B( 14671 ) );
      base.Formula.D( WLD.B( 4027 ), WLD.B( 9950 ) );
      base.Formula.D( WLD.B( 3408 ), WLD.B( 4157 ) );
      base.Formula.D( WLD.B( 3418 ), WLD.B( 4249 ) );
      base.Formula.D( WLD.B( 3993 ), WLD.B( 14692 ) );
      base.Formula.D( WLD.B( 3403 ), WLD.B( 14719 ) );
      double hbar = base.V( WLD.B( 3550 ) );
      double hbar2 = base.V( WLD.B( 3487 ) );
      double vbar = base.W( WLD.B( 3553 ) );
      double vbar2 = base.W( WLD.B( 3556 ) );
      double hbar0 = base.V( WLD.B( 3413 ) );
      double vbar3 = base.W( WLD.B( 3408 ) );
      double vbar4 = base.W( WLD.B( 3418 ) );
      double vbar5 = base.W( WLD.B( 4787 ) );
      // Right and Bottom are Width and Height minus a formula value, while Left and Top are
      // formula values as they stand.
      base.T.Left = base.Formula.E( WLD.B( 3403 ) );
      base.T.Top = base.Formula.E( WLD.B( 3408 ) );
      base.T.Right = base.Width - base.Formula.E( WLD.B( 3487 ) );
      base.T.Bottom = base.Height - base.Formula.E( WLD.B( 3418 ) );
      YUC path = YUC.AG( base.Shape.BindingElement, WLD.B( 14742 ) );
      path.IsClosed = true;
      path.IH();
      // Seven points, the start from CE and six from LH, all placed before KH applies
      // ShapeTransform.
      path.CE( hbar, vbar5, true );
      path.LH( hbar0, vbar, true );
      path.LH( hbar0, vbar3, true );
      path.LH( hbar2, vbar3, true );
      path.LH( hbar2, vbar4, true );
      path.LH( hbar0, vbar4, true );
      path.LH( hbar0, vbar2, true );
      path.KH( base.ShapeTransform );
      path.JH();
      path.ZD();
      VKD item = new VKD( path, true, D.PathFillModeValues.Norm );
      List<VKD> list = new List<VKD>( 1 );
      list.Add( item );
      return list;
    }
  }
}
