/*
 * Lists five border styles, numbered zero to four in order.
 */
namespace A {
	internal enum BorderStyle {
		Solid    = 0,
        Dashed   = 1,
        Beveled  = 2,
        Inset    = 3,
        Underline= 4
	}
}
