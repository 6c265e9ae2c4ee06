/*
 * Link action codes 0 to 3; LinkNone is zero and the default.
 */
namespace SharpVectors.Runtime;

internal enum SvgLinkAction
{
	LinkNone = 0,
	LinkPage = 1,
	LinkHtml = 2,
	LinkTooltip = 3
}
