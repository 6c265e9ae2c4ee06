using ImageGear.Core;


namespace ImageGear.ART
{
#region public class ImGearARTLineMarkStat : ImGearARTMarkStat
/// <summary>
/// Statistics for line, polyline, ruler, protractor and curve marks, using the bounds measures of the base class.
/// </summary>
public class ImGearARTLineMarkStat : ImGearARTMarkStat
{
	#region internal ImGearARTLineMarkStat(ImGearARTMark mark) : base(mark)
	internal ImGearARTLineMarkStat(ImGearARTMark mark)
		: base(mark)
	{
	}
	#endregion
}
#endregion
}
