/*
 * Vertex combining a 3D float point with a uint of flags.
 */
namespace ImageGear.Vector;

public struct ImGearVectorVertex
{
	public ImGearVectorPoint3D m_point;

	public uint m_flags;
}
