using System.ComponentModel;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;

using ImageGear.ART;

using ImageGear.Display;

using ImageGear.Core;

using ImageGear.Formats.DICOM;

namespace ImageGear.Windows.Controls
{
	/// <summary>
	/// Provides a presentation controller that syncchronizes PresentationPageDisplay cotrols representing coronal and axial MPR views on the current sagittal view.
	/// </summary>
	/// <remarks>
	/// The ImGearMprSagittalController class is a multi-planar reconstruction (MPR) view sibling controller. Sibling controllers synchronize scrolling on an associated display
	/// controls. 
	/// The tasks supported by the sibling controller includes three on-image mark objects (coronal, axial, oblique) that refer to the current slice position and
	/// change on scrolling;
	/// The new slices are selected on scrolling either of the three ImGearPresentationPageDisplay objects.
	/// </remarks>
	public class ImGearMprSagittalController : ImGearMprController
	{
		/// <summary>
		/// Registers a display for axial view.
		/// </summary>
		/// <returns>The dependency property object representing the name of the Display property.</returns>
		public static readonly DependencyProperty AxialDisplayProperty =
			DependencyProperty.Register("AxialDisplay", typeof(ImGearPresentationPageDisplay), typeof(ImGearMprSagittalController), new PropertyMetadata(null));

		/// <summary>
		/// Registers a display for coronal view.
		/// </summary>
		/// <returns>The dependency property object representing the name of the Display property.</returns>
		public static readonly DependencyProperty CoronalDisplayProperty =
			DependencyProperty.Register("CoronalDisplay", typeof(ImGearPresentationPageDisplay), typeof(ImGearMprSagittalController), new PropertyMetadata(null));

		/// <summary>
		/// Registers a display for oblique view.
		/// </summary>
		/// <returns>The dependency property object representing the name of the Display property.</returns>
		public static readonly DependencyProperty ObliqueDisplayProperty =
			DependencyProperty.Register("ObliqueDisplay", typeof(ImGearPresentationPageDisplay), typeof(ImGearMprSagittalController), new PropertyMetadata(null));

