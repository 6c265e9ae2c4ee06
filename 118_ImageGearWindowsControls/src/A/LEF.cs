using System.Windows.Controls;
using System.Windows.Input;

using ImageGear.Display;
using ImageGear.Windows.Controls;

namespace A
{
    /// <summary>
    /// The page view as the context-menu mark handlers and the mark controller see it: its
    /// display, its mark commands (under the short names the handlers compare menu items with)
    /// and the view's menu and redraw helpers.
    /// </summary>
    internal class LEF
    {
        private readonly PageView view;

        public LEF(PageView view)
        {
            this.view = view;
        }

        public PageView View
        {
            get { return view; }
        }

        public ImGearPresentationPageDisplay MF
        {
            get { return view.Display; }
        }

        // The mark commands, in the order PageViewCommands declares them.
        public ICommand RH { get { return view.SetMarkThicknessCommand; } }
        public ICommand SH { get { return view.SetMarkStartHeadTypeCommand; } }
        public ICommand TH { get { return view.SetMarkEndHeadTypeCommand; } }
        public ICommand UH { get { return view.SetMarkStyleCommand; } }
        public ICommand VH { get { return view.SetMarkPrecisionCommand; } }
        public ICommand WH { get { return view.SetMarkOrientationCommand; } }
        public ICommand XH { get { return view.SetMarkImageFitModeCommand; } }
        public ICommand YH { get { return view.SetMarkClosedCommand; } }
        public ICommand ZH { get { return view.SetMarkStartLengthCommand; } }
        public ICommand AI { get { return view.SetMarkEndLengthCommand; } }
        public ICommand BI { get { return view.SetMarkTextBorderShadingCommand; } }
        public ICommand CI { get { return view.SetMarkPinAlignmentCommand; } }

        /// <summary>
        /// Redraws the marks after an edit; layout only when the marks stay the same.
        /// </summary>
        public void JF(bool updateLayoutOnly)
        {
            view.UI(updateLayoutOnly);
        }

        /// <summary>
        /// Asks the commands again whether they can run (a cut or copy enables paste).
        /// </summary>
        public void OF()
        {
            view.OnCommandsUpdated();
        }

        public void PF(ref MenuItem item)
        {
            view.PF(ref item);
        }

        /// <summary>
        /// Copies one menu item or separator (without its children) for the fresh context menu.
        /// </summary>
        public object QF(object source)
        {
            if (source is MenuItem)
                return view.CloneContextMenuItem((MenuItem)source);
            if (source is Separator)
                return view.CloneSeparator((Separator)source);
            return source;
        }

        public void RF(ref MenuItem item)
        {
            view.RF(ref item);
        }

        public int SF(object parameter)
        {
            return view.SF(parameter);
        }
    }
}
