using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.TextFormatting;
using A;
using System.Text.RegularExpressions;

namespace A
{
   /// <summary>
   /// Table cell reference encapsulator utility class
   /// </summary>
   internal class NTC
   {
      private uint rowNumber;
      
      private uint columnNumber;

      private string refString = string.Empty;

      internal NTC(string reference)
      {
         this.refString = reference;
         this.rowNumber = NTC.GetRowNumber(this.refString);
         this.columnNumber = NTC.ColumnLettersToNumber(this.refString);
      }

      private static Regex r_NumberPart = new Regex(WLD.B(14058));
      
      private static Regex r_CharPart = new Regex(WLD.B(14071));
      
      private static Regex r_CharString = new Regex(WLD.B(14090));
      
      /// <summary>
      /// Column number property
      /// </summary>
      internal uint G
      {
         get
         {
            return this.columnNumber;
         }
      }

      /// <summary>
      /// Row number property
      /// </summary>
      internal uint H
      {
         get
         {
            return this.rowNumber;
         }
         set
         {
            // The numeric part is swapped for the new row, which then goes on the end of the
            // string, so the letters must come first.
            Match match = r_NumberPart.Match(this.refString);

            this.refString = this.refString.Remove(match.Index, match.Length);

            this.refString += (this.rowNumber = value);
         }
      }

      /// <summary>
      /// Cell reference string property
      /// </summary>
      internal string I
      {
         get
         {
            return this.refString;
         }
         set
         {
            this.refString = value;
         }
      }

      /// <summary>
      /// Converts the column letters of a cell reference to a column number
      /// </summary>
      /// <param name="reference">Cell reference string</param>
      private static uint ColumnLettersToNumber(string reference)
      {
         string letters = NTC.GetColumnLetters(reference);

         // Letters that do not match give column 0.
         if (!NTC.r_CharString.IsMatch(letters))
            return 0;

         char[] charArray = letters.ToCharArray();

         Array.Reverse(charArray);

         uint number = 0;

         for (uint i = 0; i < charArray.Length; i++)
         {
            char c = charArray[i];

            // Bijective base 26: the last letter counts from 0 and later letters from 1, and 1 is
            // added at the end; e.g. "AB" gives 1*26 + 1, plus 1, so 28.
            uint digit = (uint)(i == 0 ? c - 65 : c - 0x40);
            
            number += (digit) * (uint)Math.Pow(26, i);
         }

         return number + 1;
      }

      /// <summary>
      /// Gets the character portion of a cell reference
      /// </summary>
      /// <param name="reference">Cell reference string</param>
      private static string GetColumnLetters(string reference)
      {
         Match m = r_CharPart.Match(reference);

         return m.Value;
      }

      /// <summary>
      /// Parses the numeric portion of a cell reference
      /// </summary>
      /// <param name="reference">Cell reference string</param>
      private static uint GetRowNumber(string reference)
      {
         Match m = NTC.r_NumberPart.Match(reference);

         // uint.Parse throws when the reference has no digits.
         return uint.Parse(m.Value);
      }
   }
}
