using System;
using System.Runtime.InteropServices;

namespace ImageGear.Formats.PDF
{
  /// <title>ImGearPDFLayer</title>
  ///
  /// <summary>
  /// This class wraps an Optional Content Group (OCG).
  /// OCGs (also known as layers) are displayed in Adobe Acrobat's Layers panel.
  /// Each layer has its current/initial state (visible or not visible) as well
  /// as possible usage information (for applications like Adobe Acrobat).
  /// </summary>
  /// <remarks>
  /// This class does not allow creation (except through implicit and purposeful
  /// actions of ImGearPDFDictionary) of layers with zero content, similar to Acrobat.
  /// The class requires non-null names (a particular layer cannot have null content)
  /// and the names should be unique across all layers of a document, just as Acrobat requires.
  /// </remarks>
  public sealed class ImGearPDFLayer : ImGearPDFObject
  {
    [DllImport("igPDF21nu.dll")]
    private static extern Int32 CPDOCG_GetUniqueId(IntPtr handle);

    /// <summary>
    /// A bool return uses default P/Invoke marshalling as a 4-byte Win32 BOOL. The same holds for
    /// the other bool imports here.
    /// </summary>
    [DllImport("igPDF21nu.dll")]
    private static extern bool CPDOCG_HasUsageInfo(IntPtr handle);

    [DllImport("igPDF21nu.dll")]
    private static extern bool CPDOCG_GetInitialState(IntPtr handle);

    [DllImport("igPDF21nu.dll")]
    private static extern void CPDOCG_SetInitialState(IntPtr handle, bool val);

    [DllImport("igPDF21nu.dll")]
    private static extern bool CPDOCG_GetCurrentState(IntPtr handle);

    [DllImport("igPDF21nu.dll")]
    private static extern void CPDOCG_SetCurrentState(IntPtr handle, bool val);

    [DllImport("igPDF21nu.dll")]
    private static extern IntPtr CPDOCG_GetName(IntPtr handle);

    [DllImport("igPDF21nu.dll")]
    private static extern void CPDOCG_SetName(IntPtr handle, IntPtr ptr);

    [DllImport("igPDF21nu.dll")]
    private static extern void CPDOCG_Delete(IntPtr handle);

    [DllImport("igPDF21nu.dll")]
    private static extern IntPtr CPDOCG_Create(IntPtr document, IntPtr name);

    [DllImport("igPDF21nu.dll")]
    private static extern IntPtr CPDOCG_Remove(IntPtr handle);

    [DllImport("igPDF21nu.dll")]
    private static extern void CPDOCG_GetIntent(IntPtr handle, IntPtr[] intent, int in_MaxCount, ref int out_Count);

    [DllImport("igPDF21nu.dll")]
    private static extern void CPDOCG_SetIntent(IntPtr handle, IntPtr[] intent, int count);

    [DllImport("igPDF21nu.dll")]
    private static extern IntPtr CPDOCG_GetUsageInfo(IntPtr handle, IntPtr key);

    [DllImport("igPDF21nu.dll")]
    private static extern void CPDOCG_SetUsageInfo(IntPtr handle, IntPtr key, IntPtr value);

    /// <summary>
    /// Wraps an existing native OCG handle. Disposing the wrapper calls CPDOCG_Delete on it.
    /// </summary>
    internal ImGearPDFLayer(IntPtr ptr)
    {
      this.ptr = ptr;
    }

    /// <summary>
    /// Returns the unique ID.
    /// </summary>
    public int UniqueId
    {
      get
      {
        int id = 0;

        try
        {
          id = CPDOCG_GetUniqueId(this.ptr);
        }
        catch (Exception ex)
        {
          ExceptionHandle(ex);
        }

        return id;
      }
    }

    /// <summary>
    /// Indicates whether this --layer-- has usage information.
    /// </summary>
    /// <remarks>
    /// Usage information may be associated with a layer so that when the
    /// layer is selected from Acrobat's layer menu, the menu is updated
    /// according to the defined usage, e.g., the above-mentioned two-state
    /// controller. Each OCG layer may have zero or more usage
    /// dictionary associated with it. Each usage dictionary is represented by
    /// an ImGearPDFAtom and ImGearPDFBasObj pair.
    /// </remarks>
    public bool HasUsageInfo
    {
      get
      {
        bool hasUsageInfo = false;

        try
        {
          hasUsageInfo = CPDOCG_HasUsageInfo(this.ptr);
        }
        catch (Exception ex)
        {
          ExceptionHandle(ex);
        }

        return hasUsageInfo;
      }
    }

