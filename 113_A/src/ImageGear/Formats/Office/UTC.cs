using System.Windows;

namespace ImageGear.Formats.Office
{
  static class UTC
  {
    public static string A
    {
      get
      {
        return WLD.B( 14203 );
      }
    }
  }
}
