/*
 * Float bounding box: a minimum and a maximum for each of the x, y and z axes.
 */
namespace ImageGear.Vector;

public struct ImGearVectorMinMax
{
	public float m_xmin;

	public float m_xmax;

	public float m_ymin;

	public float m_ymax;

	public float m_zmin;

	public float m_zmax;
}
