/*
 * Struct of three ints, four floats and a char array; H defaults to null, and copies of the struct
 * share one H array.
 */
namespace A;

internal struct WME
{
	public int A;

	public float B;

	public float C;

	public int D;

	public int E;

	public float F;

	public float G;

	public char[] H;
}
