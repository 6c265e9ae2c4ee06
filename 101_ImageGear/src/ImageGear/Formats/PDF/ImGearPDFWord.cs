using System;
using System.Text;
using System.Runtime.InteropServices;

namespace ImageGear.Formats.PDF
{
  /// <title>ImGearPDFWord</title>
  ///
  /// <summary>
  /// This class is used to store all characters as one class in addition to some word-specific 
  /// properties, such as the bounding polygon, text style, etc.
  /// </summary>
  public sealed class ImGearPDFWord : ImGearPDFObject
  {
    /// <summary>
    /// Copied from the owning finder at construction. When true, String decodes the raw bytes as
    /// UTF-16 big-endian instead of using the single-byte path.
    /// </summary>
    private bool unicode;

    [DllImport("igPDF21nu.dll")]
    private static extern Int32 CPDWord_GetLength(IntPtr word);

    [DllImport("igPDF21nu.dll")]
    private static extern UInt16 CPDWord_GetCharOffset(IntPtr word);

    /// <summary>
    /// There are two overloads of the same export. The StringBuilder one copies single-byte text as
    /// LPStr, and the byte array one returns the raw bytes used for Unicode words.
    /// </summary>
    [DllImport("igPDF21nu.dll")]
    private static extern void CPDWord_GetString(IntPtr word, [MarshalAs(UnmanagedType.LPStr)] StringBuilder str, Int32 maxSize);

    [DllImport("igPDF21nu.dll")]
    private static extern void CPDWord_GetString(IntPtr word, [MarshalAs(UnmanagedType.LPArray)] byte[] str, Int32 maxSize);

    [DllImport("igPDF21nu.dll")]
    private static extern UInt16 CPDWord_GetQuadCount(IntPtr word);

    [DllImport("igPDF21nu.dll")]
    private static extern void CPDWord_Delete(IntPtr word);

    [DllImport("igPDF21nu.dll")]
    private static extern UInt16 CPDWord_GetQuad(IntPtr word, Int16 index, [In, Out] ImGearPDFFixedQuad fixedQuad);

    [DllImport("igPDF21nu.dll")]
    private static extern Int16 CPDWord_GetStyleTransition(IntPtr word, [MarshalAs(UnmanagedType.LPArray)] Int16[] transitionTable, Int16 size);

    [DllImport("igPDF21nu.dll")]
    private static extern IntPtr CPDWord_GetCharStyle(IntPtr word, IntPtr wordFinder, Int32 index);

    /// <summary>
    /// Takes over a native word handle produced by the finder. UnmanagedDelete later frees it
    /// through CPDWord_Delete.
    /// </summary>
    internal ImGearPDFWord(IntPtr ptr, bool unicode)
    {
      this.ptr = ptr;
      this.unicode = unicode;
    }

    /// <summary>
    /// Gets the number of characters in a word, including white space characters
    /// and filtered text annotations.
    /// </summary>
    /// <remarks>
    /// Just as the word from "apple." can also legitimately listed as its length and just its
    /// length, word from " apple." can be listed as " apple" or " apple."; word from "apple "
    /// can be listed as "apple" or " apple"; word from "apple.orange" may be broken into "apple"
    /// and "orange"; and the width of each space differentiates the lines separated by spaces.
    /// Finally, word from " apple " will be listed as " " and "apple" and " " again.
    /// </remarks>
    public Int32 Length
    {
      get
      {
        int length = 0;
        try
        {
          // String and Bytes both read this property to size their buffers, and each read is a
          // separate native call.
          length = CPDWord_GetLength(ptr);
        }
        catch (Exception ex)
        {
          ExceptionHandle(ex);
        }

        return length;
      }
    }

    /// <summary>
    /// Gets the character offset of a word.
    /// </summary>
    ///
    /// <remarks>
    /// The location of a word within a page is identified with two values: a character offset
    /// and an index. The character offset identifies the position of the word’s first character
    /// within a page. The character offset before a page’s first character is 0 and after the
    /// page’s last character is the total number of characters in the page.
    /// The index simply specifies the position of a word in the page’s ImGearPDFWordList.
    /// </remarks>
    public Int32 CharOffset
    {
      get
      {
        int charOffset = 0;

        try
        {
          // The native value is an unsigned 16-bit number, so once widened to Int32 it always
          // falls between 0 and 65535.
          charOffset = CPDWord_GetCharOffset(ptr);
        }
        catch (Exception ex)
        {
          ExceptionHandle(ex);
        }

        return charOffset;
      }
    }

    /// <summary>
    /// Gets the word string.
    /// </summary>
    /// <returns>
    /// The ImGearPDFWord string.
    /// </returns>

    public String String
    {
      get
      {
          Encoding encoding;
          // Unicode words skip the StringBuilder path and decode Bytes as big-endian UTF-16. For
          // example, bytes 00 41 00 42 become "AB".
          if (this.unicode)
          {
              encoding = Encoding.BigEndianUnicode;
              return encoding.GetString(Bytes);
          }
        // The capacity and maxSize are Length + 1, which leaves room for the terminating null of
        // the LPStr copy. A Length of 5 gives a buffer of 6.
        StringBuilder wordStr = new StringBuilder("", Length + 1);
       
        try
        {
          CPDWord_GetString(ptr, wordStr, Length + 1);
        }
        catch (Exception ex)
        {
          ExceptionHandle(ex);
        }

        return wordStr.ToString();
      }
    }

