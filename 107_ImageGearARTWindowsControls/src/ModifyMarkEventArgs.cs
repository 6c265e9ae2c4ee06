using System;

namespace ImageGear.ART.Windows.Controls
{
	/// <summary>
	/// Data of the Annotator's ModifyMark event: the mark that changed and why.
	/// </summary>
    [Obsolete("This class will be removed from the public API in a future release. The annotation user interface can now be accessed directly through the PageView control by referencing the ImageGear.Windows.Controls.Art.dll assembly.")]
    public class ModifyMarkEventArgs : EventArgs
	{
		private ImGearARTMark mark;
		private ModifyReason reason;

		public ModifyMarkEventArgs(ImGearARTMark mark, ModifyReason reason) : base()
		{
			this.mark = mark;
			this.reason = reason;
		}

		public ImGearARTMark Mark{ get{ return this.mark; } }

		public ModifyReason Reason{ get{ return this.reason; } }
	}
}
