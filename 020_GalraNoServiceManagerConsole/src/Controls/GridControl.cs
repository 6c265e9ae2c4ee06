/*
 * Configures an OutlookGrid subclass as a read-only, single-row-select list with fixed fonts,
 * alternating row colors and wrapped top-left cell text. The constructor runs the whole setup
 * once: it empties groups, rows and columns, applies the cell, row-header and sorted-column
 * styles, prepares a pointer image column, and hooks ColumnAdded. The pointer column is exposed to
 * callers but is not added to Columns here. From then on, each added column passes through
 * OnColumnAdded, which adjusts its width and sorting. Clear later empties columns and rows but
 * leaves the styles and the handler in place.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using GalraNo.Controls.WinForms.Grids;
using GalraNo.ServiceManager.Console.Properties;
using GalraNo.ServiceManager.Console.Common;

namespace GalraNo.ServiceManager.Console.Controls
{
    public class GridControl:OutlookGrid
    {
        #region Private Properties
        private DataGridViewImageColumn _pointerColumn;
        private bool _bGroupAndSortBySameColumn = false;
        private int _iLastSortedColummn = 4;
        /// <summary>
        /// A 16 by 16 bitmap whose pixels start as transparent black, handed out through
        /// BlankImage.
        /// </summary>
        private Bitmap _blankImage = new Bitmap(16, 16);
        #endregion 

        #region Public Properties
        public GridControl()
        {
            SetupMedicationGridView();
        }

        /// <summary>
        /// Any failure during setup is wrapped in an Exception with a fixed message and the
        /// original as InnerException, so constructing the grid throws that wrapper.
        /// </summary>
        private void SetupMedicationGridView()
        {
            try
            {
                // CLEAR EVERYTHING!!
                ClearGroups();
                ClearRows();
                Columns.Clear();
                Rows.Clear();

                GroupTemplate = null;

                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;


                System.Windows.Forms.DataGridViewCellStyle _defaultCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
                _defaultCellStyle.BackColor = System.Drawing.SystemColors.Window;
                _defaultCellStyle.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                _defaultCellStyle.ForeColor = System.Drawing.SystemColors.ControlText;
                _defaultCellStyle.SelectionBackColor = System.Drawing.Color.FromArgb(179, 200, 232);
                _defaultCellStyle.SelectionForeColor = System.Drawing.SystemColors.WindowText;
                _defaultCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
                _defaultCellStyle.Alignment = DataGridViewContentAlignment.TopLeft;
                // An empty NullValue makes cells holding null render as blank text.
                _defaultCellStyle.NullValue = string.Empty;

                DefaultCellStyle = _defaultCellStyle;

                DataGridViewCellStyle _defaultAlternatingCellStyle = new DataGridViewCellStyle();
                _defaultAlternatingCellStyle.BackColor = Color.FromArgb(241, 245, 250);
                _defaultAlternatingCellStyle.WrapMode = DataGridViewTriState.True;
                _defaultAlternatingCellStyle.Alignment = DataGridViewContentAlignment.TopLeft;
                _defaultAlternatingCellStyle.NullValue = string.Empty;

                AlternatingRowsDefaultCellStyle = _defaultAlternatingCellStyle;

                System.Windows.Forms.DataGridViewCellStyle _rowHeadersDefaultCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
                _rowHeadersDefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
                _rowHeadersDefaultCellStyle.BackColor = System.Drawing.SystemColors.Desktop;
                _rowHeadersDefaultCellStyle.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                _rowHeadersDefaultCellStyle.ForeColor = System.Drawing.SystemColors.WindowText;
                _rowHeadersDefaultCellStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
                _rowHeadersDefaultCellStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
                RowHeadersDefaultCellStyle = _rowHeadersDefaultCellStyle;

                System.Windows.Forms.DataGridViewCellStyle _headerStyle = new System.Windows.Forms.DataGridViewCellStyle();
                _headerStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
                _headerStyle.Padding = new System.Windows.Forms.Padding(0);                
                _headerStyle.SelectionBackColor = System.Drawing.SystemColors.Window;
                _headerStyle.SelectionForeColor = System.Drawing.SystemColors.ControlText;

                System.Windows.Forms.DataGridViewCellStyle _sortedColumnCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
                _sortedColumnCellStyle.BackColor = Color.FromArgb(241, 245, 250);
                _sortedColumnCellStyle.ForeColor = System.Drawing.SystemColors.ControlText;

                GridColor = System.Drawing.SystemColors.Control;
                // Field initializers run before the constructor body, so RowHeight is 17 here;
                // changing RowHeight afterward does not update RowTemplate.Height.
                RowTemplate.Height = RowHeight;
                BackgroundColor = System.Drawing.SystemColors.Window;
                CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
                RowHeadersVisible = false;
                ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
                SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
                AllowUserToAddRows = false;
                AllowUserToDeleteRows = false;
                AllowUserToResizeRows = false;
                AllowUserToOrderColumns = true;
                AllowUserToResizeColumns = true;
                EditMode = DataGridViewEditMode.EditProgrammatically;
                Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));              
                BorderStyle = System.Windows.Forms.BorderStyle.None;
                Name = "_logGridControl";
                MultiSelect = false;
                // Fill replaces the None mode set at the start, so columns share the grid width,
                // and the MinimumWidth raised in OnColumnAdded is what keeps them from shrinking
                // below MinColumnWidth.
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
                RowTemplate.Resizable = DataGridViewTriState.True;
                // This overrides the false set a few lines above, so users can resize rows; rows
                // also auto-size to their displayed cells, which together with wrapping lets long
                // text make a row taller.
                AllowUserToResizeRows = true;
                AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.DisplayedCells;
                                
                CollapseIcon = Resources.expand.ToBitmap();
                ExpandIcon = Resources.colapse.ToBitmap();

                // Evaluated once: the field is false at construction, so SortWithinGroup starts
                // true, and setting GroupAndSortBySameColumn later does not change it.
                SortWithinGroup = !_bGroupAndSortBySameColumn;

                SortedColumnCellStyle = _sortedColumnCellStyle;

                ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.False;

                BindData(null, null);

                _pointerColumn = new DataGridViewImageColumn();
                _pointerColumn.HeaderText = "";
                _pointerColumn.Name = "_pointerColumn";
                _pointerColumn.ReadOnly = true;
                _pointerColumn.Resizable = DataGridViewTriState.False;
                _pointerColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
                _pointerColumn.Width = 17;
                _pointerColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
                _pointerColumn.MinimumWidth = 17;

                // Subscribed after the rest of the setup, so every column added later passes
                // through OnColumnAdded, including columns added after Clear.
                ColumnAdded += new DataGridViewColumnEventHandler(OnColumnAdded);
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to setup report result grid view", ex);
            }
        }

        private int _rowHeight = 17;
        public int RowHeight
        {
            get { return _rowHeight; }
            set { _rowHeight = value; }
        }

        private int _minColumnWidth = 25;
        public int MinColumnWidth
        {
            get { return _minColumnWidth; }
            set { _minColumnWidth = value; }
        }
        
        /// <summary>
        /// Columns named _blank get width MinColumnWidth and become unsortable. Other columns whose
        /// MinimumWidth is still 5, the DataGridView default, are raised to MinColumnWidth, for
        /// example 25, while columns given any other minimum keep it. Exceptions are swallowed, so
        /// a failed adjustment does not stop the column from being added.
        /// </summary>
        private void OnColumnAdded(object sender, DataGridViewColumnEventArgs e)
        {
            try
            {
                if (e.Column.Name == "_blank")
                {
                    e.Column.Width = MinColumnWidth;
                    e.Column.SortMode = DataGridViewColumnSortMode.NotSortable;
                }
                else if (e.Column.MinimumWidth == 5)
                {
                    e.Column.MinimumWidth = MinColumnWidth;
                }
            }
            catch (Exception) { }
        }
       
        /// <summary>
        /// Removes columns and rows and rebinds with no source, ignoring any exception; styles, the
        /// pointer column and the ColumnAdded handler stay as set up.
        /// </summary>
        public void Clear()
        {
            try
            {
                Columns.Clear();
                Rows.Clear();
                BindData(null, null);
            }
            catch (System.Exception)
            {

            }
        }

        /// <summary>
        /// Only stored; SortWithinGroup was derived from it once during construction.
        /// </summary>
        public bool GroupAndSortBySameColumn
        {
            get { return _bGroupAndSortBySameColumn; }
            set { _bGroupAndSortBySameColumn = value; }
        }

        public int LastSortedColummn
        {
            get { return _iLastSortedColummn; }
            set { _iLastSortedColummn = value; }
        }

        /// <summary>
        /// Created during setup but not inserted into Columns here, so a caller must add it before
        /// it can show.
        /// </summary>
        public DataGridViewImageColumn PointerColumn
        {
            get { return _pointerColumn; }
        }

        public Bitmap BlankImage
        {
            get { return _blankImage; }
        }
        #endregion
    }
}
