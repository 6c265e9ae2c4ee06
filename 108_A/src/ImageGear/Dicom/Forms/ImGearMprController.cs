using A;
using ImageGear.ART;
using ImageGear.ART.Forms;
using ImageGear.Core;
using ImageGear.Formats.DICOM;
using ImageGear.Windows.Forms;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
namespace ImageGear.Dicom.Forms
{
    /// <summary>
    /// Base of the MPR view controllers. It shows one plane of a slice stack in its page view and
    /// keeps a reference line for each linked view; when a line moves, the plane under it is built
    /// by ImGearMprProcessor and shown in the views linked to that line.
    /// </summary>
    public abstract class ImGearMprController
    {
        private static readonly object registerLock = new object();

        private static readonly string markName = typeof(TDB).Name;

        private readonly ImGearPageView pageView;

        private readonly ImGearARTForms artForms;

        private readonly ImGearMprSettings settings = new ImGearMprSettings();

        private ImGearDocumentPageArray pages;

        private ImGearMprViewType pagesViewType;

        private ImGearMprProcessor processor;

        private IImGearSize initialSize;

        private int pageCount;

        private int pageNumber;

        private bool mousePressed;

        protected ImGearMprController(ImGearPageView pageView)
        {
            lock (ImGearMprController.registerLock)
            {
                if (ImGearARTCustomController.GetCustomMark(ImGearMprController.markName) == null)
                {
                    ImGearARTCustomController.RegisterCustomMark(ImGearMprController.markName, typeof(TDB));
                }
                if (ImGearARTFormsMarkController.GetCustomController(ImGearMprController.markName) == null)
                {
                    ImGearARTFormsMarkController.RegisterCustomController(ImGearMprController.markName, new MprLineMarkController());
                }
            }
            this.pageView = pageView;
            this.artForms = new ImGearARTForms(pageView, new ImGearARTPage());
            this.settings.LineColorChanged += new ImGearMprSettings.LineColorChangedHandler(this.OnLineColorChanged);
        }

        public ImGearPageView PageView
        {
            get { return this.pageView; }
        }

        public ImGearMprSettings Settings
        {
            get { return this.settings; }
        }

        public ImGearDocumentPageArray Pages
        {
            get { return this.pages; }
        }

        public ImGearMprViewType PagesViewType
        {
            get { return this.pagesViewType; }
        }

        public int PageCount
        {
            get { return this.pageCount; }
        }

        /// <summary>
        /// Setting the number shows that slice in the page view and rebuilds the linked views.
        /// </summary>
        public int PageNumber
        {
            get { return this.pageNumber; }
            set
            {
                if (this.pages == null || value < 0 || value >= this.pageCount)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                this.pageNumber = value;
                this.GenerateViewPage();
            }
        }

        internal ImGearARTForms ArtForms
        {
            get { return this.artForms; }
        }

        internal IImGearSize InitialSize
        {
            get { return this.initialSize; }
        }

        /// <summary>
        /// The shown part of the volume: Left..Right and Top..Bottom across the plane, Z1..Z2 along
        /// the slice direction.
        /// </summary>
        internal int Left { get; set; }

        internal int Right { get; set; }

        internal int Top { get; set; }

        internal int Bottom { get; set; }

        internal int Z1 { get; set; }

        internal int Z2 { get; set; }

        protected abstract ImGearMprViewType ControllerType { get; }

        public void SetPages(ImGearDocumentPageArray pages, ImGearMprViewType pagesViewType)
        {
            ImGearMprProcessor.ValidatePages(pages);
            this.pages = pages;
            this.pagesViewType = pagesViewType;
            this.initialSize = this.CalculateInitialSize(out this.pageCount);
            this.ResetMprVisualizerSettings();
            this.processor = new ImGearMprProcessor(pages, pagesViewType);
            this.PageNumber = 0;
        }

        public void ResetMprVisualizerSettings()
        {
            this.Left = 0;
            this.Right = this.initialSize.cX;
            this.Top = 0;
            this.Bottom = this.initialSize.cY;
            this.Z1 = 0;
            this.Z2 = this.pageCount;
        }

        public void MouseDown(object sender, MouseEventArgs e)
        {
            this.mousePressed = e.Button == MouseButtons.Left;
        }

        public void MouseMove(object sender, MouseEventArgs e)
        {
            if (this.mousePressed)
            {
                this.UpdateMovedLines();
            }
        }

        public void MouseUp(object sender, MouseEventArgs e)
        {
            this.mousePressed = false;
            this.UpdateMovedLines();
        }

        /// <summary>
        /// Builds the plane under the line and shows it in every view linked to the line's view
        /// type.
        /// </summary>
        internal void PrepareViews(TDB lineData, bool drawImage)
        {
            if (lineData == null || this.processor == null)
            {
                return;
            }
            ICollection<ImGearPageView> views = this.GetViewCollection(lineData.ViewType);
            if (views == null || views.Count == 0)
            {
                return;
            }
            ImGearRasterPage page = this.GetMprPage(lineData);
            foreach (ImGearPageView view in views)
            {
                view.Page = page;
                if (drawImage)
                {
                    view.Update();
                }
            }
        }

