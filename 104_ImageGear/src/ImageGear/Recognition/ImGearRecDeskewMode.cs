namespace ImageGear.Recognition
{
	/// <summary>
	/// Enumeration - represents page deskew mode.
	/// </summary>
    public enum ImGearRecDeskewMode
    {
		/// <summary>
        /// Automatic mode. 
		/// <para>NOTE: Fast, exhaustive small-angle search, small memory footprint, suited for production.</para>
		/// </summary>
        AUTO = 0,


		/// <summary>
		/// No deskew. 
		/// <para>NOTE: Useful for already rectilinear documents.</para>
		/// </summary>
        NO = 1,

        
   		/// <summary>
        /// User specifies exact angle values.
		/// <para>This mode forbids retrieval of the current image, because the rotation is implicit.</para>
		/// <para>NOTE: Very useful in an application where the user asks for "straightening" up or down.</para>
		/// </summary>
        SET = 2,


   		/// <summary>
		/// Automatic computation of the perspective distortion parameters.
		/// <para>NOTE: This method improves on the basic, affine, methods ("AUTO" and "SET").
		/// It currently proceeds from a hypothesis about the three-dimensional shape of
		/// the document sheet: <b>cylindrical shape along a unique axis</b>. This is mimicked
		/// by a projective transformation. The method still handles affine transformations
		/// ("fake shears", yet true scales, and 180-degree in-plane rotations.
		/// This method needs development before it becomes usable by the "End-User".</para>
		/// </summary>
        AUTO_3D = 3
    }
}
