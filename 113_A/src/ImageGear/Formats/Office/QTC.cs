/*
 * Feeds WPF text formatting from an LXC: GetTextRun forwards each character index to the LXC's VE,
 * so B must be set before formatting starts. GetPrecedingText always answers with an empty span in
 * the current culture, so the formatter gets no text before any index.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.TextFormatting;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace ImageGear.Formats.Office
{
  internal class QTC : TextSource
  {
    private LXC paragraph;

    public LXC B
    {
      set
      {
        paragraph = value;
      }
    }

    public QTC()
    {
    }

    public override TextRun GetTextRun( int textSourceCharacterIndex )
    {
      return paragraph.VE( textSourceCharacterIndex );
    }

    public override TextSpan<CultureSpecificCharacterBufferRange> GetPrecedingText( int textSourceCharacterIndexLimit )
    {
      CultureSpecificCharacterBufferRange range = new CultureSpecificCharacterBufferRange( CultureInfo.CurrentCulture, default( CharacterBufferRange ) );
      TextSpan<CultureSpecificCharacterBufferRange> span = new TextSpan<CultureSpecificCharacterBufferRange>( 0, range );
      return span;
    }

    public override int GetTextEffectCharacterIndexFromTextSourceCharacterIndex( int textSourceCharacterIndex )
    {
      throw new NotImplementedException( WLD.B( 1932 ) );
    }
  }
}