        internal TDB GetLineData(int index)
        {
            return this.artForms.Page.MarkGet(index) as TDB;
        }

        internal int CreateMark(TDB lineData)
        {
            lineData.CoordChanged = false;
            return this.artForms.Page.AddMark(lineData, ImGearARTCoordinatesType.IMAGE_COORD, ImGearMprController.markName);
        }

        internal TDB CreateHorizontalLineData(ImGearRGBQuad color)
        {
            int y = this.pageView.Page.DIB.Height / 2;
            return new TDB(new ImGearPoint(0, y), new ImGearPoint(this.pageView.Page.DIB.Width, y), color, IGMprLineResizeMode.Vertical);
        }

        internal TDB CreateVerticalLineData(ImGearRGBQuad color)
        {
            int x = this.pageView.Page.DIB.Width / 2;
            return new TDB(new ImGearPoint(x, 0), new ImGearPoint(x, this.pageView.Page.DIB.Height), color, IGMprLineResizeMode.Horizontal);
        }

        internal TDB CreateObliqueLineData(ImGearRGBQuad color)
        {
            return new TDB(new ImGearPoint(0, 0), new ImGearPoint(this.pageView.Page.DIB.Width, this.pageView.Page.DIB.Height), color, IGMprLineResizeMode.Both);
        }

        internal abstract TDB GetLineData(IGMprViewType viewType);

        internal abstract ICollection<ImGearPageView> GetViewCollection(IGMprViewType viewType);

        protected internal abstract int CalculatePageCount();

        protected internal abstract IImGearSize CalculateInitialSize(out int pageCount);

        /// <summary>
        /// A stack seen in its own direction shows its slice; any other direction shows the plane
        /// through the slice number, bounded by the shown part of the volume.
        /// </summary>
        private void GenerateViewPage()
        {
            if (this.pagesViewType == this.ControllerType)
            {
                this.pageView.Page = this.pages[this.pageNumber];
            }
            else
            {
                int n = this.pageNumber;
                bool acrossRows = (this.ControllerType == ImGearMprViewType.Coronal && this.pagesViewType == ImGearMprViewType.Axial)
                    || (this.ControllerType == ImGearMprViewType.Axial && this.pagesViewType == ImGearMprViewType.Coronal);
                this.pageView.Page = acrossRows
                    ? this.processor.GetPlane(this.Left, n, this.Right, n, this.Top, this.Bottom, this.pagesViewType, false, true)
                    : this.processor.GetPlane(n, this.Left, n, this.Right, this.Top, this.Bottom, this.pagesViewType, false, true);
            }
            foreach (IGMprViewType viewType in Enum.GetValues(typeof(IGMprViewType)))
            {
                this.PrepareViews(this.GetLineData(viewType), true);
            }
            this.pageView.Update();
        }

        /// <summary>
        /// Lines are given in the shown part's coordinates; Both-mode (oblique) lines cut through
        /// Z1..Z2, the others through the whole stack.
        /// </summary>
        private ImGearRasterPage GetMprPage(TDB mark)
        {
            if (mark.ResizeMode == IGMprLineResizeMode.Both)
            {
                return this.processor.GetPlane(this.Left + mark.StartPoint.X, this.Top + mark.StartPoint.Y, this.Left + mark.EndPoint.X, this.Top + mark.EndPoint.Y, this.Z1, this.Z2, this.pagesViewType, false, true);
            }
            return this.processor.GetPlane(this.Left + mark.StartPoint.X, this.Top + mark.StartPoint.Y, this.Left + mark.EndPoint.X, this.Top + mark.EndPoint.Y, this.ControllerType, mark.ViewType == IGMprViewType.Sagittal, true);
        }

        private void UpdateMovedLines()
        {
            foreach (IGMprViewType viewType in Enum.GetValues(typeof(IGMprViewType)))
            {
                TDB mark = this.GetLineData(viewType);
                if (mark != null && mark.CoordChanged)
                {
                    mark.CoordChanged = false;
                    this.PrepareViews(mark, true);
                }
            }
        }

        private void OnLineColorChanged(object sender, MprViewTypeEventArgs e)
        {
            TDB mark = this.pages == null ? null : this.GetLineData(e.Line);
            if (mark != null)
            {
                ImGearRGBQuad color;
                switch (e.Line)
                {
                case IGMprViewType.Axial:
                    color = this.settings.AxialLineColor;
                    break;
                case IGMprViewType.Coronal:
                    color = this.settings.CoronalLineColor;
                    break;
                case IGMprViewType.Sagittal:
                    color = this.settings.SagittalLineColor;
                    break;
                default:
                    color = this.settings.ObliqueLineColor;
                    break;
                }
                mark.Color = color;
                this.pageView.Update();
            }
        }
    }
}
