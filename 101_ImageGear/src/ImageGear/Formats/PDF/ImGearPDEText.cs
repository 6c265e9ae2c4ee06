/*
 * Wraps a native PDF text element whose text is organised in runs, giving managed access to run
 * and character counts, text, fonts, matrices, graphics and text states, geometry, hit tests and
 * opacity. Most members pass PDFPtr and their arguments to a matching igPDF21nu.dll export inside
 * a try block, send any exception to DealExceptions, and return the value prepared before the
 * call. Queries either return a scalar from the export or allocate a managed object that the
 * export fills through [In, Out] marshalling. Text crosses the boundary in several forms:
 * byte-per-char buffers in ReplaceChars, GetText and GetTextBuffer, UTF-16 bytes in the encoded
 * Add, and an LPStr string in the other Add. Opacity values cross as fixed-point integers
 * converted by ImGearPDF.
 */
namespace ImageGear.Formats.PDF {
using System;
using System.Runtime.InteropServices;
using System.Text;
using ImageGear.Formats.Common;
using ImageGear.Formats;
using System.Diagnostics.CodeAnalysis;

/// <summary>
/// Provides a list of RunTexts. The added texts will be CONCATINATED!.
/// </summary>
public sealed class ImGearPDEText: ImGearPDEElement {
    [DllImport("igPDF21nu.dll")]
    private static extern int CPDEText_GetRunsCount(IntPtr pdetext);
    [DllImport("igPDF21nu.dll")]
    private static extern int CPDEText_GetCharCount(IntPtr pdetext);

    [DllImport("igPDF21nu.dll")]
    private static extern IntPtr CPDEText_Create();
    /// <summary>
    /// The byte array is marshalled as a pointer to its first element, with textLen giving how many
    /// of those bytes hold text.
    /// </summary>
    [DllImport("igPDF21nu.dll")]
    private static extern void CPDEText_ReplaceChars(IntPtr pdetext, ImGearPDETextFlags options, int index,
        [MarshalAs(UnmanagedType.LPArray)] byte[] text, int textLen);
    [DllImport("igPDF21nu.dll")]
    private static extern IntPtr CPDEText_GetFont(IntPtr pdetext, ImGearPDETextFlags options, int index);
    /// <summary>
    /// Returns the byte count when given a null buffer and length 0, which GetText and
    /// GetTextBuffer use to size their buffers.
    /// </summary>
    [DllImport("igPDF21nu.dll")]
    private static extern int CPDEText_GetText(IntPtr pdetext, ImGearPDETextFlags options, int index,
        [MarshalAs(UnmanagedType.LPArray)] byte[] text, int textLen);
    [DllImport("igPDF21nu.dll")]
    private static extern void CPDEText_GetTextMatrix(IntPtr pdetext, ImGearPDETextFlags options, int index, 
        [In, Out] ImGearPDFFixedMatrix matrix);
    [DllImport("igPDF21nu.dll")]
    private static extern void CPDEText_RunSetMatrix(IntPtr pdetext, int index, 
        [MarshalAs(UnmanagedType.LPStruct)] ImGearPDFFixedMatrix matrix);
    [DllImport("igPDF21nu.dll")]
    private static extern void CPDEText_RunSetFont(IntPtr pdetext, int index, IntPtr font);
    [DllImport("igPDF21nu.dll")]
    private static extern int CPDEText_RunGetCharOffset(IntPtr pdetext, int index);
    [DllImport("igPDF21nu.dll")]
    private static extern int CPDEText_RunGetCharCount(IntPtr pdetext, int index);
    [DllImport("igPDF21nu.dll")]
    private static extern int CPDEText_AddEncoded(IntPtr pdetext, ImGearPDETextFlags options, int index,
        byte[] text, IntPtr font, 
        [In] ImGearPDEGState graphicsState, [In] ImGearPDETextState textState, [In] ImGearPDFFixedMatrix textMatrix);
    [DllImport("igPDF21nu.dll")]
    private static extern int CPDEText_Add(IntPtr pdetext, ImGearPDETextFlags options, int index,
        [MarshalAs(UnmanagedType.LPStr)] string text, int textLen, IntPtr font, 
        [In] ImGearPDEGState graphicsState, [In] ImGearPDETextState textState, [In] ImGearPDFFixedMatrix textMatrix, [In] ImGearPDFFixedMatrix strokeMatrix);
    [DllImport("igPDF21nu.dll")]
    private static extern void CPDEText_GetAdvance(IntPtr pdetext, ImGearPDETextFlags options, int index, 
        [In, Out] ImGearPDFFixedPoint point);
    [DllImport("igPDF21nu.dll")]
    private static extern void CPDEText_GetBBox(IntPtr pdetext, ImGearPDETextFlags options, int index, 
        [In, Out] ImGearPDFFixedRect rect);
    [DllImport("igPDF21nu.dll")]
    private static extern void CPDEText_GetGState(IntPtr pdetext, ImGearPDETextFlags options, int index, 
        [In, Out] ImGearPDEGState graphicsState);
    [DllImport("igPDF21nu.dll")]
    private static extern int CPDEText_GetByteCount(IntPtr pdetext, ImGearPDETextFlags options, int index);

