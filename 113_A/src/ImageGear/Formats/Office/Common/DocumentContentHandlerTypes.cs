/*
 * Declares shared enums, two bit-flag sets, a text-run provider contract and a class of static
 * string-to-int lookup tables, none with logic of its own. Enums that set no explicit values
 * number their members from 0 in declaration order, so inserting or reordering members shifts
 * every later value.
 */
using System;
using System.Windows;


namespace ImageGear.Formats.Office.Common
{
   internal enum ContentParameterKind
   {
      First,
      Second
   }

   /// <summary>
   /// Each implementer pairs an integer Priority with a factory that builds a WPF TextRun from an
   /// ExcelCore instance.
   /// </summary>
   internal interface ITextRunProvider
   {
      int Priority { get; }
      System.Windows.Media.TextFormatting.TextRun CreateTextRun(ExcelCore source);
   }

   internal enum ParameterCollectionKind
   {
      First,
      Second
   }

   internal enum SectionWalkMode
   {
      First,
      Second,
      Third,
      Fourth,
   }

   /// <summary>
   /// Each member is a distinct single bit, so values combine with | and are tested with &amp;;
   /// None (0) means no bits are set, and HasFlag(None) is always true.
   /// </summary>
   [Flags]
   internal enum ContentFlags
   {
      None = 0,
      First = 1 << 0,
      Second = 1 << 1,
      Third = 1 << 2,
      Fourth = 1 << 3,
      Fifth = 1 << 4
   }

   internal enum StrategyKind
   {
      First,
      Second,
   }

   internal enum ThreeStateKind
   {
      First,
      Second,
      Third,
   }

   /// <summary>
   /// All thirteen tables are static fields with no initializer, so each stays null until something
   /// assigns it, and a lookup before then throws NullReferenceException.
   /// </summary>
   internal class HandledElementTypes
   {
      internal static System.Collections.Generic.Dictionary<string, int> FirstElements;
      internal static System.Collections.Generic.Dictionary<string, int> SecondElements;
      internal static System.Collections.Generic.Dictionary<string, int> ThirdElements;
      internal static System.Collections.Generic.Dictionary<string, int> FourthElements;
      internal static System.Collections.Generic.Dictionary<string, int> FifthElements;
      internal static System.Collections.Generic.Dictionary<string, int> SixthElements;
      internal static System.Collections.Generic.Dictionary<string, int> SeventhElements;
      internal static System.Collections.Generic.Dictionary<string, int> EighthElements;
      internal static System.Collections.Generic.Dictionary<string, int> NinthElements;
      internal static System.Collections.Generic.Dictionary<string, int> TenthElements;
      internal static System.Collections.Generic.Dictionary<string, int> EleventhElements;
      internal static System.Collections.Generic.Dictionary<string, int> TwelfthElements;
      internal static System.Collections.Generic.Dictionary<string, int> ThirteenthElements;
   }

   internal enum SlotKind
   {
      First,
      Second,
      Third,
      Fourth
   }

   /// <summary>
   /// There are six single-bit members, so a combined value ranges from 0 to 63 (all bits set:
   /// 1+2+4+8+16+32).
   /// </summary>
   [Flags]
   internal enum LocationFlags
   {
      None = 0,
      First = 1 << 0,
      Second = 1 << 1,
      Third = 1 << 2,
      Fourth = 1 << 3,
      Fifth = 1 << 4,
      Sixth = 1 << 5,
   }

   internal enum FourStateKind
   {
      First,
      Second,
      Third,
      Fourth,
   }

   internal enum GenerationControlKind
   {
      First,
      Second,
      Third,
      Fourth,
      Fifth,
   }

   internal enum EvaluationCauseKind
   {
      First,
      Second,
      Third,
      Fourth,
   }

   internal enum SixStateKind
   {
      First,
      Second,
      Third,
      Fourth,
      Fifth,
      Sixth
   }
}
