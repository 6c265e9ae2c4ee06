using System;
using ImageGear.Windows.Forms;

namespace ImageGear.ART.Forms
{
    /// <summary>
    /// The annotator of a WinForms page view: it joins an annotation page to the view, holds the
    /// templates new marks are made from and the settings of the poly marks, and tells of the
    /// marks it creates (MarkCreating, which may cancel, and MarkCreated). Marks are drawn,
    /// selected, moved and resized with the mouse on the view, with the tool its toolbar holds.
    /// </summary>
    public class ImGearARTForms
    {
        /// <summary>The action a hot spot mark runs when it is clicked in run mode.</summary>
        public delegate void DelegateHotSpotAction(ImGearARTMark mark);

        /// <summary>The action a button mark runs when it is clicked in run mode.</summary>
        public delegate void DelegateButtonAction(ImGearARTMark mark);

        private ImGearPageView pageView;
        private ImGearARTPage page;
        private ImGearARTFormsTemplates templates = new ImGearARTFormsTemplates();
        private bool polyMarkCurrentTemplateClosed;
        private bool isPolylineAutoCloseEnabled;
        private double polyMarkPointRadiusThreshold = 5;
        private bool isPolyMarkAutoRollbackEnabled;
        private double polyMarkAutoRollbackThreshold = 100;
        private ImGearARTToolBar toolBar = new ImGearARTToolBar();
        private A.ImGearARTFormsInteractionHandler handler;
        private ImGearARTModes mode = ImGearARTModes.EDIT;
        private DelegateHotSpotAction hotSpotAction;
        private DelegateButtonAction buttonAction;

        public ImGearARTForms(ImGearPageView pageView, ImGearARTPage page)
        {
            this.pageView = pageView;
            this.page = page;
            pageView.MouseDown += new System.Windows.Forms.MouseEventHandler(OnMouseDown);
            pageView.MouseMove += new System.Windows.Forms.MouseEventHandler(OnMouseMove);
            pageView.MouseUp += new System.Windows.Forms.MouseEventHandler(OnMouseUp);
            Mode = ImGearARTModes.EDIT;
        }

        public event EventHandler<ImGearARTFormsMarkCreatingEventArgs> MarkCreating;

        public event EventHandler<ImGearARTFormsMarkCreatedEventArgs> MarkCreated;

        public ImGearPageView PageView
        {
            get { return pageView; }
        }

        public ImGearARTPage Page
        {
            get { return page; }
        }

        /// <summary>
        /// What the mouse does on the view: draws and edits marks (EDIT), runs them, playing audio,
        /// pressing buttons and raising the hot spot and button actions (RUN), or nothing (VIEW).
        /// The handler of the mode left is deactivated.
        /// </summary>
        public ImGearARTModes Mode
        {
            get { return mode; }
            set
            {
                if (handler != null)
                {
                    handler.Deactivate();
                }
                mode = value;
                handler = null;
                if (value == ImGearARTModes.EDIT)
                {
                    handler = new A.OE(pageView, page, this);
                }
                else if (value == ImGearARTModes.RUN)
                {
                    handler = new ImGearARTFormsRunModeHandler(pageView, page);
                }
                if (handler != null)
                {
                    handler.ToolBar = toolBar;
                    handler.Event_HotSpotAction = hotSpotAction;
                    handler.Event_ButtonAction = buttonAction;
                }
            }
        }

        /// <summary>The action a hot spot mark clicked in run mode runs.</summary>
        public DelegateHotSpotAction HotSpotAction
        {
            get { return hotSpotAction; }
            set
            {
                hotSpotAction = value;
                if (handler != null)
                {
                    handler.Event_HotSpotAction = value;
                }
            }
        }

        /// <summary>The action a button mark clicked in run mode runs.</summary>
        public DelegateButtonAction ButtonAction
        {
            get { return buttonAction; }
            set
            {
                buttonAction = value;
                if (handler != null)
                {
                    handler.Event_ButtonAction = value;
                }
            }
        }

        /// <summary>The toolbar whose tool the next mark is drawn with.</summary>
        public ImGearARTToolBar ToolBar
        {
            get { return toolBar; }
        }

        /// <summary>The marks new marks are copied from, one for each kind.</summary>
        public ImGearARTFormsTemplates Templates
        {
            get { return templates; }
        }

        /// <summary>Whether the poly mark being drawn closes on its first point.</summary>
        public bool PolyMarkCurrentTemplateClosed
        {
            get { return polyMarkCurrentTemplateClosed; }
            set { polyMarkCurrentTemplateClosed = value; }
        }

        /// <summary>Whether a polyline whose last point falls near its first closes.</summary>
        public bool IsPolylineAutoCloseEnabled
        {
            get { return isPolylineAutoCloseEnabled; }
            set { isPolylineAutoCloseEnabled = value; }
        }

        /// <summary>How near, in pixels, a point must fall to another to meet it.</summary>
        public double PolyMarkPointRadiusThreshold
        {
            get { return polyMarkPointRadiusThreshold; }
            set { polyMarkPointRadiusThreshold = value; }
        }

        /// <summary>Whether a freehand mark drawn back onto itself drops the points of the loop.</summary>
        public bool IsPolyMarkAutoRollbackEnabled
        {
            get { return isPolyMarkAutoRollbackEnabled; }
            set { isPolyMarkAutoRollbackEnabled = value; }
        }

        /// <summary>The perimeter squared over area above which a loop is rolled back.</summary>
        public double PolyMarkAutoRollbackThreshold
        {
            get { return polyMarkAutoRollbackThreshold; }
            set { polyMarkAutoRollbackThreshold = value; }
        }

        private void OnMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (handler != null)
            {
                handler.OnMouseDown(sender, e);
            }
        }

        private void OnMouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (handler != null)
            {
                handler.OnMouseMove(sender, e);
            }
        }

        private void OnMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (handler != null)
            {
                handler.OnMouseUp(sender, e);
            }
        }

        /// <summary>Raises MarkCreating.</summary>
        internal void X(ImGearARTFormsMarkCreatingEventArgs e)
        {
            EventHandler<ImGearARTFormsMarkCreatingEventArgs> handler = MarkCreating;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>Raises MarkCreated.</summary>
        internal void Y(ImGearARTFormsMarkCreatedEventArgs e)
        {
            EventHandler<ImGearARTFormsMarkCreatedEventArgs> handler = MarkCreated;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