    /// <summary>
    /// Gets/sets the initial state of this layer.
    /// The initial state of a layer can be overridden by the current state.
    /// </summary>
    /// <remarks>
    /// Initial state and current state are usually combined with intent
    /// to represent more complicated states. For example, when the two-state
    /// controller (check the "Remarks" section in ImGearPDFLayer) is used, at
    /// any given time, only one layer's current state can be true. When
    /// Acrobat inspects this layer dictionary's information and decides that
    /// the two-state controller needs to be published, it sets one layer
    /// initial state to true and all other layers' initial state to false.
    /// Then when one of the published layers is selected by user, this layer's
    /// current state is set to true and all other layers' current state is set
    /// to false. When one of the layers' current state gets changed, the numbers
    /// of true current state remains one -- no implication whether Acrobat
    /// checks this condition during its layer selection operation.
    /// </remarks>
    public bool InitialState
    {
      get
      {
        bool state = false;

        try
        {
          state = CPDOCG_GetInitialState(this.ptr);
        }
        catch (Exception ex)
        {
          ExceptionHandle(ex);
        }

        return state;
      }
      set
      {
        try
        {
          CPDOCG_SetInitialState(this.ptr, value);
        }
        catch (Exception ex)
        {
          ExceptionHandle(ex);
        }
      }
    }

    /// <summary>
    /// Gets/sets the current state of this layer.
    /// The initial state of a layer can be overridden by the current state.
    /// </summary>
    /// <remarks>
    /// Initial state and current state are usually combined with intent
    /// to represent more complicated states. For example, when the two-state
    /// controller (check the "Remarks" section in ImGearPDFLayer) is used, at
    /// any given time, only one layer's current state can be true. When
    /// Acrobat inspects this layer dictionary's information and decides that
    /// the two-state controller needs to be published, it sets one layer
    /// initial state to true and all other layers' initial state to false.
    /// Then when one of the published layers is selected by user, this layer's
    /// current state is set to true and all other layers' current state is set
    /// to false. When one of the layers' current state gets changed, the numbers
    /// of true current state remains one -- no implication whether Acrobat
    /// checks this condition during its layer selection operation.
    /// </remarks>
    public bool CurrentState
    {
      get
      {
        bool state = false;

        try
        {
          state = CPDOCG_GetCurrentState(this.ptr);
        }
        catch (Exception ex)
        {
          ExceptionHandle(ex);
        }

        return state;
      }
      set
      {
        try
        {
          CPDOCG_SetCurrentState(this.ptr, value);
        }
        catch (Exception ex)
        {
          ExceptionHandle(ex);
        }
      }
    }

    /// <summary>
    /// Gets/sets the name of this layer.
    /// </summary>
    public string Name
    {
      get
      {
        string name = null;

        try
        {
          // The native name handle is wrapped just long enough to read its text, then the wrapper
          // is disposed.
          ImGearPDFString str = new ImGearPDFString(CPDOCG_GetName(this.ptr));
          name = str.GetText();
          str.Dispose();
        }
        catch (Exception ex)
        {
          ExceptionHandle(ex);
        }

        return name;
      }
      set
      {
        try
        {
          // The value is converted to a native string whose handle is passed in, and that
          // temporary wrapper is disposed once the set call returns.
          ImGearPDFString str = new ImGearPDFString(value);
          CPDOCG_SetName(this.ptr, str.ptr);
          str.Dispose();
        }
        catch (Exception ex)
        {
          ExceptionHandle(ex);
        }
      }
    }

    /// <summary>
    /// Disposes ImGearPDFLayer in unmanaged context
    /// </summary>
    internal override void UnmanagedDelete()
    {
      CPDOCG_Delete(ptr);
    }

