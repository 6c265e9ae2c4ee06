using System;
using System.Linq;

namespace ImageGear.ART.Windows.Controls
{
	/// <summary>
	/// Carries the mark that was clicked together with the raw WPF mouse event.
	/// </summary>
	[Obsolete("This class will be removed from the public API in a future release. The annotation user interface can now be accessed directly through the PageView control by referencing the ImageGear.Windows.Controls.Art.dll assembly.")]
	public class ArtMouseButtonEventArgs : EventArgs
	{
		private ImGearARTMark mark;
		private System.Windows.Input.MouseButtonEventArgs eventData;

		/// <summary>
		/// Initializes a new instance of this class and sets the values of the <see cref="Mark"/> and <see cref="EventData"/>
		/// properties.
		/// </summary>
		/// <param name="mark">the mark that received the mouse click.</param>
		/// <param name="args">the event data that describes the mouse click.</param>
		internal ArtMouseButtonEventArgs(ImGearARTMark mark, System.Windows.Input.MouseButtonEventArgs args)
		{
			this.mark = mark;
			this.eventData = args;
		}

		public ImGearARTMark Mark { get { return mark; } }

		public System.Windows.Input.MouseButtonEventArgs EventData { get { return eventData; } }
	}
}
