/*
 * Extends RTD, hiding its Q and R with read-write doubles.
 */
namespace A;

internal interface YYD : RTD
{
	new double Q { get; set; }

	new double R { get; set; }
}
