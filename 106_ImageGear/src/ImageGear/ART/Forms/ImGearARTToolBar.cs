using System.Windows.Forms;

namespace ImageGear.ART.Forms
{
    /// <summary>
    /// The annotation toolbar of a page view: the tool the next mark is drawn with (Button, and
    /// UserType for a custom mark), the select button that ends drawing, the highlight option for
    /// freehand marks, and the notifications of the marks the edit mode creates, changes and
    /// deletes.
    /// </summary>
    public class ImGearARTToolBar : UserControl
    {
        /// <summary>Tells of a mark of the page.</summary>
        public delegate void DelegateMarkNotify(ImGearARTPage page, ImGearARTMark mark);

        /// <summary>Tells of a mark of the page that was changed, and how.</summary>
        public delegate void DelegateModifyMarkNotify(ImGearARTPage page, ImGearARTMark mark, ImGearARTModifyReason reason);

        private ImGearARTMarkType button = ImGearARTMarkType.MARK_UNKNOWN;
        private string userType = string.Empty;
        internal Button btnSelect;
        internal CheckBox C;

        /// <summary>Before a new mark is added to the page.</summary>
        public DelegateMarkNotify NotifyPreCreateMark;

        /// <summary>After a new mark is added to the page.</summary>
        public DelegateMarkNotify NotifyCreateMark;

        /// <summary>Before a mark is deleted from the page.</summary>
        public DelegateMarkNotify NotifyDeleteMark;

        /// <summary>After a mark is moved, resized or edited.</summary>
        public DelegateModifyMarkNotify NotifyModifyMark;

        public ImGearARTToolBar()
        {
            btnSelect = new Button();
            btnSelect.Text = "Select";
            btnSelect.Dock = DockStyle.Left;
            btnSelect.Click += delegate { Button = ImGearARTMarkType.MARK_UNKNOWN; };
            C = new CheckBox();
            C.Text = "Highlight";
            C.Dock = DockStyle.Left;
            Controls.Add(C);
            Controls.Add(btnSelect);
            Height = 28;
        }

        /// <summary>
        /// The kind of mark the next drag draws; MARK_UNKNOWN selects and moves marks instead.
        /// </summary>
        public ImGearARTMarkType Button
        {
            get { return button; }
            set { button = value; }
        }

        /// <summary>The name of the custom mark the next drag draws, if any.</summary>
        public string UserType
        {
            get { return userType; }
            set { userType = value; }
        }
    }
}
