namespace ImageGear.ART
{
	using System;

	/// <summary>
	/// This type is a class which is used to represent customization of the process of adding new
	/// <see cref="ImGearARTPage">ImGearARTPage</see> to an <see cref="ImGearARTControl">ImGearARTControl</see> or
	/// <see cref="ImGearART">ImGearART</see> object. It is passed to the handler of ImGearARTControl
	/// <see cref="ImGearARTControl.CreatingMark">CreatingMark</see> or ImGearART
	/// <see cref="ImGearART.CreatingMark">CreatingMark</see> event.
	/// </summary>
	/// <remarks>
	/// <para>
	/// On creating new mark, you can check new mark's properties inside the
	/// <see cref="ImGearARTControl.CreatingMark">CreatingMark</see> or
	/// <see cref="ImGearART.CreatingMark">CreatingMark</see> event. Then, if something is wrong, you can return
	/// <see langword="true">true</see> in the CreatingMarkHandler to ignore this new mark.
	/// </para>
	/// <para>
	/// @FormatSpecific@ Current implementation uses only <see cref="ImGearARTMark">ImGearARTMark</see> container to specify a new mark.
	/// <see cref="ImGearARTGroup">ImGearARTGroup</see> and <see cref="ImGearARTPage">ImGearARTPage</see> parameters are always null.
	/// </para>
	/// </remarks>
	public class ImGearARTCreatingMarkEventArgs : EventArgs {
	    /// <summary>
	    /// Only the library creates these arguments, through the internal constructor. Handlers can
	    /// read the three containers but cannot replace them.
	    /// </summary>
	    private ImGearARTPage m_page;
		private ImGearARTGroup m_group;
		private ImGearARTMark m_mark;
		private bool m_ignoreMark;
		
		/// <summary>
		/// Any of the arguments may be null. The page and group are passed as null whenever only
		/// the mark container is used.
		/// </summary>
		internal ImGearARTCreatingMarkEventArgs(ImGearARTPage page, ImGearARTGroup group, ImGearARTMark mark) 
		{
		    m_page = page;
			m_group = group;
			m_mark = mark;
		}

		
		/// <summary>
		/// Gets page to which new mark will be added.
		/// </summary>
		/// <remarks>
		/// @FormatSpecific@ Current implementation uses only <see cref="ImGearARTMark">ImGearARTMark</see> container
		/// to specify a new mark. This parameter is always null.
		/// </remarks>
		public ImGearARTPage Page
		{
			get
			{   
				// The value is returned exactly as it was given to the constructor, so it may be
				// null.
				return m_page;
			}
		}

		/// <summary>
		/// Gets created group.
		/// </summary>
		/// <remarks>
		/// This parameter is <see langword="null"/> if new mark will not be added into any group.
		/// <para>
		/// @FormatSpecific@ Current implementation uses only <see cref="ImGearARTMark">ImGearARTMark</see> container
		/// to specify a new mark. This parameter is always null.
		/// </para>
		/// </remarks>
		public ImGearARTGroup Group
		{       
			get
			{   
				return m_group;
			}
		}   
				
		/// <summary>
		/// Gets created mark.
		/// </summary>
		public ImGearARTMark Mark
		{   
			get
			{
				return m_mark;
			}
		}
			
		/// <summary>
		/// Gets or sets whether to ignore (if <see langword="true"/>) the new mark.
		/// </summary>
		/// <remarks>
		/// You can check new mark properties inside the <see cref="ImGearARTControl.CreatingMark">CreatingMark</see> or 
		/// <see cref="ImGearART.CreatingMark">CreatingMark</see> event. Then, if something is wrong, you can return
		/// <see langword="true">true</see> in the CreatingMarkHandler to ignore(discard) this new mark.
		/// </remarks>
		public bool IgnoreMark
		{   
			get
			{
				return m_ignoreMark;
			}
			// The field starts out false, so the new mark is kept unless a handler sets this to
			// true.
			set
			{   
				m_ignoreMark = value;
			}
		}
	}
}
