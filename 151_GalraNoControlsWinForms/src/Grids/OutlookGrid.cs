using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace GalraNo.Controls.WinForms.Grids
{
    /// <summary>
    /// A DataGridView whose rows can be grouped under collapsible group rows.
    /// </summary>
    public class OutlookGrid : DataGridView
    {
        public OutlookGrid()
        {
            RowTemplate = new OutlookGridRow();
        }

        /// <summary>The row that heads each group; null shows the rows ungrouped.</summary>
        public OutlookGridRow GroupTemplate { get; set; }
        public Image CollapseIcon { get; set; }
        public Image ExpandIcon { get; set; }
        /// <summary>The image a pointer column shows on the current row.</summary>
        public Image PointerIcon { get; set; }
        public bool SortWithinGroup { get; set; }
        public DataGridViewCellStyle SortedColumnCellStyle { get; set; }
        public bool AutoSort { get; set; }

        public void ClearGroups()
        {
            GroupTemplate = null;
        }

        public void ClearRows()
        {
            Rows.Clear();
        }

        /// <summary>
        /// Shows the rows of a data source; a null source leaves the grid empty and unbound.
        /// </summary>
        public void BindData(object dataSource, string dataMember)
        {
            DataMember = dataMember ?? string.Empty;
            DataSource = dataSource;
        }
    }

    /// <summary>
    /// A row of an OutlookGrid.
    /// </summary>
    public class OutlookGridRow : DataGridViewRow
    {
    }
}