		/// <summary>
		/// Pointing DefaultStyleKey at this type makes WPF look up the style keyed by
		/// ImGearMprSagittalController rather than the base class style.
		/// </summary>
		static ImGearMprSagittalController()
		{
	        FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ImGearMprSagittalController), new FrameworkPropertyMetadata(typeof(ImGearMprSagittalController)));
		}

		/// <summary>
		/// Each index is where AddMark placed this controller's mark on the page; -1 means no mark
		/// exists for that view. The Init and Reset methods keep at most one mark per view.
		/// </summary>
		private int axialIndex = -1;
		private int coronalIndex = -1;
		private int obliqueIndex = -1;

		/// <summary>
		/// Initializes a new instance of the ImGearMprSagittalController class with default settings.
		/// </summary>
		public ImGearMprSagittalController()
		{
			// Any change to Settings recolours every line this controller has added.
			this.Settings.PropertyChanged += new PropertyChangedEventHandler(Settings_PropertyChanged);
		}

		/// <summary>
		/// Gets the ImGearPageDisplay object representing an axial view changes on scrolling the sagittal view.
		/// </summary>
		/// <value>The ImGearPageDisplay object representing an axial view.</value>
		/// <remarks>
		/// The controller creates the mark that represents the current slice position on each representing display view, subscribes each display view,
		/// widen the desired slice on scrolling, and removes its own mark object on destroying.
		/// The ImGearPageDisplay object must be a sibling with the same number of pages to process.
		/// </remarks>
		public ImGearPresentationPageDisplay AxialDisplay
		{
			get { return (ImGearPresentationPageDisplay)this.GetValue(AxialDisplayProperty); }
		}

		/// <summary>
		/// Gets the ImGearPageDisplay object representing a frontal view changes on scrolling the sagittal view.
		/// </summary>
		/// <value>The ImGearPageDisplay object representing a coronal view.</value>
		/// <remarks>
		/// The controller creates the mark that represents the current slice position on each representing display view, subscribes each display view,
		/// widen the desired slice on scrolling, and removes its own mark object on destroying.
		/// The ImGearPageDisplay object must be a sibling with the same number of pages to process.
		/// </remarks>
		public ImGearPresentationPageDisplay CoronalDisplay
		{
			get { return (ImGearPresentationPageDisplay)this.GetValue(CoronalDisplayProperty); }
		}

		/// <summary>
		/// Gets the ImGearPageDisplay object representing an oblique view changes on scrolling the sagittal view.
		/// </summary>
		/// <value>The ImGearPageDisplay object representing an oblique view.</value>
		/// <remarks>
		/// The controller creates the mark that represents the current slice position on each representing display view, subscribes each display view,
		/// widen the desired slice on scrolling, and removes its own mark object on destroying.
		/// The ImGearPageDisplay object must be a sibling with the same number of pages to process.
		/// </remarks>
		public ImGearPresentationPageDisplay ObliqueDisplay
		{
			get { return (ImGearPresentationPageDisplay)this.GetValue(ObliqueDisplayProperty); }
		}

		/// <summary>
		/// Gets the type of this controller that represents the sagittal MPR view.
		/// </summary>
		/// <value>ImGearMprViewType.Sagittal.</value>
		protected override ImGearMprViewType ControllerType
		{
			get { return ImGearMprViewType.Sagittal; }
		}

        /// <summary>
        /// Returns null when no mark exists for the view type, and for Sagittal or any type not
        /// listed.
        /// </summary>
        internal override ImGearMprLineMark FindLine(IGMprViewType viewType)
        {
            int index = -1;
            switch (viewType)
            {
                case IGMprViewType.Axial:
                    index = axialIndex;
                    break;
                case IGMprViewType.Coronal:
                    index = coronalIndex;
                    break;
                case IGMprViewType.Oblique:
                    index = obliqueIndex;
                    break;
                default:
                    break;
            }
            if (index < 0)
                return null;
            return GetMark(index);
        }

        /// <summary>
        /// The default branch also covers Sagittal, since this controller holds no display for its
        /// own view.
        /// </summary>
        internal override ImGearPresentationPageDisplay FindPageDisplay(IGMprViewType viewType)
        {
            switch (viewType)
            {
                case IGMprViewType.Axial:
                    return AxialDisplay;
                case IGMprViewType.Coronal:
                    return CoronalDisplay;
                case IGMprViewType.Oblique:
                    return ObliqueDisplay;
                default:
                    return null;
            }        
        }
        
		internal void InitCoronalLine()
        {
            // Without a page there is nothing to draw on, so the call does nothing and the index
            // stays -1.
            if (PageDisplay == null || PageDisplay.Page == null)
                return;
			// While the index is set, a repeat call adds no second mark. No line is added until a
			// coronal display is assigned.
			if (coronalIndex < 0 && CoronalDisplay != null)
			{
				ImGearMprLineMark mark = CreateVerticalMarkLine(Settings.CoronalLineBrush);
                mark.ViewType = IGMprViewType.Coronal;
				coronalIndex = AddToDisplayArtPage(mark);
            }
        }

        internal void ResetCoronalLine()
        {
            if (PageDisplay == null || PageDisplay.Page == null)
                return;
			// The line is removed only after CoronalDisplay has been cleared. If the ART page is
			// missing, the index is kept so that a later call can still remove the mark.
			if (coronalIndex >= 0 && CoronalDisplay == null && ((ImGearPageDisplay)PageDisplay.InternalUseOnly()).InternalARTPage != null)
            {
				((ImGearARTPage)((ImGearPageDisplay)PageDisplay.InternalUseOnly()).InternalARTPage).MarkRemove(this.coronalIndex);
				coronalIndex = -1;
            }
        }

		internal void InitObliqueLine()
        {
            if (PageDisplay == null || PageDisplay.Page == null)
                return;
			if (obliqueIndex < 0 && ObliqueDisplay != null)
			{
				// The oblique position is drawn as a segment mark, not as a full line mark.
				ImGearMprLineMark mark = CreateMarkLine(Settings.ObliqueLineBrush);
                mark.ViewType = IGMprViewType.Oblique;
				obliqueIndex = AddToDisplayArtPage(mark);
            }
        }

        internal void ResetObliqueLine()
        {
            if (PageDisplay == null || PageDisplay.Page == null)
                return;
			if (obliqueIndex >= 0 && ObliqueDisplay == null && ((ImGearPageDisplay)PageDisplay.InternalUseOnly()).InternalARTPage != null)
            {
				((ImGearARTPage)((ImGearPageDisplay)PageDisplay.InternalUseOnly()).InternalARTPage).MarkRemove(this.obliqueIndex);
				obliqueIndex = -1;
            }
        }

		internal void InitAxialLine()
        {
            if (PageDisplay == null || PageDisplay.Page == null)
                return;
			if (axialIndex < 0 && AxialDisplay != null)
			{
				// The axial line has its own mark factory, unlike the coronal line.
				ImGearMprLineMark mark = CreateHorizontalMarkLine(Settings.AxialLineBrush);
                mark.ViewType = IGMprViewType.Axial;
				axialIndex = AddToDisplayArtPage(mark);
            }
        }

        internal void ResetAxialLine()
        {
            if (PageDisplay == null || PageDisplay.Page == null)
                return;
			if (axialIndex >= 0 && AxialDisplay == null && ((ImGearPageDisplay)PageDisplay.InternalUseOnly()).InternalARTPage != null)
            {
				((ImGearARTPage)((ImGearPageDisplay)PageDisplay.InternalUseOnly()).InternalARTPage).MarkRemove(this.axialIndex);
				axialIndex = -1;
            }        
		}

		/// <summary>
		/// Calculates the total number of pages to manage according to the view type.
		/// </summary>
		/// <returns>The total number of pages.</returns>
		protected internal override int CalculatePageCount()
		{
			// The result is the number of sagittal slices. With axial or coronal sources, each
			// column of a source image becomes one sagittal slice, so the count is the width of
			// Pages[0]. Pages must hold at least one page.
			switch (PagesViewType)
			{
				case ImGearMprViewType.Axial:
				case ImGearMprViewType.Coronal:
					return (int)Pages[0].DIB.Width;
				case ImGearMprViewType.Sagittal:
					return Pages.Count;
			}
			return Pages.Count;
		}

		/// <summary>
		/// Calculates the initial DIB size representing each display view and the total number of pages according to the view type.
		/// </summary>
		/// <param name="pageCount">The total number of pages to manage.</param>
		/// <returns>The initial DIB size.</returns>
		/// <remarks>
		/// The value of the pageCount parameter is determined by calling the CalculatePageCount method.
		/// </remarks>
		protected internal override IImGearSize CalculateInitialSize(out int pageCount)
		{
			// With axial or coronal sources, a sagittal image is as wide as the source height and
			// as tall as the number of source slices. Example: 40 axial slices of 512 x 256 give
			// pageCount 512 and a size of 256 x 40. Sagittal sources keep their own size and
			// count.
			switch (PagesViewType)
			{
				case ImGearMprViewType.Axial:
				case ImGearMprViewType.Coronal:
					pageCount = (int)Pages[0].DIB.Width;
					return new ImGearSize() { cX = (int)Pages[0].DIB.Height, cY = (int)Pages.Count };
				case ImGearMprViewType.Sagittal:
					pageCount = (int)Pages.Count;
					return new ImGearSize() { cX = (int)Pages[0].DIB.Width, cY = (int)Pages[0].DIB.Height };
			}
			pageCount = (int)Pages.Count;
			return new ImGearSize() { cX = (int)Pages[0].DIB.Width, cY = (int)Pages[0].DIB.Height };
		}

		/// <summary>
		/// Any property change reapplies all three brushes, not only the one that changed. Only R,
		/// G and B are copied, so brush alpha is dropped; drawing later uses full opacity.
		/// </summary>
		void Settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (PageDisplay != null)
				if (((ImGearPageDisplay)PageDisplay.InternalUseOnly()).InternalARTPage != null)
				{
					if (coronalIndex >= 0)
					{
				        ImGearMprLineMark mark = ((ImGearARTPage)((ImGearPageDisplay)PageDisplay.InternalUseOnly()).InternalARTPage).MarkGet(this.coronalIndex) as ImGearMprLineMark;
						mark.Color = new ImGearRGBQuad(Settings.CoronalLineBrush.Color.R, Settings.CoronalLineBrush.Color.G, Settings.CoronalLineBrush.Color.B);
		            }
					if (axialIndex >= 0)
					{
				        ImGearMprLineMark mark = ((ImGearARTPage)((ImGearPageDisplay)PageDisplay.InternalUseOnly()).InternalARTPage).MarkGet(this.axialIndex) as ImGearMprLineMark;
						mark.Color = new ImGearRGBQuad(Settings.AxialLineBrush.Color.R, Settings.AxialLineBrush.Color.G, Settings.AxialLineBrush.Color.B);
		            }
					if (obliqueIndex >= 0)
					{
				        ImGearMprLineMark mark = ((ImGearARTPage)((ImGearPageDisplay)PageDisplay.InternalUseOnly()).InternalARTPage).MarkGet(this.obliqueIndex) as ImGearMprLineMark;
						mark.Color = new ImGearRGBQuad(Settings.ObliqueLineBrush.Color.R, Settings.ObliqueLineBrush.Color.G, Settings.ObliqueLineBrush.Color.B);
		            }
				}
		}
	}

    /// <summary>
    /// Drag handler for MPR line marks. It moves only the handle under the pointer, and only along
    /// the axes the mark's ResizeMode allows.
    /// </summary>
    internal class ImGearMprLineResizeController : ImGearAnnotatorPolyController
    {
        public ImGearMprLineResizeController()
            : base()
        {
        }

        public override void Resize(ImGearARTMark mark, ImGearPoint point, ImGearAnnotatorMarkControllerData markControllerData)
        {
            ImGearMprLineMark lineMark = mark as ImGearMprLineMark;
            if (lineMark == null ||
                lineMark.ResizeMode == IGMprLineResizeMode.None)
                return;

            int pointX, pointY;
            // PointId 0 is the start handle; any other id moves the end handle.
            if (markControllerData.PointId == 0)
            {
                pointX = lineMark.StartPoint.X;
                pointY = lineMark.StartPoint.Y;
            }
            else
            {
                pointX = lineMark.EndPoint.X;
                pointY = lineMark.EndPoint.Y;
            }
            // An axis not set in ResizeMode keeps its old coordinate. Example: start (10, 50),
            // mode Horizontal, dragged to (30, 80), gives start (30, 50).
            if ((lineMark.ResizeMode & IGMprLineResizeMode.Horizontal) != 0)
                pointX = point.X;
            if ((lineMark.ResizeMode & IGMprLineResizeMode.Vertical) != 0)
                pointY = point.Y;
            if (markControllerData.PointId == 0)
                lineMark.StartPoint = new ImGearPoint(pointX, pointY);
            else
                lineMark.EndPoint = new ImGearPoint(pointX, pointY);
        }
    }
    // ImGearMprLineResizeController : ImGearAnnotatorPolyController
}
