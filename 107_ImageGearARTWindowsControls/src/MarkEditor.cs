/*
 * Shows the public properties of an annotation mark as editable rows in MainGrid. Setting Mark or
 * PageView runs UpdateMarkWrapper, which gets a wrapper for the mark and the page and stores it in
 * SelectedObject. The change callback for SelectedObject rebuilds the grid by reflection:
 * properties are grouped by category, with "General" first, and each category gets a header row
 * with collapse and expand glyphs followed by one label and editor row per property. Cells carry
 * their category in Tag so a whole category can be collapsed at once. Rebuilds requested before
 * Loaded are deferred until the Loaded handler runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using ImageGear.ART;
using ImageGear.ART.Windows.Controls.MarkPropertyGrid;
using ImageGear.Windows.Controls;

namespace ImageGear.ART.Windows.Controls
{
  internal partial class MarkEditor : UserControl, IMarkEditor
  {
    #region Events

    /// <summary>
    /// Raised by the close button with a fresh RoutedEventArgs, so the args carry no RoutedEvent.
    /// </summary>
    public event RoutedEventHandler RequestClose;

    public event DependencyPropertyChangedEventHandler MarkChanged;

    #endregion // Events.

    #region Properties

    /// <summary>
    /// Reads and writes the button's Visibility directly; false uses Collapsed, so the button takes
    /// no layout space.
    /// </summary>
    public bool IsCloseButtonVisible
    {
      get
      {
        return btnClose.Visibility == Visibility.Visible;
      }
      set
      {
        btnClose.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
      }
    }

    /// <summary>
    /// Setting this fires OnMarkChanged, which rebuilds the wrapper and the grid before MarkChanged
    /// listeners are told.
    /// </summary>
    public ImGearARTMark Mark
    {
      get { return (ImGearARTMark)GetValue(MarkProperty); }
      set { 
        SetValue(MarkProperty, value);
      }
    }

    /// <summary>
    /// The setter re-runs UpdateMarkWrapper, so a Mark assigned before PageView is populated once
    /// PageView arrives; while PageView is null, mark changes leave the grid untouched.
    /// </summary>
    public PageView PageView
    {
      get { return pageView; }
      set 
      { 
        pageView = value;
        UpdateMarkWrapper();
      }
    }

    /// <summary>
    /// Opaque (alpha 255) fill shared by the margin, glyph and header cells, and used as the line
    /// colour between label and editor cells.
    /// </summary>
    internal static System.Windows.Media.Color BackgroundColor
    {
      get
      {
        return System.Windows.Media.Color.FromArgb((byte)(255), (byte)(233), (byte)(236), (byte)(250));
      }
    }

    /// <summary>
    /// Defaults to 75 through the registered metadata.
    /// </summary>
    internal int DefaultLabelWidth
    {
      get
      {
        return (int)GetValue(DefaultLabelWidthProperty);
      }
      set
      {
        SetValue(DefaultLabelWidthProperty, value);
      }
    }

    /// <summary>
    /// Holds the object whose properties are listed; any change runs OnSelectedObjectChanged and
    /// rebuilds MainGrid.
    /// </summary>
    internal object SelectedObject
    {
      get { return GetValue(SelectedObjectProperty); }
      set { SetValue(SelectedObjectProperty, value); }
    }

    #endregion // Properties.

    #region Dependency Properties

    public static readonly DependencyProperty MarkProperty =
      DependencyProperty.Register("Mark", typeof(ImGearARTMark), typeof(MarkEditor),
      new PropertyMetadata(null, new PropertyChangedCallback(OnMarkChanged)));

    internal static readonly DependencyProperty SelectedObjectProperty =
      DependencyProperty.Register("SelectedObject", typeof(object), typeof(MarkEditor),
      new PropertyMetadata(null, new PropertyChangedCallback(OnSelectedObjectChanged)));

    internal static readonly DependencyProperty DefaultLabelWidthProperty =
      DependencyProperty.Register("DefaultLabelWidth", typeof(int), typeof(MarkEditor),
      new PropertyMetadata(75));

    #endregion // Dependency Properties.

    #region Constructor

    /// <summary>
    /// The Loaded hook is needed because SelectedObject changes before loading only set a flag.
    /// </summary>
    public MarkEditor()
    {
      InitializeComponent();
      this.Loaded += new RoutedEventHandler(PropertyGrid_Loaded);
    }

    #endregion // Constructor.

    #region Event Handlers

    /// <summary>
    /// Rebuilds the wrapper first, so MarkChanged subscribers run after SelectedObject and the grid
    /// already reflect the new mark.
    /// </summary>
    private static void OnMarkChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      MarkEditor markEditor = d as MarkEditor;
      markEditor.UpdateMarkWrapper();
      if (markEditor.MarkChanged != null)
      {
        markEditor.MarkChanged(markEditor, e);
      }
    }

    /// <summary>
    /// Before Loaded, the rebuild is only flagged and the Loaded handler performs it later. A null
    /// value clears the grid and shows a single header row reading "No mark", with both glyphs set
    /// by needHideCategory false.
    /// </summary>
    private static void OnSelectedObjectChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      MarkEditor pgrid = d as MarkEditor;
      if (pgrid != null)
      {
        if (!pgrid.loaded)
        {
          pgrid.resetLoadedObject = true;
          return;
        }
        if (e.NewValue != null)
        {
          pgrid.ResetObject(e.NewValue);
        }
        else
        {
          pgrid.ResetMainGrid();
          int rowCounter = 0;
          pgrid.AddHeaderRow("No mark", ref rowCounter, false);
        }
      }
    }

    private PageView pageView;
    private ArtMarkPropertyWrapper markWrapper = null;

    /// <summary>
    /// The old wrapper is unsubscribed first so it can no longer trigger annotation redraws. A null
    /// factory result leaves SelectedObject null, which shows "No mark".
    /// </summary>
    void UpdateMarkWrapper()
    {
      if (PageView != null)
      {
        if (markWrapper != null)
          markWrapper.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(MarkWrapper_PropertyChanged);

        if (Mark != null)
        {
          markWrapper = ArtMarkPropertyWrapperFactory.GetWrapper(Mark, PageView.Page);
          SelectedObject = markWrapper;
          if (markWrapper != null)
            markWrapper.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(MarkWrapper_PropertyChanged);
        }
        else
        {
          SelectedObject = null;
        }
      }
    }

    /// <summary>
    /// Every wrapper property change redraws the page's annotations. A FileName change on an image
    /// mark passes false, and any other change passes true.
    /// </summary>
    private void MarkWrapper_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      if (Mark is ImGearARTImage && e.PropertyName == "FileName")
        PageView.UpdateAnnotations(false);
      else
        PageView.UpdateAnnotations(true);

      // For Unit, TextType or IsClosed the grid is rebuilt by setting Mark to null and back. This
      // runs OnMarkChanged twice, so MarkChanged fires twice. The markEditorRefresh flag stops a
      // nested change with one of these names from starting another cycle inside this one.
      if (e.PropertyName == "Unit" || e.PropertyName == "TextType" || e.PropertyName == "IsClosed")
        if (markEditorRefresh == false)
        {
          markEditorRefresh = true;
          ImGearARTMark m = Mark;
          Mark = null;
          Mark = m;
          markEditorRefresh = false;
        }
    }
    bool markEditorRefresh = false;

    #endregion // Event Handlers.

    #region Implementation

    void BtnClose_Click(object sender, RoutedEventArgs e)
    {
      if (RequestClose != null)
      {
        RequestClose(this, new RoutedEventArgs());
      }
    }

    /// <summary> 
    /// provides data generation for displayed properties 
    /// </summary> 
    private static List<PropertyItem> ParseObject(object objItem)
    {
      // Uses the public properties from Type.GetProperties. A property without BrowsableAttribute
      // counts as browsable. Any exception from reading a value drops that property silently; for
      // example, indexers fail because GetValue gets no index arguments.
      if (objItem == null)
      {
        return new List<PropertyItem>();
      }
      List<PropertyItem> list = new List<PropertyItem>();
      Type pType = objItem.GetType();
      PropertyInfo[] props = pType.GetProperties();
      foreach (PropertyInfo propertyDesrc in props)
      {
        //Getting property browsability. 
        bool isBrowsable = true;
        BrowsableAttribute browsable = PropertyItem.GetAttribute<BrowsableAttribute>(propertyDesrc);
        if (browsable != null)
        {
          isBrowsable = browsable.Browsable;
        }
        if (isBrowsable)
        {
          bool exeption = false;
          try
          {
            object propValue = propertyDesrc.GetValue(objItem, null);
            PropertyItem item = new PropertyItem(objItem, propValue, propertyDesrc, exeption);
            list.Add(item);
          }
          catch
          {
          }
        }
      }
      return list;
    }

    /// <summary>
    /// rowCounter starts at -1 because each Add* call increments before placing, so the first
    /// header lands in row 0. The result is the row count: a "General" category with 3 properties
    /// plus one other category with 2 fills rows 0–6, leaving the counter at 6 and returning 7. An
    /// object with no properties returns 0.
    /// </summary>
    private int SetObject(object obj)
    {
      //List of PropertyItem instances. 
      List<PropertyItem> items = new List<PropertyItem>();

      int rowCounter = -1;

      //Getting list of property descriptors. 
      items = ParseObject(obj);

      //getting category list 
      List<string> categories = GetCategoryList(items);

      // add General category first
      if (categories.Contains("General"))
        AddCategory(items, "General", ref rowCounter);

      // add other categories
      foreach (string category in categories)
      {
        if (category != "General")
        {
          bool needHideCategory = AddCategory(items, category, ref rowCounter);
          if (needHideCategory)
          {
            // Collapsing runs after AddCategory because ToggleCategoryVisible only touches cells
            // already in MainGrid.
            ToggleCategoryVisible(false, category);  
          }
        }
      }
      return (++rowCounter);
    }

    /// <summary>
    /// Keeps the items of one category, ordered by Name (not DisplayName) with
    /// PropertyItemComparer.
    /// </summary>
    private List<PropertyItem> GetProperties(List<PropertyItem> props, string category)
    {
      List<PropertyItem> res = new List<PropertyItem>();
      foreach (PropertyItem item in props)
      {
        if (item.Category == category)
        {
          res.Add(item);
        }
      }
      res.Sort(new PropertyItemComparer());
      return res;
    }

    internal class PropertyItemComparer : System.Collections.Generic.IComparer<PropertyItem>
    {

      /// <summary>
      /// Sorts property items by name
      /// </summary>
      public int Compare(PropertyItem x, PropertyItem y)
      {
        // string.Compare without options is culture-sensitive and case-aware, so ordering follows
        // the current culture.
        return string.Compare(x.Name, y.Name);
      }

    }

    /// <summary>
    /// A non-"General" category starts collapsed when one of its properties has DisplayName
    /// "Visibility" and a value of false; that value is cast to bool. The header glyphs get the
    /// same state. "General" is never hidden.
    /// </summary>
    private bool AddCategory(List<PropertyItem> props, string category, ref int rowCount)
    {
      List<PropertyItem> plist = GetProperties(props, category);

      bool needHideCategory = false;
      if (category != "General")
      {
        foreach (PropertyItem pi in plist)
        {
          if (pi.DisplayName == "Visibility" && (bool)pi.Value == false)
          {
            needHideCategory = true;
            break;
          }
        }
      }
      // add header row
      AddHeaderRow(category, ref rowCount, needHideCategory);

      // add property row
      foreach (PropertyItem piItem in plist)
      { 
        AddPropertyRow(piItem, ref rowCount);
      }
      return needHideCategory;
    }

    private static PropertyGridLabel CreateLabel(string name, string displayName)
    {
      TextBlock text = new TextBlock();
      text.Text = displayName;
      text.Margin = new Thickness(0);

      PropertyGridLabel label1 = new PropertyGridLabel();
      // The "name" prefix plus a 32-hex-digit Guid in "N" format gives each element a unique Name
      // that does not start with a digit.
      label1.Name = string.Format("name{0}", Guid.NewGuid().ToString("N"));
      label1.Content = text;

      return label1;
    }

    /// <summary>
    /// The hide glyph must be child 0 and the show glyph child 1, because the click handlers swap
    /// Children[0] and Children[1]. The category Tag is on the inner panel, not on the Border added
    /// to MainGrid, so ToggleCategoryVisible never collapses the glyph cell.
    /// </summary>
    private static Border GetCategoryMargin(string tagValue, FrameworkElement hide, FrameworkElement show)
    {
      StackPanel panel = new StackPanel();
      panel.Name = string.Format("name{0}", Guid.NewGuid().ToString("N"));
      panel.HorizontalAlignment = HorizontalAlignment.Center;
      panel.VerticalAlignment = VerticalAlignment.Center;
      panel.Tag = tagValue;
      panel.Children.Add(hide);
      panel.Children.Add(show);

      Border border = new Border();
      border.Background = new SolidColorBrush(BackgroundColor);
      border.Child = panel;
      return border;
    }

    /// <summary>
    /// The header border has no Tag, so it stays visible when its category is collapsed.
    /// </summary>
    private static Border GetCategoryHeader(string category)
    {
      TextBlock text = new TextBlock();
      text.Name = string.Format("name{0}", Guid.NewGuid().ToString("N"));
      text.Text = category;
      text.VerticalAlignment = VerticalAlignment.Center;
      text.HorizontalAlignment = HorizontalAlignment.Left;
      text.Foreground = new SolidColorBrush(Colors.Gray);
      text.Margin = new Thickness(3, 0, 0, 0);
      text.FontWeight = FontWeights.Bold;
      text.FontFamily = new FontFamily("Arial Narrow");

      Border border = new Border();
      border.Background = new SolidColorBrush(BackgroundColor);
      border.Child = text;
      Panel.SetZIndex(border, 1);
      return border;
    }

    /// <summary>
    /// Left margin cell of a property row; its Tag ties it to the category for collapsing.
    /// </summary>
    private static Border GetItemMargin(string tagValue)
    {
      Border border = new Border();
      border.Name = string.Format("name{0}", Guid.NewGuid().ToString("N"));
      border.Margin = new Thickness(0);
      border.BorderThickness = new Thickness(0);
      border.Background = new SolidColorBrush(BackgroundColor);
      border.Tag = tagValue;
      return border;
    }

    /// <summary>
    /// Draws right and bottom lines in BackgroundColor, separating the label from the editor and
    /// from the next row.
    /// </summary>
    private static Border GetItemLabel(PropertyGridLabel label, string tagValue)
    {
      Border border = new Border();
      border.Name = string.Format("name{0}", Guid.NewGuid().ToString("N"));
      border.Margin = new Thickness(0);
      border.BorderBrush = new SolidColorBrush(BackgroundColor);
      border.BorderThickness = new Thickness(0, 0, 1, 1);
      border.Child = label;
      border.Tag = tagValue;
      return border;
    }

    /// <summary>
    /// The 1-pixel left margin keeps the editor clear of the label's right line; the Tag ties it to
    /// its category.
    /// </summary>
    private static Border GetItemEditor(ValueEditorBase editor, string tagValue)
    {
      Border border = new Border();
      border.Name = string.Format("name{0}", Guid.NewGuid().ToString("N"));
      border.Margin = new Thickness(1, 0, 0, 0);
      border.BorderThickness = new Thickness(0, 0, 0, 1);
      border.BorderBrush = new SolidColorBrush(BackgroundColor);
      border.Child = editor;
      border.Tag = tagValue;
      return border;
    }

    /// <summary>
    /// Builds a 9x9 box glyph with a horizontal stroke. Only "plus" adds a vertical stroke, so any
    /// other string gives a minus. The canvas and lines ignore hit testing, so clicks reach the
    /// white-filled border that holds the handlers.
    /// </summary>
    private static FrameworkElement GetImage(string type)
    {
      Border border = new Border();
      border.Background = new SolidColorBrush(Colors.White);
      border.BorderThickness = new Thickness(1);
      border.CornerRadius = new CornerRadius(2);
      border.BorderBrush = new SolidColorBrush(Colors.DarkGray);

      Canvas canvas = new Canvas();
      canvas.Width = 9;
      canvas.Height = 9;
      canvas.IsHitTestVisible = false;
      canvas.Background = null;
      border.Child = canvas;
      border.Name = string.Format("name{0}", Guid.NewGuid().ToString("N"));
      border.VerticalAlignment = VerticalAlignment.Center;
      border.HorizontalAlignment = HorizontalAlignment.Center;

      Line line = new Line();
      line.IsHitTestVisible = false;
      line.Stroke = new SolidColorBrush(Colors.Black);
      line.StrokeThickness = 1;
      line.X1 = 2;
      line.Y1 = 5;
      line.X2 = 8;
      line.Y2 = 5;
      canvas.Children.Add(line);

      canvas.Margin = new Thickness(-1, -1, 0, 0);    
      if (type == "plus")
      {
        Line line1 = new Line();
        line1.IsHitTestVisible = false;
        line1.Stroke = new SolidColorBrush(Colors.Black);
        line1.StrokeThickness = 1;
        line1.X1 = 5;
        line1.Y1 = 2;
        line1.X2 = 5;
        line1.Y2 = 8;
        canvas.Children.Add(line1);
      }

      return border;
    }

    /// <summary>
    /// Minus glyph; clicking it collapses the category.
    /// </summary>
    private FrameworkElement GetHideImage(Visibility visibility)
    {
      FrameworkElement image = GetImage("minus");
      image.Visibility = visibility;
      image.MouseLeftButtonUp += new MouseButtonEventHandler(CategoryHide_MouseLeftButtonUp);
      return image;
    }

    /// <summary>
    /// Plus glyph; clicking it expands the category.
    /// </summary>
    private FrameworkElement GetShowImage(Visibility visibility)
    {
      FrameworkElement image = GetImage("plus");
      image.Visibility = visibility;
      image.MouseLeftButtonUp += new MouseButtonEventHandler(CategoryShow_MouseLeftButtonUp);
      return image;
    }

    /// <summary>
    /// Adds a fixed 21-pixel row. Column 0 holds the glyph panel and the header text spans columns
    /// 1 and 2. rowIndex is incremented first so it names the new row.
    /// </summary>
    private void AddHeaderRow(string category, ref int rowIndex, bool needHideCategory)
    {
      rowIndex++;
      this.MainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(21) });

      Border border = GetCategoryMargin(category, GetHideImage(needHideCategory ? Visibility.Collapsed: Visibility.Visible), GetShowImage(needHideCategory? Visibility.Visible: Visibility.Collapsed));
      this.MainGrid.Children.Add(border);
      Grid.SetRow(border, rowIndex);
      Grid.SetColumn(border, 0);

      border = GetCategoryHeader(category);
      this.MainGrid.Children.Add(border);
      Grid.SetRow(border, rowIndex);
      Grid.SetColumn(border, 1);
      Grid.SetColumnSpan(border, 2);
    }

    private void AddPropertyRow(PropertyItem item, ref int rowIndex)
    {
      // create label
      PropertyGridLabel label = CreateLabel(item.Name, item.DisplayName);

      // create editor
      ValueEditorBase editor = EditorService.GetEditor(item, label);
      // With no editor for the item, the method returns before incrementing rowIndex, so no row or
      // cells are added for that property.
      if (editor == null)
      {
        return;
      }
      // Both handlers feed the single-selection logic below.
      editor.GotFocus += new RoutedEventHandler(Editor_GotFocus);
      editor.MouseLeftButtonDown += new MouseButtonEventHandler(Editor_MouseLeftButtonDown);

      rowIndex++;
      MainGrid.RowDefinitions.Add(new RowDefinition());

      // add left border
      string tagValue = item.Category;
      Border border = GetItemMargin(tagValue);
      this.MainGrid.Children.Add(border);
      Grid.SetRow(border, rowIndex);
      Grid.SetColumn(border, 0);

      // add label
      border = GetItemLabel(label, tagValue);
      this.MainGrid.Children.Add(border);
      Grid.SetRow(border, rowIndex);
      Grid.SetColumn(border, 1);

      // add editor
      border = GetItemEditor(editor, tagValue);
      this.MainGrid.Children.Add(border);
      Grid.SetRow(border, rowIndex);
      Grid.SetColumn(border, 2);
    }

    /// <summary>
    /// Placed at the left edge of column 2 and spanning every row, so dragging resizes the label
    /// and editor columns together. It is transparent and 2 pixels wide, with ZIndex 1 so it stays
    /// reachable over the cells.
    /// </summary>
    private void AddGridSplitter(int rowCount)
    {
      GridSplitter splitter = new GridSplitter();
      splitter.IsTabStop = false;
      splitter.HorizontalAlignment = HorizontalAlignment.Left;
      splitter.VerticalAlignment = VerticalAlignment.Stretch;
      splitter.Background = new SolidColorBrush(Colors.Transparent);
      splitter.ShowsPreview = false;
      splitter.Width = 2;
      Grid.SetColumn(splitter, 2);
      Grid.SetRowSpan(splitter, rowCount);
      Panel.SetZIndex(splitter, 1);
      this.MainGrid.Children.Add(splitter);
    }

    /// <summary>
    /// Changes the visibility of each MainGrid child whose Tag equals the category. This covers the
    /// margin, label and editor cells, while the header and glyph cells have null Tags and stay
    /// visible. Every non-null Tag is cast to string.
    /// </summary>
    private void ToggleCategoryVisible(bool show, string tagValue)
    {
      foreach (FrameworkElement child in MainGrid.Children)
      {
        object tag = child.Tag;
        if (tag != null)
        {
          string categoryType = (string)tag;
          if (tagValue == categoryType)
          {
            child.Visibility = show?Visibility.Visible : Visibility.Collapsed;
          }
        }
      }
    }

    /// <summary>
    /// Distinct categories in first-seen order, then sorted with the current culture's comparer.
    /// </summary>
    private List<string> GetCategoryList(List<PropertyItem> props)
    {
      List<string> strs = new List<string>();
      foreach (PropertyItem prop in props)
      {
        if (!strs.Contains(prop.Category))
        {
          strs.Add(prop.Category);
        }
      }
      strs.Sort(StringComparer.CurrentCulture);
      return strs;
    }

    private void ResetMainGrid()
    {
      this.MainGrid.Children.Clear();
      this.MainGrid.RowDefinitions.Clear();
    }

    /// <summary>
    /// Returns an empty string unless SelectedObject is an ArtMarkPropertyWrapper.
    /// </summary>
    private string MarkName()
    {
      string motifName = string.Empty;
      if (SelectedObject != null && SelectedObject is ArtMarkPropertyWrapper)
      {
        ArtMarkPropertyWrapper obj = (SelectedObject as ArtMarkPropertyWrapper);
        motifName = obj.GetName();
      }
      return motifName;
    }

    /// <summary>
    /// A splitter is added only when at least one row was produced, since a row span of 0 is
    /// invalid.
    /// </summary>
    private void ResetObject(object obj)
    {
      this.ResetMainGrid();
      int rowCount = this.SetObject(obj);
      if (rowCount > 0)
      {
        this.AddGridSplitter(rowCount);
      }
    }

    #region Editor selection

    /// <summary>
    /// Currently selected editor
    /// </summary>
    private ValueEditorBase selectedEditor;

    /// <summary>
    /// Called when editor gets focus
    /// </summary>
    private void Editor_GotFocus(object sender, RoutedEventArgs e)
    {
      // Clearing the previous editor's IsSelected before setting the new one keeps at most one
      // editor selected.
      ValueEditorBase editor = sender as ValueEditorBase;
      if (editor != selectedEditor)
      {
        if (selectedEditor != null)
        {
          selectedEditor.IsSelected = false;
        }
        selectedEditor = editor;
        if (editor != null)
        {
          selectedEditor.IsSelected = true;
        }
      }
    }

    /// <summary>
    /// Same selection switch as Editor_GotFocus, so a click selects an editor even when it does not
    /// take focus.
    /// </summary>
    private void Editor_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      ValueEditorBase editor = sender as ValueEditorBase;
      if (editor != selectedEditor)
      {
        if (selectedEditor != null)
        {
          selectedEditor.IsSelected = false;
        }
        selectedEditor = editor;
        if (editor != null)
        {
          selectedEditor.IsSelected = true;
        }
      }
    }

    #endregion

    #endregion // Implementation.

    #region Events

    /// <summary>
    /// Set once by the Loaded handler; until then SelectedObject changes are deferred.
    /// </summary>
    private bool loaded = false;
    /// <summary>
    /// Set when SelectedObject changes before loading; the Loaded handler then rebuilds with the
    /// current value.
    /// </summary>
    private bool resetLoadedObject = false;

    void PropertyGrid_Loaded(object sender, RoutedEventArgs e)
    {
      loaded = true;

      if (resetLoadedObject)
      {
        resetLoadedObject = false;
        ResetObject(SelectedObject);
      }

      btnClose.Visibility = IsCloseButtonVisible ? Visibility.Visible : Visibility.Collapsed;
    }

    /// <summary>
    /// The sender's parent panel carries the category Tag. The method swaps the glyphs to show plus
    /// and collapses the category's rows.
    /// </summary>
    private void CategoryHide_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
      var image = sender as FrameworkElement;
      var panel = image.Parent as Panel;
      var mode = (string)panel.Tag;
      panel.Children[0].Visibility = Visibility.Collapsed;
      panel.Children[1].Visibility = Visibility.Visible;
      ToggleCategoryVisible(false, mode);
    }

    /// <summary>
    /// Reverses CategoryHide: shows the minus glyph and makes the category's rows visible again.
    /// </summary>
    private void CategoryShow_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
      var image = sender as FrameworkElement;
      var panel = image.Parent as Panel;
      var mode = (string)panel.Tag;
      panel.Children[0].Visibility = Visibility.Visible;
      panel.Children[1].Visibility = Visibility.Collapsed;
      ToggleCategoryVisible(true, mode);
    }

    #endregion // Events.
  }
}
