using System.Windows.Markup;

namespace A
{
	/// <summary>
	/// Dependency property container
	/// </summary>
	internal class UHD : System.Windows.DependencyObject
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="UHD"/> class.
		/// </summary>
		public UHD()
			: base()
		{
		}
		/// <summary>
		/// Unsigned integer property with a default of 0, registered on this container.
		/// </summary>
		public static readonly System.Windows.DependencyProperty A = System.Windows.DependencyProperty.Register
		(
			WLD.B(20823), typeof( uint ), typeof( UHD ), new System.Windows.PropertyMetadata( (uint)0 )
		);
		/// <summary>
		/// Capitalization property
		/// </summary>
		public static readonly System.Windows.DependencyProperty B = System.Windows.DependencyProperty.Register
		(
			WLD.B(20838), typeof( System.Windows.FontCapitals ), typeof( UHD ), new System.Windows.PropertyMetadata( System.Windows.FontCapitals.Normal )
		);
	}
}
