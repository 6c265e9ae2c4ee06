/*
 * Two-float point, m_x and m_y; the default value is the origin.
 */
namespace ImageGear.Vector;

public struct ImGearVectorPoint2D
{
	public float m_x;

	public float m_y;
}
