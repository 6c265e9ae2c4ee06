/*
 * Pairs an ImGearVectorColor with an int of flags.
 */
namespace ImageGear.Vector;

public struct ImGearVectorColorEx
{
	public ImGearVectorColor m_color;

	public int m_flags;
}
