/*
 * Contract of six read-write doubles, a read-only flag and eleven methods that each return a THE,
 * so calls can chain.
 */
namespace A;

internal interface THE
{
	double I { get; set; }

	double J { get; set; }

	double K { get; set; }

	double L { get; set; }

	double M { get; set; }

	double N { get; set; }

	bool O { get; }

	THE P(THE A);

	THE Q();

	THE R(double A, double B);

	THE S(double A);

	THE T(double A, double B);

	THE U(double A);

	THE V(double A, double B);

	THE W();

	THE X();

	THE Y(double A);

	THE Z(double A);
}
