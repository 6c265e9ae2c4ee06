namespace A {
	// Specifies identifiers of the mouse buttons.
	internal enum MouseButton {
		/// <summary>
		/// pdNone is 0, and the buttons follow it as 1 to 4.
		/// </summary>
		pdNone,
        pdMouseButton1,
        pdMouseButton2,
        pdMouseButton3,
        pdMouseButton4
	} // MouseButton
} // A
