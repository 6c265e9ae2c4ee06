/*
 * Lets the user pick search criteria from a pool of registered ones, shows each pick as a
 * FilterCriteriaControl in a flow layout, and raises SearchClickedEvent with those criteria when
 * the search label, the search picture box or the Return key is used. Two name-keyed sorted lists
 * are the shared state: one holds everything registered through AddSearchCriteria, the other
 * mirrors what the flow layout currently shows. Collapse shrinks the control to the search panel's
 * height and hides the criteria area. Expanding restores the remembered height and, if nothing is
 * shown yet, adds criteria from the registered pool, so criteria should be registered before
 * expanding.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using GalraNo.ServiceManager.Console.Common;
using GalraNo.ServiceManager.Plugin.Framework;
using GalraNo.ServiceManager.Console.Properties;

namespace GalraNo.ServiceManager.Console.Controls
{
    /// <summary>
    /// LogFilterControl
    /// </summary>
    public partial class LogFilterControl : System.Windows.Forms.UserControl
    {
        #region Delegate and events

        public delegate void CollapseEventHandler(object sender, bool collapsed);
        public event CollapseEventHandler CollapseEvent;

        public delegate void SearchClickedEventHandler(object sender, SearchCriteria[] sca);
        public event SearchClickedEventHandler SearchClickedEvent;

        public delegate void CriteriaChangedEventHandler(object sender, SearchCriteria sc);
        public event CriteriaChangedEventHandler CriteriaChangedEvent;
        #endregion
        
        #region Private data members

        /// <summary>
        /// Starts as the designer size (585x80) and is overwritten each time Collapse is set to
        /// true, so expanding restores the height from just before the last collapse.
        /// </summary>
        private Size _expandedSize = Size.Empty;
        /// <summary>
        /// Every criteria ever registered, keyed and sorted by name; the Add Criteria menu and the
        /// initial view both follow this order.
        /// </summary>
        private SortedList<string, SearchCriteria> _allSearchCriteria = new SortedList<string, SearchCriteria>();
        /// <summary>
        /// Kept in step with the flow layout: AddCriteriaToControl adds to both, and
        /// OnCriteriaClosed removes from both, which makes a closed criteria selectable again.
        /// </summary>
        private SortedList<string, SearchCriteria> _selectedSearchCriteria = new SortedList<string, SearchCriteria>();

        #endregion

        #region Constructors and initialization

        public LogFilterControl( )
        {
            InitializeComponent();
            _expandedSize = this.Size;
            _searchPictureBox.Image = Resources.search.ToBitmap();

        }
        #endregion
        #region UI Event Handler
        
        private void OnAddCriteriaClicked(object sender, System.EventArgs e)
        {
            try
            {
                // The menu lists only registered criteria that are not already shown; if every one
                // is shown, an empty menu opens.
                ContextMenuStrip cms = new ContextMenuStrip();
                ToolStripMenuItem tsmi;
                foreach (SearchCriteria sc in _allSearchCriteria.Values)
                {
                    if (_selectedSearchCriteria.Keys.Contains(sc.Name))
                        continue;

                    tsmi = new ToolStripMenuItem(sc.Name, null, new EventHandler(OnSearchCriteriaMenuItemClicked));
                    tsmi.Tag = sc;
                    cms.Items.Add(tsmi);
                }
                // Disposal is queued with BeginInvoke rather than done inside Closed, so the strip
                // is still alive while the closing and any item click finish being processed.
                cms.Closed += delegate { this.BeginInvoke(new MethodInvoker(delegate { cms.Dispose(); })); };
                cms.Show(Cursor.Position);
            }
            catch(Exception ex)
            {
                ErrorHandler.HandleException(ex, "Fail to add filter criteria");
            }
        }

        private void OnSearchCriteriaMenuItemClicked(object sender, EventArgs e)
        {
            try
            {
                // The Tag was set to the SearchCriteria when the menu item was built in
                // OnAddCriteriaClicked.
                SearchCriteria newsc = ((ToolStripMenuItem)sender).Tag as SearchCriteria;
                AddCriteriaToControl(newsc);
            }
            catch(Exception ex)
            {
                ErrorHandler.HandleException(ex, "Fail to select a new search criteria.");
            }
        }

        private void OnCriteriaClosed(object sender, System.EventArgs e)
        {
            try
            {
                FilterCriteriaControl closed = sender as FilterCriteriaControl;
                this._criteriaFlowLayoutControl.Controls.Remove(closed);
                // Removing the name here puts the criteria back into the Add Criteria menu.
                _selectedSearchCriteria.Remove(closed.SearchCriteria.Name);
                (sender as Control).Dispose();
            }
            catch(Exception )
            {
                
            }
        }

        private void OnCollapseClicked(object sender, System.EventArgs e)
        {
            try
            {
                
                // The property setter does all the work: resizing, hiding or showing the criteria
                // area, swapping the icon and raising CollapseEvent.
                this.Collapse = !Collapse;
            }
            catch(Exception )
            {
               
            }
        }

        private void OnSearchClicked( object sender, System.EventArgs e )
        {
            try
            {
                // While collapsed, the SearchCriteria property returns null, so subscribers
                // receive a null array rather than the shown criteria.
                if ( SearchClickedEvent != null )
                {
                    SearchClickedEvent( this, this.SearchCriteria );
                }
            }
            catch ( Exception ex )
            {
               ErrorHandler.HandleException(ex, "Fail to search log.");
            }
        }

        private void OnCriteriaScrolled(object sender, System.Windows.Forms.ScrollEventArgs e)
        {
            try
            {
                // Forces a repaint of the whole flow layout after each scroll step.
                _criteriaFlowLayoutControl.Invalidate();
            }
            catch(Exception)
            {

            }
        }

        #endregion    

        #region Private methods

        /// <summary>
        /// Runs only when the flow layout is empty. The loop adds one criteria, then a second, and
        /// breaks once the count exceeds one, so at most the first two registered criteria by name
        /// are shown.
        /// </summary>
        private void DisplayInitialCriteriaView()
        {
            try
            {
                if (_criteriaFlowLayoutControl.Controls.Count > 0)
                    return;
                foreach (SearchCriteria sc in _allSearchCriteria.Values)
                {
                    if (_criteriaFlowLayoutControl.Controls.Count > 1)
                        break;

                    this.AddCriteriaToControl(sc);
                }
            }
            catch(Exception ex)
            {
                throw new System.Exception("Fail to display initial criteria view", ex);
            }
        }

        /// <summary>
        /// Registers a search criteria the user can choose from.
        /// </summary>
        /// <param name="sc"></param>
        public void AddSearchCriteria(SearchCriteria sc)
        {
            try
            {
                // SortedList.Add throws on a duplicate name or a null key; the exception is
                // rethrown wrapped with a message.
                _allSearchCriteria.Add(sc.Name, sc);
            }
            catch (Exception ex)
            {
                throw new System.Exception("Fail to add search criteria", ex);
            }
        }

        private void AddCriteriaToControl(SearchCriteria sc)
        {
            try
            {
                // A criteria already shown is skipped, so each name appears at most once in the
                // flow layout.
                if (_selectedSearchCriteria.Keys.Contains(sc.Name))
                    return;

                FilterCriteriaControl fcc = new FilterCriteriaControl();
                fcc.SearchCriteria = sc;
                fcc.CloseClickedEvent += new GalraNo.ServiceManager.Console.Controls.FilterCriteriaControl.CloseClickedEventHandler(OnCriteriaClosed);
                this._criteriaFlowLayoutControl.Controls.Add(fcc);
                _selectedSearchCriteria.Add(sc.Name, sc);
            }
            catch(Exception ex)
            {
                throw new System.Exception("Fail to add search criteria to control.", ex);
            }
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Null when collapsed; otherwise one entry per FilterCriteriaControl in flow layout order.
        /// The foreach casts every child, which holds because AddCriteriaToControl is the only code
        /// shown adding to the flow layout.
        /// </summary>
        public SearchCriteria[] SearchCriteria
        {
            get
            {
                if (this.Collapse)
                    return null;

                ArrayList arr = new ArrayList();
                foreach(FilterCriteriaControl fcc in _criteriaFlowLayoutControl.Controls)
                {
                    arr.Add(fcc.SearchCriteria);
                }

                return (SearchCriteria[])arr.ToArray(typeof(SearchCriteria));
             
            }
        }

        public string SearchString
        {
            get { return _searchTextBox.Text; }
            set { _searchTextBox.Text = value; }
        }

        public bool Collapse
        {
            // Collapsed is defined purely by height: the control counts as collapsed exactly when
            // it is as tall as the search panel (27 with the designer layout).
            get { return this.Size.Height == this._searchPanel.Size.Height; }
            set
            {
                if( value == true )
                {
                    // The current size is saved before shrinking so that the later expand returns
                    // to it.
                    _expandedSize = this.Size;
                    this.Size = new Size(this.Width, this._searchPanel.Size.Height);
                    this._criteriaFlowLayoutControl.Visible = false;
                    this.gradientPanel1.Visible = false;
                    this._collapsePictureBox.Image = Resources.expand_panel.ToBitmap();
                    if (CollapseEvent != null)
                        CollapseEvent(this, true);
                }
                else
                {
                    // Criteria are filled in before the area is made visible, so an expanded
                    // control with registered criteria never starts out empty.
                    DisplayInitialCriteriaView();
                    this.Size = new Size(this.Width, _expandedSize.Height);
                    this._criteriaFlowLayoutControl.Visible = true;
                    this.gradientPanel1.Visible = true;
                    this._collapsePictureBox.Image = Resources.colapse_panel;
                    if (CollapseEvent != null)
                        CollapseEvent(this, false);
                }
            }

        }
        private void OnSearchKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            try
            {
                // Return takes the same path as clicking Search, with the search label passed as
                // sender.
                if (e.KeyCode == System.Windows.Forms.Keys.Return)
                    OnSearchClicked(this._searchLabel, new EventArgs());
            }
            catch(Exception )
            {
              
            }
        }
        #endregion
  
    }
}
