/*
 * Read-only short, THE and double, plus one method taking a THE and five taking doubles.
 */
using SharpVectors.Dom.Svg;

namespace A;

internal interface UVD
{
	short D { get; }

	THE E { get; }

	double F { get; }

	void G(THE A);

	void H(double A, double B);

	void I(double A, double B);

	void J(double A, double B, double C);

	void K(double A);

	void L(double A);
}
