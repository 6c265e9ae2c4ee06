/*
 * Lists three line styles, where zero means no line drawn.
 */
namespace A {
	internal enum LineStyle {
		eNone = 0,
        eSolid = 1,
        eDashed = 2
	}
}
