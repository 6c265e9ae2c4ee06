/*
 * Two read-write doubles and a method that maps a THE to a VVD.
 */
namespace A;

internal interface VVD
{
	double C { get; set; }

	double D { get; set; }

	VVD E(THE A);
}
