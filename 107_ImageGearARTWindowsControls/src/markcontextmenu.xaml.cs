/*
 * Builds a right-click menu for one annotation mark on a PageView's canvas and runs its actions.
 * Construction creates a WPF ContextMenu, installs it in place of the canvas's current menu (saved
 * in oldContextMenu) and hooks the canvas opening and closing events. Closing the menu, or setting
 * IsOpen to false, restores the saved menu and unhooks those handlers. Most items act on the
 * single Mark (text clipboard, delete, z-order, properties), but Cut and Copy act on every mark
 * selected on Page. Page is not set by the constructor, so it must be assigned before use. The
 * single-mark actions skip their work when it is null, while Cut and Copy enumerate it directly.
 */
using System.Windows.Input;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Collections;

using ImageGear.Core;
using ImageGear.ART;
using ImageGear.ART.Windows.Controls;
using ImageGear.Windows.Controls;


namespace ImageGear.ART.Windows.Controls
{
    internal partial class MarkContextMenu : System.Windows.Controls.UserControl
    {
        private Annotator annotator;

        private System.Windows.Controls.ContextMenu PopupWindow;
        private System.Windows.Controls.ContextMenu oldContextMenu;

        /// <summary>
        /// View must be assigned before WPF_CreateContextMenu runs, because that method reads and
        /// replaces View.Canvas.ContextMenu.
        /// </summary>
        public MarkContextMenu(PageView View, Annotator Annotator, ImGearARTMark mark)
        {
            InitializeComponent();
            this.View = View;
            this.annotator = Annotator;
            this.Mark = mark;

            WPF_CreateContextMenu();
        }

        private void WPF_CreateContextMenu()
        {
            PopupWindow = new System.Windows.Controls.ContextMenu();
            // The previous menu is saved here so that both the closing handler and the IsOpen
            // setter can put it back.
            oldContextMenu = View.Canvas.ContextMenu;
            View.Canvas.ContextMenu = PopupWindow;

            System.Windows.Controls.MenuItem menuitem;

            // The text clipboard items appear only for text marks, and only when the annotator's
            // settings enable the text clipboard. A separator then divides them from the general
            // items.
            if (this.Mark is ImGearARTText && this.annotator.Settings.IsTextClipboardEnabled)
            {
                menuitem = new System.Windows.Controls.MenuItem() { Header = "Cut Text" };
                menuitem.Click += new RoutedEventHandler(btnCutText_Click);
                PopupWindow.Items.Add(menuitem);

                menuitem = new System.Windows.Controls.MenuItem() { Header = "Copy Text" };
                menuitem.Click += new RoutedEventHandler(btnCopyText_Click);
                PopupWindow.Items.Add(menuitem);

                menuitem = new System.Windows.Controls.MenuItem() { Header = "Paste Text" };
                // The clipboard is checked once, when the menu is built. If it holds no text,
                // Paste is added disabled and without a handler, and text copied later does not
                // enable it.
                if (System.Windows.Clipboard.ContainsText())
                {
                    menuitem.IsEnabled = true;
                    menuitem.Click += new RoutedEventHandler(btnPasteText_Click);
                    PopupWindow.Items.Add(menuitem);   
                }
                else
                {
                    menuitem.IsEnabled = false;
                    PopupWindow.Items.Add(menuitem);
                }


                PopupWindow.Items.Add(new Separator());
            }

            menuitem = new System.Windows.Controls.MenuItem() { Header = "Cut" };
            menuitem.Click += new RoutedEventHandler(btnCut_Click);
            PopupWindow.Items.Add(menuitem);

            menuitem = new System.Windows.Controls.MenuItem() { Header = "Copy" };
            menuitem.Click += new RoutedEventHandler(btnCopy_Click);
            PopupWindow.Items.Add(menuitem);

            menuitem = new System.Windows.Controls.MenuItem() { Header = "Delete" };
            menuitem.Click += new RoutedEventHandler(btnRemove_Click);
            PopupWindow.Items.Add(menuitem);

            PopupWindow.Items.Add(new Separator());

            menuitem = new System.Windows.Controls.MenuItem() { Header = "Bring to Front" };
            menuitem.Click += new RoutedEventHandler(btnFront_Click);
            PopupWindow.Items.Add(menuitem);

            menuitem = new System.Windows.Controls.MenuItem() { Header = "Send to Back" };
            menuitem.Click += new RoutedEventHandler(btnBackground_Click);
            PopupWindow.Items.Add(menuitem);

            PopupWindow.Items.Add(new Separator());

            menuitem = new System.Windows.Controls.MenuItem() { Header = "Properties" };
            menuitem.Click += new RoutedEventHandler(btnProperties_Click);
            PopupWindow.Items.Add(menuitem);


            // The handlers added here are removed both in Canvas_ContextMenuClosing and in the
            // IsOpen setter. If both run, the second removal does nothing.
            this.View.Canvas.ContextMenuClosing += new ContextMenuEventHandler(Canvas_ContextMenuClosing);
            this.View.Canvas.ContextMenuOpening += new ContextMenuEventHandler(Canvas_ContextMenuOpening);

            // With StaysOpen false, the menu closes when the user clicks outside it.
            PopupWindow.StaysOpen = false;
        }

