using System;

namespace ImageGear.Formats.IPTC
{
   /// <summary>
   ///		Summary:
   ///			Provides an access to the IPTC UNO.
   ///		Remarks:
   ///			This class implements the IPTC Universal Numbering Organization data types.
   ///			This class represents universal identifiers that are identify objects in the
   ///			digital environment and in such a way that each unique object has a distinct
   ///			unique identifier in order to prevent synonyms.
   /// </summary>
   public struct ImGearIPTCUNO
   {
      /// <summary>
      ///		Summary:
      ///			Unscrambled Coded Data.
      ///		Remarks:
      ///			This 8 character code indicates the agency that issued the following string and specifies its syntax.
      /// <para>
      ///	UCD
      /// </para>
      /// </summary>
      public string UCD;
      /// <summary>
      ///		Summary:
      ///			Issuer Prefix.
      ///		Remarks:
      ///			UNO asserted by UCD or equivalent: 1..32- characters
      /// <para>
      ///	IPR
      /// </para>
      /// </summary>
      public string IPR;
      /// <summary>
      ///		Summary:
      ///			One Document Entity.
      ///		Remarks:
      ///			ODE: allocated by the UNO issuer surrounded by colons (":") 1..27-characters
      /// <para>
      ///	ODE
      /// </para>
      /// </summary>
      public string ODE;
      /// <summary>
      ///		Summary:
      ///			One Document Version.
      ///		Remarks:
      ///			OVI: optional 1..7-characters
      /// <para>
      ///	OVI
      /// </para>
      /// </summary>
      public string OVI;

      /// <summary>
      /// Returns a boxed ImGearIPTCUNO, or null when any check fails; bad input gives null, not an
      /// exception.
      /// </summary>
      internal static object Parse(string str)
      {
         if (str == null)
            return null;

         // The 14-character minimum also guarantees that index 8 exists for the next check.
         if (str.Length < 14)
            return null;

         // Requires a colon at index 8, the position right after an 8-character UCD.
         if (str[8] != ':')
            return null;

         string[] stra = str.Split(':');
         // Needs at least four colon-separated parts; any parts after the fourth are dropped.
         if (stra.Length < 4)
            return null;

         for (int i = 0; i < stra.Length; i++)
         {
            // An empty part, such as one produced by "::", rejects the whole string.
            if (stra[i].Length < 1)
               return null;
         }

         ImGearIPTCUNO iptcUNO = new ImGearIPTCUNO();
         iptcUNO.UCD = String.Copy(stra[0]);
         iptcUNO.IPR = stra[1].Substring(0, Math.Min(32, stra[1].Length));
         // IPR and ODE share a 60-character budget. For example, with a 6-character IPR, ODE keeps
         // at most 54 characters. IPR is capped at 32 characters and OVI at 9.
         iptcUNO.ODE = stra[2].Substring(0, Math.Min(60 - iptcUNO.IPR.Length, stra[2].Length));
         iptcUNO.OVI = stra[3].Substring(0, Math.Min(9, stra[3].Length));

         return iptcUNO;
      }

      #region Public Members
      /// <summary>
      /// Formats this ImGearIPTCUNO object as a string.
      /// </summary>
      public override string ToString()
      {
			// Null fields format as empty text, so a default struct formats as ":::".
			return String.Format( "{0}:{1}:{2}:{3}", UCD, IPR, ODE, OVI );
      }
      #endregion
   }
}
