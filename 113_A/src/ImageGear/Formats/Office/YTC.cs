/*
 * Defines a shape drawn from four paths. S registers one base formula entry and R seven more. R
 * then reads coordinates, with V giving the first and W the second value of each point, sets the
 * edges of T and builds the paths in a fixed order. The returned list keeps that order, and each
 * path is paired with its own flag and fill mode.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using D = DocumentFormat.OpenXml.Drawing;

namespace ImageGear.Formats.Office
{
  internal class YTC : OQC
  {
    public YTC( ESC model, Transform modelTransform, D.AdjustValueList adjustments, SCD shadow ) : base( model, modelTransform, adjustments, shadow ) { }

    protected override void S()
    {
      base.Formula.D( WLD.B( 6332 ), WLD.B( 9429 ) );
    }

    protected override ICollection<VKD> R( ICollection<OPC> A )
    {
      base.Formula.D( WLD.B( 1993 ), WLD.B( 14761 ) );
      base.Formula.D( WLD.B( 4095 ), WLD.B( 6414 ) );
      base.Formula.D( WLD.B( 4027 ), WLD.B( 14792 ) );
      base.Formula.D( WLD.B( 3403 ), WLD.B( 14813 ) );
      base.Formula.D( WLD.B( 3413 ), WLD.B( 14834 ) );
      base.Formula.D( WLD.B( 3418 ), WLD.B( 14857 ) );
      base.Formula.D( WLD.B( 3408 ), WLD.B( 14878 ) );
      double hbar = base.V( WLD.B( 3550 ) );
      double hbar2 = base.V( WLD.B( 3487 ) );
      double vbar = base.W( WLD.B( 3553 ) );
      double vbar2 = base.W( WLD.B( 3556 ) );
      double hbar3 = base.V( WLD.B( 3403 ) );
      double hbar4 = base.V( WLD.B( 3413 ) );
      double vbar3 = base.W( WLD.B( 3408 ) );
      double vbar4 = base.W( WLD.B( 3418 ) );
      base.T.Left = base.Formula.E( WLD.B( 3550 ) );
      base.T.Top = base.Formula.E( WLD.B( 3553 ) );
      base.T.Right = base.Width - base.Formula.E( WLD.B( 3487 ) );
      base.T.Bottom = base.Height - base.Formula.E( WLD.B( 3418 ) );
      // path1 is a closed five-point outline, later paired with false and Norm fill.
      YUC path1 = YUC.AG( base.Shape.BindingElement, WLD.B( 14901 ) );
      path1.IsClosed = true;
      path1.IH();
      path1.CE( hbar, vbar, true );
      path1.LH( hbar2, vbar, true );
      path1.LH( hbar2, vbar4, true );
      path1.LH( hbar3, vbar2, true );
      path1.LH( hbar, vbar2, true );
      path1.KH( base.ShapeTransform );
      path1.JH();
      path1.ZD();
      // path2 is a closed triangle on three points, paired with false and DarkenLess fill.
      YUC path2 = YUC.AG( base.Shape.BindingElement, WLD.B( 14928 ) );
      path2.IsClosed = true;
      path2.IH();
      path2.CE( hbar3, vbar2, true );
      path2.LH( hbar4, vbar3, true );
      path2.LH( hbar2, vbar4, true );
      path2.KH( base.ShapeTransform );
      path2.JH();
      path2.ZD();
      // path3 repeats path2's three points but never sets IsClosed, and it shares its name string
      // with path4; it is paired with true and fill mode None.
      YUC path3 = YUC.AG( base.Shape.BindingElement, WLD.B( 14955 ) );
      path3.IH();
      path3.CE( hbar3, vbar2, true );
      path3.LH( hbar4, vbar3, true );
      path3.LH( hbar2, vbar4, true );
      path3.KH( base.ShapeTransform );
      path3.JH();
      path3.ZD();
      // path4 visits the same five points as path1 in the same cyclic order, starting from path1's
      // fourth point, and is paired with true and fill mode None.
      YUC path4 = YUC.AG( base.Shape.BindingElement, WLD.B( 14955 ) );
      path4.IsClosed = true;
      path4.IH();
      path4.CE( hbar3, vbar2, true );
      path4.LH( hbar, vbar2, true );
      path4.LH( hbar, vbar, true );
      path4.LH( hbar2, vbar, true );
      path4.LH( hbar2, vbar4, true );
      path4.KH( base.ShapeTransform );
      path4.JH();
      path4.ZD();
      VKD item  = new VKD( path1, false, D.PathFillModeValues.Norm );
      VKD item2 = new VKD( path2, false, D.PathFillModeValues.DarkenLess );
      VKD item3 = new VKD( path3, true,  D.PathFillModeValues.None );
      VKD item4 = new VKD( path4, true,  D.PathFillModeValues.None );
      List<VKD> list = new List<VKD>( 4 );
      list.Add( item );
      list.Add( item2 );
      list.Add( item3 );
      list.Add( item4 );
      return list;
    }
  }
}
