using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace ImageGear.Windows.Controls
{
	/// <summary>
	/// An implementation of a wrap panel supporting virtualization.
	/// </summary>
	public class ImGearVirtualizingWrapPanel : VirtualizingPanel, IScrollInfo
	{
		/// <summary>
		/// Assigned by the owning ScrollViewer; null when the panel is hosted without one.
		/// </summary>
		private ScrollViewer _scrollOwner;
		/// <summary>
		/// Scrolling moves every child through this transform instead of re-arranging them at
		/// shifted positions.
		/// </summary>
		private TranslateTransform _trans;
		private Point _offset;
		private Size _extentSize = new Size(0, 0);
		private Size _viewportSize = new Size(0, 0);
		private bool _canHorizontallyScroll;
		private bool _canVerticallyScroll;

		public ImGearVirtualizingWrapPanel()
		{
			this._extentSize = new Size(0, 0);
			this._offset = new Point(0, 0);
			// Children are arranged at absolute grid positions and this transform shifts them by
			// the negative scroll offset.
			this.RenderTransform = this._trans = new TranslateTransform();
		}


		public static readonly DependencyProperty ScrollDirectionProperty = DependencyProperty.RegisterAttached("ScrollDirection", typeof(ImGearScrollDirection), typeof(ImGearVirtualizingWrapPanel),
				new FrameworkPropertyMetadata(ImGearScrollDirection.Vertical, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange, ScrollDirection_Changed));
		/// <summary>
		/// With the defaults, each cell is 132 x 148: the child size plus its spacing.
		/// </summary>
		public static readonly DependencyProperty ChildWidthProperty = DependencyProperty.RegisterAttached("ChildWidth", typeof(double), typeof(ImGearVirtualizingWrapPanel),
				new FrameworkPropertyMetadata(128.0, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));
		public static readonly DependencyProperty ChildHeightProperty = DependencyProperty.RegisterAttached("ChildHeight", typeof(double), typeof(ImGearVirtualizingWrapPanel),
				new FrameworkPropertyMetadata(144.0, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));
		public static readonly DependencyProperty XSpacingProperty = DependencyProperty.RegisterAttached("XSpacing", typeof(double), typeof(ImGearVirtualizingWrapPanel),
				new FrameworkPropertyMetadata(4.0, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));
		public static readonly DependencyProperty YSpacingProperty = DependencyProperty.RegisterAttached("YSpacing", typeof(double), typeof(ImGearVirtualizingWrapPanel),
				new FrameworkPropertyMetadata(4.0, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange));
		/// <summary>
		/// Not marked AffectsMeasure, so a change only takes effect the next time CleanUpItems
		/// runs.
		/// </summary>
		public static readonly DependencyProperty CacheItemContainersProperty = DependencyProperty.Register("CacheItemContainers", typeof(bool), typeof(ImGearVirtualizingWrapPanel), new PropertyMetadata(true));

		/// <summary>
		/// An offset along one axis means nothing along the other, so both offsets go back to 0
		/// before the scroll bars are swapped.
		/// </summary>
		private static void ScrollDirection_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((ImGearVirtualizingWrapPanel)d).SetHorizontalOffset(0);
			((ImGearVirtualizingWrapPanel)d).SetVerticalOffset(0);

			if (((ImGearVirtualizingWrapPanel)d).ScrollOwner == null)
				return;

			if (((ImGearVirtualizingWrapPanel)d).ScrollDirection == ImGearScrollDirection.Vertical)
			{
				((ImGearVirtualizingWrapPanel)d).ScrollOwner.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
				((ImGearVirtualizingWrapPanel)d).ScrollOwner.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
			}
			else
			{
				((ImGearVirtualizingWrapPanel)d).ScrollOwner.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
				((ImGearVirtualizingWrapPanel)d).ScrollOwner.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
			}
		}

		public ImGearScrollDirection ScrollDirection
		{
			get { return (ImGearScrollDirection)this.GetValue(ScrollDirectionProperty); }
			set { this.SetValue(ScrollDirectionProperty, value); }
		}

		private static void Property_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((FrameworkElement)d).InvalidateMeasure();
			((FrameworkElement)d).InvalidateArrange();
		}
		/// <summary>
		/// Gets or sets the width of each child.
		/// </summary>
		/// <value>The width of the child.</value>
		public double ChildWidth
		{
			get { return (double)this.GetValue(ChildWidthProperty); }
			set { this.SetValue(ChildWidthProperty, value); }
		}

		/// <summary>
		/// Gets or sets the height of each child.
		/// </summary>
		/// <value>The height of the child.</value>
		public double ChildHeight
		{
			get { return (double)this.GetValue(ChildHeightProperty); }
			set { this.SetValue(ChildHeightProperty, value); }
		}

		/// <summary>
		/// Gets or sets the x spacing between each child.
		/// </summary>
		/// <value>The x spacing between each child.</value>
		public double XSpacing
		{
			get { return (double)this.GetValue(XSpacingProperty); }
			set { this.SetValue(XSpacingProperty, value); }
		}

		/// <summary>
		/// Gets or sets the y spacing between each child.
		/// </summary>
		/// <value>The y spacing between each child.</value>
		public double YSpacing
		{
			get { return (double)this.GetValue(YSpacingProperty); }
			set { this.SetValue(YSpacingProperty, value); }
		}

		/// <summary>
		/// Gets or sets if the container will be cached or not.
		/// </summary>
		/// <value><c>true</c> if [cache item containers]; otherwise, <c>false</c>.</value>
		public bool CacheItemContainers
		{
			get { return (bool)this.GetValue(CacheItemContainersProperty); }
			set { this.SetValue(CacheItemContainersProperty, value); }
		}


		/// <summary>
		/// Measures the children.
		/// </summary>
		/// <param name="availableSize">Size of the available.</param>
		/// <returns></returns>
		protected override Size MeasureOverride(Size availableSize)
		{
			//set viewport size
			UpdateLayoutInfo(availableSize);

			//get visible item range
			int itemX, itemX2;
			// UpdateLayoutInfo must run first because the range is computed from the viewport and
			// extent it stores.
			GetVisibleRange(out itemX, out itemX2);

			var children = this.InternalChildren;
			var generator = ItemContainerGenerator;

			// A realized item gives Offset 0 and Index equal to its child slot. An unrealized one
			// is positioned relative to the realized child before it, so it goes one slot after
			// that child.
			var startPos = generator.GeneratorPositionFromIndex(itemX);
			int childIndex = (startPos.Offset == 0) ? startPos.Index : startPos.Index + 1;

			// Starting at a realized item is allowed, so GenerateNext returns existing containers
			// with newlyRealized false and only new ones are inserted.
			using (generator.StartAt(startPos, GeneratorDirection.Forward, true))
			{
				for (int itemIndex = itemX; itemIndex <= itemX2; itemIndex++, childIndex++)
				{
					bool newlyRealized;
					var child = generator.GenerateNext(out newlyRealized) as UIElement;

					if (newlyRealized)
					{
						//insert new child in the correct position
						if (childIndex >= children.Count)
						{
							AddInternalChild(child);
						}
						else
						{
							InsertInternalChild(childIndex, child);
						}

						// The container is prepared only after it is in the children collection.
						generator.PrepareItemContainer(child);
					}

					// Children are measured with the whole cell, spacing included, matching the
					// rectangle ArrangeChild gives them.
					child.Measure(GetChildSize());
				}
			}

			// This runs after generation so that the containers of the new range exist before
			// anything outside it is removed.
			CleanUpItems(itemX, itemX2);

			return new Size(
				Double.IsInfinity(availableSize.Width) ? _extentSize.Width : availableSize.Width,
				Double.IsInfinity(availableSize.Height) ? _extentSize.Height : availableSize.Height);
		}


		/// <summary>
		/// Override of the ArrangeOverride method.
		/// </summary>
		/// <param name="finalSize">Final size.</param>
		/// <returns></returns>
		protected override Size ArrangeOverride(Size finalSize)
		{
			var generator = this.ItemContainerGenerator;

			//set viewport size
			UpdateLayoutInfo(finalSize);

			// All realized children are arranged, including cached ones outside the visible range.
			for (int i = 0; i < this.Children.Count; i++)
			{
				var child = Children[i];

				//calculate the index of the child
				int itemIndex = generator.IndexFromGeneratorPosition(new GeneratorPosition(i, 0));

				//arranges the items on the grid
				ArrangeChild(itemIndex, child, finalSize);
			}

			return finalSize;
		}


		/// <summary>
		/// Cleans up the items after arranging them on the grid.
		/// </summary>
		/// <param name="itemX">The item index.</param>
		/// <param name="itemX2">The item index2.</param>
		private void CleanUpItems(int itemX, int itemX2)
		{
			var children = this.InternalChildren;
			var generator = this.ItemContainerGenerator;

			// The loop walks backwards so that removing a child does not shift the slots still to
			// be visited.
			for (int i = children.Count - 1; i >= 0; i--)
			{
				var childGeneratorPos = new GeneratorPosition(i, 0);
				int itemIndex = generator.IndexFromGeneratorPosition(childGeneratorPos);
				if (itemIndex < itemX || itemIndex > itemX2)
				{
					// With caching off, every container outside the range is removed from both the
					// generator and the panel.
					if (!CacheItemContainers)
					{
						generator.Remove(childGeneratorPos, 1);
						RemoveInternalChildRange(i, 1);
					}
					else
					{
						// With caching on, a container leaves only when GenerationStarted is
						// false; the rest stay realized off-screen.
						ItemContainerGenerator containerGenerator = generator.GetItemContainerGeneratorForPanel(this);
						var container = containerGenerator.ContainerFromIndex(itemIndex) as ImGearThumbnailListItem;
						if (container != null && !container.GenerationStarted)
						{
							generator.Remove(childGeneratorPos, 1);
							RemoveInternalChildRange(i, 1);
						}
					}
				}
			}
		}

		/// <summary>
		/// Override the OnItemsChanged event handler.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="args">The <see cref="System.Windows.Controls.Primitives.ItemsChangedEventArgs"/> instance containing the event data.</param>
		protected override void OnItemsChanged(object sender, ItemsChangedEventArgs args)
		{
			// Remove, Replace and Move drop the affected children at their slot. Any other action
			// leaves the children as they are.
			switch (args.Action)
			{
				case NotifyCollectionChangedAction.Remove:
				case NotifyCollectionChangedAction.Replace:
				case NotifyCollectionChangedAction.Move:
					RemoveInternalChildRange(args.Position.Index, args.ItemUICount);
					break;
			}
		}

		/// <summary>
		/// Gets the extent of the panel.
		/// </summary>
		/// <param name="availableSize">Size of the available.</param>
		/// <param name="itemCount">The item count.</param>
		/// <returns></returns>
		private Size GetExtent(Size availableSize, int itemCount)
		{
			// Vertical example: width 400 with 132-wide cells gives 3 per row. Ten items take
			// ceil(10 / 3) = 4 rows, so the extent is 396 + Margin.Left by 4 * 148 = 592 +
			// Margin.Top.
			int panelLineCount;

			if (ScrollDirection == ImGearScrollDirection.Vertical)
			{
				panelLineCount = (int)GetPanelLineCountVertical(availableSize);
				return new Size(
					panelLineCount * (ChildWidth + XSpacing) + this.Margin.Left,
					(ChildHeight + YSpacing) * Math.Ceiling((double)itemCount / (double)panelLineCount) + this.Margin.Top
				);
			}
			else
			{
				panelLineCount = (int)GetPanelLineCountHorizontal(availableSize);
				return new Size(
					(ChildWidth + XSpacing) * Math.Ceiling((double)itemCount / (double)panelLineCount) + this.Margin.Left,
					panelLineCount * (ChildHeight + YSpacing) + this.Margin.Top
				);
			}
		}

		/// <summary>
		/// Gets the number of items in the window.
		/// </summary>
		/// <param name="firstVisibleItemIndex">Index of the first visible item.</param>
		/// <param name="lastVisibleItemIndex">Index of the last visible item.</param>
		internal void GetVisibleRange(out int firstVisibleItemIndex, out int lastVisibleItemIndex)
		{
			// Example, vertical, 3 per row, 148-high cells: offset 300 and viewport 400 give first
			// = floor(300 / 148) * 3 = 6 and last = ceil(700 / 148) * 3 - 1 = 14. Partly visible
			// rows are included.
			int panelLineCount;
			if (ScrollDirection == ImGearScrollDirection.Vertical)
			{
				panelLineCount = (int)GetPanelLineCountVertical(_viewportSize);
				//first visible item index is the falloor of the total offsets
				firstVisibleItemIndex = ((int)Math.Floor(_offset.Y / (ChildHeight + YSpacing))) * panelLineCount;
				//last visible item index is the ceiling of the total offsets
				lastVisibleItemIndex = ((int)Math.Ceiling((_offset.Y + _viewportSize.Height) / (ChildHeight + YSpacing))) * panelLineCount - 1;
			}
			else
			{
				// The count comes from the extent height. GetExtent built that height from the
				// same available height, so the result matches while Margin.Top is under one cell.
				panelLineCount = (int)GetPanelLineCountHorizontal(_extentSize);
				//first visible item index is the falloor of the total offsets
				firstVisibleItemIndex = ((int)Math.Floor(_offset.X / (ChildWidth + XSpacing))) * panelLineCount;
				//last visible item index is the ceiling of the total offsets
				lastVisibleItemIndex = ((int)Math.Ceiling((_offset.X + _viewportSize.Width) / (ChildWidth + XSpacing))) * panelLineCount - 1;
			}
			ItemsControl itemsControl = ItemsControl.GetItemsOwner(this);
			int itemCount = (itemsControl.Items == null || itemsControl.Items.Count <= 0) ? 0 : itemsControl.Items.Count;
			// The range is clamped to the items that exist. With no items, last becomes -1 and the
			// generate loop does not run.
			if (lastVisibleItemIndex >= itemCount)
				lastVisibleItemIndex = itemCount - 1;
		}

		/// <summary>
		/// Gets the size of the child.
		/// </summary>
		/// <returns></returns>
		private Size GetChildSize()
		{
			// The spacing lies inside each container's slot rather than between slots.
			return new Size(ChildWidth + XSpacing, ChildHeight + YSpacing);
		}

		/// <summary>
		/// Arranges the child on the grid.
		/// </summary>
		/// <param name="itemIndex">Index of the item.</param>
		/// <param name="child">The child.</param>
		/// <param name="finalSize">Final size.</param>
		private void ArrangeChild(int itemIndex, UIElement child, Size finalSize)
		{
			int row = 1;
			int column = 1;

			// Vertical fills rows left to right. Horizontal fills columns top to bottom.
			if (ScrollDirection == ImGearScrollDirection.Vertical)
			{
				int panelLineCount = (int)GetPanelLineCountVertical(finalSize);
				// Example: 3 per row, item 7 lands at row 2, column 1, which is rectangle (132,
				// 296) of size 132 x 148.
				row = itemIndex / panelLineCount;
				column = itemIndex % panelLineCount;
			}
			else
			{
				int panelLineCount = (int)GetPanelLineCountHorizontal(finalSize);
				row = itemIndex % panelLineCount;
				column = itemIndex / panelLineCount;
			}

			child.Arrange(new Rect(
				column * (ChildWidth + XSpacing),
				row * (ChildHeight + YSpacing),
				ChildWidth + XSpacing, ChildHeight + YSpacing));
		}

		/// <summary>
		/// Gets the panel line count.
		/// </summary>
		/// <param name="availableSize">The available size.</param>
		/// <returns></returns>
		private int GetPanelLineCountVertical(Size availableSize)
		{
			// An unbounded width puts every realized child on one line. Otherwise at least one
			// cell fits per line, even when the width is narrower than a cell.
			if (availableSize.Width == Double.PositiveInfinity)
				return Math.Max(1, this.Children.Count);
			return Math.Max(1, (int)Math.Floor(availableSize.Width / (ChildWidth + XSpacing)));
		}
		private int GetPanelLineCountHorizontal(Size availableSize)
		{
			if (availableSize.Height == Double.PositiveInfinity)
				return Math.Max(1, this.Children.Count);
			return Math.Max(1, (int)Math.Floor(availableSize.Height / (ChildHeight + YSpacing)));
		}

		/// <summary>
		/// Items per line along the current scroll direction, taken from the last stored viewport.
		/// </summary>
		internal int GetPanelLineCount()
		{
			if (ScrollDirection == ImGearScrollDirection.Vertical)
			{
				if (_extentSize.Width == Double.PositiveInfinity)
					return this.Children.Count;
				return Math.Max(1, (int)Math.Floor(_viewportSize.Width / (ChildWidth + XSpacing)));
			}
			else
			{
				if (_extentSize.Height == Double.PositiveInfinity)
					return this.Children.Count;
				return Math.Max(1, (int)Math.Floor(_viewportSize.Height / (ChildHeight + YSpacing)));
			}
		}

		/// <summary>
		/// Rows that fit the viewport height, whatever the scroll direction.
		/// </summary>
		internal int GetVertPanelLineCount()
		{
			if (_extentSize.Height == Double.PositiveInfinity)
				return this.Children.Count;
			return Math.Max(1, (int)Math.Floor(_viewportSize.Height / (ChildHeight + YSpacing)));
		}

		/// <summary>
		/// Scrolls to the end of the content.
		/// </summary>
		internal void ScrollToEnd()
		{
			// The offset setters clamp, so a viewport larger than the content gives offset 0.
			if (ScrollDirection == ImGearScrollDirection.Vertical)
				SetVerticalOffset(_extentSize.Height - _viewportSize.Height);
			else
				SetHorizontalOffset(_extentSize.Width - _viewportSize.Width);
		}

		/// <summary>
		/// Updates the panel information on the grid.
		/// </summary>
		/// <param name="size">The size.</param>
		private void UpdateLayoutInfo(Size size)
		{
			ItemsControl itemsControl = ItemsControl.GetItemsOwner(this);
			int itemCount = (itemsControl.Items == null || itemsControl.Items.Count <= 0) ? 0 : itemsControl.Items.Count;

			//update extent
			Size extent = GetExtent(size, itemCount);
			// InvalidateScrollInfo is called only on change, so the ScrollViewer does not re-read
			// scroll data on every layout pass.
			if (extent != _extentSize)
			{
				_extentSize = extent;
				if (ScrollOwner != null)
					ScrollOwner.InvalidateScrollInfo();
			}

			//update viewport
			if (size != _viewportSize)
			{
				_viewportSize = size;
				if (ScrollOwner != null)
					ScrollOwner.InvalidateScrollInfo();
			}

			//keep the offset within the current extent
			double maxX = Math.Max(0, _extentSize.Width - _viewportSize.Width);
			double maxY = Math.Max(0, _extentSize.Height - _viewportSize.Height);
			if (_offset.X > maxX || _offset.Y > maxY)
			{
				_offset.X = Math.Min(_offset.X, maxX);
				_offset.Y = Math.Min(_offset.Y, maxY);
				_trans.X = -_offset.X;
				_trans.Y = -_offset.Y;
				if (ScrollOwner != null)
					ScrollOwner.InvalidateScrollInfo();
			}
		}

		/// <summary>
		/// Gets or sets a System.Windows.Controls.ScrollViewer element that controls scrolling behavior.
		/// </summary>
		/// <value></value>
		/// <returns>A System.Windows.Controls.ScrollViewer element that controls scrolling behavior.</returns>
		public ScrollViewer ScrollOwner
		{
			get
			{
				return this._scrollOwner;
			}
			set
			{
				this._scrollOwner = value;
			}
		}

		/// <summary>
		/// Gets a value that indicates whether layout will be calculated using virtual items.
		/// </summary>
		/// <value></value>
		/// <returns>true if the System.Windows.Controls.Primitives.IScrollInfo.CanHorizontallyScroll property will be set; otherwise, false.</returns>
		public bool CanHorizontallyScroll
		{
			get
			{
				return this._canHorizontallyScroll;
			}
			set
			{
				this._canHorizontallyScroll = value;
			}
		}

		/// <summary>
		/// Gets a value that indicates whether a layout should be calculated using virtual items.
		/// </summary>
		/// <value></value>
		/// <returns>true if the System.Windows.Controls.Primitives.IScrollInfo.CanVerticallyScroll property is set; otherwise, false.</returns>
		public bool CanVerticallyScroll
		{
			get
			{
				return this._canVerticallyScroll;
			}
			set
			{
				this._canVerticallyScroll = value;
			}
		}

		/// <summary>
		/// Gets the horizontal offset.
		/// </summary>
		/// <value></value>
		/// <returns>The distance, in device-independent pixels, that content is horizontally offset. Value of 0 indicates no horizontal scrolling.</returns>
		public double HorizontalOffset
		{
			get
			{
				return _offset.X;
			}
		}

		/// <summary>
		/// Gets the vertical offset.
		/// </summary>
		/// <value></value>
		/// <returns>The distance, in device-independent pixels, that content is vertically offset. Value of 0 indicates no vertical scrolling.</returns>
		public double VerticalOffset
		{
			get
			{
				return _offset.Y;
			}
		}

		/// <summary>
		/// Gets the extent height, in device independent units.
		/// </summary>
		/// <value></value>
		/// <returns>The vertical size of the extent.</returns>
		public double ExtentHeight
		{
			get
			{
				return _extentSize.Height;
			}
		}

		/// <summary>
		/// Gets the extent width.
		/// </summary>
		/// <value></value>
		/// <returns>The horizontal size of the extent.</returns>
		public double ExtentWidth
		{
			get
			{
				return _extentSize.Width;
			}
		}

		/// <summary>
		/// Gets the viewport height.
		/// </summary>
		/// <value></value>
		/// <returns>The vertical size of the viewport for this content.</returns>
		public double ViewportHeight
		{
			get
			{
				return _viewportSize.Height;
			}
		}

		/// <summary>
		/// Gets the viewport width.
		/// </summary>
		/// <value></value>
		/// <returns>The horizontal size of the viewport for this content.</returns>
		public double ViewportWidth
		{
			get
			{
				return _viewportSize.Width;
			}
		}

		/// <summary>
		/// Scrolls up within content by one logical unit.
		/// </summary>
		public void LineUp()
		{
			// One line is one cell along the scroll direction: 148 vertically or 132 horizontally
			// with the defaults.
			if (ScrollDirection == ImGearScrollDirection.Vertical)
				SetVerticalOffset(VerticalOffset - ChildHeight - YSpacing);
			else
				SetHorizontalOffset(HorizontalOffset - ChildWidth - XSpacing);
		}

		/// <summary>
		/// Scrolls down within content by one logical unit.
		/// </summary>
		public void LineDown()
		{
			if (ScrollDirection == ImGearScrollDirection.Vertical)
				SetVerticalOffset(VerticalOffset + ChildHeight + YSpacing);
			else
				SetHorizontalOffset(HorizontalOffset + ChildWidth + XSpacing);
		}

		/// <summary>
		/// Scrolls up within content by one page.
		/// </summary>
		public void PageUp()
		{
			if (ScrollDirection == ImGearScrollDirection.Vertical)
			{
				// Example: 148-high cells, offset 300, viewport 400. Top row floor(300 / 148) = 2,
				// bottom floor(700 / 148) = 4, so the page moves 2 * 148 = 296.
				int curTopVisIndex = (int)Math.Floor(_offset.Y / (ChildHeight + YSpacing));
				int curBottomVisIndex = (int)Math.Floor((_offset.Y + _viewportSize.Height) / (ChildHeight + YSpacing));
				double diff = (curBottomVisIndex - curTopVisIndex) * (ChildHeight + YSpacing);
				SetVerticalOffset(VerticalOffset - diff);
			}
			else
			{
				int curTopVisIndex = (int)Math.Floor(_offset.X / (ChildWidth + XSpacing));
				int curBottomVisIndex = (int)Math.Floor((_offset.X + _viewportSize.Width) / (ChildWidth + XSpacing));
				double diff = (curBottomVisIndex - curTopVisIndex) * (ChildWidth + XSpacing);
				SetHorizontalOffset(HorizontalOffset - diff);
			}
		}

		/// <summary>
		/// Scrolls down within content by one page.
		/// </summary>
		public void PageDown()
		{
			if (ScrollDirection == ImGearScrollDirection.Vertical)
			{
				int curTopVisIndex = (int)Math.Floor(_offset.Y / (ChildHeight + YSpacing));
				int curBottomVisIndex = (int)Math.Floor((_offset.Y + _viewportSize.Height) / (ChildHeight + YSpacing));
				double diff = (curBottomVisIndex - curTopVisIndex) * (ChildHeight + YSpacing);
				SetVerticalOffset(VerticalOffset + diff);
			}
			else
			{
				int curTopVisIndex = (int)Math.Floor(_offset.X / (ChildWidth + XSpacing));
				int curBottomVisIndex = (int)Math.Floor((_offset.X + _viewportSize.Width) / (ChildWidth + XSpacing));
				double diff = (curBottomVisIndex - curTopVisIndex) * (ChildWidth + XSpacing);
				SetHorizontalOffset(HorizontalOffset + diff);
			}
		}

		/// <summary>
		/// Scrolls up within content after a user clicks the wheel button on a mouse.
		/// </summary>
		public void MouseWheelUp()
		{
			this.LineUp();
		}

		/// <summary>
		/// Scrolls down within content after a user clicks the wheel button on a mouse.
		/// </summary>
		public void MouseWheelDown()
		{
			this.LineDown();
		}

		/// <summary>
		/// Scrolls left within content by one logical unit.
		/// </summary>
		public void LineLeft()
		{
			// Line, wheel and page commands for either axis all scroll along ScrollDirection, the
			// only axis that scrolls.
			this.LineUp();
		}

		/// <summary>
		/// Scrolls right within content by one logical unit.
		/// </summary>
		public void LineRight()
		{
			this.LineDown();
		}

		/// <summary>
		/// Forces content to scroll until the coordinate space of a System.Windows.Media.Visual object is visible.
		/// </summary>
		/// <param name="visual">A System.Windows.Media.Visual that becomes visible.</param>
		/// <param name="rectangle">A bounding rectangle that identifies the coordinate space to make visible.</param>
		/// <returns>
		/// A System.Windows.Rect that is visible.
		/// </returns>
		public Rect MakeVisible(Visual visual, Rect rectangle)
		{
			return new Rect();
		}

		/// <summary>
		/// Scrolls left within content after a user clicks the wheel button on a mouse.
		/// </summary>
		public void MouseWheelLeft()
		{
			LineLeft();
		}

		/// <summary>
		/// Scrolls right within content after a user clicks the wheel button on a mouse.
		/// </summary>
		public void MouseWheelRight()
		{
			LineRight();
		}

		/// <summary>
		/// Scrolls left within content by one page.
		/// </summary>
		public void PageLeft()
		{
			PageUp();
		}

		/// <summary>
		/// Scrolls right within content by one page.
		/// </summary>
		public void PageRight()
		{
			PageDown();
		}

		/// <summary>
		/// Sets the amount of horizontal offset.
		/// </summary>
		/// <param name="offset">The degree to which content is horizontally offset from the containing viewport.</param>
		public void SetHorizontalOffset(double offset)
		{
			// Example: extent 592, viewport 400 gives offsets in 0..192. When the viewport covers
			// the extent, the offset is pinned to 0.
			if (offset < 0 || _viewportSize.Width >= _extentSize.Width)
			{
				offset = 0;
			}
			else
			{
				if (offset + _viewportSize.Width >= _extentSize.Width)
				{
					offset = _extentSize.Width - _viewportSize.Width;
				}
			}

			_offset.X = offset;

			if (ScrollOwner != null)
				ScrollOwner.InvalidateScrollInfo();

			// The transform takes the negative offset so content moves opposite to the scroll.
			_trans.X = -offset;

			//need to redo layout since it uses the offset
			InvalidateMeasure();
		}

		/// <summary>
		/// Sets the amount of vertical offset.
		/// </summary>
		/// <param name="offset">The degree to which content is vertically offset from the containing viewport.</param>
		public void SetVerticalOffset(double offset)
		{
			if (offset < 0 || _viewportSize.Height >= _extentSize.Height)
			{
				offset = 0;
			}
			else
			{
				if (offset + _viewportSize.Height >= _extentSize.Height)
				{
					offset = _extentSize.Height - _viewportSize.Height;
				}
			}

			_offset.Y = offset;

			if (ScrollOwner != null)
				ScrollOwner.InvalidateScrollInfo();

			_trans.Y = -offset;

			//need to redo layout since it uses the offset
			InvalidateMeasure();
		}
	}
}