    /// <summary>
    /// Returns the String in Bytes
    /// </summary>
    public byte[] Bytes
    {
        get
        {
            byte[] wordStr = null;
            try
            {
                // The buffer holds exactly Length bytes with no terminator slot, unlike String's
                // Length + 1. A Length of 0 returns an empty array.
                wordStr = new byte[Length];
                CPDWord_GetString(ptr, wordStr, Length);
            }
            catch (Exception ex)
            {
                ExceptionHandle(ex);
            }
            return wordStr;
        }
    }

    /// <summary>
    /// Gets the number of ImGearPDFFixedQuads covering a word completely and exclusively.
    /// </summary>
    public Int32 QuadCount
    {
      get
      {
        int quadCount = 0;

        try
        {
          // The native unsigned 16-bit count is widened to Int32, so it is never negative.
          quadCount = CPDWord_GetQuadCount(ptr);
        }
        catch (Exception ex)
        {
          ExceptionHandle(ex);
        }

        return quadCount;
      }
    }

    /// <summary>
    /// Disposes ImGearPDFWord data.
    /// </summary>
    internal override void UnmanagedDelete()
    {
      CPDWord_Delete(ptr);
    }

    /// <summary>
    /// Gets the ImGearPDFFixedQuad specified by index.
    /// </summary>
    /// <param name="index">
    /// The index of the specified ImGearPDFFixedQuad object. The quads should 
    /// carry all integer values. If a fixed quad cannot be obtained or created, then Gear PDF will 
    /// return an ImGearNullReferenceException exception.
    /// </param>
    ///
    /// <returns>
    /// If the method executes successfully, a rectangle is returned that carries integer values. In 
    /// the event of unsuccessful execution, a rectangle is returned that contains all zero values.
    /// </returns>
    ///
    /// <remarks>
    /// You should read QuadCount first to get the maximum number of ImGearPDFFixedQuads that any
    /// word can carry.
    /// </remarks>

    public ImGearPDFFixedQuad GetQuad(int index)
    {
      // A fresh quad is marshalled [In, Out], so the native call fills it in place. If the call
      // fails, the caller still gets this quad with its initial values.
      ImGearPDFFixedQuad fixedQuad = new ImGearPDFFixedQuad();
      try
      {
        // The index is cast to Int16, so values above 32767 wrap. For example, 32768 becomes
        // -32768.
        UInt16 count = CPDWord_GetQuad(ptr, (Int16)index, fixedQuad);
      }
      catch (Exception ex)
      {
        ExceptionHandle(ex);
      }

      return fixedQuad;
    }

    /// <summary>
    /// Gets the style transition for the direction of the transition table specified.
    /// </summary>
    /// <param name="transitionTable">
    /// An array containing the integer amounts by which the style of a character may change moving 
    /// backwards along the text flow direction of a page. The maximum number a transition table can 
    /// contain is 16. Table elements after the first 16, or after the size, if size is smaller, are 
    /// ignored.
    /// </param>
    ///
    /// <param name="size">
    /// The number of elements in the transition table, i.e. the number of allowed style transitions.
    /// </param>
    ///
    /// <returns>
    /// The number of style transitions found in the document.
    /// </returns>

    public Int16 GetStyleTransition(Int16[] transitionTable, Int16 size)
    {
      new ImGearPDFFixedQuad();
      Int16 transitionValue = 0;

      try
      {
        // The table is passed as a C array, and size tells the native side how many entries to
        // read from it.
        transitionValue = CPDWord_GetStyleTransition(ptr, transitionTable, size);
      }
      catch (Exception ex)
      {
        ExceptionHandle(ex);
      }

      return transitionValue;
    }

    /// <summary>
    /// Gets the style of the specified character.
    /// </summary>
    ///
    /// <param name="wordFinder">
    /// The ImGearPDFWordFinder to which this ImGearPDFWord belongs.
    /// </param>
    ///
    /// <param name="index">
    /// The index value of the character to get the style for, an integer value between 0 and the 
    /// maximum number of characters the ImGearPDFWord contains.
    /// </param>
    ///
    /// <returns>
    /// The style.
    /// </returns>

    public ImGearPDFStyle GetCharStyle(ImGearPDFWordFinder wordFinder, Int32 index)
    {
      ImGearPDFStyle style = null;
      try
      {
        // The finder's handle is read directly, so the finder must still be alive. A null
        // wordFinder throws here, and ExceptionHandle handles it.
        IntPtr intPtr = CPDWord_GetCharStyle(ptr, wordFinder.ptr, index);
        // A zero style handle yields null rather than a wrapper.
        if (intPtr != IntPtr.Zero)
          style = new ImGearPDFStyle(intPtr);
      }
      catch (Exception ex)
      {
        ExceptionHandle(ex);
      }

      return style;
    }
  }
}
