using System;

namespace ImageGear.ART
{
	/// <summary>
	/// <para>
	/// The <see cref="ImGearARTCreatingGroupEventArgs"/> class 
	/// gives information about the <see cref="ImGearARTGroup"/> 
	/// on which the event occured.
	/// </para>
	/// <para>
	/// The <see cref="ImGearARTCreatingGroupEventArgs"/> has no 
	/// constructor.  It is created by ImageGear for ART.
	/// </para>
	/// </summary>
	public class ImGearARTCreatingGroupEventArgs : EventArgs
	{
		/// <summary>
		/// Only the library creates these arguments; handlers read Page and Group and may set
		/// IgnoreGroup.
		/// </summary>
		internal ImGearARTCreatingGroupEventArgs(ImGearARTPage page, ImGearARTGroup group)
		{
			this.page = page;
			this.group = group;
		}

		private ImGearARTPage page;
		/// <summary>
		/// <para>Gets the parent <see cref="ImGearARTPage"/>
		/// of the <see cref="ImGearARTGroup"/>.</para>
		/// </summary>
		public ImGearARTPage Page
		{
			get
			{
				return page;
			}
		}

		private ImGearARTGroup group;
		/// <summary>
		/// <para>
		/// Gets the <see cref="ImGearARTGroup"/> that is being
		/// imported from the XML.
		/// </para>
		/// </summary>
		public ImGearARTGroup Group
		{
			get
			{
				return group;
			}
		}
		/// <summary>
		/// Defaults to false, so the group is loaded unless a handler sets this.
		/// </summary>
		private bool ignoreGroup;
		/// <summary>
		/// <para>
		/// Gets or sets whether or not the <see cref="Group"/> 
		/// should be ignored when loading from the XML.
		/// </para>
		/// </summary>
		public bool IgnoreGroup
		{
			set
			{
				ignoreGroup = value;
			}
			get
			{
				return ignoreGroup;
			}
		}
	}
}
