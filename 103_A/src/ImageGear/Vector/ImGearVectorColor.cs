/*
 * Color as four bytes, red, green, blue and alpha, each 0 to 255.
 */
namespace ImageGear.Vector;

public struct ImGearVectorColor
{
	public byte m_r;

	public byte m_g;

	public byte m_b;

	public byte m_a;
}
