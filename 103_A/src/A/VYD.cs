/*
 * Interface with a read-write bool C and a read-only bool D.
 */
namespace A;

internal interface VYD
{
	bool C { get; set; }

	bool D { get; }
}
