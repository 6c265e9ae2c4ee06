using ImageGear.Core;


namespace ImageGear.ART
{
#region public class ImGearARTShapeMarkStat : ImGearARTMarkStat
/// <summary>
/// Statistics for rectangle, ellipse, polygon and text marks, using the bounds measures of the base class.
/// </summary>
public class ImGearARTShapeMarkStat : ImGearARTMarkStat
{
	#region internal ImGearARTShapeMarkStat(ImGearARTMark mark) : base(mark)
	internal ImGearARTShapeMarkStat(ImGearARTMark mark)
		: base(mark)
	{
	}
	#endregion
}
#endregion
}
