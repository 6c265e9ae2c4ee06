namespace A {
	// Specifies possible values for the Rotate attribute of the page
	internal enum PageRotation {
        /// <summary>
        /// Values are degrees, so each one can be used as an angle directly.
        /// </summary>
        Rotation_0 = 0,
        Rotation_90 = 90,
        Rotation_180 = 180,
        Rotation_270 = 270
	}
}
