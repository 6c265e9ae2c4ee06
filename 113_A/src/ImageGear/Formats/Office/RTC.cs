/*
 * Lets a WPF character run carry the MKD it was built from, so code holding only the TextRun can
 * reach that source through Run, which is fixed at construction.
 */
using System.Windows.Media.TextFormatting;

namespace ImageGear.Formats.Office
{
  internal class RTC : TextCharacters
  {
    private MKD sourceRun;

    public MKD Run
    {
      get
      {
        return sourceRun;
      }
      private set
      {
        sourceRun = value;
      }
    }

    public RTC( string text, int offset, int length, TextRunProperties properties, MKD run )
      : base( text, offset, length, properties )
    {
      Run = run;
    }
  }
}