    [DllImport("igPDF21nu.dll")]
    private static extern void CPDEText_GetQuad(IntPtr pdetext, ImGearPDETextFlags options, int index, 
        [In, Out] ImGearPDFFixedQuad quad);
    [DllImport("igPDF21nu.dll")]
    private static extern int CPDEText_GetRunForChar(IntPtr pdetext, int characterIndex);
    [DllImport("igPDF21nu.dll")]
    private static extern void CPDEText_GetTextState(IntPtr pdetext, ImGearPDETextFlags options, int index, 
        [In, Out] ImGearPDETextState textState);
    [DllImport("igPDF21nu.dll")]
    private static extern void CPDEText_GetStrokeMatrix(IntPtr pdetext, ImGearPDETextFlags options, int index, 
        [In, Out] ImGearPDFFixedMatrix strokeMatrix);
    [DllImport("igPDF21nu.dll")]
    private static extern bool CPDEText_IsAtPoint(IntPtr pdetext, ImGearPDETextFlags options, int index, 
        [In] ImGearPDFFixedPoint point);
    [DllImport("igPDF21nu.dll")]
    private static extern bool CPDEText_IsAtRect(IntPtr pdetext, ImGearPDETextFlags options, int index, 
        [In] ImGearPDFFixedRect rect);
    [DllImport("igPDF21nu.dll")]
    private static extern void CPDEText_Remove(IntPtr pdetext, ImGearPDETextFlags options, int index, int count);
    [DllImport("igPDF21nu.dll")]
    private static extern void CPDEText_RunSetGState(IntPtr pdetext, int index, 
        [In] ImGearPDEGState graphicsState);
    [DllImport("igPDF21nu.dll")]
    private static extern void CPDEText_RunSetState(IntPtr pdetext, int index, 
        [In] ImGearPDETextState textState);
    [DllImport("igPDF21nu.dll")]
    private static extern void CPDEText_RunSetStrokeMatrix(IntPtr pdetext, int index, 
        [In] ImGearPDFFixedMatrix strokeMatrix);
    [DllImport("igPDF21nu.dll")]
    private static extern void CPDEText_SplitRunAt(IntPtr pdetext, int splitLocation);
    [DllImport("igPDF21nu.dll")]
    private static extern void CPDEText_AddItem(IntPtr pdetext, int index, IntPtr textItem);
    [DllImport("igPDF21nu.dll")]
    private static extern IntPtr CPDEText_GetItem(IntPtr pdetext, int index);
    [DllImport("igPDF21nu.dll")]
    private static extern void CPDEText_RemoveItems(IntPtr pdetext, int index, int count);
    [DllImport("igPDF21nu.dll")]
    private static extern void CPDEText_RunSetStrokeOpacity(IntPtr pdetext, uint index,
                IntPtr graphicsObject, int opacity);
    [DllImport("igPDF21nu.dll")]
    private static extern void CPDEText_RunSetFillOpacity(IntPtr pdetext, uint index,
                IntPtr graphicsObject, int opacity);
    [DllImport("igPDF21nu.dll")]
    private static extern int CPDEText_GetStrokeOpacity(IntPtr pdetext, uint index, uint mode);
    [DllImport("igPDF21nu.dll")]
    private static extern int CPDEText_GetFillOpacity(IntPtr pdetext, uint index, uint mode);

