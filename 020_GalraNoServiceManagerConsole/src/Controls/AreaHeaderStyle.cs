using System;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace GalraNo.ServiceManager.Console.Controls
{
	#region Enumerations

	/// <summary>
	/// The possible header styles of a <see cref="ContentControl"/>.
	/// </summary>
	public enum AreaHeaderStyle
	{
		/// <summary>
		/// The size of the header portion of the content control will be larger.
		/// </summary>
		Large,
		
		/// <summary>
		/// The size of the header portion of the content control will be smaller
		/// </summary>
		Small
	};

	#endregion // enumerations
}
