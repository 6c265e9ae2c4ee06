/*
 * Routes scroll, annotation mark and file-open notifications for a WPF page viewer, and connects
 * the control to its template parts. Most raise methods first check for the UI thread; from any
 * other thread they queue themselves on the dispatcher with the same arguments, so handlers and
 * layout changes run on the UI thread. OnApplyTemplate has to run before scroll-bar, canvas and
 * drop handling can do anything, because it looks up those parts and attaches the scroll and drop
 * handlers. A dropped file goes through PageView_Drop: FileOpening handlers may adjust or cancel
 * the options, then an image page or an annotation page is loaded from one stream, installed on
 * Display and reported through FileOpened.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

using ImageGear.ART;
using ImageGear.Core;
using ImageGear.Display;
using ImageGear.Formats;

namespace ImageGear.Windows.Controls
{
  public partial class PageView
  {
    #region Scroll Events
    [Obsolete("Use OnScrollChanged instead.")]
    protected void OnPageScrolled(EventArgs e)
    {
      // Marshals to the UI thread the same way OnScrollChanged does, but uses an else branch
      // rather than an early return.
      if (CheckAccess())
      {
        if (MD != null)
          MD(this, e);
      }
      else
      {
        Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => OnPageScrolled(e)));
      }
    }

    public event ImGearScrollChangedEventHandler ScrollChanged
    {
      add { ND += value; }
      remove { ND -= value; }
    }

    protected void OnScrollChanged(ImGearScrollChangedEventArgs e)
    {
      // Calls from another thread queue this method to the dispatcher with the same arguments,
      // and this method returns at once. The switch below then runs only on the UI
      // thread, where scroll bars and canvases can be touched.
      if (!CheckAccess())
      {
        Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => OnScrollChanged(e)));
        return;
      }

      // Subscribers are notified before the control applies the change itself, so during the
      // handler the scroll bars still show their old state.
      if (ND != null)
        ND(this, e);

      switch (e.ScrollChangeType)
      {
        case ImGearScrollChangeType.SetScrollInfo:
          // Redraw is passed through, and annotations are refreshed only when a redraw was
          // requested and annotations are available, so batched scroll updates can skip the
          // annotation work.
          SetScrollParams(e.ScrollBarType, e.ScrollInformation, e.Redraw);
          if (e.Redraw && AnnotationsAreAvailable())
            UpdateAnnotations(true);
          break;

        case ImGearScrollChangeType.EnableScrollBar:
          if (e.ScrollBarType == ImGearScrollBarType.Horizontal)
          {
            // Enabling is applied only when the matching flag is set. Other scroll bar types fall
            // through both branches and change nothing.
            if (F)
              ElementHorizontalScrollBar.IsEnabled = e.IsEnabled;
          }
          else if (e.ScrollBarType == ImGearScrollBarType.Vertical)
          {
            if (G)
              ElementVerticalScrollBar.IsEnabled = e.IsEnabled;
          }
          break;

        case ImGearScrollChangeType.ShowScrollBar:
          if (e.ScrollBarType == ImGearScrollBarType.Horizontal)
          {
            if (ElementHorizontalScrollBar != null)
            {
              if (e.IsVisible)
              {
                ElementHorizontalScrollBar.Visibility = Visibility.Visible;
                // The opposite scroll bar gets a margin the size of the shown bar on the side
                // where that bar sits, so the two do not overlap in the corner. For example, a
                // 17-pixel-high horizontal bar aligned to the top gives the vertical bar a top
                // margin of 17.
                if (ElementHorizontalScrollBar.VerticalAlignment == VerticalAlignment.Top)
                  ElementVerticalScrollBar.SetValue(FrameworkElement.MarginProperty, new Thickness(0, ElementHorizontalScrollBar.Height, 0, 0));
                else
                  ElementVerticalScrollBar.SetValue(FrameworkElement.MarginProperty, new Thickness(0, 0, 0, ElementHorizontalScrollBar.Height));
              }
              else
              {
                ElementHorizontalScrollBar.Visibility = Visibility.Collapsed;
                // When the bar is hidden, the other bar's margin goes back to zero so it can use
                // the full length again.
                ElementVerticalScrollBar.SetValue(FrameworkElement.MarginProperty, new Thickness(0, 0, 0, 0));
              }
            }
          }
          else if (e.ScrollBarType == ImGearScrollBarType.Vertical)
          {
            if (ElementVerticalScrollBar != null)
            {
              if (e.IsVisible)
              {
                ElementVerticalScrollBar.Visibility = Visibility.Visible;
                if (ElementVerticalScrollBar.HorizontalAlignment == HorizontalAlignment.Left)
                  ElementHorizontalScrollBar.SetValue(FrameworkElement.MarginProperty, new Thickness(ElementVerticalScrollBar.Width, 0, 0, 0));
                else
                  ElementHorizontalScrollBar.SetValue(FrameworkElement.MarginProperty, new Thickness(0, 0, ElementVerticalScrollBar.Width, 0));
              }
              else
              {
                ElementVerticalScrollBar.Visibility = Visibility.Collapsed;
                ElementHorizontalScrollBar.SetValue(FrameworkElement.MarginProperty, new Thickness(0, 0, 0, 0));
              }
            }
          }

          // Showing or hiding a bar changes the client area. Without a canvas there is nothing to
          // resize, and the method returns before calling Update.
          if (ElementCanvas == null)
            return;

          // Both canvases are sized to the new client rectangle so drawing and in-progress marks
          // line up, and then the view is updated.
          ImGearRectangle clientRect = ClientRectangle;
          ElementCanvas.Width = clientRect.Width;
          ElementCanvas.Height = clientRect.Height;
          if (ElementInProgressMarkCanvas != null)
          {
            ElementInProgressMarkCanvas.Width = clientRect.Width;
            ElementInProgressMarkCanvas.Height = clientRect.Height;
          }
          Update(true);
          break;
      }
    }
    #endregion

    #region Mark Events
    public event ImGearARTMarkEventHandler MarkAdded
    {
      add { OD += value; }
      remove { OD -= value; }
    }

    protected void OnMarkAdded(ImGearARTMarkEventArgs e)
    {
      // Every mark notification follows the same pattern: on the UI thread, subscribers run first
      // and then UI is called (false for added and removed, true for z-order, selection and
      // general changes). From any other thread the call is queued on the dispatcher.
      if (CheckAccess())
      {
        if (OD != null)
          OD(this, e);
        UI(false);
        return;
      }
      Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => OnMarkAdded(e)));
    }

    public event ImGearARTMarkEventHandler MarkZOrderChanged
    {
      add { PD += value; }
      remove { PD -= value; }
    }

    protected void OnMarkZOrderChanged(ImGearARTMarkEventArgs e)
    {
      if (CheckAccess())
      {
        if (PD != null)
          PD(this, e);
        UI(true);
        return;
      }
      Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => OnMarkZOrderChanged(e)));
    }

    public event ImGearARTMarkEventHandler MarkRemoved
    {
      add { QD += value; }
      remove { QD -= value; }
    }

    protected void OnMarkRemoved(ImGearARTMarkEventArgs e)
    {
      if (CheckAccess())
      {
        if (QD != null)
          QD(this, e);
        UI(false);
        return;
      }
      Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => OnMarkRemoved(e)));
    }

    public event ImGearARTMarkEventHandler MarkSelectionChanged
    {
      add { RD += value; }
      remove { RD -= value; }
    }

    protected void OnMarkSelectionChanged(ImGearARTMarkEventArgs e)
    {
      if (CheckAccess())
      {
        if (RD != null)
          RD(this, e);
        UI(true);
        return;
      }
      Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => OnMarkSelectionChanged(e)));
    }

    public event ImGearARTMarkEventHandler MarkChanged
    {
      add { SD += value; }
      remove { SD -= value; }
    }

    protected void OnMarkChanged(ImGearARTMarkEventArgs e)
    {
      if (CheckAccess())
      {
        if (SD != null)
          SD(this, e);
        UI(true);
        return;
      }
      Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => OnMarkChanged(e)));
    }

    public event EventHandler RequerySuggested
    {
      add { TD += value; }
      remove { TD -= value; }
    }

    /// <summary>
    /// Unlike the mark notifications, this method does not marshal, so handlers run on whichever
    /// thread calls it.
    /// </summary>
    protected void OnRequerySuggested(EventArgs e)
    {
      if (TD != null)
        TD(this, e);
    }

    public event ImGearMarkCreatingEventHandler MarkCreating
    {
      add { UD += value; }
      remove { UD -= value; }
    }

    /// <summary>
    /// Also runs on the caller's thread. Handlers receive the same arguments object, so any changes
    /// they make to it are visible to the caller afterwards.
    /// </summary>
    internal void RaiseMarkCreating(ImGearMarkCreatingEventArgs e)
    {
      if (UD != null)
        UD(this, e);
    }
    #endregion

    #region Scroll Increments
    /// <summary>
    /// Read-only access to the increment objects; the properties expose the stored instances and
    /// cannot replace them.
    /// </summary>
    public ScrollBarIncrement HorizontalSmallChange
    {
      get { return VD; }
    }

    public ScrollBarIncrement HorizontalLargeChange
    {
      get { return WD; }
    }

    public ScrollBarIncrement VerticalSmallChange
    {
      get { return XD; }
    }

    public ScrollBarIncrement VerticalLargeChange
    {
      get { return YD; }
    }
    #endregion

    #region Template
    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();

      // Template parts are optional. A part that is missing or of the wrong type gives null, and
      // its handler is not attached, so later code checks these fields for null.
      ElementHorizontalScrollBar = GetTemplateChild(B) as ScrollBar;
      if (ElementHorizontalScrollBar != null)
        ElementHorizontalScrollBar.Scroll += new ScrollEventHandler(ElementHorizontalScrollBar_Scroll);

      ElementVerticalScrollBar = GetTemplateChild(C) as ScrollBar;
      if (ElementVerticalScrollBar != null)
        ElementVerticalScrollBar.Scroll += new ScrollEventHandler(ElementVerticalScrollBar_Scroll);

      ElementCanvas = GetTemplateChild("CanvasElement") as Canvas;
      ElementInProgressMarkCanvas = GetTemplateChild("InProgressMarkCanvasElement") as Canvas;

      // Drag and drop is only wired up where the environment allows it.
      Panel canvas = ElementCanvas;
      if (canvas != null)
      {
        // A temporary button with AllowDrop set is added to the canvas. If this throws, the empty
        // catch skips the drop wiring; the finally block removes the probe in both cases, so the
        // canvas is left without it.
        Control probe = null;
        try
        {
          probe = new Button();
          probe.AllowDrop = true;
          canvas.Children.Add(probe);
          AllowDrop = true;
          Drop += new DragEventHandler(PageView_Drop);
        }
        catch
        {
        }
        finally
        {
          canvas.Children.Remove(probe);
        }
      }

      // Binds the context menu to the control so its bindings and commands resolve against this
      // PageView.
      if (ContextMenu != null)
        ContextMenu.DataContext = this;
    }
    #endregion

    #region File Open
    public event EventHandler<FileOpeningEventArgs> FileOpening
    {
      add { ZD += value; }
      remove { ZD -= value; }
    }

    public event EventHandler<FileOpenedEventArgs> FileOpened
    {
      add { AE += value; }
      remove { AE -= value; }
    }

    [System.ComponentModel.Category("File Open Options")]
    public bool DragDropOpen
    {
      get { return (bool)GetValue(DragDropOpenProperty); }
      set { SetValue(DragDropOpenProperty, value); }
    }

    [System.ComponentModel.Category("File Open Options")]
    public bool OpenImages
    {
      get { return (bool)GetValue(OpenImagesProperty); }
      set { SetValue(OpenImagesProperty, value); }
    }

    [System.ComponentModel.Category("File Open Options")]
    public bool OpenAnnotations
    {
      get { return (bool)GetValue(OpenAnnotationsProperty); }
      set { SetValue(OpenAnnotationsProperty, value); }
    }

    [System.ComponentModel.Category("File Open Options")]
    public int DefaultPageNumber
    {
      get { return (int)GetValue(DefaultPageNumberProperty); }
      set { SetValue(DefaultPageNumberProperty, value); }
    }

    [System.ComponentModel.Category("File Open Options")]
    public bool CreateNewPageDisplayForImage
    {
      get { return (bool)GetValue(CreateNewPageDisplayForImageProperty); }
      set { SetValue(CreateNewPageDisplayForImageProperty, value); }
    }

    [System.ComponentModel.Category("File Open Options")]
    public bool OpenDocument
    {
      get { return (bool)GetValue(OpenDocumentProperty); }
      set { SetValue(OpenDocumentProperty, value); }
    }

    private void PageView_Drop(object sender, DragEventArgs e)
    {
      // Only file drops are handled, and only while DragDropOpen is true; anything else is
      // ignored.
      if (!e.Data.GetDataPresent(DataFormats.FileDrop))
        return;
      if (!DragDropOpen)
        return;

      string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
      // Only the first dropped file is opened; any further paths in the array are ignored.
      FileInfo fileInfo = new FileInfo(files[0]);

      // The arguments start from the control's file-open properties. FileOpening handlers may
      // change them or set Cancel, and the code after this uses the possibly changed values.
      FileOpeningEventArgs openingArgs = new FileOpeningEventArgs(fileInfo);
      openingArgs.OpenImages = OpenImages;
      openingArgs.OpenAnnotations = OpenAnnotations;
      openingArgs.OpenDocument = OpenDocument;
      openingArgs.CreateNewPageDisplayForImage = CreateNewPageDisplayForImage;
      openingArgs.PageNumber = DefaultPageNumber;

      if (ZD != null)
      {
        ZD(this, openingArgs);
        if (openingArgs.Cancel)
          return;
      }

      ImGearPage page = null;
      ImGearDocument document = null;
      ImGearAnnotationPage annotationPage = null;

      // One read stream is shared by image and annotation loading. It is disposed before the
      // display is changed or FileOpened is raised.
      using (FileStream stream = fileInfo.OpenRead())
      {
        if (openingArgs.OpenImages)
        {
          try
          {
            IImGearFormat format = ImGearFileFormats.Detect(stream);
            // Unrecognized formats are skipped silently. Load failures that raise ImGearException
            // are swallowed too, so in both cases page stays null.
            if (format.ID != ImGearFormats.UNKNOWN)
            {
              if (openingArgs.OpenDocument)
              {
                document = ImGearFileFormats.LoadDocument(stream, 0, -1);
                // In document mode the whole document is loaded and the page is then picked by
                // index. Otherwise only the requested page is read from the stream.
                page = document.Pages[openingArgs.PageNumber];
              }
              else
              {
                page = ImGearFileFormats.LoadPage(stream, openingArgs.PageNumber);
              }
            }
          }
          catch (ImGearException)
          {
          }
        }

        if (openingArgs.OpenAnnotations)
        {
          // Builds a type name that depends on the running version and looks it up without
          // throwing. If the type cannot be resolved, a COMPONENT_NOT_LOADED error is raised, and
          // because it happens outside the try below, that error is not swallowed.
          string typeName = A.AEF.B(185) + ImGearVersion.Major.ToString() + A.AEF.B(254);
          string[] versionParts = new string[]
          {
            ImGearVersion.Major.ToString(),
            ImGearVersion.Minor.ToString(),
            ImGearVersion.Build.ToString(),
            ImGearVersion.Revision.ToString()
          };
          typeName = typeName + A.AEF.B(263) + string.Join(A.AEF.B(284), versionParts);
          typeName += A.AEF.B(287);
          typeName += A.AEF.B(322);

          Type annotationType = Type.GetType(typeName, false);
          if (annotationType == null)
            ImGearException.ThrowError(ImGearErrorCodes.COMPONENT_NOT_LOADED, A.AEF.B(389) + ImGearVersion.Major.ToString() + A.AEF.B(438));

          try
          {
            // Annotation load errors of type ImGearException are swallowed, which leaves
            // annotationPage null.
            annotationPage = LoadAnnotationPage(stream, page, openingArgs);
          }
          catch (ImGearException)
          {
          }
        }
      }

      if (page != null)
      {
        // A new display is created when requested or when none exists; otherwise the current
        // display is reused and only its page is replaced.
        if (openingArgs.CreateNewPageDisplayForImage || Display == null)
          Display = new ImGearPresentationPageDisplay(page);
        else
          Display.Page = page;
      }

      // The annotation page is attached only if a display exists, either one that was already
      // there or one created from a loaded page.
      if (annotationPage != null && Display != null)
        Display.ARTPage = annotationPage;

      // FileOpened reports whatever was loaded; page, document or annotation page may each be
      // null.
      if (AE != null)
      {
        FileOpenedEventArgs openedArgs = new FileOpenedEventArgs(fileInfo, openingArgs.PageNumber, page, document, annotationPage);
        AE(this, openedArgs);
      }

      // The update mode depends on what was loaded. If neither an image page nor an annotation
      // page was loaded, no update is made.
      if (page != null)
        Update(false);
      else if (annotationPage != null)
        Update(true);
    }

    /// <summary>
    /// Returns null when an image page has already been loaded. Otherwise it rewinds the stream,
    /// because format detection and image loading have moved its position, and reads the requested
    /// annotation page from the start.
    /// </summary>
    private ImGearAnnotationPage LoadAnnotationPage(FileStream stream, ImGearPage page, FileOpeningEventArgs openingArgs)
    {
      if (page != null)
        return null;

      stream.Seek(0, SeekOrigin.Begin);
      return ImGearART.LoadPage(stream, openingArgs.PageNumber);
    }
    #endregion

    #region Hand Pan
    [Obsolete("Set the MouseTool property to HandPan instead.")]
    public bool IsHandPanEnabled
    {
      get { return (bool)GetValue(IsHandPanEnabledProperty); }
      set { SetValue(IsHandPanEnabledProperty, value); }
    }

    /// <summary>
    /// Setting the flag to true switches the tool to HandPan. Setting it to false clears the tool
    /// only while HandPan is active, so another tool chosen in the meantime is left alone.
    /// </summary>
    private static void OnIsHandPanEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      if (d == null || e.NewValue == null)
        return;

      PageView pageView = (PageView)d;
      if ((bool)e.NewValue)
      {
        pageView.MouseTool = ImGearMouseTool.HandPan;
        return;
      }
      if (pageView.MouseTool == ImGearMouseTool.HandPan)
        pageView.MouseTool = ImGearMouseTool.None;
    }
    #endregion

    #region Hit Testing
    /// <summary>
    /// Returns false when no image is loaded. Otherwise it maps the device point to image pixels
    /// and checks that the result lies in the range 0 to width and 0 to height.
    /// </summary>
    private bool IsPointWithinImage(Point point)
    {
      if (Display == null || Display.Page == null || Display.Page.DIB == null)
        return false;

      ImGearDoublePoint[] doublePoints = new ImGearDoublePoint[] { new ImGearDoublePoint(point.X, point.Y) };
      Display.ConvertCoordinates(this, ImGearCoordConvModes.DEVICE_TO_IMAGE, doublePoints);

      // Math.Round rounds halves to even. With width 100, X 100.5 becomes 100 and counts as
      // inside, while 100.6 becomes 101 and counts as outside.
      ImGearPoint[] imagePoints = new ImGearPoint[]
      {
        new ImGearPoint((int)Math.Round(doublePoints[0].X), (int)Math.Round(doublePoints[0].Y))
      };

      int width = Display.Page.DIB.Width;
      int height = Display.Page.DIB.Height;
      for (int i = 0; i < imagePoints.Length; i++)
      {
        // The comparisons are strict, so a coordinate exactly equal to width or height still
        // counts as within the image.
        if (imagePoints[i].X > width)
          return false;
        if (imagePoints[i].Y > height)
          return false;
        if (imagePoints[i].X < 0)
          return false;
        if (imagePoints[i].Y < 0)
          return false;
      }
      return true;
    }
    #endregion
  }
}