    #region constructors

    /// <summary>
    /// Wraps an existing native text handle without creating anything; GetItem-style callers and
    /// element factories use this path.
    /// </summary>
    internal ImGearPDEText(IntPtr pdetext) {
        PDFPtr = pdetext;
        }

    /// <summary>
    /// Creates a new empty native text element; if the export throws, PDFPtr is not assigned here.
    /// </summary>
    public ImGearPDEText() {
        try {
            PDFPtr = CPDEText_Create();
            }
    catch(Exception ex) {
            DealExceptions(ex);
        }
        }

    #endregion

    #region Members

/// <summary>
/// Read from the native side on every access; 0 is returned if the call throws and DealExceptions
/// returns.
/// </summary>
public int RunsCount {
    get {
        int result = 0;
        try {
             result = CPDEText_GetRunsCount(PDFPtr);
            }
    catch(Exception ex) {
            DealExceptions(ex);
        }
        return result;
        }
    }

/// <summary>
/// Same pattern as RunsCount, using the character-count export.
/// </summary>
public int CharCount {
    get {
        int result = 0;
        try {
             result = CPDEText_GetCharCount(PDFPtr);
            }
    catch(Exception ex) {
            DealExceptions(ex);
        }
        return result;
        }
    }

    /// <summary>Replaces the text at the specified index.</summary>
    /// <returns>None.</returns>
    public void ReplaceChars(ImGearPDETextFlags options, int index,string text) {
        try {
            // One extra slot holds a zero terminator, and each char is narrowed to its low byte,
            // so "AB" becomes 41 42 00 and text.Length, 2, is passed as the length without the
            // terminator.
            byte [] bytes = new byte[text.Length+1];
            for(int i = 0; i < text.Length; i ++) {
                bytes[i] = (byte)text[i];
                }
            bytes[text.Length] = 0;
             CPDEText_ReplaceChars(PDFPtr, options, index, bytes, text.Length);
            
            }
    catch(Exception ex) {
            DealExceptions(ex);
        }
        }

    public ImGearPDEFont GetFont(ImGearPDETextFlags options, int index) {
ImGearPDEFont result = null;
    try {
             // Each call wraps the returned handle in a new ImGearPDEFont, so two calls give two
             // separate wrapper objects.
             result = new ImGearPDEFont(CPDEText_GetFont(PDFPtr, options, index));
             }
    catch(Exception ex) {
            DealExceptions(ex);
        }
        return result;
        }
    /// <summary>Retrieves the text in ASCII encoding at the specified index.</summary>
    /// <returns>text at the specified index.</returns>
    public string GetText(ImGearPDETextFlags options, int index) {
StringBuilder sb = new StringBuilder();
    try {
        // Two-call pattern: a null buffer with length 0 asks only for the byte count, then a
        // buffer of exactly that size is filled by the second call.
        int textLen = CPDEText_GetText(PDFPtr, options, index, null, 0);

        byte [] byte_buf = new byte[textLen];
        CPDEText_GetText(PDFPtr, options, index, byte_buf, textLen);
        // Each byte becomes the char with the same code, so byte 0x41 gives 'A' and byte 0xE9
        // gives U+00E9; no code page is applied.
        for(int i = 0; i < textLen; i ++ ) {
                sb.Append((char)byte_buf[i]);
            }
    
        }
    catch(Exception ex) {
            DealExceptions(ex);
        }
    // If an exception is handled, the result holds whatever was appended before it, which may be
    // an empty string.
    return sb.ToString();
    }
    
