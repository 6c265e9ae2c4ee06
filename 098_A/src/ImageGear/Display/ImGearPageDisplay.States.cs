using System;
using ImageGear.Core;

namespace ImageGear.Display
{
	/// <summary>
	/// The settings of the page display under the names the WPF presentation display copies them
	/// by, from one display to another.
	/// </summary>
	public partial class ImGearPageDisplay
	{
		private ImGearDisplayFormat format = new ImGearDisplayFormat();

		public ImGearScrollInfo ScrollState
		{
			get { return scroll; }
			set { scroll = value; }
		}

		public ImGearZoomInfo ZoomState
		{
			get { return zoom; }
			set { zoom = value; }
		}

		public ImGearLayout LayoutState
		{
			get { return layout; }
			set { layout = value; }
		}

		public IImGearResample ResampleState
		{
			get { return resampling; }
			set { resampling = value; }
		}

		public IImGearAntiAlias AntiAliasState
		{
			get { return AntiAliasing; }
			set { AntiAliasing = value; }
		}

		/// <summary>
		/// The display's own annotations (a mark being drawn), shown over the page's.
		/// </summary>
		public ImGearAnnotationPage InternalARTPage { get; set; }

		/// <summary>
		/// The format the page's pixels are drawn in.
		/// </summary>
		public ImGearDisplayFormat Format
		{
			get { return format; }
			set { format = value; }
		}
	}
}
