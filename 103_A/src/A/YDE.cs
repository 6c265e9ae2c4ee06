/*
 * Void delegate receiving an SvgRectF; ZRD holds one in property L.
 */
using SharpVectors.Dom.Svg;

namespace A;

internal delegate void YDE(SvgRectF updatedRect);