    /// <summary>
    /// Same two-call sizing as GetText but returns the raw bytes with no conversion; null comes
    /// back if the size query throws and DealExceptions returns, and a zeroed buffer if only the
    /// fill throws.
    /// </summary>
    internal byte[] GetTextBuffer(ImGearPDETextFlags options, int index) {
        byte[] buf = null;
        try 
            {
            int textLen = CPDEText_GetText(PDFPtr, options, index, null, 0);
            buf = new byte[textLen];
            int readBytes = CPDEText_GetText(PDFPtr, options, index, buf, textLen);
            }
        catch(Exception ex) {
                DealExceptions(ex);
            }
        return buf;
        
        }

public ImGearPDFFixedMatrix GetMatrix(ImGearPDETextFlags options, int index) {
// Allocated here and filled in place by the export through [In, Out]; on a handled failure the
// default-constructed matrix is returned.
ImGearPDFFixedMatrix result = new ImGearPDFFixedMatrix();
    try {
             CPDEText_GetTextMatrix(PDFPtr, options, index, result);
             }
    catch(Exception ex) {
            DealExceptions(ex);
        }
        return result;
        }

public void RunSetMatrix(int index, 
            ImGearPDFFixedMatrix matrix) {
    try {
             CPDEText_RunSetMatrix(PDFPtr, index, matrix);
             }
    catch(Exception ex) {
            DealExceptions(ex);
        }
        }

public void RunSetFont(int index, 
            ImGearPDEFont font) {
    try {
             // Only the font's handle is passed; the run to change is chosen by index.
             CPDEText_RunSetFont(PDFPtr, index, font.PDFPtr);
             }
    catch(Exception ex) {
            DealExceptions(ex);
        }
        }

public int RunGetCharOffset(int index) {
int result = 0;
    try {
             result = CPDEText_RunGetCharOffset(PDFPtr, index);
             }
    catch(Exception ex) {
            DealExceptions(ex);
        }
        return result;
        }

public int RunGetCharCount(int index) {
int result = 0;
    try {
             result = CPDEText_RunGetCharCount(PDFPtr, index);
             }
    catch(Exception ex) {
            DealExceptions(ex);
        }
        return result;
        }

/// <summary>
/// Encodes the text as UTF-16 little-endian. GetBytes never writes the byte-order mark. For "Hi",
/// byteCount is 4, the bytes are 48 00 69 00, and the array holds 5 bytes including the appended zero.
/// </summary>
public void Add(ImGearPDETextFlags options, int index,string text, 
        ImGearPDEFont font, ImGearPDEGraphicState graphicsState, 
        ImGearPDETextState textState, ImGearPDFFixedMatrix textMatrix) {
    try
    {
        System.Text.UnicodeEncoding encoding = new System.Text.UnicodeEncoding(false,true);
        // GetByteCount sizes the buffer exactly at two bytes per UTF-16 code unit, so a surrogate
        // pair takes 4 bytes.
        int byteCount = encoding.GetByteCount (text);

        // No length goes to the native call, so the single zero byte after the encoded text is the
        // only end marker sent with it.
        byte [] bytes = new byte [byteCount + 1];
        int t2 = encoding.GetBytes(
            text, 0, text.Length,
            bytes, 0);
        bytes[byteCount] = 0;
        // graphicsState.PDFPtr supplies the ImGearPDEGState the export expects; it, textState and
        // textMatrix are all marshalled [In] only.
        CPDEText_AddEncoded(PDFPtr, options, index, bytes, 
            font.PDFPtr, graphicsState.PDFPtr, textState, textMatrix);

    }
    catch(Exception ex) {
        DealExceptions(ex);
        }
        }

