/*
 * Lays out a header part as one element. UG fetches the W.Header and its top from context, moves
 * the shared cursor document.TN.N to that top, and lets RH turn each paragraph, table, content
 * control and alternate-content branch into a child kept in Content. After layout, UG puts X back
 * and takes the height from how far Y moved. It then either restores the old Y or keeps the lower
 * one and moves the top of document.TN.M down to it. GE rebuilds the element and its children in
 * another document, and LE moves it and every child together.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media.TextFormatting;
using System.Xml;
using DocumentFormat.OpenXml;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace ImageGear.Formats.Office
{
  internal class PTC : DQC
	{
		private const string HeaderTag = "hdr";
		private List<DQC> content;

		private PTC( JSD bindingElement ) : base( bindingElement )
		{
			Content = new List<DQC>();
		}

		public override bool PE
		{
			get
			{
				return Content.Count == 0;
			}
		}

		private List<DQC> Content
		{
			get
			{
				return content;
			}
			set
			{
				content = value;
			}
		}

		public static PTC UG( OIE document, WordCore context )
		{
			double headerTop;
			W.Header header = context.FB( out headerTop );
			if ( header == null )
			{
				return null;
			}
			// The cursor and width are saved because laying out the header moves the cursor. X is
			// always restored; Y is restored only when the header adds nothing or ends above the
			// saved Y.
			double x = document.TN.N.X;
			double y = document.TN.N.Y;
			double width = document.TN.O.H;
			document.TN.N.Y = headerTop;
			PTC result = new PTC(((XmlDocument)document ).CreateElement( string.Empty, WLD.B( 3127 ), WLD.B( 1738 )) as JSD);
			result.BoundingBox.Width = width;
			result.BoundingBox.X = document.TN.N.X;
			result.BoundingBox.Y = document.TN.N.Y;
			result.OG( OWC.J, true );
			result.OG( OWC.K, true );
			RH( header.Elements(), result, width, context );
			document.TN.N.X = x;
			// An empty header is dropped: Y is rolled back, nothing is appended to document.SN and
			// the caller gets null.
			if ( result.Content.Count == 0 )
			{
				document.TN.N.Y = y;
				return null;
			}
			// Height is the distance Y moved during RH; for example, headerTop 36 and Y 80 after
			// layout give a height of 44.
			result.BoundingBox.Height = document.TN.N.Y - result.BoundingBox.Y;
			// Y is advanced by one and compared with the saved Y. Example: with a saved Y of 72, a
			// header ending at 90 gives 91, which becomes the top of document.TN.M; a header
			// ending at 50 gives 51, so Y goes back to 72.
			document.TN.N.Y += 1.0;
			if ( document.TN.N.Y <= y )
			{
				document.TN.N.Y = y;
			}
			else
			{
				NDE bounds = document.TN.M;
				bounds.Top = document.TN.N.Y;
				document.TN.M = bounds;
			}
			result.OF = WLD.B( 14140 );
			// Unless OpaqueHeadersFooters is set, XF takes the default header opacity; otherwise
			// it stays unset, which GE tests for.
			if ( !context.IB( ImGearWordRenderOptions.OpaqueHeadersFooters ) )
			{
				result.XF = context.Defaults.HeaderOpacity;
			}
			document.SN.AppendChild( result.BindingElement );
			return result;
		}

    /// <summary>
    /// Children whose copy is null or not a DQC are left out of both Content and the copy's binding
    /// element, so the two stay in step.
    /// </summary>
    public override CQC GE( OIE document )
    {
      PTC copy = new PTC( ( (XmlDocument)document ).CreateElement( string.Empty, WLD.B( 3127 ), WLD.B( 1738 ) ) as JSD );
      foreach ( DQC child in Content )
      {
        DQC childCopy = child.GE( document ) as DQC;
        if ( childCopy != null )
        {
          copy.Content.Add( childCopy );
          copy.BindingElement.AppendChild( childCopy.BindingElement );
        }
      }
      if ( Style != null )
      {
        copy.Style = Style.S();
      }
      copy.OF = OF;
      // The opacity is copied only when layout set it; an unset one reads as -1.
      if ( XF >= 0 )
      {
        copy.XF = XF;
      }
      copy.BoundingBox.X = BoundingBox.X;
      copy.BoundingBox.Y = BoundingBox.Y;
      copy.BoundingBox.Width = BoundingBox.Width;
      copy.BoundingBox.Height = BoundingBox.Height;
      return copy;
    }

    public override void LE( double dx, double dy )
    {
      base.LE( dx, dy );
      foreach ( DQC child in Content )
      {
        child.LE( dx, dy );
      }
    }

    /// <summary>
    /// previous hands the last paragraph to the next builder. A paragraph result replaces it even
    /// when null, a table clears it, and a content control sets it to its BL only when one is
    /// built. An alternate-content branch is walked with its own previous starting at null and
    /// leaves the outer one unchanged. Any other element type is skipped.
    /// </summary>
    private static void RH( IEnumerable<OpenXmlElement> elements, PTC header, double width, WordCore context )
    {
      LXC previous = null;
      foreach ( OpenXmlElement item in elements )
      {
        switch ( item )
        {
          case W.Paragraph paragraph:
            previous = LXC.UG( paragraph, previous, header.BindingElement, width, null, context );
            if ( previous != null )
            {
              header.Content.Add( (DQC)previous );
            }
            break;
          case W.Table table:
            {
              TableView tableElement = TableView.UG( table, previous, width, header.BindingElement, null, context );
              if ( tableElement != null )
              {
                header.Content.Add( (DQC)tableElement );
              }
              previous = null;
              break;
            }
          case W.SdtBlock block:
            {
              MCD contentControl = MCD.UG( block, previous, header.BindingElement, width, null, context );
              if ( contentControl != null )
              {
                header.Content.Add( contentControl );
                previous = contentControl.BL;
              }
              break;
            }
          case AlternateContent alternateContent:
            {
              OpenXmlCompositeElement openXmlCompositeElement = CQC.ZF( alternateContent );
              if ( openXmlCompositeElement != null )
              {
                RH( openXmlCompositeElement.Elements(), header, width, context );
              }
              break;
            }
        }
      }
    }
  }
}
