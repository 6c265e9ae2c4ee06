/*
 * Interface with a single read-write double property, E.
 */
namespace A;

internal interface XFE
{
	double E { get; set; }
}
