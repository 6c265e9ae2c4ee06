/*
 * Wraps a native PDF content handle so managed code can count, read, insert and remove its
 * elements, read its attributes and default color space, and turn it into resource and image
 * dictionaries. Most members pass PDFPtr to a matching igPDF21nu.dll export inside a try block and
 * hand any exception to DealExceptions, then return the value prepared before the call. A wrapper
 * comes from the internal constructor, which wraps an existing handle, or from CreateEmptyContent,
 * which creates one and marks it as owned. OnBeforeDestroy uses that mark and IsInPlaceConten to
 * decide whether the native content is deleted.
 */
namespace ImageGear.Formats.PDF {
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Represents a dictionary containing a collection of PDFElement objects.
/// </summary>
public sealed class ImGearPDEContent : ImGearPDEObject {
    /// <summary>
    /// Set only by CreateEmptyContent; when true, OnBeforeDestroy deletes the native content this
    /// wrapper created.
    /// </summary>
    bool _ownPointer = false;

    // This flag indicates whether the native content should be deleted when the object is destroyed.
    internal bool IsInPlaceConten = false;
 
    [DllImport("igPDF21nu.dll")]
    private static extern int CPDEContent_GetElementCount(IntPtr content);

    [DllImport("igPDF21nu.dll")]
    private static extern IntPtr CPDEContent_Create();
    [DllImport("igPDF21nu.dll")]
    private static extern void CPDEContent_Delete(IntPtr content);
    [DllImport("igPDF21nu.dll")]
    private static extern IntPtr CPDEContent_GetElement(IntPtr content, int index); 
    [DllImport("igPDF21nu.dll")]
    private static extern void CPDEContent_AddElement(IntPtr content, int precedingIndex, IntPtr element);
    [DllImport("igPDF21nu.dll")]
    private static extern void CPDEContent_RemoveElement(IntPtr content, int index); 
    [DllImport("igPDF21nu.dll")]
    private static extern void CPDEContent_GetAttrs(IntPtr content, [Out, In] ImGearPDEContentAttrs attributes);
    [DllImport("igPDF21nu.dll")]
    private static extern IntPtr CPDEContent_GetDefaultColorSpace(IntPtr content, IntPtr colorSpaceName);
    [DllImport("igPDF21nu.dll")]
    private static extern void CPDEContent_ToCosDict(IntPtr content, IntPtr context, ref IntPtr resources, ref IntPtr imageDict); 

    #region constructors

    /// <summary>Constructs a content object.</summary>
    /// <returns>None.</returns>
    internal ImGearPDEContent(IntPtr pdeContent) {
        // The handle is stored as is and neither flag is set, so OnBeforeDestroy leaves the native
        // content alone unless IsInPlaceConten is set later.
        PDFPtr = pdeContent;
            }

    #endregion

    
    #region Overrides

    /// <summary>
    /// Nothing is cached: each read asks the native side, and 0 is returned if the call throws and
    /// DealExceptions returns.
    /// </summary>
    public int ElementCount {
        get {
            int result = 0;
            try {
                    result = CPDEContent_GetElementCount(PDFPtr);
                }
        catch(Exception ex) {
                DealExceptions(ex);
            }
            return result;
            }
        }

    //Creates empty content object
    public static ImGearPDEContent CreateEmptyContent()
    {
        // Returns null when the native create yields a zero handle or throws; here the exception
        // is dropped instead of going to DealExceptions.
        ImGearPDEContent content = null;
        try
        {
            IntPtr pdfElementPtr = CPDEContent_Create();
            if (pdfElementPtr != IntPtr.Zero)
            {
                content = new ImGearPDEContent(pdfElementPtr);
                content._ownPointer = true;
            }
        }
        catch (Exception)
        {
        }

        return content;
    }

    //Destroyes current content object
    internal override void OnBeforeDestroy()
    {
        // Each flag that is set leads to its own delete call on PDFPtr; a wrapper with neither
        // flag never frees the native content.
        if (_ownPointer)
            CPDEContent_Delete(PDFPtr);

        if (IsInPlaceConten)
            CPDEContent_Delete(PDFPtr);
    }

    #endregion

    public ImGearPDEElement GetElement(int index) {
    ImGearPDEElement result = null;
        try {
                // CreateElement builds the wrapper from the handle returned for index; null is
                // returned if the call throws and DealExceptions returns.
                result = ImGearPDEElement.CreateElement(CPDEContent_GetElement(PDFPtr, index));
            }
    catch(Exception ex) {
            DealExceptions(ex);
        }
        return result;
        }

    /// <summary>Inserts the specified element to the collection.</summary>
    /// <returns>None.</returns>
    public void AddElement(int precedingIndex, ImGearPDEElement element) {
        try {
                CPDEContent_AddElement(PDFPtr, precedingIndex, element.PDFPtr);
            }
    catch(Exception ex) {
            DealExceptions(ex);
        }
        }

    /// <summary>Removes an element from collection.</summary>
    /// <returns>None.</returns>
    public void RemoveElement(int index) {
        try {
                CPDEContent_RemoveElement(PDFPtr, index);
            }
    catch(Exception ex) {
            DealExceptions(ex);
        }
        }

    public ImGearPDEContentAttrs GetAttributes() {
        // The attrs object is created first and passed [Out, In] so the export fills it in place;
        // if the call throws, the unfilled object is still returned.
        ImGearPDEContentAttrs result = new ImGearPDEContentAttrs();
        try {
                CPDEContent_GetAttrs(PDFPtr, result);
             }
    catch(Exception ex) {
            DealExceptions(ex);
        }
        return result;
        }
    
    public ImGearPDEColorSpace GetDefaultColorSpace(ImGearPDFAtom colorSpaceName)
    {
        ImGearPDEColorSpace result = null;
        try
        {
            result = new ImGearPDEColorSpace(CPDEContent_GetDefaultColorSpace(PDFPtr, colorSpaceName.PDFPtr));
        }
        catch (Exception ex)
        {
            DealExceptions(ex);
        }
        return result;
    }

    internal void ToCosDict(ImGearPDEContext ctx,
        ref ImGearPDFBasDict resources, ref ImGearPDFBasDict imageDict) {
        try {
            // Both outputs start at zero and are filled through ref; resources and imageDict are
            // replaced only after the native call returns, so a throwing call leaves the caller's
            // references as they were.
            IntPtr resources_dict = IntPtr.Zero;
            IntPtr image_dict = IntPtr.Zero;
             CPDEContent_ToCosDict(PDFPtr, ctx.PDFPtr, ref resources_dict, ref image_dict);
            resources = new ImGearPDFBasDict(resources_dict);
            imageDict = new ImGearPDFBasDict(image_dict);
             }
    catch(Exception ex) {
            DealExceptions(ex);
        }
        }
    
    } // ImGearPDEContent
} // ImageGear.Formats.PDF
