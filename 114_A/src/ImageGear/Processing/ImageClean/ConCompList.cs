namespace ImageGear.Processing.ImageClean
{
	/// <summary>The spots (ConComp) of a page and the forms (Form) they make up.</summary>
	internal sealed class ConCompList
	{
		public MilVector Comps;
		public MilVector Forms;
	}
}