        /// <summary>
        /// Marking the opening as handled stops the canvas's normal right-click path from opening a
        /// menu while this one is installed, so the menu is shown only through IsOpen.
        /// </summary>
        void Canvas_ContextMenuOpening(object sender, System.Windows.Controls.ContextMenuEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Gathers every mark that Page reports as selected, not only Mark. The flag stays true
        /// only when none of them is an image mark; for example, selecting a rectangle and an image
        /// gives false. The flag is then passed to UpdateAnnotations.
        /// </summary>
        void btnCut_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ArrayList marks = new ArrayList();
            bool flag = true;
            foreach (ImGearARTMark mark in this.Page)
            {
                if (this.Page.MarkIsSelected(mark))
                {
                    marks.Add(mark);
                    flag = flag && !(mark is ImGearARTImage);
                }
            }
            this.Page.CutMarks(marks);
            this.View.UpdateAnnotations(flag);
        }

        /// <summary>
        /// Copy uses the same selection walk and image flag as Cut, but calls CopyMarks, so the
        /// marks stay on the page.
        /// </summary>
        void btnCopy_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ArrayList marks = new ArrayList();
            bool flag = true;
            foreach (ImGearARTMark mark in this.Page)
            {
                if (this.Page.MarkIsSelected(mark))
                {
                    marks.Add(mark);
                    flag = flag && !(mark is ImGearARTImage);
                }
            }
            this.Page.CopyMarks(marks);
            this.View.UpdateAnnotations(flag);
        }

        /// <summary>
        /// Restores the canvas's own menu and detaches both handlers, so later right-clicks behave
        /// as they did before this menu was installed.
        /// </summary>
        void Canvas_ContextMenuClosing(object sender, System.Windows.Controls.ContextMenuEventArgs e)
        {
            View.Canvas.ContextMenu = oldContextMenu;
            this.View.Canvas.ContextMenuClosing -= Canvas_ContextMenuClosing;
            this.View.Canvas.ContextMenuOpening -= Canvas_ContextMenuOpening;
        }

        internal ImGearARTMark Mark { get; set; }
        internal ImGearARTPage Page { get; set; }
        internal PageView View { get; private set; }

        /// <summary>
        /// The setter discards the value. The position can only be read, and it comes from the
        /// popup's horizontal offset.
        /// </summary>
        internal double Left
        {
            // Just return the Left value the popup
            get { return PopupWindow.HorizontalOffset; }
            set { return; }
        }
        internal double Top
        {
            // Just return the Top value the popup
            get { return PopupWindow.VerticalOffset; }
            set { return; }
        }

        public bool IsOpen
        {
            get { return PopupWindow.IsOpen; }
            // When hiding, the old menu is restored and the handlers are detached before the popup
            // is closed. Showing only sets the popup open.
            set {

                // Restore the old context menu after this one is hidden.
                if (value == false)
                {
                    View.Canvas.ContextMenu = oldContextMenu;
                    this.View.Canvas.ContextMenuClosing -= Canvas_ContextMenuClosing;
                    this.View.Canvas.ContextMenuOpening -= Canvas_ContextMenuOpening;
                }

                PopupWindow.IsOpen = value;
            }
        }

