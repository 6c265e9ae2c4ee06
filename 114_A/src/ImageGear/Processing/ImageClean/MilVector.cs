using System.Collections.Generic;

namespace ImageGear.Processing.ImageClean
{
	/// <summary>A growing list of items for the clean-up passes (see VectorFuncs).</summary>
	internal sealed class MilVector
	{
		internal readonly List<object> Items = new List<object>();

		public int Size
		{
			get
			{
				return Items.Count;
			}
		}
	}
}
