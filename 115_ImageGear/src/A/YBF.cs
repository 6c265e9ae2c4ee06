namespace A
{
   using System;
   using System.IO;
   using System.Reflection;
   using System.Text;

   internal class YBF
   {
      internal static readonly byte[] A;

      static YBF()
      {
         if (A == null)
         {
            string sa = "SW1hZ2VHZWFyMjEuV2ViSW1hZ2VHZWFyMjEuV2Vi";
            byte[] bytes = Convert.FromBase64String(sa);
            sa = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
            Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(sa);
            YBF.A = XBF.H(stream);
         }
      }

      internal static string B(int offset)
      {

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
