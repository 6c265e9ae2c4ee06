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

        public ImGearARTForms(ImGearPageView pageView, ImGearARTPage page)
        {
            this.pageView = pageView;
            this.page = page;
            handler = new A.OE(pageView, page, this);
            handler.ToolBar = toolBar;
            pageView.MouseDown += new System.Windows.Forms.MouseEventHandler(handler.OnMouseDown);
            pageView.MouseMove += new System.Windows.Forms.MouseEventHandler(handler.OnMouseMove);
            pageView.MouseUp += new System.Windows.Forms.MouseEventHandler(handler.OnMouseUp);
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
