namespace ImageGear.Display
{
	/// <summary>
	/// Makes the annotation controllers of the WPF presentation display; the display registers
	/// it with the annotation pages (ImGearARTPage.ARTControllerCreator).
	/// </summary>
	internal class ImGearPresentationAnnotationControllerCreator
	{
		public ImGearAnnotationController CreateController()
		{
			return new ImGearPresentationAnnotationController();
		}
	}
}
