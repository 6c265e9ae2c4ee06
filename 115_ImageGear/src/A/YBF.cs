namespace A
{
   using System;
   using System.IO;
   using System.Reflection;
   using System.Text;

   internal class YBF
   {
      // The table is encrypted and is not decoded in this build (its decoder XBF is not held), so A
      // stays null: an entry is known only by its number, as the core's string table gives it.
      internal static readonly byte[] A;

      internal static string B(int offset)
      {
         if (YBF.A == null)
         {
            return offset.ToString(System.Globalization.CultureInfo.InvariantCulture);
         }

         int nLength = 0;
         if ((YBF.A[offset] & 0x80) == 0)
         {
            nLength = YBF.A[offset];
            offset++;
         }
         else if ((YBF.A[offset] & 0x40) == 0)
         {
            nLength = (YBF.A[offset] & ~0x80) << 8;
            nLength |= YBF.A[offset+1];
            offset+=2;
         }
         else
         {
            nLength = (YBF.A[offset] & ~0xC0) << 24;
            nLength |= YBF.A[offset+1] << 16;
            nLength |= YBF.A[offset+2] << 8;
            nLength |= YBF.A[offset+3];
            offset+=4;
         }

         if (nLength < 1)
         {
            return string.Empty;
         }

         string str = Encoding.Unicode.GetString(YBF.A, offset, nLength);
         return string.Intern(str);
      }
   }
}