    /// <summary>
    /// This method should be used in place of a regular constructor.
    /// </summary>
    /// <remarks>
    /// Currently, ImGearPDFLayer must be created through
    /// a certain PDF document object---binding layer to a certain
    /// document cannot be altered later.
    /// </remarks>
    internal static ImGearPDFLayer FromName(ImGearPDFObject document, String layerName)
    {
      ImGearPDFLayer layer = null;
      ImGearPDFString str = new ImGearPDFString(layerName);

      // This factory has no try/catch, so native exceptions reach the caller directly. A zero
      // handle from create yields null.
      IntPtr hLayer = CPDOCG_Create(document.ptr, str.ptr);
      str.Dispose();
      if (hLayer != IntPtr.Zero)
      {
        layer = new ImGearPDFLayer(hLayer);
      }

      return layer;
    }

    /// <summary>
    /// Removes this layer from the document.
    /// </summary>
    /// <remarks>
    /// Once a layer is removed, there is currently
    /// no way to restore it. Thus please use this only if no more
    /// access to this particular layer is needed.
    /// </remarks>
    internal void Remove()
    {
      try
      {
        // Removal cannot be undone, and this wrapper's ptr is left unchanged afterwards.
        IntPtr hLayer = CPDOCG_Remove(ptr);
      }
      catch (Exception ex)
      {
        ExceptionHandle(ex);
      }
    }

    /// <summary>
    /// Returns a copy of the current "Intent" of the layer.
    /// </summary>
    public ImGearPDFAtom[] GetIntent()
    {
      ImGearPDFAtom[] intent = null;

      try
      {
        IntPtr[] handles = null;
        int count = 0;
        // This is a two-pass query. The first call passes a null array and a maximum of 0 only to
        // learn the count. For example, a count of 3 then allocates three handles for the second
        // call.
        CPDOCG_GetIntent(this.ptr, handles, 0, ref count);
        // When the layer has no intent entries, the method returns null rather than an empty
        // array.
        if (count > 0)
        {
          handles = new IntPtr[count];
          // Count is passed by ref again, so the second call may update it. The atom array and the
          // loop use that updated value.
          CPDOCG_GetIntent(this.ptr, handles, handles.Length, ref count);
          intent = new ImGearPDFAtom[count];
          for (int i = 0; i < count; ++i)
          {
            intent[i] = new ImGearPDFAtom(handles[i]);
          }
        }
      }
      catch (Exception ex)
      {
        ExceptionHandle(ex);
      }

      return intent;
    }

    /// <summary>
    /// Sets the current "Intent" of the layer.
    /// </summary>
    public void SetIntent(ImGearPDFAtom[] intent)
    {
      try
      {
        // A null array is ignored and leaves the intent untouched. An empty array passes a count
        // of 0 to the native side.
        if (intent != null)
        {
          IntPtr[] handles = new IntPtr[intent.Length];
          for (int i = 0; i < intent.Length; ++i)
          {
            // A null element throws before the native set call, so ExceptionHandle runs and the
            // layer's intent is not changed.
            handles[i] = intent[i].ptr;
          }
          CPDOCG_SetIntent(this.ptr, handles, handles.Length);
        }
      }
      catch (Exception ex)
      {
        ExceptionHandle(ex);
      }
    }

    /// <summary>
    /// Returns the current value of the specified usage dictionary.
    /// </summary>
    public ImGearPDFBasObj GetUsageInfo(ImGearPDFAtom key)
    {
      ImGearPDFBasObj basObj = null;

      try
      {
        // A null key throws when key.ptr is read, before any native call, and the exception goes
        // to ExceptionHandle.
        basObj = ImGearPDFBasObj.FromHandle(CPDOCG_GetUsageInfo(this.ptr, key.ptr));
      }
      catch (Exception ex)
      {
        ExceptionHandle(ex);
      }

      return basObj;
    }

    ///<summary>
    /// Sets a usage dictionary and its value in this layer. Setting the layer's
    /// current state with this function unsets the old value stored at this
    /// key.
    /// </summary>
    public void SetUsageInfo(ImGearPDFAtom key, ImGearPDFBasObj value)
    {
      try
      {
        // Both key and value must be non-null. Either one being null throws before the native
        // call, and the exception goes to ExceptionHandle.
        CPDOCG_SetUsageInfo(this.ptr, key.ptr, value.ptr);
      }
      catch (Exception ex)
      {
        ExceptionHandle(ex);
      }
    }
  }
}
