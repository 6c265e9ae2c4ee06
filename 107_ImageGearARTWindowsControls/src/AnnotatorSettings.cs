/*
 * Holds the options an annotator reads, with defaults set in the constructor and the freehand and
 * polyline defaults set by InitFreehandSettings. Every property is a plain get/set with no range
 * check, so any value is stored as given. In the shown code, WpfCreator reads CreatorColor and
 * CreatorOpacity for its preview brush, and reads IsPolylineAutoCloseEnabled and
 * PolyMarkPointRadiusThreshold each time it draws a polyline.
 */
using System.Windows.Media;

namespace ImageGear.ART.Windows.Controls
{
	/// <summary>
	/// The AnnotatorSettings class exposes several properties for modifying the behavior of the Annotator class, as well
	/// as drawing performance.
	/// </summary>
	[System.Obsolete("This class will be removed from the public API in a future release. The annotation user interface can now be accessed directly through the PageView control by referencing the ImageGear.Windows.Controls.Art.dll assembly.")]
	public sealed class AnnotatorSettings
	{
		public AnnotatorSettings()
		{
			doubleClickThreshold = 250; // in milliseconds
			// Opacity values are alpha bytes from 0 to 255; WpfCreator uses CreatorOpacity as the
			// alpha of CreatorColor, so 127 draws the preview at about half opacity.
			selectorOpacity = 127;
			selectorColor = Colors.Gray;
			creatorOpacity = 127;
			creatorColor = Colors.Gray;
			isResetToolEnabled = true;
			isTextClipboardEnabled = true;
			isContextMenuEnabled = true;
			interactionArea = InteractionArea.Device;

			// Without this call, PolyMarkPointRadiusThreshold and PolyMarkAutoRollbackThreshold
			// would keep their default value of 0.
			InitFreehandSettings();
		}

		public bool IsPolyMarkAutoRollbackEnabled { get; set; }
		public bool IsPolylineAutoCloseEnabled { get; set; }
		public int PolyMarkPointRadiusThreshold { get; set; }
		public double PolyMarkAutoRollbackThreshold { get; set; }

		private long doubleClickThreshold;
		public long DoubleClickThreshold
		{
			get { return doubleClickThreshold; }
			set { doubleClickThreshold = value; }
		}

		private Color selectorColor;
		public Color SelectorColor
		{
			get { return selectorColor; }
			set { selectorColor = value; }
		}

		private byte selectorOpacity;
		public byte SelectorOpacity
		{
			get { return selectorOpacity; }
			set { selectorOpacity = value; }
		}

		private Color creatorColor;
		public Color CreatorColor
		{
			get { return creatorColor; }
			set { creatorColor = value; }
		}

		private byte creatorOpacity;
		public byte CreatorOpacity
		{
			get { return creatorOpacity; }
			set { creatorOpacity = value; }
		}


		private bool isResetToolEnabled;
		public bool IsResetToolEnabled
		{
			get { return isResetToolEnabled; }
			set { isResetToolEnabled = value; }
		}

		private bool isTextClipboardEnabled;
		public bool IsTextClipboardEnabled
		{
			get { return isTextClipboardEnabled; }
			set { isTextClipboardEnabled = value; }
		}

		private bool isContextMenuEnabled;
		public bool IsContextMenuEnabled
		{
			get { return isContextMenuEnabled; }
			set { isContextMenuEnabled = value; }
		}

		private InteractionArea interactionArea;
		public InteractionArea InteractionArea
		{
			get { return interactionArea; }
			set { interactionArea = value; }
		}


		private void InitFreehandSettings()
		{
			PolyMarkAutoRollbackThreshold = 125.66370614359172;

			// WpfCreator closes a polyline when its last point is within this distance of the
			// first, measured in the points' own units; for example, first (0,0) and last (30,40)
			// are 50 apart, which still counts.
			PolyMarkPointRadiusThreshold = 50;

			IsPolylineAutoCloseEnabled = false;

			IsPolyMarkAutoRollbackEnabled = false;
		}
	}
}
