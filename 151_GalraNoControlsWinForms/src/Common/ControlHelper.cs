using System;
using System.Windows.Forms;

namespace GalraNo.Controls.WinForms.Common
{
    /// <summary>
    /// Layout options of a content control: dragging, resizing and the snap grid.
    /// </summary>
    public class ControlHelper
    {
        public ControlHelper()
        {
            GridSize = 8;
        }

        public bool AllowDrag { get; set; }
        public bool AllowResize { get; set; }
        public int GridSize { get; set; }
        public bool Lock { get; set; }
        public bool ShowDragGrid { get; set; }
        public bool SnapToGrid { get; set; }
    }

    /// <summary>
    /// A control placed in a content area, with its layout options.
    /// </summary>
    public class ContentControl : UserControl
    {
        public ContentControl()
        {
            Options = new ControlHelper();
        }

        public ControlHelper Options { get; set; }
        public bool DrawShadow { get; set; }
    }
}
