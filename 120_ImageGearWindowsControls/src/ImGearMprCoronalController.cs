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
	/// Provides a presentation controller that syncchronizes PresentationPageDisplay cotrols representing sagittal and axial MPR views on the current coronal view.
	/// </summary>
	/// <remarks>
	/// The ImGearMprCoronalController class is a multi-planar reconstruction (MPR) view sibling controller. Sibling controllers synchronize scrolling on an associated display
	/// controls. 
	/// The tasks supported by the sibling controller includes three on-image mark objects (sagittal, axial, oblique) that refer to the current slice position and
	/// change on scrolling;
	/// The new slices are selected on scrolling either of the three ImGearPresentationPageDisplay objects.
	/// </remarks>
	public class ImGearMprCoronalController : ImGearMprController
	{
		/// <summary>
		/// Registers a display for axial view.
		/// </summary>
		/// <returns>The dependency property object representing the name of the Display property.</returns>
		public static readonly DependencyProperty AxialDisplayProperty =
			DependencyProperty.Register("AxialDisplay", typeof(ImGearPresentationPageDisplay), typeof(ImGearMprCoronalController), new PropertyMetadata(null));

		/// <summary>
		/// Registers a display for sagittal view.
		/// </summary>
		/// <returns>The dependency property object representing the name of the Display property.</returns>
		public static readonly DependencyProperty SagittalDisplayProperty =
			DependencyProperty.Register("SagittalDisplay", typeof(ImGearPresentationPageDisplay), typeof(ImGearMprCoronalController), new PropertyMetadata(null));

		/// <summary>
		/// Registers a display for oblique view.
		/// </summary>
		/// <returns>The dependency property object representing the name of the Display property.</returns>
		public static readonly DependencyProperty ObliqueDisplayProperty =
			DependencyProperty.Register("ObliqueDisplay", typeof(ImGearPresentationPageDisplay), typeof(ImGearMprCoronalController), new PropertyMetadata(null));

		/// <summary>
		/// Pointing DefaultStyleKey at this type makes WPF look up the style keyed by
		/// ImGearMprCoronalController rather than the base class style.
		/// </summary>
		static ImGearMprCoronalController()
		{
	        FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ImGearMprCoronalController), new FrameworkPropertyMetadata(typeof(ImGearMprCoronalController)));
		}

		/// <summary>
		/// Each index is where AddMark placed this controller's mark on the page; -1 means no mark
		/// exists for that view.
		/// </summary>
		private int axialIndex = -1;
		private int sagittalIndex = -1;
		private int obliqueIndex = -1;

		/// <summary>
		/// Initializes a new instance of the ImGearMprCoronalController class with default settings.
		/// </summary>
		public ImGearMprCoronalController()
		{
			// Any change to Settings recolours every line this controller has added.
			this.Settings.PropertyChanged += new PropertyChangedEventHandler(Settings_PropertyChanged);
		}

		/// <summary>
		/// Gets the ImGearPageDisplay object representing an axial view changes on scrolling the coronal controller.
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
		/// Gets the ImGearPageDisplay object representing a sagittal view changes on scrolling the coronal controller.
		/// </summary>
		/// <value>The ImGearPageDisplay object representing a sagittal view.</value>
		/// <remarks>
		/// The controller creates the mark that represents the current slice position on each representing display view, subscribes each display view,
		/// widen the desired slice on scrolling, and removes its own mark object on destroying.
		/// The ImGearPageDisplay object must be a sibling with the same number of pages to process.
		/// </remarks>
		public ImGearPresentationPageDisplay SagittalDisplay
		{
			get { return (ImGearPresentationPageDisplay)this.GetValue(SagittalDisplayProperty); }
		}

		/// <summary>
		/// Gets the ImGearPageDisplay object representing an oblique view changes on scrolling the coronal controller.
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
		/// Gets the type of this controller that represents the coronal MPR view.
		/// </summary>
		/// <value>ImGearMprViewType.Coronal.</value>
		protected override ImGearMprViewType ControllerType
		{
			get { return ImGearMprViewType.Coronal; }
		}

        /// <summary>
        /// Returns null when no mark exists for the view type, and for Coronal or any type not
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
                case IGMprViewType.Sagittal:
                    index = sagittalIndex;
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
        /// The default branch also covers Coronal, since this controller holds no display for its
        /// own view.
        /// </summary>
        internal override ImGearPresentationPageDisplay FindPageDisplay(IGMprViewType viewType)
        {
            switch (viewType)
            {
                case IGMprViewType.Axial:
                    return AxialDisplay;
                case IGMprViewType.Sagittal:
                    return SagittalDisplay;
                case IGMprViewType.Oblique:
                    return ObliqueDisplay;
                default:
                    return null;
            }        
        }
        
		internal void InitSagittalLine()
        {
            // Without a page the call does nothing and the index stays -1.
            if (PageDisplay == null || PageDisplay.Page == null)
                return;
			// A set index blocks a duplicate mark. Without a sagittal display, no line is added.
			if (sagittalIndex < 0)
			{
				if (SagittalDisplay != null)
				{
					ImGearMprLineMark mark = CreateVerticalMarkLine(Settings.SagittalLineBrush);
	                mark.ViewType = IGMprViewType.Sagittal;
					sagittalIndex = AddToDisplayArtPage(mark);
				}
            }
        }

        internal void ResetSagittalLine()
        {
            if (PageDisplay == null || PageDisplay.Page == null)
                return;
			// The mark is removed only once SagittalDisplay is null. A missing ART page leaves the
			// index set for a later attempt.
			if (sagittalIndex >= 0)
			{
				if (SagittalDisplay == null)
				{
					if (((ImGearPageDisplay)PageDisplay.InternalUseOnly()).InternalARTPage != null)
					{
						((ImGearARTPage)((ImGearPageDisplay)PageDisplay.InternalUseOnly()).InternalARTPage).MarkRemove(this.sagittalIndex);
						sagittalIndex = -1;
					}
				}
            }
        }

		internal void InitObliqueLine()
        {
            if (PageDisplay == null || PageDisplay.Page == null)
                return;
			if (obliqueIndex < 0)
			{
				if (ObliqueDisplay != null)
				{
					// The oblique position is drawn as a segment mark.
					ImGearMprLineMark mark = CreateMarkLine(Settings.ObliqueLineBrush);
	                mark.ViewType = IGMprViewType.Oblique;
					obliqueIndex = AddToDisplayArtPage(mark);
				}
            }
        }

        internal void ResetObliqueLine()
        {
            if (PageDisplay == null || PageDisplay.Page == null)
                return;
			if (obliqueIndex >= 0)
			{
				if (ObliqueDisplay == null)
				{
					if (((ImGearPageDisplay)PageDisplay.InternalUseOnly()).InternalARTPage != null)
					{
						((ImGearARTPage)((ImGearPageDisplay)PageDisplay.InternalUseOnly()).InternalARTPage).MarkRemove(this.obliqueIndex);
						obliqueIndex = -1;
					}
				}
            }
        }


		internal void InitAxialLine()
        {
            if (PageDisplay == null || PageDisplay.Page == null)
                return;
			if (axialIndex < 0)
			{
				if (AxialDisplay != null)
				{
					// The axial line has its own mark factory.
					ImGearMprLineMark mark = CreateHorizontalMarkLine(Settings.AxialLineBrush);
	                mark.ViewType = IGMprViewType.Axial;
					axialIndex = AddToDisplayArtPage(mark);
				}
            }
        }

        internal void ResetAxialLine()
        {
            if (PageDisplay == null || PageDisplay.Page == null)
                return;
			if (axialIndex >= 0)
			{
				if (AxialDisplay == null)
				{
					if (((ImGearPageDisplay)PageDisplay.InternalUseOnly()).InternalARTPage != null)
					{
						((ImGearARTPage)((ImGearPageDisplay)PageDisplay.InternalUseOnly()).InternalARTPage).MarkRemove(this.axialIndex);
						axialIndex = -1;
					}
				}
            }        
		}

		/// <summary>
		/// Calculates the total number of pages to manage according to the view type.
		/// </summary>
		/// <returns>The total number of pages.</returns>
		protected internal override int CalculatePageCount()
		{
			// The result is the number of coronal slices. Each row of an axial image becomes one
			// coronal slice, so the count is the axial height. Each column of a sagittal image
			// also becomes one, so that count is the sagittal width. Pages must hold at least one
			// page.
			switch (PagesViewType)
			{
				case ImGearMprViewType.Axial:
					return (int)Pages[0].DIB.Height;
				case ImGearMprViewType.Coronal:
					return (int)Pages.Count;
				case ImGearMprViewType.Sagittal:
					return (int)Pages[0].DIB.Width;
			}
			return (int)Pages.Count;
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
			// Example: 40 axial slices of 512 x 256 give pageCount 256 and a size of 512 x 40.
			// Thirty sagittal slices of 256 x 128 give pageCount 256 and a size of 128 x 30.
			switch (PagesViewType)
			{
				case ImGearMprViewType.Axial:
					pageCount = (int)Pages[0].DIB.Height;
					return new ImGearSize() { cX = (int)Pages[0].DIB.Width, cY = (int)Pages.Count };
				case ImGearMprViewType.Coronal:
					pageCount = (int)Pages.Count;
					return new ImGearSize() { cX = (int)Pages[0].DIB.Width, cY = (int)Pages[0].DIB.Height };
				case ImGearMprViewType.Sagittal:
					pageCount = (int)Pages[0].DIB.Width;
					return new ImGearSize() { cX = (int)Pages[0].DIB.Height, cY = (int)Pages.Count };
			}
			pageCount = (int)Pages.Count;
			return new ImGearSize() { cX = (int)Pages[0].DIB.Width, cY = (int)Pages[0].DIB.Height };
		}

		/// <summary>
		/// Every property change reapplies all three brushes using R, G and B only; brush alpha is
		/// not carried over.
		/// </summary>
		void Settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (PageDisplay != null)
				if (((ImGearPageDisplay)PageDisplay.InternalUseOnly()).InternalARTPage != null)
				{
					if (axialIndex >= 0)
					{
				        ImGearMprLineMark mark = ((ImGearARTPage)((ImGearPageDisplay)PageDisplay.InternalUseOnly()).InternalARTPage).MarkGet(this.axialIndex) as ImGearMprLineMark;
						mark.Color = new ImGearRGBQuad(Settings.AxialLineBrush.Color.R, Settings.AxialLineBrush.Color.G, Settings.AxialLineBrush.Color.B);
		            }
					if (sagittalIndex >= 0)
					{
				        ImGearMprLineMark mark = ((ImGearARTPage)((ImGearPageDisplay)PageDisplay.InternalUseOnly()).InternalARTPage).MarkGet(this.sagittalIndex) as ImGearMprLineMark;
						mark.Color = new ImGearRGBQuad(Settings.SagittalLineBrush.Color.R, Settings.SagittalLineBrush.Color.G, Settings.SagittalLineBrush.Color.B);
		            }
					if (obliqueIndex >= 0)
					{
				        ImGearMprLineMark mark = ((ImGearARTPage)((ImGearPageDisplay)PageDisplay.InternalUseOnly()).InternalARTPage).MarkGet(this.obliqueIndex) as ImGearMprLineMark;
						mark.Color = new ImGearRGBQuad(Settings.ObliqueLineBrush.Color.R, Settings.ObliqueLineBrush.Color.G, Settings.ObliqueLineBrush.Color.B);
		            }
				}
		}	
	}
}
