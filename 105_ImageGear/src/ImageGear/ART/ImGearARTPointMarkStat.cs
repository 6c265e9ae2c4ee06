/*
 * Point-mark statistics that add nothing to the base; instances come from
 * ImGearARTMarkStat.Create, because the constructor is internal.
 */
using ImageGear.Core;


namespace ImageGear.ART
{
#region public class ImGearARTPointMarkStat : ImGearARTMarkStat
public class ImGearARTPointMarkStat : ImGearARTMarkStat
{
	#region internal ImGearARTPointMarkStat(ImGearARTMark mark) : base(mark)
	internal ImGearARTPointMarkStat(ImGearARTMark mark)
		: base(mark)
	{
	}
	#endregion
}
#endregion
}
