using System;
using ImageGear.Core;

namespace ImageGear.ART.Windows.Controls
{
	/// <summary>
	/// Provides data for the <see cref="Annotator.PreCreateMark"/> event.
	/// </summary>
    [Obsolete("This class will be removed from the public API in a future release. The annotation user interface can now be accessed directly through the PageView control by referencing the ImageGear.Windows.Controls.Art.dll assembly.")]
    public class PreCreateMarkEventArgs : EventArgs
	{
		private ImGearARTMark mark;
		private bool cancel;

		/// <summary>
		/// Creates an instance of the <see cref="PreCreateMarkEventArgs"/> class.
		/// </summary>
		/// <param name="mark">The <see cref="ImGearARTMark"/> being created.</param>
		public PreCreateMarkEventArgs(ImGearARTMark mark) : base()
		{
			this.mark = mark;
			// Creation goes ahead unless a handler sets Cancel to true.
			this.cancel = false;
		}

		/// <summary>
		/// Gets the <see cref="ImGearARTMark"/> being created.
		/// </summary>
		public ImGearARTMark Mark{ get{ return this.mark; } }

		/// <summary>
		/// Gets or sets whether the creation of the mark should be cancelled.
		/// </summary>
		public bool Cancel{ get{ return this.cancel; } set{ this.cancel = value; } }
	}
}
