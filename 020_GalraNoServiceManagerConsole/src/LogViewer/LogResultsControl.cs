/*
 * Shows log events, given as XML elements named "event" with datetime, level, message and optional
 * index children, in a grid below a header strip with title, close and collapse buttons. The
 * public DisplayData builds the columns on a fresh load and hands off to the private overload.
 * That overload sorts all events into a cached array, then fills only the rows of the requested
 * page and ends each page with a blank row. Paged calls reuse the cached order, while header
 * clicks re-sort the stored XML and restart at the first page. Collapsed, OnResize and the stored
 * expanded size let the panel shrink to its header and return to its last expanded height.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

using GalraNo.Controls.WinForms.Grids;

using GalraNo.ServiceManager.Console.Common;
using GalraNo.ServiceManager.Console.Controls;
using GalraNo.ServiceManager.Console.Properties;
using GalraNo.ServiceManager.Plugin.Framework;
using GalraNo.Core.Logging;

namespace GalraNo.ServiceManager.Console.LogViewer
{
	public partial class LogResultsControl : UserControl
	{
		public delegate void CloseEventHandler(object sender, EventArgs e);
		public delegate void CollapseEventHandler(object sender, bool collapsed);
		public delegate void ToolStripDoubleClickedEventHandler(object sender, EventArgs e);

		public event CloseEventHandler CloseEvent;
		public event CollapseEventHandler CollapseClicked;
        public event ToolStripDoubleClickedEventHandler ToolStripDoubleClicked;

		/// <summary>
		/// Events in their current sort order. Paged calls read from it by position and only
		/// re-sort while it is still null.
		/// </summary>
		private XElement[] events;

		/// <summary>
		/// Height restored on expand. OnResize updates it only while expanded, so shrinking to the
		/// header does not overwrite it.
		/// </summary>
		Size _expandedSize = Size.Empty;

		public LogResultsControl()
		{
            InitializeComponent();
			_expandedSize = Size;
            _closeTsButton.Image = Properties.Resources.close.ToBitmap();
            _gridControl.ColumnHeaderMouseClick += OnGridColumnHeaderMouseClick;
            _gridControl.RowHeight = 15;
		}

        private System.Windows.Forms.SortOrder SortOrder { get; set; }
        /// <summary>
        /// XML from the last unpaged DisplayData call; header clicks re-sort it.
        /// </summary>
        private XElement XmlData { get; set; }
        private OutlookGridRow[] Rows { get; set; }
		protected override void Dispose(bool disposing)
		{
            // Rows is null until the first display, so the loop bound is zero then.
            for (int i = 0; i < (Rows == null ? 0 : Rows.Count()); i++)
            {
                Rows[i].Dispose();
                Rows[i] = null;
            }
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		public void ClearAll()
		{
			try
			{
				Grid.Clear();
			}
			catch (Exception ex) { }
		}
        /// <summary>
        /// An unpaged call resets the grid, columns and sort direction. A paged call keeps them and
        /// only swaps in the page starting at offset. With the default zero counts, only the
        /// trailing blank row is produced.
        /// </summary>
        public void DisplayData(XElement xmlData, int offset = 0, int totalRecords = 0, int pageSize = 0, bool isPaged = false)
        {
            if (xmlData == null) return;

            DateTime start = DateTime.Now;

            if (!isPaged)
            {
                XmlData = xmlData;
                ClearAll();
                // None makes the toggle in the private overload turn this into Descending for the
                // first sort by datetime.
                SortOrder = System.Windows.Forms.SortOrder.None;
                Grid.Columns.Add(Grid.PointerColumn);
                Grid.Columns.Add("datetime", "Date/Time");
                Grid.Columns.Add("level", "Level");
                Grid.Columns.Add("message", "Message");

                Grid.Columns["datetime"].FillWeight = 80f;
                Grid.Columns["level"].FillWeight = 60f;
                Grid.Columns["message"].FillWeight = 300f;
                // Only the columns added so far get programmatic sorting. The filler column added
                // next never receives a value in any row.
                foreach (var column in Grid.Columns)
                    ((DataGridViewColumn)column).SortMode = DataGridViewColumnSortMode.Programmatic;
                Grid.Columns.Add("_blank", string.Empty);

            }
            DisplayData(xmlData, "datetime", offset, totalRecords, pageSize, isPaged);
        }

        private void DisplayData(XElement xmlData, string sortColumnName, int offset = 0, int totalRecords = 0, int pageSize = 0, bool isPaged = false)
        {
            try
            {
            	Bitmap blankImage = Grid.BlankImage;      
            	Grid.Rows.Clear();
            	// Sorting runs on a fresh load, on header clicks, which pass isPaged false, or
            	// when no order exists yet.
            	if (!isPaged || this.events == null)
            	{
            		foreach (DataGridViewColumn column in Grid.Columns)
            			column.HeaderCell.SortGlyphDirection = System.Windows.Forms.SortOrder.None;
            		
            		// One direction is shared by all columns: None or Ascending become Descending,
            		// and Descending becomes Ascending. Clicking a different header therefore
            		// continues the alternation instead of starting fresh.
            		if (SortOrder == System.Windows.Forms.SortOrder.Descending)
            			SortOrder = System.Windows.Forms.SortOrder.Ascending;
            		else
            			SortOrder = System.Windows.Forms.SortOrder.Descending;
            		try
            		{
            			// Values are compared as strings, so dates and levels sort by their text,
            			// not as dates or enum values.
            			this.events = (SortOrder == System.Windows.Forms.SortOrder.Ascending)
            				? xmlData.Elements("event").OrderBy(e => e.Element(sortColumnName).Value).ToArray()
            				: xmlData.Elements("event").OrderByDescending(e => e.Element(sortColumnName).Value).ToArray();
            		}
            		catch (Exception ex)
            		{
            			// Ordering fails when an event lacks the chosen column's element. It then
            			// falls back to sorting by date. That call flips the direction again and
            			// keeps the same page settings.
            			if (sortColumnName == "datetime")
            				throw;
            			this.DisplayData(xmlData, "datetime", offset, totalRecords, pageSize, isPaged);
            			return;
            		}
            	}
            	// One extra slot holds the blank row. Example: totalRecords 25, offset 20 and
            	// pageSize 10 leave 5 events, so the array has 6 slots, the loop covers indices 20
            	// to 24, and the blank row comes last.
            	if ((totalRecords - offset) < pageSize)
            		this.Rows = new GalraNo.Controls.WinForms.Grids.OutlookGridRow[(totalRecords - offset) + 1];
            	else 
            		this.Rows = new GalraNo.Controls.WinForms.Grids.OutlookGridRow[pageSize + 1];
                int rowIndex = 0;
                for (int i = offset; i < (offset + pageSize) && i < totalRecords; i++)
                {
                	this.Rows.SetValue(new OutlookGridRow(), rowIndex);
                    string datetime = events[i].Element("datetime").Value;
                    // A level text that is not a LogLevel name or value makes Enum.Parse throw,
                    // and the outer catch wraps that error.
                    LogLevel level = (LogLevel)Enum.Parse(typeof(LogLevel), events[i].Element("level").Value);
                    string message = events[i].Element("message").Value;
					
                    OutlookGridRow row = this.Rows[rowIndex++];
                	row.CreateCells(Grid, new object[]
                	                {
                	                	blankImage,
                	                	datetime,
                	                	level,
                	                	message});
                	// The tag links this row to the same event in FullView; events without an
                	// index get -1.
                	row.Tag = events[i].Element("index") == null ? -1 : Convert.ToInt32(events[i].Element("index").Value);
                }
	            // The trailing row has the pointer image but no text and no Tag.
	            Rows.SetValue(new OutlookGridRow(), rowIndex);
                OutlookGridRow row2 = this.Rows[rowIndex++];
                row2.CreateCells(Grid, new object[]{blankImage,string.Empty,string.Empty,string.Empty});
                
                Grid.Rows.AddRange(Rows);
                
                // Paged calls leave the glyph from the earlier sort in place.
                if (!isPaged)
                	Grid.Columns[sortColumnName].HeaderCell.SortGlyphDirection = SortOrder;
            }
            catch (Exception ex)
            {
                // Every failure, including the rethrown datetime sort error, reaches callers
                // wrapped with this message.
                throw new Exception("Failed to display data", ex);
            }
        }
		private void OnControlLoad(object sender, EventArgs e)
		{
			try 
			{
				_expandedSize = Size;
			}
			catch (Exception ex) 
			{
				ErrorHandler.HandleException(ex, "Fail to load control");
			}
		}

		private void OnClosedClicked(object sender, EventArgs e)
		{
			try
			{
				if (CloseEvent != null) 
					CloseEvent(this, EventArgs.Empty);
			}
			catch (Exception ex)
			{
				ErrorHandler.HandleException(ex, "Fail to handle close event.");
			}
		}

		private void OnCollapseClicked(object sender, EventArgs e)
		{
			try 
			{
				// Going through the setter also resizes the control and raises CollapseClicked.
				Collapsed = !Collapsed;
			}
			catch (Exception ex) 
			{
				ErrorHandler.HandleException(ex, "Fail to toggle view.");
			}
		}
        private void OnToolStripDoubleClicked(object sender, EventArgs e)
        {
            try
            {
                if (ToolStripDoubleClicked != null) ToolStripDoubleClicked(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleException(ex, "Fail to handle tool strip double click event.");
            }
        }

		private void OnResize(object sender, EventArgs e)
		{
			try
			{
				// The Collapsed setter changes Size and so fires this handler. This check keeps
				// the collapsed height out of _expandedSize.
				if (!Collapsed)
					_expandedSize = Size;
			}
			catch (Exception ex)
			{
			}
		}

        //This event is used to sort grid.
        private void OnGridColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {

                // The sort looks up each event's child element by the column name, so unnamed or
                // non-sortable columns are skipped.
                if (Grid.Columns[e.ColumnIndex].SortMode == DataGridViewColumnSortMode.NotSortable
                    || string.IsNullOrEmpty(Grid.Columns[e.ColumnIndex].Name)) return;
                Utilities.ShowWaitMessage("Sorting. Please wait...", true);
                    DateTime start = DateTime.Now;
                    // isPaged stays false, so this re-sorts, flips the direction and shows the
                    // first page with the page settings held by LogViewerControl.
                    DisplayData(XmlData, Grid.Columns[e.ColumnIndex].Name, 0, LogViewerControl.totalRecords, LogViewerControl.pageSize);
                    DateTime end = DateTime.Now;

                    Utilities.CloseWaitMessage();
            }
            catch(Exception ex)
            {
                // Closing the wait message here too means a failed sort does not leave it showing.
                Utilities.CloseWaitMessage();
                ErrorHandler.HandleException(ex, "Failed to handle grid column header click event.");
            }
        }

        public void OnGridDoubleClick(object sender, EventArgs e)
        {
            if (FullView != null)
            {
                int index = Convert.ToInt32(Grid.SelectedRows[0].Tag);
                // SingleOrDefault throws if FullView holds more than one row with this index.
                var row = FullView.Grid.Rows.Cast<DataGridViewRow>().SingleOrDefault(r => r.Tag != null && (int)r.Tag == index);
                if (row != null)
                {
                    FullView.Grid.CurrentCell = row.Cells[0];
                    row.Selected = true;
                    // Scrolls the match to the middle of the view. For example, row 100 with 20
                    // rows visible makes row 90 the first shown. Results below zero are clamped.
                    int newFDRow = row.Index - (FullView.Grid.DisplayedRowCount(false) / 2);
                    FullView.Grid.FirstDisplayedScrollingRowIndex = newFDRow < 0 ? 0 : newFDRow;
                    FullView.Grid.Focus();
                }
            }
        }

		public bool Collapsed
		{
			get
			{
				// Only the height decides this, so any resize to exactly the header height also
				// counts as collapsed.
				return Height == headerToolStrip2.Size.Height;
			}

			set
			{
                if (value)
                {
                    _expandedSize = Size;
                    Size = new Size(Width, headerToolStrip2.Size.Height);

                    Grid.Visible = false;
                    _toggleTsButton.Image = Resources.expand_panel.ToBitmap();
                    if (CollapseClicked != null)
                        CollapseClicked(this, true);
                }
                else
                {
                    // Width is kept and only the saved height is restored.
                    Size = new Size(Width, _expandedSize.Height);
                    Grid.Visible = true;
                    _toggleTsButton.Image = Resources.colapse_panel;
                    if (CollapseClicked != null)
                        CollapseClicked(this, false);
                }
			}
		}

		public string Title
		{
            get { return _titleTsLabel.Text; }
            set { _titleTsLabel.Text = value;}
		}

		public bool ShowCloseButton
		{
            get { return _closeTsButton.Visible; }
            set { _closeTsButton.Visible = value; }
		}

		public bool ShowCollapseButton
		{
            get { return _toggleTsButton.Visible; }
            set { _toggleTsButton.Visible = value; }
		}
        
		public HeaderToolStrip ToolStrip
		{
            get { return headerToolStrip2; }
		}

        public GridControl Grid { get { return _gridControl; } }
        public LogResultsControl FullView { get; set; }
	}
}
