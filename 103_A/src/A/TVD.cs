/*
 * Extends RTD, re-declaring Q and R as read-write doubles and adding S and T.
 */
namespace A;

internal interface TVD : RTD
{
	new double Q { get; set; }

	new double R { get; set; }

	double S { get; set; }

	double T { get; set; }
}
