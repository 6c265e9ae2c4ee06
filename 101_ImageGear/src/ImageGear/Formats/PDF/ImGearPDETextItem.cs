/*
 * Wraps a native PDF text item, one piece of text created with its own font, graphics state, text
 * state and matrix, and lets managed code create one, read and change its text, and get or set
 * those attributes. Most members pass PDFPtr to an igPDF21nu.dll export in a try block, hand
 * exceptions to DealExceptions, and return the value prepared beforehand. Strings go to native
 * code as ANSI LPStr with their char count as the length, and CopyText reads text back with a
 * sizing call followed by a fill call. Items made here can be placed in a text element through
 * ImGearPDEText.AddItem.
 */
namespace ImageGear.Formats.PDF {
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Diagnostics.CodeAnalysis;

/// <summary>
/// Represents collection of text objects.
/// </summary>
public sealed class ImGearPDETextItem: ImGearPDEElement {

    [DllImport("igPDF21nu.dll")]
    private static extern int CPDETextItem_GetTextLen(IntPtr textItem);

    [DllImport("igPDF21nu.dll")]
    private static extern IntPtr CPDETextItem_Create(
        [MarshalAs(UnmanagedType.LPStr)] string textItem, int textLen, IntPtr font, 
        [In] ImGearPDEGState graphicsState, [In] ImGearPDETextState textState, [In] ImGearPDFFixedMatrix textMatrix);
    [DllImport("igPDF21nu.dll")]
    private static extern int CPDETextItem_CopyText(IntPtr textItem, 
        [MarshalAs(UnmanagedType.LPStr)] StringBuilder text, int textLen);
    [DllImport("igPDF21nu.dll")]
    private static extern IntPtr CPDETextItem_GetFont(IntPtr textItem);
    [DllImport("igPDF21nu.dll")]
    private static extern void CPDETextItem_SetFont(IntPtr textItem, IntPtr font);
    [DllImport("igPDF21nu.dll")]
    private static extern void CPDETextItem_GetGState(IntPtr textItem, [In, Out]ImGearPDEGState graphicsState);
    [DllImport("igPDF21nu.dll")]
    private static extern void CPDETextItem_SetGState(IntPtr textItem, [In] ImGearPDEGState graphicsState);
    [DllImport("igPDF21nu.dll")]
    private static extern void CPDETextItem_GetTextMatrix(IntPtr textItem, int index, [In, Out] ImGearPDFFixedMatrix textMatrix);
    [DllImport("igPDF21nu.dll")]
    private static extern void CPDETextItem_SetTextMatrix(IntPtr textItem, [In] ImGearPDFFixedMatrix textMatrix);
    [DllImport("igPDF21nu.dll")]
    private static extern void CPDETextItem_GetTextState(IntPtr textItem, [In, Out] ImGearPDETextState textState);
    [DllImport("igPDF21nu.dll")]
    private static extern void CPDETextItem_SetTextState(IntPtr textItem, [In] ImGearPDETextState textState);
    [DllImport("igPDF21nu.dll")]
    private static extern void CPDETextItem_ReplaceChars(IntPtr textItem,
        int startIndex, [MarshalAs(UnmanagedType.LPStr)]string text, int textBytes);
    [DllImport("igPDF21nu.dll")]
    private static extern void CPDETextItem_RemoveChars(IntPtr textItem, int startIndex, int count);
    [DllImport("igPDF21nu.dll")]
    private static extern void CPDETextItem_ReplaceText(IntPtr textItem,
        [MarshalAs(UnmanagedType.LPStr)]string text, int textLen);

    #region constructors

    /// <summary>Constructs a textItem object.</summary>
    /// <returns>None.</returns>
    internal ImGearPDETextItem(IntPtr pdetextitem) {
    // Wraps an existing handle, as ImGearPDEText.GetItem does for each item it returns.
    PDFPtr = pdetextitem;
        }

    public ImGearPDETextItem(string text, 
        ImGearPDEFont font, ImGearPDEGraphicState graphicsState, 
        ImGearPDETextState textState, ImGearPDFFixedMatrix textMatrix) {
    try {
            // text is marshalled as LPStr with text.Length as its char count; the graphics state
            // goes through graphicsState.PDFPtr and, like the text state and matrix, is sent [In]
            // only.
            PDFPtr = CPDETextItem_Create(
                text, text.Length, font.PDFPtr, graphicsState.PDFPtr, textState, textMatrix);
            }
    catch(Exception ex) {
            DealExceptions(ex);
        }
        }

