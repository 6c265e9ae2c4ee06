/*
 * Loads a server's XML event log, tags each event with a running index and shows it one page at a
 * time in a full-log grid, with a second grid that pages over search results. Paging runs through
 * two binding sources whose items are page start offsets, computed from static record counts and
 * page sizes. Moving a navigator fires CurrentChanged, which redraws the matching grid from that
 * offset. Setting Server triggers the first load, and RefreshLog clears the cached log so that
 * DisplayData fetches it again. A search compiles a predicate from the free text and the criteria,
 * filters the cached log into a SearchResults element, and binds a second offset list over it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

using System.Linq.Expressions;
using System.ServiceModel;
using System.Text.RegularExpressions;

using GalraNo.ServiceManager.BL.Console.Discovery;
using GalraNo.ServiceManager.Console.Common;
using GalraNo.ServiceManager.Console.Controls;
using GalraNo.ServiceManager.Console.Dialogs;
using GalraNo.ServiceManager.Console.LogViewer;
using GalraNo.ServiceManager.Plugin.Framework;

using GalraNo.iFX.Core;
using GalraNo.ServiceManager.Console.Properties;

namespace GalraNo.ServiceManager.Console.Common
{
	/// <summary>
	/// Summary description for LogViewerControl.
	/// </summary>
	public class LogViewerControl : System.Windows.Forms.UserControl
	{
		#region Variables
		
		/// <summary>
		/// Cached, re-indexed copy of the loaded log. DisplayData fetches from the server only
		/// while this is null or has no child elements.
		/// </summary>
		private XElement XmlLog { get; set; }
		/// <summary>
		/// Read once, when the class is first used. A null setting gives 10; a non-numeric setting
		/// makes int.Parse throw during type initialization.
		/// </summary>
		private static int searchPageSize = GlobalSettings.LogViewerSearchResultPageSize == null ? 10 : int.Parse(GlobalSettings.LogViewerSearchResultPageSize);
		/// <summary>
		/// Rows per page of the full log, with a default of 40. Being static, it is shared by every
		/// instance and read by PageOffsetList.GetList.
		/// </summary>
		public static int pageSize = GlobalSettings.LogViewerPageSize == null ? 40 : int.Parse(GlobalSettings.LogViewerPageSize);
		/// <summary>
		/// Read by SearchPageOffsetList.GetList, so it must hold the result count before that list
		/// is bound to logSearchBindingSource.
		/// </summary>
		private static int serachTotalRecords { get; set; }
		/// <summary>
		/// Read by PageOffsetList.GetList, so DisplayData sets it before binding a new
		/// PageOffsetList.
		/// </summary>
		public static int totalRecords { get; set; }
		/// <summary>
		/// Created on the first search with results pending and reused by later searches.
		/// </summary>
		private BindingNavigator logSearchNavigator { get; set; }
		
		#endregion
		
		#region ControlMethods
		/// <summary>
		/// InitializeComponent must run first, because every control used below is created there.
		/// </summary>
		public LogViewerControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// The search pane and its splitter stay hidden until a search with a non-empty filter
			// runs.
			_searchResultsLogControl.Visible = false;
			ngSplitter2.Visible = false;

			//Set logo image.
			pictureBox1.Image = GlobalSettings.LargeImageList.Images[1];
			
			//Toolbar-Add refresh button to full log view.
			ToolStripButton tsb = new ToolStripButton("Refresh", global::GalraNo.ServiceManager.Console.Properties.Resources.refresh16x16, OnRefreshClicked, "_refreshTsButton");
			tsb.DisplayStyle = ToolStripItemDisplayStyle.Image;
			tsb.ToolTipText = "Refresh";
			tsb.Alignment = ToolStripItemAlignment.Right;
			// Right alignment places the button at the right end of the full log's own toolbar.
			_fullLogControl.ToolStrip.Items.Add(tsb);
			
			//Toolbar-Add archived logs buton to full log view.
			tsb = new ToolStripButton("Archived Logs", global::GalraNo.ServiceManager.Console.Properties.Resources.log.ToBitmap(), OnArchivedLogsClick, "_archivedLogsTsButton");
			tsb.DisplayStyle = ToolStripItemDisplayStyle.Image;
			tsb.ToolTipText = "Archived Logs";
			tsb.Alignment = ToolStripItemAlignment.Right;
			_fullLogControl.ToolStrip.Items.Add(tsb);

			//Link filter results to Results Grid.
			_searchResultsLogControl.FullView = _fullLogControl;

			//Create default search criteria.
			_logFilterControl.AddSearchCriteria(new SearchCriteria("DateTime"));
			_logFilterControl.AddSearchCriteria(new SearchCriteria("Level"));
			_logFilterControl.AddSearchCriteria(new SearchCriteria("Message"));
			_logFilterControl.AddSearchCriteria(new SearchCriteria("Trace Info"));

			//Bind Navigator
			LogNavigator.BindingSource = logBindingSource;
			// Each navigator move changes Current, and this handler redraws the full log from the
			// new page offset.
			logBindingSource.CurrentChanged += logBindingSource_CurrentChanged;
		}

		/// <summary>
		/// Page change event.
		/// </summary>
		void logBindingSource_CurrentChanged(object sender, EventArgs e)
		{
			 try
			 {
				// Current is a start offset taken from PageOffsetList. With pageSize 40, the third
				// page gives 80. The XmlLog check skips moves made while nothing is loaded yet.
				if (logBindingSource.Current != null && XmlLog != null)
				{
					_fullLogControl.DisplayData(XmlLog, (int)logBindingSource.Current, LogViewerControl.totalRecords, LogViewerControl.pageSize, true);
				}
			}
			catch (System.Exception ex)
			{
				ErrorHandler.HandleException(ex, "Fail to handle log event pagenation.");
			}
		}

		/// <summary>
		/// Search event page change.
		/// </summary>
		void logSearchBindingSource_CurrentChanged(object sender, EventArgs e)
		{
			try
			{
				if (searchElements != null && logSearchBindingSource.Current != null)
				{
					// The total is counted from searchElements itself, which after a search equals
					// serachTotalRecords.
					_searchResultsLogControl.DisplayData(searchElements, logSearchBindingSource.Current == null ? 0 : (int)(logSearchBindingSource.Current), searchElements.Elements().Count(), LogViewerControl.searchPageSize, true);
				}
			}
			catch (System.Exception ex)
			{
				ErrorHandler.HandleException(ex, "Fail to handle search log event pagenation.");
			}
		}

		/// <summary>
		/// Initialize search filters.
		/// </summary>
		private void OnControlLoad(object sender, EventArgs e)
		{
			try
			{
				// The filter panel starts collapsed when the control loads.
				_logFilterControl.Collapse = true;
			}
			catch (Exception ex)
			{
				ErrorHandler.HandleException(ex, "Fail to load control");
			}
		}

		/// <summary>
		/// Get latest active log data from server.
		/// </summary>
		private void OnRefreshClicked(object sender, EventArgs e)
		{
			try
			{
				// A null name reloads the active log rather than an archived one.
				RefreshLog(null);
			}
			catch (Exception ex)
			{
				// RefreshLog opens a wait message, and an exception skips its own close, so it is
				// closed here.
				Utilities.CloseWaitMessage();
				ErrorHandler.HandleException(ex, "Fail to refresh data.");
			}
		}

		/// <summary>
		/// Hide search result upon search filter collapse.
		/// </summary>
		void OnFilterCollapsed(object sender, bool collapsed)
		{
			try
			{
				// The splitter below the filter is shown only while the filter is expanded.
				ngSplitter1.Visible = !collapsed;
			}
			catch (Exception ex)
			{

			}
		}

		/// <summary>
		/// Subscribed to criteria changes but does nothing; the filter is read only when Search is
		/// clicked.
		/// </summary>
		private void OnCriteriaChanged(object sender, SearchCriteria sc)
		{
		}

		/// <summary>
		/// Prepare a lambda expression that will represent all condtions in the search filter.
		/// </summary>
		/// <param name="searchString">Free search text</param>
		/// <param name="criterias">Collection of Search filter keys</param>
		/// <returns>Lambda expression</returns>
		private Func<XElement, bool> BuildSearchFilter(string searchString, SearchCriteria[] criterias)
		{
			//Using expression builder to dynamically add condtions during run time.
			var _searchFilter = PredicateBuilder.False<XElement>();

			//Build groupings for "Level" , "Message" and "Extra Info"
			foreach (var cName in new[] { "datetime", "level", "message", "extraInfo" })
			{
				//lambda variables to use within expression.
				var name = cName;
				// Copies made inside the loop, so each lambda captures the name and pattern of its
				// own iteration. The four field groups are ORed onto a false seed: an event passes
				// this part if any of those child elements exists and its value matches the free
				// text.
				var searchPattern = searchString;

				//add condition to expression
				_searchFilter = _searchFilter.Or(e => e.Elements().Any(c => c.Name.ToString().Equals(name, StringComparison.InvariantCultureIgnoreCase))
					&& VBHelpers.Match((e.Elements().Single(c => c.Name.ToString().Equals(name, StringComparison.InvariantCultureIgnoreCase)).Value), searchPattern));
			}

			//Build gropings for individual key value filter conditions.
			foreach (SearchCriteria sc in criterias != null ? criterias : new SearchCriteria[0])
			{
				//lambda variables to use within expression.
				var name = sc.Name;
				// Each criterion is ANDed on. An event lacking that child passes it, and one that
				// has the child must match SelectedValue. So an event whose level matches the text
				// but fails a Level criterion is left out. Single throws if an event has two
				// children of the same name, ignoring case.
				var criteriaPattern = sc.SelectedValue;

				//add condition to expression
				_searchFilter = _searchFilter.And(e => !e.Elements().Any(c => c.Name.ToString().Equals(name, StringComparison.InvariantCultureIgnoreCase))
					|| VBHelpers.Match(e.Elements().Single(c => c.Name.ToString().Equals(name, StringComparison.InvariantCultureIgnoreCase)).Value, criteriaPattern));
			}

			//return compiled lambda expression.
			return _searchFilter.Compile();
		}

		/// <summary>
		/// Perform search and set resutls to elements variable.
		/// </summary>
		/// <param name="xmlLog">Full Log</param>
		/// <param name="searchString">Free search text</param>
		/// <param name="sca">Search criterias</param>
		/// <returns>Search result Xelement</returns>
		private XElement PerformSearch(XElement xmlLog, string searchString, SearchCriteria[] sca)
		{
			// The filter is compiled once and applied to each direct child of the log. Adding
			// elements that already have a parent to the new XElement copies them, so results do
			// not share nodes with XmlLog.
			try
			{
				//Add condtions as per set arguments
				var _searchFilter = BuildSearchFilter(searchString, sca);

				//return filtered log.
				return new XElement("SearchResults", from p in xmlLog.Elements() where _searchFilter(p) select p);
			}
			catch (Exception ex)
			{
				//Throw ecexption upstream.
				throw ex;
			}
		}

		/// <summary>
		/// Performed search with criterias that user selected. If no criterias selected, searc will be performed on freetext key.
		/// </summary>
		private void OnSearchClicked(object sender, SearchCriteria[] sca)
		{
			//Clear any previous search results
			searchElements = null;
			// Reset before the try, so a failed search leaves no stale results or count behind.
			serachTotalRecords = 0;
			
			try
			{
				//If nothing in search result and no criteria elements set, empty search result pane and return.
				if (string.IsNullOrEmpty(_logFilterControl.SearchString) &&
					(sca == null || !sca.Any(sc => !string.IsNullOrEmpty(sc.SelectedValue))))
				{
					// No free text and no criterion with a value: the pane is hidden and
					// collapsed, and the method returns without filtering.
					ngSplitter2.Enabled = false;
					ngSplitter2.Visible = false;
					_searchResultsLogControl.Visible = false;
					_searchResultsLogControl.Collapsed = true;
					return;
				}

				// Closed again after the results are shown, or in the catch below.
				Utilities.ShowWaitMessage("Searching. Please wait...", true);

				//Bind search results Navigator bar
				if (logSearchNavigator == null)
				{
					// The true argument makes the navigator create its standard buttons.
					logSearchNavigator = new BindingNavigator(true);
				}
				logSearchNavigator.Dock = DockStyle.Bottom;
				_searchResultsLogControl.Grid.Controls.Add(logSearchNavigator);
				// Clearing DataSource first makes the offset list bound below replace any previous
				// search's pages.
				logSearchBindingSource.DataSource = null;
				logSearchNavigator.BindingSource = logSearchBindingSource;
				// The handler is detached before it is attached, so it runs once per page change
				// however many searches were done.
				logSearchBindingSource.CurrentChanged -= logSearchBindingSource_CurrentChanged;
				logSearchBindingSource.CurrentChanged += logSearchBindingSource_CurrentChanged;

				//Search.
				var xmlSearch = PerformSearch(XmlLog, _logFilterControl.SearchString, sca);
				
				
				//Find total search results.
				serachTotalRecords = xmlSearch.Elements().Count();
				//Bind paginator with total results so that navigator will contain expected number of items.
				logSearchBindingSource.DataSource = new SearchPageOffsetList();

				//End Bind search results Navigator bar

				//Set search results
				searchElements = xmlSearch;
				//Set as expected
				_searchResultsLogControl.DisplayData(searchElements, logSearchBindingSource.Current == null ? 0 : (int)(logSearchBindingSource.Current), searchElements.Elements().Count(), LogViewerControl.searchPageSize);

				//enable and set visibility to active sub panel
				Utilities.CloseWaitMessage();
				// The pane is shown only after DisplayData has filled the grid, so the height
				// logic below can read its rows.
				ngSplitter2.Enabled = true;
				ngSplitter2.Visible = true;
				_searchResultsLogControl.Visible = true;
				_searchResultsLogControl.Collapsed = false;
				
				//Fix height for 3 rows including column headers.
				int height = _searchResultsLogControl.ToolStrip.Height + _searchResultsLogControl.Grid.ColumnHeadersHeight;
				// The base height is the toolbar plus the column header; with no rows the pane is
				// set to three times that and the grid is disabled.
				if (_searchResultsLogControl.Grid.Rows.Count == 0)
				{
					_searchResultsLogControl.Height = height * 3;
					_searchResultsLogControl.Title = _server.Name + " - No search results found that match criteria";
					_searchResultsLogControl.Grid.ClearSelection();
					_searchResultsLogControl.Grid.Enabled = false;
				}
				else
				{
					_searchResultsLogControl.Title = _server.Name + " - " + "Search Results";
					//fix the search pane height a you can see 10 rows as approximately +5 for 1/2 page.
					var rowHeigh = _searchResultsLogControl.Grid.Rows[0].Height;
					// With fewer than 10 rows, one row is used if the first row is taller than
					// five grid rows, otherwise five rows; with 10 or more, ten rows. Example:
					// base 50, row height 22, 3 rows gives 50 + 110 = 160, and 12 rows gives 50 +
					// 220 = 270.
					_searchResultsLogControl.Height = height + (_searchResultsLogControl.Grid.Rows.Count < 10 ? (rowHeigh > _searchResultsLogControl.Grid.RowHeight * 5 ? rowHeigh : rowHeigh * 5) : rowHeigh * 10);
					_searchResultsLogControl.Grid.Enabled = true;
					_searchResultsLogControl.Grid.Focus();
				}

				
			}
			catch (Exception ex)
			{
				// Nulling the results makes the search paging handler do nothing until the next
				// successful search.
				searchElements = null;
				Utilities.CloseWaitMessage();
				ErrorHandler.HandleException(ex, "Fail to handle search event.");
			}
		}

		/// <summary>
		/// Clear search results upon closing search results panel.
		/// </summary>
		void OnSearchResultsClosed(object sender, EventArgs e)
		{
			try
			{
				// Hides the pane only; searchElements keeps the last results.
				_searchResultsLogControl.Visible = false;
				ngSplitter2.Visible = false;
			}
			catch (Exception ex)
			{
				ErrorHandler.HandleException(ex, "Fail to handle search results closed event.");
			}
		}

		/// <summary>
		/// Subscribed to the full log's close event but does nothing.
		/// </summary>
		void OnFullLogClosed(object sender, EventArgs e)
		{

		}

		/// <summary>
		/// Collapse search results upon clicking on "collapse" link.
		/// </summary>
		void OnSearchResultsCollapsed(object sender, bool collapsed)
		{
			try
			{
				// The bottom splitter can only be dragged while the search pane is expanded.
				ngSplitter2.Enabled = !collapsed;
			}
			catch (Exception ex)
			{
				ErrorHandler.HandleException(ex, "Fail to handle search results collapse event.");
			}
		}

		/// <summary>
		/// Collapse Full Log Viewer upon clicking on "collapse" link.
		/// </summary>
		void OnFullLogCollapsed(object sender, bool collapsed)
		{
			try
			{
				// The full log's collapse toggles the same bottom splitter as the search pane
				// does.
				ngSplitter2.Enabled = !collapsed;
			}
			catch (Exception ex)
			{
				ErrorHandler.HandleException(ex, "Fail to handle log collapse event.");
			}
		}

		/// <summary>
		/// Collapse and expand on double clicking search results header.
		/// </summary>
		void OnLogResultsControlHeaderDoubleClicked(object sender, EventArgs e)
		{
			try
			{
				// Only the search results header toggles collapse; double clicks from other
				// senders are ignored.
				if (sender.Equals(_searchResultsLogControl))
				{
					_searchResultsLogControl.Collapsed = !_searchResultsLogControl.Collapsed;
				}
			}
			catch (Exception ex)
			{

			}
		}

		/// <summary>
		/// Show archived logs.
		/// </summary>
		void OnArchivedLogsClick(object sender, EventArgs e)
		{
			try
			{
				// The using block disposes the dialog whichever way it closes.
				using (ArchivedLogListForm frm = new ArchivedLogListForm())
				{

					frm.Server = Server;
					// Only an OK result reloads, with the log the dialog chose; cancelling keeps
					// the current log.
					if (frm.ShowDialog(this) == DialogResult.OK)
					{
						RefreshLog(frm.LogName);
					}
				}
			}
			catch (Exception ex)
			{
				Utilities.CloseWaitMessage();
				ErrorHandler.HandleException(ex, "Failed to show archived logs list.");
			}
		}

		/// <summary>
		/// Make sure that search results height is intact on resizing parent panel.
		/// </summary>
		private void OnLogPanelResized(object sender, EventArgs e)
		{
			try
			{
				// Keeps the search pane at a third of the panel while it is visible and expanded.
				AdjustMainSplitter();
			}
			catch (Exception ex)
			{

			}
		}
		#endregion

		#region Log Search Result
		/// <summary>
		/// Search results.
		/// </summary>
		private XElement searchElements { get; set; }
		#endregion 
		#region Helpers
		/// <summary>
		/// Resize Search results
		/// </summary>
		public void AdjustMainSplitter()
		{
			// Example: a panel 451 pixels high gives a 150-pixel search pane. A hidden or
			// collapsed pane keeps its height.
			if (_searchResultsLogControl.Visible && !_searchResultsLogControl.Collapsed)
			{
				_searchResultsLogControl.Height = _mainLogPanel.Height / 3;
			}

		}

		#endregion
		
		#region Main log
		/// <summary>
		/// Display data.
		/// </summary>
		private void DisplayData()
		{
			// A null name means the active log.
			DisplayData(null);
		}

		/// <summary>
		/// Load Log and initialize Paginator.
		/// </summary>
		/// <param name="logName">Log name - optional</param>
		private void DisplayData(String logName)
		{
			try
			{
				// Without a server nothing loads. An archived log's title shows the text after its
				// last backslash, so "C:\logs\a.xml" shows "a.xml". A name without a backslash is
				// shown whole, since LastIndexOf returns -1 and -1 + 1 is 0.
				if (_server == null)
					return;

				//Get logs
				if (String.IsNullOrEmpty(logName))
				{
					//Set header
					_fullLogControl.Title = _server.Name + " - " + "Active Log";
				}
				else
				{
					//Set header
					_fullLogControl.Title = _server.Name + " - " + logName.Substring(logName.LastIndexOf("\\") + 1);
				}

				_searchResultsLogControl.Title = _server.Name + " - " + "Search Results";

				// Fetches only when nothing is cached, so page moves redraw from memory. A log
				// with no elements is fetched again on every call.
				if (XmlLog == null || !XmlLog.HasElements)
				{
					XElement xmlLog;
					// Both branches differ only in which log is requested. totalRecords is set
					// before the new PageOffsetList is bound, because binding reads it to build
					// the offsets.
					if (String.IsNullOrEmpty(logName))
					{
						//get active log
						xmlLog = _server.Log().Data; 
						//Get total number of records
						totalRecords = xmlLog.Elements().Count();

						//# Start Bind Paginator
						//clear page set from previous log
						logBindingSource.DataSource = null;
						//bind current log
						logBindingSource.DataSource = new PageOffsetList();
						//# End Bind Paginator
					}
					else 
					{
						//get specified log
						xmlLog = _server.Log(logName).Data;

						//Get total number of records
						totalRecords = xmlLog.Elements().Count();
						
						//# Start Bind Paginator
						//clear page set from previous log
						logBindingSource.DataSource = null;
						//bind current log
						logBindingSource.DataSource =new PageOffsetList();
						//# End Bind Paginator
					}
				    
					//Set index
					var maxCount = 0;
					// Keeps only "event" children and adds an "index" child to each, numbered from
					// 0 in document order. The Select runs while the constructor enumerates it, so
					// maxCount rises once per event. The fetched elements themselves are changed
					// before they are copied in.
					XmlLog = new XElement("logfile",
						xmlLog.Elements("event").Select(e => {
																	e.Add(new XElement("index", maxCount++)); 
																	return e;
															 }));
				}

				// Current is null when the offset list is empty, as with zero records, so the grid
				// starts at offset 0.
				_fullLogControl.DisplayData(XmlLog, logBindingSource.Current == null ? 0 : (int)logBindingSource.Current, LogViewerControl.totalRecords, LogViewerControl.pageSize);
			}
			catch (Exception ex)
			{
				// A service fault whose detail names FileNotFoundException or
				// DirectoryNotFoundException is swallowed and shows nothing. Any other failure is
				// wrapped and rethrown to the caller's handler.
				bool showError = true;
				if (ex is FaultException &&	ex is FaultException<ExceptionDetail> && (ex as FaultException<ExceptionDetail>).Detail != null)
				{
					if ((ex as FaultException<ExceptionDetail>).Detail.Type == typeof(System.IO.FileNotFoundException).FullName
						|| (ex as FaultException<ExceptionDetail>).Detail.Type == typeof(System.IO.DirectoryNotFoundException).FullName)
					{
						showError = false;//if file/directory does not ecist then no series logs available.
					}
				}
				
				if (showError)
					throw new Exception("Failed to display log information.", ex);
			}
		}

		/// <summary>
		/// Reload log data - empty data before get new data instead of overwriting data
		/// </summary>
		/// <param name="logName">Log name - optional log name</param>
		private void RefreshLog(String logName)
		{
			// If DisplayData throws, this wait message stays open; both callers close it in their
			// catch blocks.
			Utilities.ShowWaitMessage("Refreshing. Please Wait...", true);
			// Nulling the cache forces DisplayData to fetch and re-index the log.
			XmlLog = null;
			DisplayData(logName);
			// Search results from the previous log are cleared and their pane hidden after the new
			// log loads.
			_searchResultsLogControl.ClearAll();
			_searchResultsLogControl.Visible = false;
			Utilities.CloseWaitMessage();
		}
		#endregion

		#region Control Properties
		/// <summary>
		/// Setting a server immediately loads its active log; the getter is private.
		/// </summary>
		public Server Server
		{
			private get
			{
				return _server;
			}
			set
			{
				_server = value;
				DisplayData();
			}
		}

		/// <summary>
		/// Write-only; sets the header title label.
		/// </summary>
		public string Title
		{
			set
			{
				_titleLabel.Text = value;
			}
		}

		/// <summary>
		/// Write-only; sets the header message label.
		/// </summary>
		public string Message
		{
			set
			{
				_messageLabel.Text = value;
			}
		}
		#endregion
		
		#region Navigator
		//Page numbers of current log events.
		private class PageOffsetList : System.ComponentModel.IListSource
		{
			/// <summary>
			/// Never set, so it stays false and binding treats GetList as a flat list of offsets.
			/// </summary>
			public bool ContainsListCollection { get; protected set; }

			public System.Collections.IList GetList()
			{
				System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();

				// Yields one start offset per page. With 95 records and pageSize 40 this gives 0,
				// 40, 80, so three pages; zero records gives an empty list.
				for(int i = 0; i < LogViewerControl.totalRecords; i+=LogViewerControl.pageSize)
					list.Add(i);
				
				return list;
			}
		}

		//Page numbers of search results
		private class SearchPageOffsetList : System.ComponentModel.IListSource
		{
			public bool ContainsListCollection { get; protected set; }

			public System.Collections.IList GetList()
			{
				System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();

				// Same scheme for search results. For example, 23 results with page size 10 give
				// 0, 10, 20.
				for (int i = 0; i < LogViewerControl.serachTotalRecords; i += LogViewerControl.searchPageSize)
					list.Add(i);

				return list;
			}
		}
		#endregion
		
		#region Cleanup
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing )
		{
			// Only managed disposal releases the designer container and the components it owns,
			// including both binding sources.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion
		
		#region - Component Designer generated code -
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LogViewerControl));
			this._mainLogPanel = new GalraNo.Controls.WinForms.Panels.GradientPanel();
			this.LogNavigator = new System.Windows.Forms.BindingNavigator(this.components);
			this.bindingNavigatorAddNewItem = new System.Windows.Forms.ToolStripButton();
			this.bindingNavigatorCountItem = new System.Windows.Forms.ToolStripLabel();
			this.bindingNavigatorDeleteItem = new System.Windows.Forms.ToolStripButton();
			this.bindingNavigatorMoveFirstItem = new System.Windows.Forms.ToolStripButton();
			this.bindingNavigatorMovePreviousItem = new System.Windows.Forms.ToolStripButton();
			this.bindingNavigatorSeparator = new System.Windows.Forms.ToolStripSeparator();
			this.bindingNavigatorPositionItem = new System.Windows.Forms.ToolStripTextBox();
			this.bindingNavigatorSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.bindingNavigatorMoveNextItem = new System.Windows.Forms.ToolStripButton();
			this.bindingNavigatorMoveLastItem = new System.Windows.Forms.ToolStripButton();
			this.bindingNavigatorSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this._fullLogControl = new GalraNo.ServiceManager.Console.LogViewer.LogResultsControl();
			this.ngSplitter2 = new GalraNo.Controls.WinForms.Splitter.NGSplitter();
			this.ngSplitter1 = new GalraNo.Controls.WinForms.Splitter.NGSplitter();
			this._logFilterControl = new GalraNo.ServiceManager.Console.Controls.LogFilterControl();
			this._searchResultsLogControl = new GalraNo.ServiceManager.Console.LogViewer.LogResultsControl();
			this.gradientLabel1 = new GalraNo.Controls.WinForms.Labels.GradientLabel();
			this.gradientPanel1 = new GalraNo.Controls.WinForms.Panels.GradientPanel();
			this._messageLabel = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this._titleLabel = new System.Windows.Forms.Label();
			this.logBindingSource = new System.Windows.Forms.BindingSource(this.components);
			this.logSearchBindingSource = new System.Windows.Forms.BindingSource(this.components);
			this._mainLogPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.LogNavigator)).BeginInit();
			this.LogNavigator.SuspendLayout();
			this.gradientPanel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.logBindingSource)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.logSearchBindingSource)).BeginInit();
			this.SuspendLayout();
			// 
			// _mainLogPanel
			// 
			this._mainLogPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._mainLogPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._mainLogPanel.ColorBegin = System.Drawing.Color.White;
			this._mainLogPanel.ColorEnd = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(211)))), ((int)(((byte)(243)))));
			this._mainLogPanel.Controls.Add(this.LogNavigator);
			this._mainLogPanel.Controls.Add(this._fullLogControl);
			this._mainLogPanel.Controls.Add(this.ngSplitter2);
			this._mainLogPanel.Controls.Add(this.ngSplitter1);
			this._mainLogPanel.Controls.Add(this._logFilterControl);
			this._mainLogPanel.Controls.Add(this._searchResultsLogControl);
			this._mainLogPanel.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this._mainLogPanel.Location = new System.Drawing.Point(0, 70);
			this._mainLogPanel.MatchParentSize = false;
			this._mainLogPanel.Name = "_mainLogPanel";
			this._mainLogPanel.NGBorderBeginColor = System.Drawing.Color.Black;
			this._mainLogPanel.NGBorderWidth = 1;
			this._mainLogPanel.RoundedEdgeRadius = 0;
			this._mainLogPanel.Size = new System.Drawing.Size(546, 451);
			this._mainLogPanel.SpectRelIntensities = "0.0, 0.4, 0.5, 0.6, 1.0";
			this._mainLogPanel.SpectRelPositions = "0.0, 0.4, 0.5, 0.6, 1.0";
			this._mainLogPanel.TabIndex = 21;
			this._mainLogPanel.SizeChanged += new System.EventHandler(this.OnLogPanelResized);
			// 
			// LogNavigator
			// 
			this.LogNavigator.AddNewItem = this.bindingNavigatorAddNewItem;
			this.LogNavigator.CountItem = this.bindingNavigatorCountItem;
			this.LogNavigator.DeleteItem = this.bindingNavigatorDeleteItem;
			this.LogNavigator.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.LogNavigator.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.bindingNavigatorMoveFirstItem,
            this.bindingNavigatorMovePreviousItem,
            this.bindingNavigatorSeparator,
            this.bindingNavigatorPositionItem,
            this.bindingNavigatorCountItem,
            this.bindingNavigatorSeparator1,
            this.bindingNavigatorMoveNextItem,
            this.bindingNavigatorMoveLastItem,
            this.bindingNavigatorSeparator2,
            this.bindingNavigatorAddNewItem,
            this.bindingNavigatorDeleteItem});
			this.LogNavigator.Location = new System.Drawing.Point(0, 347);
			this.LogNavigator.MoveFirstItem = this.bindingNavigatorMoveFirstItem;
			this.LogNavigator.MoveLastItem = this.bindingNavigatorMoveLastItem;
			this.LogNavigator.MoveNextItem = this.bindingNavigatorMoveNextItem;
			this.LogNavigator.MovePreviousItem = this.bindingNavigatorMovePreviousItem;
			this.LogNavigator.Name = "LogNavigator";
			this.LogNavigator.PositionItem = this.bindingNavigatorPositionItem;
			this.LogNavigator.Size = new System.Drawing.Size(544, 25);
			this.LogNavigator.TabIndex = 27;
			this.LogNavigator.Text = "LogNavigator1";
			// 
			// bindingNavigatorAddNewItem
			// 
			this.bindingNavigatorAddNewItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.bindingNavigatorAddNewItem.Image = ((System.Drawing.Image)(resources.GetObject("bindingNavigatorAddNewItem.Image")));
			this.bindingNavigatorAddNewItem.Name = "bindingNavigatorAddNewItem";
			this.bindingNavigatorAddNewItem.RightToLeftAutoMirrorImage = true;
			this.bindingNavigatorAddNewItem.Size = new System.Drawing.Size(23, 22);
			this.bindingNavigatorAddNewItem.Text = "Add new";
			// 
			// bindingNavigatorCountItem
			// 
			this.bindingNavigatorCountItem.Name = "bindingNavigatorCountItem";
			this.bindingNavigatorCountItem.Size = new System.Drawing.Size(35, 22);
			this.bindingNavigatorCountItem.Text = "of {0}";
			this.bindingNavigatorCountItem.ToolTipText = "Total number of items";
			// 
			// bindingNavigatorDeleteItem
			// 
			this.bindingNavigatorDeleteItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.bindingNavigatorDeleteItem.Image = ((System.Drawing.Image)(resources.GetObject("bindingNavigatorDeleteItem.Image")));
			this.bindingNavigatorDeleteItem.Name = "bindingNavigatorDeleteItem";
			this.bindingNavigatorDeleteItem.RightToLeftAutoMirrorImage = true;
			this.bindingNavigatorDeleteItem.Size = new System.Drawing.Size(23, 22);
			this.bindingNavigatorDeleteItem.Text = "Delete";
			// 
			// bindingNavigatorMoveFirstItem
			// 
			this.bindingNavigatorMoveFirstItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.bindingNavigatorMoveFirstItem.Image = ((System.Drawing.Image)(resources.GetObject("bindingNavigatorMoveFirstItem.Image")));
			this.bindingNavigatorMoveFirstItem.Name = "bindingNavigatorMoveFirstItem";
			this.bindingNavigatorMoveFirstItem.RightToLeftAutoMirrorImage = true;
			this.bindingNavigatorMoveFirstItem.Size = new System.Drawing.Size(23, 22);
			this.bindingNavigatorMoveFirstItem.Text = "Move first";
			// 
			// bindingNavigatorMovePreviousItem
			// 
			this.bindingNavigatorMovePreviousItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.bindingNavigatorMovePreviousItem.Image = ((System.Drawing.Image)(resources.GetObject("bindingNavigatorMovePreviousItem.Image")));
			this.bindingNavigatorMovePreviousItem.Name = "bindingNavigatorMovePreviousItem";
			this.bindingNavigatorMovePreviousItem.RightToLeftAutoMirrorImage = true;
			this.bindingNavigatorMovePreviousItem.Size = new System.Drawing.Size(23, 22);
			this.bindingNavigatorMovePreviousItem.Text = "Move previous";
			// 
			// bindingNavigatorSeparator
			// 
			this.bindingNavigatorSeparator.Name = "bindingNavigatorSeparator";
			this.bindingNavigatorSeparator.Size = new System.Drawing.Size(6, 25);
			// 
			// bindingNavigatorPositionItem
			// 
			this.bindingNavigatorPositionItem.AccessibleName = "Position";
			this.bindingNavigatorPositionItem.AutoSize = false;
			this.bindingNavigatorPositionItem.Name = "bindingNavigatorPositionItem";
			this.bindingNavigatorPositionItem.Size = new System.Drawing.Size(50, 23);
			this.bindingNavigatorPositionItem.Text = "0";
			this.bindingNavigatorPositionItem.ToolTipText = "Current position";
			// 
			// bindingNavigatorSeparator1
			// 
			this.bindingNavigatorSeparator1.Name = "bindingNavigatorSeparator1";
			this.bindingNavigatorSeparator1.Size = new System.Drawing.Size(6, 25);
			// 
			// bindingNavigatorMoveNextItem
			// 
			this.bindingNavigatorMoveNextItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.bindingNavigatorMoveNextItem.Image = ((System.Drawing.Image)(resources.GetObject("bindingNavigatorMoveNextItem.Image")));
			this.bindingNavigatorMoveNextItem.Name = "bindingNavigatorMoveNextItem";
			this.bindingNavigatorMoveNextItem.RightToLeftAutoMirrorImage = true;
			this.bindingNavigatorMoveNextItem.Size = new System.Drawing.Size(23, 22);
			this.bindingNavigatorMoveNextItem.Text = "Move next";
			// 
			// bindingNavigatorMoveLastItem
			// 
			this.bindingNavigatorMoveLastItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.bindingNavigatorMoveLastItem.Image = ((System.Drawing.Image)(resources.GetObject("bindingNavigatorMoveLastItem.Image")));
			this.bindingNavigatorMoveLastItem.Name = "bindingNavigatorMoveLastItem";
			this.bindingNavigatorMoveLastItem.RightToLeftAutoMirrorImage = true;
			this.bindingNavigatorMoveLastItem.Size = new System.Drawing.Size(23, 22);
			this.bindingNavigatorMoveLastItem.Text = "Move last";
			// 
			// bindingNavigatorSeparator2
			// 
			this.bindingNavigatorSeparator2.Name = "bindingNavigatorSeparator2";
			this.bindingNavigatorSeparator2.Size = new System.Drawing.Size(6, 25);
			// 
			// _fullLogControl
			// 
			this._fullLogControl.Collapsed = false;
			this._fullLogControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this._fullLogControl.FullView = null;
			this._fullLogControl.Location = new System.Drawing.Point(0, 101);
			this._fullLogControl.Name = "_fullLogControl";
			this._fullLogControl.ShowCloseButton = false;
			this._fullLogControl.ShowCollapseButton = false;
			this._fullLogControl.Size = new System.Drawing.Size(544, 271);
			this._fullLogControl.TabIndex = 26;
			this._fullLogControl.Title = "Results";
			this._fullLogControl.CloseEvent += new GalraNo.ServiceManager.Console.LogViewer.LogResultsControl.CloseEventHandler(this.OnFullLogClosed);
			this._fullLogControl.CollapseClicked += new GalraNo.ServiceManager.Console.LogViewer.LogResultsControl.CollapseEventHandler(this.OnFullLogCollapsed);
			// 
			// ngSplitter2
			// 
			this.ngSplitter2.BackColor = System.Drawing.Color.Silver;
			this.ngSplitter2.ColorBegin = System.Drawing.Color.Black;
			this.ngSplitter2.ColorEnd = System.Drawing.SystemColors.GradientInactiveCaption;
			this.ngSplitter2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.ngSplitter2.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.ngSplitter2.HotTrackBackColor = System.Drawing.Color.Empty;
			this.ngSplitter2.HotTrackBorderColor = System.Drawing.Color.Black;
			this.ngSplitter2.HotTrackBorderSize = 1;
			this.ngSplitter2.HotTrackColorBegin = System.Drawing.SystemColors.Highlight;
			this.ngSplitter2.HotTrackColorEnd = System.Drawing.SystemColors.Highlight;
			this.ngSplitter2.Location = new System.Drawing.Point(0, 372);
			this.ngSplitter2.MatchParentSize = false;
			this.ngSplitter2.MinExtra = 75;
			this.ngSplitter2.MinSize = 75;
			this.ngSplitter2.Name = "ngSplitter2";
			this.ngSplitter2.NGBorderBeginColor = System.Drawing.Color.Black;
			this.ngSplitter2.NGBorderWidth = 1;
			this.ngSplitter2.ReadOnly = false;
			this.ngSplitter2.RoundedEdgeRadius = 0;
			this.ngSplitter2.Size = new System.Drawing.Size(544, 5);
			this.ngSplitter2.SpectRelIntensities = "0.0, 0.4, 0.5, 0.6, 1.0";
			this.ngSplitter2.SpectRelPositions = "0.0, 0.4, 0.5, 0.6, 1.0";
			this.ngSplitter2.TabIndex = 24;
			this.ngSplitter2.TabStop = false;
			// 
			// ngSplitter1
			// 
			this.ngSplitter1.BackColor = System.Drawing.Color.White;
			this.ngSplitter1.ColorBegin = System.Drawing.Color.Black;
			this.ngSplitter1.ColorEnd = System.Drawing.SystemColors.GradientInactiveCaption;
			this.ngSplitter1.Dock = System.Windows.Forms.DockStyle.Top;
			this.ngSplitter1.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.ngSplitter1.HotTrackBackColor = System.Drawing.Color.Empty;
			this.ngSplitter1.HotTrackBorderColor = System.Drawing.Color.Black;
			this.ngSplitter1.HotTrackBorderSize = 1;
			this.ngSplitter1.HotTrackColorBegin = System.Drawing.SystemColors.Highlight;
			this.ngSplitter1.HotTrackColorEnd = System.Drawing.SystemColors.Highlight;
			this.ngSplitter1.Location = new System.Drawing.Point(0, 96);
			this.ngSplitter1.MatchParentSize = false;
			this.ngSplitter1.MinExtra = 200;
			this.ngSplitter1.MinSize = 100;
			this.ngSplitter1.Name = "ngSplitter1";
			this.ngSplitter1.NGBorderBeginColor = System.Drawing.Color.Black;
			this.ngSplitter1.NGBorderWidth = 1;
			this.ngSplitter1.ReadOnly = false;
			this.ngSplitter1.RoundedEdgeRadius = 0;
			this.ngSplitter1.Size = new System.Drawing.Size(544, 5);
			this.ngSplitter1.SpectRelIntensities = "0.0, 0.4, 0.5, 0.6, 1.0";
			this.ngSplitter1.SpectRelPositions = "0.0, 0.4, 0.5, 0.6, 1.0";
			this.ngSplitter1.TabIndex = 22;
			this.ngSplitter1.TabStop = false;
			// 
			// _logFilterControl
			// 
			this._logFilterControl.BackColor = System.Drawing.Color.Transparent;
			this._logFilterControl.Collapse = false;
			this._logFilterControl.Dock = System.Windows.Forms.DockStyle.Top;
			this._logFilterControl.Location = new System.Drawing.Point(0, 0);
			this._logFilterControl.Name = "_logFilterControl";
			this._logFilterControl.SearchString = "";
			this._logFilterControl.Size = new System.Drawing.Size(544, 96);
			this._logFilterControl.TabIndex = 21;
			this._logFilterControl.CollapseEvent += new GalraNo.ServiceManager.Console.Controls.LogFilterControl.CollapseEventHandler(this.OnFilterCollapsed);
			this._logFilterControl.SearchClickedEvent += new GalraNo.ServiceManager.Console.Controls.LogFilterControl.SearchClickedEventHandler(this.OnSearchClicked);
			this._logFilterControl.CriteriaChangedEvent += new GalraNo.ServiceManager.Console.Controls.LogFilterControl.CriteriaChangedEventHandler(this.OnCriteriaChanged);
			// 
			// _searchResultsLogControl
			// 
			this._searchResultsLogControl.Collapsed = false;
			this._searchResultsLogControl.Dock = System.Windows.Forms.DockStyle.Bottom;
			this._searchResultsLogControl.FullView = null;
			this._searchResultsLogControl.Location = new System.Drawing.Point(0, 377);
			this._searchResultsLogControl.Name = "_searchResultsLogControl";
			this._searchResultsLogControl.ShowCloseButton = true;
			this._searchResultsLogControl.ShowCollapseButton = true;
			this._searchResultsLogControl.Size = new System.Drawing.Size(544, 72);
			this._searchResultsLogControl.TabIndex = 25;
			this._searchResultsLogControl.Title = "Results";
			this._searchResultsLogControl.CloseEvent += new GalraNo.ServiceManager.Console.LogViewer.LogResultsControl.CloseEventHandler(this.OnSearchResultsClosed);
			this._searchResultsLogControl.CollapseClicked += new GalraNo.ServiceManager.Console.LogViewer.LogResultsControl.CollapseEventHandler(this.OnSearchResultsCollapsed);
			this._searchResultsLogControl.ToolStripDoubleClicked += new GalraNo.ServiceManager.Console.LogViewer.LogResultsControl.ToolStripDoubleClickedEventHandler(this.OnLogResultsControlHeaderDoubleClicked);
			// 
			// gradientLabel1
			// 
			this.gradientLabel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.gradientLabel1.ColorBegin = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(211)))), ((int)(((byte)(243)))));
			this.gradientLabel1.ColorEnd = System.Drawing.Color.Black;
			this.gradientLabel1.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.gradientLabel1.Location = new System.Drawing.Point(0, 66);
			this.gradientLabel1.MatchParentSize = false;
			this.gradientLabel1.Name = "gradientLabel1";
			this.gradientLabel1.NGBorderBeginColor = System.Drawing.Color.Black;
			this.gradientLabel1.NGBorderWidth = 1;
			this.gradientLabel1.RoundedEdgeRadius = 0;
			this.gradientLabel1.Size = new System.Drawing.Size(546, 3);
			this.gradientLabel1.SpectRelIntensities = "0.0, 0.4, 0.5, 0.6, 1.0";
			this.gradientLabel1.SpectRelPositions = "0.0, 0.4, 0.5, 0.6, 1.0";
			this.gradientLabel1.SpectrumCentering = GalraNo.Controls.WinForms.Drawing.SpectrumTypes.Spectrum_Gradient_Vertical_Mirrored;
			this.gradientLabel1.TabIndex = 22;
			this.gradientLabel1.WordWrap = true;
			// 
			// gradientPanel1
			// 
			this.gradientPanel1.ColorBegin = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(211)))), ((int)(((byte)(243)))));
			this.gradientPanel1.ColorEnd = System.Drawing.Color.White;
			this.gradientPanel1.Controls.Add(this._messageLabel);
			this.gradientPanel1.Controls.Add(this.pictureBox1);
			this.gradientPanel1.Controls.Add(this._titleLabel);
			this.gradientPanel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.gradientPanel1.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.gradientPanel1.Location = new System.Drawing.Point(0, 0);
			this.gradientPanel1.MatchParentSize = false;
			this.gradientPanel1.Name = "gradientPanel1";
			this.gradientPanel1.NGBorderBeginColor = System.Drawing.Color.Black;
			this.gradientPanel1.NGBorderWidth = 1;
			this.gradientPanel1.RoundedEdgeRadius = 0;
			this.gradientPanel1.Size = new System.Drawing.Size(546, 69);
			this.gradientPanel1.SpectRelIntensities = "0.0, 0.4, 0.5, 0.6, 1.0";
			this.gradientPanel1.SpectRelPositions = "0.0, 0.4, 0.5, 0.6, 1.0";
			this.gradientPanel1.TabIndex = 23;
			// 
			// _messageLabel
			// 
			this._messageLabel.AutoSize = true;
			this._messageLabel.BackColor = System.Drawing.Color.Transparent;
			this._messageLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this._messageLabel.Location = new System.Drawing.Point(67, 40);
			this._messageLabel.Name = "_messageLabel";
			this._messageLabel.Size = new System.Drawing.Size(45, 16);
			this._messageLabel.TabIndex = 22;
			this._messageLabel.Text = "label1";
			// 
			// pictureBox1
			// 
			this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
			this.pictureBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.pictureBox1.Image = global::GalraNo.ServiceManager.Console.Properties.Resources.configuration;
			this.pictureBox1.Location = new System.Drawing.Point(6, 9);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(52, 49);
			this.pictureBox1.TabIndex = 21;
			this.pictureBox1.TabStop = false;
			// 
			// _titleLabel
			// 
			this._titleLabel.AutoSize = true;
			this._titleLabel.BackColor = System.Drawing.Color.Transparent;
			this._titleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 20.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this._titleLabel.Location = new System.Drawing.Point(64, 9);
			this._titleLabel.Name = "_titleLabel";
			this._titleLabel.Size = new System.Drawing.Size(234, 31);
			this._titleLabel.TabIndex = 20;
			this._titleLabel.Text = "Audit Log Viewer";
			// 
			// LogViewerControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.gradientLabel1);
			this.Controls.Add(this._mainLogPanel);
			this.Controls.Add(this.gradientPanel1);
			this.Name = "LogViewerControl";
			this.Size = new System.Drawing.Size(546, 520);
			this.Load += new System.EventHandler(this.OnControlLoad);
			this._mainLogPanel.ResumeLayout(false);
			this._mainLogPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.LogNavigator)).EndInit();
			this.LogNavigator.ResumeLayout(false);
			this.LogNavigator.PerformLayout();
			this.gradientPanel1.ResumeLayout(false);
			this.gradientPanel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.logBindingSource)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.logSearchBindingSource)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region Fields
		/// <summary>
		/// Backing field for Server. DisplayData does nothing while it is null.
		/// </summary>
		private GalraNo.ServiceManager.BL.Console.Discovery.Server _server;
		private System.ComponentModel.IContainer components;
		private GalraNo.Controls.WinForms.Panels.GradientPanel _mainLogPanel;
		private GalraNo.Controls.WinForms.Splitter.NGSplitter ngSplitter1;
		private GalraNo.ServiceManager.Console.Controls.LogFilterControl _logFilterControl;
		private GalraNo.Controls.WinForms.Splitter.NGSplitter ngSplitter2;
		private GalraNo.ServiceManager.Console.LogViewer.LogResultsControl _searchResultsLogControl;
		private GalraNo.ServiceManager.Console.LogViewer.LogResultsControl _fullLogControl;
		private GalraNo.Controls.WinForms.Labels.GradientLabel gradientLabel1;
		private GalraNo.Controls.WinForms.Panels.GradientPanel gradientPanel1;
		private System.Windows.Forms.Label _messageLabel;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label _titleLabel;
		private System.Windows.Forms.ToolStripSeparator bindingNavigatorSeparator2;
		private System.Windows.Forms.ToolStripButton bindingNavigatorMoveLastItem;
		private System.Windows.Forms.ToolStripButton bindingNavigatorMoveNextItem;
		private System.Windows.Forms.ToolStripSeparator bindingNavigatorSeparator1;
		private System.Windows.Forms.ToolStripTextBox bindingNavigatorPositionItem;
		private System.Windows.Forms.ToolStripSeparator bindingNavigatorSeparator;
		private System.Windows.Forms.ToolStripButton bindingNavigatorMovePreviousItem;
		private System.Windows.Forms.ToolStripButton bindingNavigatorMoveFirstItem;
		private System.Windows.Forms.ToolStripButton bindingNavigatorDeleteItem;
		private System.Windows.Forms.ToolStripLabel bindingNavigatorCountItem;
		private System.Windows.Forms.ToolStripButton bindingNavigatorAddNewItem;
		private System.Windows.Forms.BindingNavigator LogNavigator;
		/// <summary>
		/// Paging source for search results; its items come from SearchPageOffsetList.
		/// </summary>
		private BindingSource logSearchBindingSource;
		/// <summary>
		/// Paging source for the full log; its items come from PageOffsetList.
		/// </summary>
		private BindingSource logBindingSource;
		#endregion

		
	}
}
