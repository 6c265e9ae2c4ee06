/*
 * Holds five optional values, two widths and three line heights, each with a plain getter and
 * setter.
 */
namespace ImageGear.Formats.Office
{
  internal class STC
  {
    private double? minWidth;
    private double? maxWidth;
    private double? firstLineHeight;
    private double? lastLineHeight;
    private double? maxLineHeight;

    public double? MinWidth
    {
      get
      {
        return minWidth;
      }
      set
      {
        minWidth = value;
      }
    }

    public double? MaxWidth
    {
      get
      {
        return maxWidth;
      }
      set
      {
        maxWidth = value;
      }
    }

    public double? FirstLineHeight
    {
      get
      {
        return firstLineHeight;
      }
      set
      {
        firstLineHeight = value;
      }
    }

    public double? LastLineHeight
    {
      get
      {
        return lastLineHeight;
      }
      set
      {
        lastLineHeight = value;
      }
    }

    public double? MaxLineHeight
    {
      get
      {
        return maxLineHeight;
      }
      set
      {
        maxLineHeight = value;
      }
    }

    /// <summary>
    /// All five start as null, so a reader can tell a value that was never set from one set to
    /// zero.
    /// </summary>
    public STC()
    {
      MinWidth = null;
      MaxWidth = null;
      FirstLineHeight = null;
      LastLineHeight = null;
      MaxLineHeight = null;
    }
  }
}