        /// <summary>
        /// This sets PopupWindow.IsOpen directly, so unlike setting this.IsOpen to false, it does
        /// not itself restore the saved canvas menu.
        /// </summary>
        private void PopupWindow_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            PopupWindow.IsOpen = false;
        }
        
        private void PopupWindow_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
        }

        /// <summary>
        /// Goes through the IsOpen property, so losing focus also restores the canvas's previous
        /// menu.
        /// </summary>
        private void PopupWindow_LostFocus(object sender, RoutedEventArgs e)
        {
            this.IsOpen = false;
        }

        #region Button Actions
        /// <summary>
        /// Moves only Mark, not the whole selection. The view is redrawn with true even when Page
        /// or Mark is null.
        /// </summary>
        private void btnBackground_Click(object sender, RoutedEventArgs e)
        {
            if (this.Page != null && this.Mark != null)
            {
                this.Page.MarkSendToBack(this.Mark);
            }
            IsOpen = false;
            View.UpdateAnnotations(true);
        }

        private void btnCopyText_Click(object sender, RoutedEventArgs e)
        {
            if (this.Page != null && this.Mark != null && this.annotator.Settings.IsTextClipboardEnabled && this.Mark is ImGearARTText)
            {
                ImGearARTText text = (ImGearARTText)Mark;
                System.Windows.Clipboard.SetText(text.Text);
            }
            IsOpen = false;
        }

        /// <summary>
        /// After copying, the mark's text is set to an empty string, and the view is redrawn with
        /// false.
        /// </summary>
        private void btnCutText_Click(object sender, RoutedEventArgs e)
        {
            if (this.Page != null && this.Mark != null && this.annotator.Settings.IsTextClipboardEnabled && this.Mark is ImGearARTText)
            {
                ImGearARTText text = (ImGearARTText)Mark;
                System.Windows.Clipboard.SetText(text.Text);
                text.Text = "";
                View.UpdateAnnotations(false);
            }
            IsOpen = false;
        }

        private void btnPasteText_Click(object sender, RoutedEventArgs e)
        {
            if (this.Page != null && this.Mark != null && this.annotator.Settings.IsTextClipboardEnabled && this.Mark is ImGearARTText)
            {
                ImGearARTText text = (ImGearARTText)Mark;
                // Paste replaces the mark's whole text with the clipboard text; it does not insert
                // at a position.
                text.Text = System.Windows.Clipboard.GetText();
                View.UpdateAnnotations(false);
            }
            IsOpen = false;
        }

        /// <summary>
        /// Before removal, the annotator raises the pre-delete event, and a handler that sets
        /// Cancel keeps the mark. The redraw flag depends only on the mark type (false for image
        /// marks, true otherwise), so it is applied even when deletion was cancelled or skipped.
        /// </summary>
        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            ArrayList markList = new ArrayList();
            markList.Add(this.Mark);
            if (this.Page != null && this.Mark != null)
            {
                PreDeleteMarkEventArgs evt = new PreDeleteMarkEventArgs(this.Mark);
                annotator.HandlePreDeleteMarkEvent(evt);

                if (!evt.Cancel)
                {
                    this.Page.RemoveMarks(markList);
                }
            }
            IsOpen = false;
            if (this.Mark is ImGearARTImage)
            {
                View.UpdateAnnotations(false);
            }
            else
            {
                View.UpdateAnnotations(true);
            }
        }

        /// <summary>
        /// If the annotator has no editor, a MarkEditorWindow is created for this call only. Its
        /// margin is set to the menu's screen position, which is read before IsOpen is set to
        /// false, because PointToScreen needs the popup to be shown.
        /// </summary>
        private void btnProperties_Click(object sender, RoutedEventArgs e)
        {
            bool defaultedEditor = false;
            if (this.annotator.Editor == null)
            {
                this.annotator.Editor = new MarkEditorWindow();
                defaultedEditor = true;
            }
            if (this.annotator.Editor != null)
            {
                  this.annotator.Editor.PageView = View;
                  this.annotator.Editor.Mark = this.Mark;

                  if (this.annotator.Editor is IMarkEditorWindow)
                  {
                      Point location = PopupWindow.PointToScreen(new Point(0, 0));
                      IsOpen = false;
                      IMarkEditorWindow win = (IMarkEditorWindow)this.annotator.Editor;
                      win.SetMargin(new Thickness(location.X, location.Y, 0, 0));
                      win.Show();
                  }
            }

            // When this method created the editor itself, it closes that window and sets
            // annotator.Editor back to null, leaving the annotator as it was found.
            if (defaultedEditor)
            {
                ((Window)this.annotator.Editor).Close();
                
                this.annotator.Editor = null;
            }
        }

        /// <summary>
        /// Like Send to Back, this acts on Mark alone and always redraws with true.
        /// </summary>
        private void btnFront_Click(object sender, RoutedEventArgs e)
        {
            if (this.Page != null && this.Mark != null)
            {
                this.Page.MarkBringToFront(this.Mark);
            }
            IsOpen = false;
            View.UpdateAnnotations(true);
        }
        #endregion

    }
}
