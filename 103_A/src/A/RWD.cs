namespace A
{
	/// <summary>
	/// An animated preserveAspectRatio value of the SVG DOM: C its base value, D its animated one.
	/// </summary>
	internal interface RWD
	{
		PWD C { get; }

		PWD D { get; }
	}
}
