/*
 * Serializable two-valued enum, A = 0 and B = 1; default is A.
 */
using System;

namespace SharpVectors.Dom.Svg;

[Serializable]
internal enum SvgTransformOrder
{
	A,
	B
}
