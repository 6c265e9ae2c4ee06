using SharpVectors.Dom.Svg;

namespace A;

internal interface ZRD
{
	VTD H { get; set; }

	void I(KSD A);

	void I(IBE A);

	SvgRectF J { get; set; }

	void K(SvgRectF A);

	YDE L { get; set; }

	OJE M(KSD A, float B);
}
