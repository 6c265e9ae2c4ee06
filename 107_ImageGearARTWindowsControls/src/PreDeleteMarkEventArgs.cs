using System;

namespace ImageGear.ART.Windows.Controls
{
	/// <summary>
	/// Data of the Annotator's PreDeleteMark event: a handler may cancel the removal of the mark.
	/// </summary>
    [Obsolete("This class will be removed from the public API in a future release. The annotation user interface can now be accessed directly through the PageView control by referencing the ImageGear.Windows.Controls.Art.dll assembly.")]
    public class PreDeleteMarkEventArgs : EventArgs
	{
		private ImGearARTMark mark;
		private bool cancel;

		public PreDeleteMarkEventArgs(ImGearARTMark mark) : base()
		{
			this.mark = mark;
			this.cancel = false;
		}

		public ImGearARTMark Mark{ get{ return this.mark; } }

		public bool Cancel{ get{ return this.cancel; } set{ this.cancel = value; } }
	}
}
