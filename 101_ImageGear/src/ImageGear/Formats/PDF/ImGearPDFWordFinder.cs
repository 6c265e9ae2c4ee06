using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace ImageGear.Formats.PDF
{
  /// <title>ImGearPDFWordFinder</title>
  ///
  /// <summary>
  /// This class identifies words on a page in the document.
  /// </summary>
  public sealed class ImGearPDFWordFinder : ImGearPDFObject
  {
    /// <summary>
    /// Set only by the private constructor behind CreateUnicode. Every word this finder returns
    /// gets the flag, which makes that word decode its bytes as UTF-16 big-endian.
    /// </summary>
    private bool unicode;

    /// <summary>
    /// This overload marshals the managed tables as C arrays. The overload below passes zero
    /// pointers when no custom encoding, vector or ligature tables are given.
    /// </summary>
    [DllImport("igPDF21nu.dll")]
    private static extern IntPtr CPDDoc_CreateWordFinder(IntPtr document, [MarshalAs(UnmanagedType.LPArray)] Int16[] encodingInfo, [MarshalAs(UnmanagedType.LPArray)] String[] encodingVector, [MarshalAs(UnmanagedType.LPArray)] String[] lignatureTable, ImGearPDFWordFinderVersion algorithmVersion, ImGearPDFContextFlags options, IntPtr wordFinder);

    [DllImport("igPDF21nu.dll")]
    private static extern IntPtr CPDDoc_CreateWordFinder(IntPtr document, IntPtr encodingInfo, IntPtr encodingVector, IntPtr lignatureTable, ImGearPDFWordFinderVersion algorithmVersion, ImGearPDFContextFlags options, IntPtr wordFinder);

    /// <summary>
    /// The Unicode variant takes no encoding tables, so only the document, version and options
    /// reach the native side.
    /// </summary>
    [DllImport("igPDF21nu.dll")]
    private static extern IntPtr CPDDoc_CreateWordFinderUCS(IntPtr document, ImGearPDFWordFinderVersion algorithmVersion, ImGearPDFContextFlags options, IntPtr wordFinder);

    [DllImport("igPDF21nu.dll")]
    private static extern void CPDWordFinder_Delete(IntPtr wordFinder);

    /// <summary>
    /// The native result is returned to the caller unchanged. Each acquired page should later be
    /// released with ReleaseWordList using the same page number.
    /// </summary>
    [DllImport("igPDF21nu.dll")]
    private static extern Int32 CPDWordFinder_AcquireWordList(IntPtr wordFinder, Int32 pageNumber);

    [DllImport("igPDF21nu.dll")]
    private static extern void CPDWordFinder_ReleaseWordList(IntPtr wordFinder, Int32 pageNumber);

    [DllImport("igPDF21nu.dll")]
    private static extern IntPtr CPDWordFinder_GetWord(IntPtr wordFinder, ImGearPDFContextFlags options, Int32 index);
    
    /// <overload>ImGearPDFWordFinder</overload>
    ///
    /// <summary>
    /// Constructs a ImGearPDFWordFinder object.
    /// </summary>
    /// <remarks>
    /// You can create a word finder without any parameters because Gear PDF will automatically get
    /// the font encoding data that it needs. If you have a custom font
    /// encoding table, you can provide that table and the associated information---the encodingInfo
    /// parameter and the encodingVector parameter---and Gear PDF will use your custom font
    /// encoding table instead of the default encoding table. You can also exclude any ligatures from
    /// word finding by providing a list of ligatures in the ligatureTable parameter.<p>
    /// Use the MetaData property of ImGearPDFDocument to find whether the underlying PDF contains
    /// unicode characters.
    /// </remarks>
    ///
    /// <param name="document">
    /// The document to search for words.
    /// </param>
    ///
    /// <param name="encodingInfo">
    /// Any custom font encoding data used in the document. This allows the Gear PDF engine to find
    /// valid words even when an uncommonly used font encoding table is involved.
    /// </param>
    ///
    /// <param name="encodingVector">
    /// The glyph names of any custom font encoding vector used in the document.
    /// </param>
    ///
    /// <param name="ligatureTable">
    /// A list of ligatures used in the document.
    /// </param>
    ///
    /// <param name="algorithmVersion">
    /// Identifies whether to use the ImGearPDFWordFinderVersion.DEFAULT or the
    /// ImGearPDFWordFinderVersion.EXPERIMENTAL algorithm. In Gear PDF 2.0, relying on the
    /// ImGearPDFWordFinderVersion.DEFAULT algorithm is recommended.<p>
    /// <b>Note:</b> Use of the experimental algorithm is not recommended as it is no longer supported. The
    /// experimental algorithm may be removed in a future version of Gear PDF.
    /// </param>
    ///
    /// <param name="options">
    /// This parameter, which must currently be 0, will be used in the future.
    /// </param>

    public ImGearPDFWordFinder(ImGearPDFDocument document, Int16[] encodingInfo, String[] encodingVector, String[] ligatureTable,
      ImGearPDFWordFinderVersion algorithmVersion, ImGearPDFContextFlags options)
    {
      // Native exceptions are routed to ExceptionHandle rather than propagating directly out of
      // the constructor.
      try
      {
        // The trailing wordFinder argument is always IntPtr.Zero here. The handle the native call
        // returns becomes this wrapper's ptr.
        ptr = CPDDoc_CreateWordFinder(document.pdfObject.ptr, encodingInfo, encodingVector, ligatureTable, algorithmVersion, options, IntPtr.Zero);
      }
      catch (Exception ex)
      {
        ExceptionHandle(ex);
      }
    }

    public ImGearPDFWordFinder(ImGearPDFDocument document, ImGearPDFWordFinderVersion algorithmVersion, ImGearPDFContextFlags options)
    {
      try
      {
        // Zero pointers for all three tables select no custom encoding data, vector or ligature
        // list.
        ptr = CPDDoc_CreateWordFinder(document.pdfObject.ptr, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, algorithmVersion, options, IntPtr.Zero);
      }
      catch (Exception ex)
      {
        ExceptionHandle(ex);
      }
    }

    /// <summary>
    /// This constructor is private, so Unicode finders come only through CreateUnicode. The extra
    /// IntPtr parameter keeps its signature distinct from the public three-argument constructor.
    /// </summary>
    private ImGearPDFWordFinder(ImGearPDFDocument document, ImGearPDFWordFinderVersion algorithmVersion, ImGearPDFContextFlags options, IntPtr wordFinder)
    {
      try
      {
        ptr = CPDDoc_CreateWordFinderUCS(document.pdfObject.ptr, algorithmVersion, options, wordFinder);
        // Set only after the native call returns, so if creation throws, the flag stays false.
        this.unicode = true;
      }
      catch (Exception ex)
      {
        ExceptionHandle(ex);
      }
    } 

    /// <summary>
    /// Creates a double byte instance of <see cref="ImGearPDFWordFinder"/>. This instance can be used to find
    /// and return each Unicode word on a PDF document, including information about each word's
    /// characters and style.
    /// </summary>
    ///
    /// <param name="document">
    /// The document to search for words.
    /// </param>
    ///
    /// <param name="algorithmVersion">
    /// Identifies if Gear PDF should use the ImGearPDFWordFinderVersion.DEFAULT or the
    /// ImGearPDFWordFinderVersion.EXPERIMENTAL algorithm. In Gear PDF, relying
    /// on the ImGearPDFWordFinderVersion.DEFAULT algorithm is recommended.<p>
    /// <b>Note:</b> Use of the experimental algorithm is not recommended as it is no longer supported.
    /// The experimental algorithm may be removed in a future version of Gear PDF.
    /// 
    /// </param>
    ///
    /// <param name="options">
    /// This parameter, which must currently be zero, will be used in the future.
    /// </param>
    ///
    /// <returns>
    /// The double byte ImGearPDFWordFinder.
    /// </returns>
    ///
    /// <remarks>
    /// In addition to the word strings themselves, ImGearPDFWord objects also contain information about
    /// the bounding boxes of their individual characters. Finally, ImGearPDFWord objects include the
    /// PDF style information for each of their characters.
    /// <p>
    /// Once you’ve created a double byte ImGearPDFWordFinder instance, you can use its AcquireWordList
    /// and ReleaseWordList methods to gain and relinquish ownership of the words on a page. Once
    /// Gear PDF owns a ImGearPDFWord instance, you can access that word object by index by using
    /// the instance’s GetWord method.
    /// <p>
    /// <u>Prerequisites:</u><br>
    /// <list type="bullet">
    /// <item><description>You must use the MetaData property of ImGearPDFDocument to find whether the underlying PDF contains
    /// unicode characters.</description></item>
    /// <item><description>Unicode word finding is not supported for Gear PDF Professional for the .NET Compact Framework.</description></item>
    /// </list>
    /// </remarks>

    public static ImGearPDFWordFinder CreateUnicode(ImGearPDFDocument document, ImGearPDFWordFinderVersion algorithmVersion,
      ImGearPDFContextFlags options)
    {
      // IntPtr.Zero selects the private Unicode constructor and is forwarded unchanged as the
      // native wordFinder argument.
      return new ImGearPDFWordFinder(document, algorithmVersion, options, IntPtr.Zero);
    }
    
    /// <summary>
    /// Disposes ImGearPDFWordFinder data
    /// </summary>
    internal override void UnmanagedDelete()
    {
      // Frees only the native finder. Words and styles obtained from it are separate wrappers with
      // their own delete calls.
      CPDWordFinder_Delete(ptr);
    }
    
    /// <summary>
    /// Acquires ImGearPDFWordFinder data
    /// </summary>
    /// <param name="pageNumber">The page number</param>
    public Int32 AcquireWordList(Int32 pageNumber)
    {
      // Stays 0 when the native call throws and ExceptionHandle returns normally.
      Int32 retVal = 0;
      try
      {
        // GetWord indexes into the list acquired here, so acquire a page before asking for its
        // words.
        retVal = CPDWordFinder_AcquireWordList(ptr, pageNumber);
      }
      catch (Exception ex)
      {
        ExceptionHandle(ex);
      }

      return retVal;
    }

    /// <summary>
    /// Releases ImGearPDFWordFinder data
    /// </summary>
    /// <param name="pageNumber">The page number</param>
    public void ReleaseWordList(Int32 pageNumber)
    {
      try
      {
        CPDWordFinder_ReleaseWordList(ptr, pageNumber);
      }
      catch (Exception ex)
      {
        ExceptionHandle(ex);
      }
    } 
    
    /// <summary>
    /// Returns the specified word.
    /// </summary>
    /// <param name="options">
    /// This parameter is a bit-wise OR combination of one option from GROUP A and one option from 
    /// GROUP B. GROUP A options specify whether white space characters and filtered text annotation 
    /// characters should be returned in their respective word list.<p>
    /// 
    /// <u>GROUP A</u><br> 
    /// <list type="bullet">
    /// <item><description><b>ImGearPDFContextFlags.NONE</b> – Do not return filtered characters as part of the words.</description></item>
    /// <item><description><b>ImGearPDFContextFlags.WS</b> – Include white space characters as part of the words.</description></item>
    /// <item><description><b>ImGearPDFContextFlags.FTA</b> – Include filtered text annotation characters as part of the words.</description></item>
    /// <item><description><b>ImGearPDFContextFlags.WS | ImGearPDFContextFlags.FTA</b> – Include both white space characters and filtered
    /// text annotation characters as part of the words.</description></item>
    /// </list>
    /// 
    /// <u>GROUP B</u><br>
    /// <list type="bullet">
    /// <item><description><b>ImGearPDFContextFlags.ON</b> – If no words can be found in the given page or area, return an ImGearPDFWord object with a size of 0 
    /// and an outsideLocation flag set to true.</description></item>
    /// <item><description><b>ImGearPDFContextFlags.STRICT</b> – If no words can be found in the given page or area, throw an ImGearNullReferenceException error.</description></item>
    /// <item><description><b>ImGearPDFContextFlags.AUTO</b> – If no words can be found in the given page or area, throw an ImGearPDFWarningException error.</description></item>
    /// </list>
    /// 
    /// <p>For example, the following calculation specifies that no filtered text annotation characters 
    /// be returned as part of the words, that white space characters be returned as part of the 
    /// words, and that an ImGearPDFWord object of size 0 be returned if no words can be found in the 
    /// given page or area:<br><code>ImGearPDFContextFlags.WS | ImGearPDFContextFlags.ON </code></p>
    ///  
    /// <p>When an ImGearPDFWord object of size 0 is returned because no words were found in the given page 
    /// or area, it contains an outsideLocation flag set to true. The outsideLocation flag can be 
    /// checked later through GetValue.</p>
    /// </param>
    ///
    /// <param name="index">
    /// The index position of the specified element.
    /// </param>
    /// 
    /// <returns>
    /// The word.
    /// </returns>
    public ImGearPDFWord GetWord(ImGearPDFContextFlags options, Int32 index)
    {
      // Null is returned both when the native side yields a zero handle and when the call fails.
      ImGearPDFWord word = null;
      try
      {
        IntPtr intPtr = CPDWordFinder_GetWord(ptr, options, index);
        // A zero handle yields null instead of a wrapper around an empty pointer. A non-zero word
        // inherits this finder's unicode flag, which picks how its String is decoded.
        if (intPtr != IntPtr.Zero)
          word = new ImGearPDFWord(intPtr, this.unicode);
      }
      catch (Exception ex)
      {
        ExceptionHandle(ex);
      }

      return word;
    }
  }
}