    /// <summary>Adds the specified text to the RunText with the specified index.</summary>
    public void Add(ImGearPDETextFlags options, int index,string text, 
        ImGearPDEFont font, ImGearPDEGraphicState graphicsState, 
        ImGearPDETextState textState, ImGearPDFFixedMatrix textMatrix, 
        ImGearPDFFixedMatrix strokeMatrix) {
    try {
        // The string is marshalled as LPStr, so the marshaller converts it to a null-terminated
        // ANSI buffer, while text.Length sends the char count; both matrices go [In] only.
        int result = CPDEText_Add(PDFPtr, options, index, 
            text, text.Length, font.PDFPtr, graphicsState.PDFPtr, textState, textMatrix, strokeMatrix);

        }
    catch(Exception ex) {
            DealExceptions(ex);
        }
        }

public ImGearPDFFixedPoint GetAdvance(ImGearPDETextFlags options, int index) {
// Allocated here and filled in place by the export, as in GetMatrix.
ImGearPDFFixedPoint result = new ImGearPDFFixedPoint();
    try {
             CPDEText_GetAdvance(PDFPtr, options, index, result);
             }
    catch(Exception ex) {
            DealExceptions(ex);
        }
        return result;
        }

public ImGearPDFFixedRect GetBBox(ImGearPDETextFlags options,int index) {
// Same fill-in-place pattern as GetMatrix, with a rectangle.
ImGearPDFFixedRect result = new ImGearPDFFixedRect();
    try {
             CPDEText_GetBBox(PDFPtr, options, index, result); 
             }
    catch(Exception ex) {
            DealExceptions(ex);
        }
        return result;
        }

public ImGearPDEGraphicState GetGState(ImGearPDETextFlags options,int index) {
ImGearPDEGraphicState result = null;
    try {
        // The export fills a fresh ImGearPDEGState, which is then wrapped in an
        // ImGearPDEGraphicState; null is returned if either step throws and DealExceptions
        // returns.
        ImGearPDEGState gstate = new ImGearPDEGState();
             CPDEText_GetGState(PDFPtr, options, index, gstate);
        result = new ImGearPDEGraphicState(gstate); 
             }
    catch(Exception ex) {
            DealExceptions(ex);
        }
        return result;
        }

public int GetByteCount(ImGearPDETextFlags options,int index) {
int result = 0;
    try {
             result = CPDEText_GetByteCount(PDFPtr, options, index); 
             }
    catch(Exception ex) {
            DealExceptions(ex);
        }
        return result;
        }

public ImGearPDFFixedQuad GetQuad(ImGearPDETextFlags options,int index) {
// Same fill-in-place pattern as GetMatrix, with a quad.
ImGearPDFFixedQuad result = new ImGearPDFFixedQuad();
    try {
             CPDEText_GetQuad(PDFPtr, options, index, result); 
             }
    catch(Exception ex) {
            DealExceptions(ex);
        }
        return result;
        }

public int GetRunForChar(int characterIndex) {
int result = 0;
    try {
        result = CPDEText_GetRunForChar(PDFPtr, characterIndex);    
        }
    catch(Exception ex) {
            DealExceptions(ex);
        }
        return result;
        }

public ImGearPDETextState GetState(ImGearPDETextFlags options,int index) {
// Same fill-in-place pattern as GetMatrix; the default-constructed state is returned on a handled
// failure.
ImGearPDETextState result = new ImGearPDETextState();
    try {
             CPDEText_GetTextState(PDFPtr, options, index, result); 
             }
    catch(Exception ex) {
            DealExceptions(ex);
        }
        return result;
        }

public ImGearPDFFixedMatrix GetStrokeMatrix(ImGearPDETextFlags options,int index) {
ImGearPDFFixedMatrix result = new ImGearPDFFixedMatrix();
    try {
             CPDEText_GetStrokeMatrix(PDFPtr, options, index, result); 
             }
    catch(Exception ex) {
            DealExceptions(ex);
        }
        return result;
        }

public bool IsAtPoint(ImGearPDETextFlags options, int index, ImGearPDFFixedPoint point) {
bool result = false;
    try {
             // The point is sent [In] only; false is also the result when the call throws and
             // DealExceptions returns.
             result = CPDEText_IsAtPoint(PDFPtr, options, index, point); 
             }
    catch(Exception ex) {
            DealExceptions(ex);
        }
        return result;
        }

public bool IsAtRect(ImGearPDETextFlags options, int index, ImGearPDFFixedRect rect) {
    bool result = false;
    try {
             // Same as IsAtPoint, testing against a rectangle sent [In] only.
             result = CPDEText_IsAtRect(PDFPtr, options, index, rect); 
             }
    catch(Exception ex) {
            DealExceptions(ex);
        }
        return result;
        }

public void Remove(ImGearPDETextFlags options, int index,int count) {
    try {
             // options, index and count are passed to the native remove unchanged.
             CPDEText_Remove(PDFPtr, options, index, count);
             }
    catch(Exception ex) {
            DealExceptions(ex);
        }
        }

public void RunSetGState(int index, ImGearPDEGraphicState graphicsState) {
    try {
             // Only the state's handle crosses, so later changes to the managed
             // ImGearPDEGraphicState are not applied to the run unless this is called again.
             CPDEText_RunSetGState(PDFPtr, index, graphicsState.PDFPtr); 
             }
    catch(Exception ex) {
            DealExceptions(ex);
        }
        }
    
