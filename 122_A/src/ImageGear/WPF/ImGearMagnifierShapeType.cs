namespace ImageGear.WPF
{
	/// <summary>
	/// The outline of the magnified area drawn by ImGearMagnifierCtl.
	/// </summary>
	public enum ImGearMagnifierShapeType
	{
		Rectangle,
		Ellipse
	}
}
