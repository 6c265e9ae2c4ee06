/*
 * Read-only ulong, a parameterless method, and six methods returning object.
 */
namespace A;

internal interface XVD
{
	ulong A { get; }

	void B();

	object C(object A);

	object D(ulong A);

	object E(object A, ulong B);

	object F(object A, ulong B);

	object G(ulong A);

	object H(object A);
}
