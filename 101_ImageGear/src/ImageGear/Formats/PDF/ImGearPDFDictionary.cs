using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;

namespace ImageGear.Formats.PDF
{
  /// <title>ImGearPDFDictionary</title>
  ///
  /// <summary>
  /// This class wraps an Optional Content Membership Dictionary (OCMD).
  /// This type of object can either be referenced as part of the
  /// affiliated data of an --OCG--, or free-standing. This type of
  /// object represents a more complicated combination of layers'
  /// visibilities, called a "policy."
  /// </summary>
  /// <remarks>The concept of policies is only valid for OCMDs, not for arbitrary objects.</remarks>
  public sealed class ImGearPDFDictionary : ImGearPDFObject
  {
    [DllImport("igPDF21nu.dll")]
    private static extern int CPDOCMD_GetUniqueId(IntPtr handle);

    [DllImport("igPDF21nu.dll")]
    private static extern int CPDOCMD_GetOCGsCount(IntPtr handle);

    [DllImport("igPDF21nu.dll")]
    private static extern int CPDOCMD_GetVisPolicy(IntPtr handle);

    [DllImport("igPDF21nu.dll")]
    private static extern IntPtr CPDOCMD_GetCosObj(IntPtr handle);

    [DllImport("igPDF21nu.dll")]
    private static extern void CPDOCMD_Delete(IntPtr handle);

    /// <summary>
    /// The layer handles go as a C array with their count. The visibility policy enum is passed as
    /// its int value.
    /// </summary>
    [DllImport("igPDF21nu.dll")]
    private static extern IntPtr CPDOCMD_Create(IntPtr document, [MarshalAs(UnmanagedType.LPArray)] IntPtr[] ptrOCGs, int countOCGs, int clVisPolicy);

    [DllImport("igPDF21nu.dll")]
    private static extern IntPtr CPDOCMD_GetOCG(IntPtr handle, int in_Index);

    /// <summary>
    /// Wraps an existing native OCMD handle, which UnmanagedDelete frees through CPDOCMD_Delete.
    /// </summary>
    internal ImGearPDFDictionary(IntPtr ptr)
    {
      this.ptr = ptr;
    }

    /// <summary>
    /// Gets the unique ID.
    /// </summary>
    public int UniqueId
    {
      get
      {
        int id = 0;

        try
        {
          id = CPDOCMD_GetUniqueId(this.ptr);
        }
        catch (Exception ex)
        {
          ExceptionHandle(ex);
        }

        return id;
      }
    }

    /// <summary>
    /// Gets the number of layers that this OCMD covers.
    /// </summary>
    public int LayersCount
    {
      get
      {
        int size = 0;

        try
        {
          size = CPDOCMD_GetOCGsCount(this.ptr);
        }
        catch (Exception ex)
        {
          ExceptionHandle(ex);
        }

        return size;
      }
    }

    /// <summary>
    /// Gets the visibility policy which regulates the displaying behavior of the combined
    /// layers (all layers whose handles are passed to Create).
    /// Refer to the ImGearPDFOCMDVisPolicy for explanation of each param.
    /// </summary>
    public ImGearPDFOCMDVisPolicy VisPolicy
    {
      get
      {
        // ALL_ON is returned if the native call fails.
        ImGearPDFOCMDVisPolicy policy = ImGearPDFOCMDVisPolicy.ALL_ON;

        try
        {
          // The raw int is cast to the enum without a range check, so unknown values pass through
          // as they are.
          policy=(ImGearPDFOCMDVisPolicy)CPDOCMD_GetVisPolicy(this.ptr);
        }
        catch (Exception ex)
        {
          ExceptionHandle(ex);
        }

        return policy;
      }
    }

    /// <summary>
    /// Returns raw data underneath the layer. This can be used
    /// by users who want to be able to make edits on a lower level.
    /// (Deprecated).
    /// </summary>
    [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", MessageId = "bo", Justification = "The handle is returned to the user, who can dispose it at any time of their choosing")]
    public ImGearPDFBasObj GetBasObj()
    {
      ImGearPDFBasObj imGearPDFBasObj = null;

      try
      {
        // The handle is wrapped and handed to the caller, who owns disposal, as the suppression
        // attribute states.
        IntPtr hBasObj = CPDOCMD_GetCosObj(this.ptr);
        imGearPDFBasObj =
          ImGearPDFBasObj.FromHandle(hBasObj);
      }
      catch (Exception ex)
      {
        ExceptionHandle(ex);
      }

      return imGearPDFBasObj;
    }

    /// <summary>
    /// Disposes ImGearPDFDictionary data
    /// </summary>
    internal override void UnmanagedDelete()
    {
      CPDOCMD_Delete(ptr);
    }

    /// <summary>
    /// Creates a new ImGearPDFDictionary instance. For current implementation, creation
    /// through here has a side effect that all OCGs referenced by the input parameter
    /// "_ocgs" are added to the page's Optional Content Properties base object. As a
    /// result, these OCGs will always show up in Acrobat Reader's layer panel.
    /// This method should not be overused.
    /// </summary>
    /// <remarks>
    /// ImGearPDFOCMDVisPolicy.ALL_ON is typically used for maximum
    /// compatibility (similar to two-state control available in Acrobat).
    /// </remarks>
    /// <param name="document">Owner document</param>
    /// <param name="_ocgs">OCGs covered by this policy.</param>
    /// <param name="visPolicy">The visibility policy as ImGearPDFOCMDVisPolicy.</param>
    /// <returns>An ImGearPDFDictionary if created or null if not created.</returns>
    internal static ImGearPDFDictionary FromLayers(ImGearPDFObject document, ImGearPDFLayer[] _ocgs, ImGearPDFOCMDVisPolicy visPolicy)
    {
      ImGearPDFDictionary imGearPDFDictionary = null;

      // There is no try/catch here, so a null array or a null element throws straight to the
      // caller.
      int countOCGS = _ocgs.Length;

      // An empty array gives a count of 0, and that count is passed to the native create call
      // unchanged.
      IntPtr[] ptrOCGs = new IntPtr[countOCGS];

      int i = 0;

      for (i = 0; i < countOCGS; i++)
      {
        ptrOCGs[i] = _ocgs[i].ptr;
      }

      IntPtr hOCMD = CPDOCMD_Create(document.ptr, ptrOCGs, countOCGS, (int)visPolicy);

      // A zero handle means the dictionary was not created, so null is returned, as the summary
      // states.
      if (hOCMD != IntPtr.Zero)
      {
        imGearPDFDictionary = new ImGearPDFDictionary(hOCMD);
      }

      return imGearPDFDictionary;
    }

    /// <summary>
    /// Gets the associated layer at the index specified.
    /// </summary>
    public ImGearPDFLayer GetLayer(int index)
    {
      ImGearPDFLayer layer = null;
      try
      {
        IntPtr hLayer = CPDOCMD_GetOCG(this.ptr, index);
        // The returned handle is wrapped without a zero check, so the result is non-null whenever
        // the native call returns.
        layer = new ImGearPDFLayer(hLayer);
      }
      catch (Exception ex)
      {
        ExceptionHandle(ex);
      }

      return layer;
    }
  }
}
