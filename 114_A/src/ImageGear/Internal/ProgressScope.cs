using ImageGear.Core;

namespace ImageGear.Internal
{
	/// <summary>
	/// Marks the span in which an effect works on a page, under a caption from the string table.
	/// The core raises no progress events, so the scope only records that the work completed.
	/// </summary>
	internal sealed class ProgressScope
	{
		private readonly ImGearRasterPage page;
		private readonly string caption;
		private bool completed;

		public ProgressScope(ImGearRasterPage page, string caption)
		{
			this.page = page;
			this.caption = caption;
		}

		public void Complete()
		{
			completed = true;
		}
	}
}
