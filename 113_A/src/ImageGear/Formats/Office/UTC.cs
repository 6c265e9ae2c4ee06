/*
 * Exposes one fixed string from WLD.B through the read-only A property.
 */
using System.Windows;
using A;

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