    #endregion

    //Attributes
    public int TextLength {
        get {
            int result = 0;
            try {
                 // Read from the native side on every access; 0 is returned on a handled failure.
                 result = CPDETextItem_GetTextLen(PDFPtr);
                }
        catch(Exception ex) {
                DealExceptions(ex);
            }
            return result;
            }
        }

public string CopyText() { 
int textLen;
StringBuilder sb = null; 
        try {
            // The first call, with no buffer and length 0, returns the text length; capacity is
            // one more to leave room for the terminator, so a 5-char text gives capacity 6, which
            // the second call receives as the buffer size.
            textLen = CPDETextItem_CopyText(PDFPtr, null, 0);
            sb = new StringBuilder("", textLen+1);
            CPDETextItem_CopyText(PDFPtr, sb, sb.Capacity);

            }
    catch(Exception ex) {
            DealExceptions(ex);
        }
        return sb.ToString();
        }


public ImGearPDEFont GetFont() {
ImGearPDEFont result = null;
        try {
                // A new ImGearPDEFont wrapper is made for the returned handle on every call.
                result = new ImGearPDEFont(CPDETextItem_GetFont(PDFPtr));
            }
    catch(Exception ex) {
            DealExceptions(ex);
        }
        return result;
        }

public void SetFont(ImGearPDEFont font) {
    try {
            CPDETextItem_SetFont(PDFPtr, font.PDFPtr); 
            }
    catch(Exception ex) {
            DealExceptions(ex);
        }
        }

public ImGearPDEGraphicState GetGState() {
ImGearPDEGraphicState result = null;
    try {
        // A fresh ImGearPDEGState is filled natively and then wrapped; null comes back if this
        // throws and DealExceptions returns.
        ImGearPDEGState gstate = new ImGearPDEGState();
             CPDETextItem_GetGState(PDFPtr, gstate);
        result = new ImGearPDEGraphicState(gstate); 
             }
    catch(Exception ex) {
            DealExceptions(ex);
        }
        return result;
        }

public void SetGState(ImGearPDEGraphicState graphicsState) {
    try {
             CPDETextItem_SetGState(PDFPtr, graphicsState.PDFPtr); 
             }
    catch(Exception ex) {
            DealExceptions(ex);
        }
        }

public ImGearPDFFixedMatrix GetMatrix(int characterIndex) {
    ImGearPDFFixedMatrix result = new ImGearPDFFixedMatrix();
    try {
             // Unlike SetMatrix, which sets one matrix for the whole item, this getter passes a
             // character index to the export.
             CPDETextItem_GetTextMatrix(PDFPtr, characterIndex, result); 
             }
    catch(Exception ex) {
            DealExceptions(ex);
        }
        return result;
        }

public void SetMatrix(ImGearPDFFixedMatrix matrix) {
    try {
             CPDETextItem_SetTextMatrix(PDFPtr, matrix); 
             }
    catch(Exception ex) {
            DealExceptions(ex);
        }
        }

public ImGearPDETextState GetState() {
ImGearPDETextState result = new ImGearPDETextState();
    try {
             // Allocated here and filled in place through [In, Out]; the default-constructed state
             // is returned on a handled failure.
             CPDETextItem_GetTextState(PDFPtr, result); 
             }
    catch(Exception ex) {
            DealExceptions(ex);
        }
        return result;
        }

public void SetState(ImGearPDETextState textState) {
    try {
             CPDETextItem_SetTextState(PDFPtr, textState); 
             }
    catch(Exception ex) {
            DealExceptions(ex);
        }
        }

public void ReplaceChars(int startIndex, string text) {
    try {
             // text.Length, a char count, is passed as the textBytes argument while the string
             // itself is marshalled as ANSI LPStr.
             CPDETextItem_ReplaceChars(PDFPtr, startIndex, text, text.Length); 
             }
    catch(Exception ex) {
            DealExceptions(ex);
        }
        }

public void RemoveChars(int startIndex, int count) {
    try {
             CPDETextItem_RemoveChars(PDFPtr, startIndex, count); 
             }
    catch(Exception ex) {
            DealExceptions(ex);
        }
        }

public void ReplaceText(string text) {
    try {
             // Like ReplaceChars but with no start index, sending the whole string with its char
             // count.
             CPDETextItem_ReplaceText(PDFPtr, text, text.Length); 
             }
    catch(Exception ex) {
            DealExceptions(ex);
        }
        }
    }
} // ImageGear.Formats.PDF
