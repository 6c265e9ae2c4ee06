/*
 * Turns an Open XML ConditionalFormatStyle into twelve read-only booleans, one per table region:
 * first and last row and column, odd and even bands, and the four corner cells. The constructor
 * fills a private bool array once. It reads the packed Val string, or the separate boolean
 * attributes when Val is absent. Each property then reads a fixed slot of that array, and nothing
 * changes the array after construction.
 */
using System;
using System.Linq;

using OpenXmlHG = DocumentFormat.OpenXml.Wordprocessing;

namespace ImageGear21.Formats.Office
{
   internal class ConditionalFormatFlags
   {
      /// <summary>
      /// Each index is both the array slot and the character position read from Val, so reordering
      /// these constants changes how Val is decoded.
      /// </summary>
      const int FirstRowIndex = 0;
      const int LastRowIndex = 1;
      const int FirstColumnIndex = 2;
      const int LastColumnIndex = 3;
      const int OddVerticalBandIndex = 4;
      const int EvenVerticalBandIndex = 5;
      const int OddHorizontalBandIndex = 6;
      const int EvenHorizontalBandIndex = 7;
      const int FirstRowLastColumnIndex = 8;
      const int FirstRowFirstColumnIndex = 9;
      const int LastRowLastColumnIndex = 10;
      const int LastRowFirstColumnIndex = 11;
      /// <summary>
      /// Always twelve entries; any slot that no input sets stays false.
      /// </summary>
      bool[] flags;
      /// <summary>
      /// The argument must not be null, since its members are read without a check.
      /// </summary>
      public ConditionalFormatFlags(OpenXmlHG.ConditionalFormatStyle conditionalFormatStyle)
      {
         flags = new bool[12];
         // When Val is present the individual attributes are not consulted at all, even if they
         // disagree with it.
         if (conditionalFormatStyle.Val != null)
         {
            // Val may be shorter or longer than twelve characters. "101" sets only slots 0 and 2
            // (FirstRow and FirstColumn) to true and leaves the rest false, and characters past
            // the twelfth are ignored. Any character other than '1' counts as false.
            int mnLen = Math.Min(flags.Length, conditionalFormatStyle.Val.Value.Length);
            for (int i = 0; i < mnLen; i++)
               flags[i] = conditionalFormatStyle.Val.Value[i] == '1';
         }
         else
         {
            // Each attribute is written only when present, so an absent attribute leaves its slot
            // false.
            if (conditionalFormatStyle.FirstRow != null)
               flags[FirstRowIndex] = conditionalFormatStyle.FirstRow.Value;
            if (conditionalFormatStyle.LastRow != null)
               flags[LastRowIndex] = conditionalFormatStyle.LastRow.Value;
            if (conditionalFormatStyle.FirstColumn != null)
               flags[FirstColumnIndex] = conditionalFormatStyle.FirstColumn.Value;
            if (conditionalFormatStyle.LastColumn != null)
               flags[LastColumnIndex] = conditionalFormatStyle.LastColumn.Value;
            if (conditionalFormatStyle.OddVerticalBand != null)
               flags[OddVerticalBandIndex] = conditionalFormatStyle.OddVerticalBand.Value;
            if (conditionalFormatStyle.EvenVerticalBand != null)
               flags[EvenVerticalBandIndex] = conditionalFormatStyle.EvenVerticalBand.Value;
            if (conditionalFormatStyle.OddHorizontalBand != null)
               flags[OddHorizontalBandIndex] = conditionalFormatStyle.OddHorizontalBand.Value;
            if (conditionalFormatStyle.EvenHorizontalBand != null)
               flags[EvenHorizontalBandIndex] = conditionalFormatStyle.EvenHorizontalBand.Value;
            if (conditionalFormatStyle.FirstRowLastColumn != null)
               flags[FirstRowLastColumnIndex] = conditionalFormatStyle.FirstRowLastColumn.Value;
            if (conditionalFormatStyle.FirstRowFirstColumn != null)
               flags[FirstRowFirstColumnIndex] = conditionalFormatStyle.FirstRowFirstColumn.Value;
            if (conditionalFormatStyle.LastRowLastColumn != null)
               flags[LastRowLastColumnIndex] = conditionalFormatStyle.LastRowLastColumn.Value;
            if (conditionalFormatStyle.LastRowFirstColumn != null)
               flags[LastRowFirstColumnIndex] = conditionalFormatStyle.LastRowFirstColumn.Value;
         }
      }

      /// <summary>
      /// The properties only read the array and never look at the source style again.
      /// </summary>
      public bool FirstRow
      {
         get { return flags[FirstRowIndex]; }
      }

      public bool LastRow
      {
         get { return flags[LastRowIndex]; }
      }

      public bool FirstColumn
      {
         get { return flags[FirstColumnIndex]; }
      }

      public bool LastColumn
      {
         get { return flags[LastColumnIndex]; }
      }

      public bool OddVerticalBand
      {
         get { return flags[OddVerticalBandIndex]; }
      }

      public bool EvenVerticalBand
      {
         get { return flags[EvenVerticalBandIndex]; }
      }

      public bool OddHorizontalBand
      {
         get { return flags[OddHorizontalBandIndex]; }
      }

      public bool EvenHorizontalBand
      {
         get { return flags[EvenHorizontalBandIndex]; }
      }

      public bool FirstRowLastColumn
      {
         get { return flags[FirstRowLastColumnIndex]; }
      }

      public bool FirstRowFirstColumn
      {
         get { return flags[FirstRowFirstColumnIndex]; }
      }

      public bool LastRowLastColumn
      {
         get { return flags[LastRowLastColumnIndex]; }
      }

      public bool LastRowFirstColumn
      {
         get { return flags[LastRowFirstColumnIndex]; }
      }
   }
}
