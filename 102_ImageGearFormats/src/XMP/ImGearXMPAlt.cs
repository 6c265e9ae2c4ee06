using System.Collections;
using System.Collections.Generic;
using ImageGear.Core;
using ImageGear.Formats.Common;

namespace ImageGear.Formats.XMP
{
	/// <summary>
	/// Defines an XMP Alternative.
	/// </summary>
	/// <seealso cref="T:ImageGear.Formats.XMP.ImGearXMPProperty"/>
	/// <seealso cref="T:ImageGear.Formats.XMP.ImGearXMPValue"/>
	/// <seealso cref="T:ImageGear.Formats.XMP.ImGearXMPBag`1"/>
	/// <seealso cref="T:ImageGear.Formats.XMP.ImGearXMPArray`1"/>
	/// <seealso cref="T:ImageGear.Formats.XMP.ImGearXMPRational"/>
	/// <seealso cref="T:ImageGear.Formats.XMP.ImGearXMPLangAlt"/>

	public sealed class ImGearXMPAlt<T> : ImGearXMPArray<T> where T: ImGearXMPValue, new()
	{
		#region Public

		#region Constructors

		/// <summary>
		/// This constructor initializes a new instance of the <strong>ImGearXMPAlt</strong> class.
		/// </summary>
		public ImGearXMPAlt()
		{
		}

		/// <summary>
		/// This constructor initializes a new instance of the <strong>ImGearXMPAlt</strong> class.
		/// </summary>
		public ImGearXMPAlt( string[] value ) : base( value )
		{
		}

		#endregion	
	
		#region Methods

		#region Functions

		/// <summary>
		/// This function performs an iteration through a <strong>ImGearXMPAlt</strong> object. 
		/// </summary>
		/// <remarks> 
		/// The XMP standard defines an Alt as an array of alternatives. Algorithmically,
		/// an Alt is handled by iterating through the array members using the @句(@句) method.
		/// </remarks>
		/// <returns>
		/// An object containing the iterator.
		/// </returns>   
		/// <seealso cref="T:ImageGear.Formats.XMP.ImGearXMPBag`1"/>

		public IEnumerator GetEnumerator()
		{
			// Returns the underlying list's enumerator in stored order. It hides the base class's
			// generic GetEnumerator, so a foreach through this type yields object elements.
			return base.GetEnumerator();
		}

		#endregion
		#endregion
		
		#endregion
		
		#region Internal

		/// <summary>
		/// Always returns null regardless of the input string.
		/// </summary>
		internal static ImGearXMPAlt<T> ConvertProperty( string value )
		{
			return null;
		}
		
		#endregion
	}
}