    /// <summary>Sets state for the specified run.</summary>
    /// <returns>None.</returns>
    public void RunSetState(int index, ImGearPDETextState textState) {
        try {
                CPDEText_RunSetState(PDFPtr, index, textState); 
                }
        catch(Exception ex) {
                DealExceptions(ex);
            }
            }

    /// <summary>Sets the stroke matrix for the specified run.</summary>
    /// <returns>None.</returns>
    public void RunSetStrokeMatrix(int index, ImGearPDFFixedMatrix matrix) {
        try {
                CPDEText_RunSetStrokeMatrix(PDFPtr, index, matrix); 
                 }
        catch(Exception ex) {
                DealExceptions(ex);
            }
            }

public void SplitRunAt(int splitLocation) {
    try {
             CPDEText_SplitRunAt(PDFPtr, splitLocation); 
             }
    catch(Exception ex) {
            DealExceptions(ex);
        }
        }
    
    /// <summary>Inserts a text item into the text element.</summary>
    /// <returns>None.</returns>
    public void AddItem(int index, ImGearPDETextItem textItem) {
        try {
                // Only the item's handle is passed; the ImGearPDETextItem wrapper keeps its own
                // reference to it.
                CPDEText_AddItem(PDFPtr, index, textItem.PDFPtr); 
                 }
        catch(Exception ex) {
                DealExceptions(ex);
            }
            }

public ImGearPDETextItem GetItem(int index) {
    ImGearPDETextItem result = null;
    try {
             // Each call wraps the returned handle in a new ImGearPDETextItem through its internal
             // constructor.
             result = new ImGearPDETextItem(CPDEText_GetItem(PDFPtr, index));
             }
    catch(Exception ex) {
            DealExceptions(ex);
        }
        return result;
        }

    /// <summary>Removes a text item from a text element at the specified index</summary>
    /// <returns>None.</returns>
    public void RemoveItems(int index, int count) {
        try {
                CPDEText_RemoveItems(PDFPtr, index, count); 
                 }
        catch(Exception ex) {
                DealExceptions(ex);
            }
            }
    internal void RunSetStrokeOpacity(uint index,
            ImGearPDEGraphicsObject graphicsObject, double opacity) {
        try {
                // The double opacity is converted by ImGearPDF.DoubleToFixed before crossing;
                // index is unsigned here, unlike the int indices of the other run setters.
                CPDEText_RunSetStrokeOpacity(PDFPtr, index,
                    graphicsObject.PDFPtr, ImGearPDF.DoubleToFixed(opacity)); 
            }
        catch(Exception ex) {
                DealExceptions(ex);
            }
        }
    internal void RunSetFillOpacity(uint index,
            ImGearPDEGraphicsObject graphicsObject, double opacity) {
        try {
                // Same conversion as RunSetStrokeOpacity, applied to the fill opacity of the run.
                CPDEText_RunSetFillOpacity(PDFPtr, index,
                    graphicsObject.PDFPtr, ImGearPDF.DoubleToFixed(opacity)); 
            }
        catch(Exception ex) {
                DealExceptions(ex);
            }
        }

    internal double GetStrokeOpacity(ImGearPDETextFlags options, uint index) {
        // Starts at 1 so a handled failure reports full opacity; the export returns a fixed-point
        // value that ImGearPDF.FixedToDouble turns back into a double, and options is cast to uint
        // as the mode argument.
        double result = 1;
        try {
                result = ImGearPDF.FixedToDouble(
                CPDEText_GetStrokeOpacity(PDFPtr, index, (uint)options));
            }
        catch(Exception ex) {
                DealExceptions(ex);
            }
        return result;
        }
    internal double GetFillOpacity(ImGearPDETextFlags options, uint index) {
        // Same as GetStrokeOpacity for fill opacity, including the default of 1 on a handled
        // failure.
        double result = 1;
        try {
                result = ImGearPDF.FixedToDouble(
                CPDEText_GetFillOpacity(PDFPtr, index, (uint)options));
            }
        catch(Exception ex) {
                DealExceptions(ex);
            }
        return result;
        }

    #endregion
    }
}
