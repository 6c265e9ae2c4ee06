using System.Collections;
using System.Collections.Generic;
using ImageGear.Core;
using ImageGear.Formats.Common;

namespace ImageGear.Formats.XMP
{
	/// <summary>
	/// Defines an XMP Bag.
	/// </summary>
	/// <seealso cref="T:ImageGear.Formats.XMP.ImGearXMPProperty"/>
	/// <seealso cref="T:ImageGear.Formats.XMP.ImGearXMPValue"/>
	/// <seealso cref="T:ImageGear.Formats.XMP.ImGearXMPSeq`1"/>
	/// <seealso cref="T:ImageGear.Formats.XMP.ImGearXMPArray`1"/>
	/// <seealso cref="T:ImageGear.Formats.XMP.ImGearXMPRational"/>
	/// <seealso cref="T:ImageGear.Formats.XMP.ImGearXMPLangAlt"/>

	public sealed class ImGearXMPBag<T> : ImGearXMPArray<T> where T: ImGearXMPValue, new()
	{
		#region Public

		#region Constructors

		/// <summary>
		/// This constructor initializes a new instance of the <strong>ImGearXMPBag</strong> class.
		/// </summary>
		public ImGearXMPBag()
		{
		}

		/// <summary>
		/// This constructor initializes a new instance of the <strong>ImGearXMPBag</strong> class.
		/// </summary>
		public ImGearXMPBag( string[] value ) : base( value )
		{
		}

		#endregion	
	
		#region Methods

		#region Functions

		/// <summary>
		/// This function performs an iteration through a <strong>ImGearXMPBag</strong> object. 
		/// </summary>
		/// <remarks> 
		/// The XMP standard defines a Bag as an unordered array of properties of which
		/// one or more are selected. For example, a Bag might describe the set of people
		/// that comprise a committee. Algorithmically, a Bag is handled by iterating through
		/// the array members using the @句(@句) method.
		/// <para>Any code that uses this method to iterate through an 
		/// @句(@句) object must expect that the sequence of items might 
		/// change from one iteration loop to the next, as well as expect that the 
		/// individual properties are unordered.</para>
		/// </remarks>
		/// <returns>
		/// An object containing the iterator.
		/// </returns>   
		/// <seealso cref="T:ImageGear.Formats.XMP.ImGearXMPSeq`1"/>

		public IEnumerator GetEnumerator()
		{
			// Returns the non-generic enumerator of the underlying list, in stored order. Because
			// this public method hides the base class's generic GetEnumerator, a foreach over a
			// variable typed as this class yields object elements.
			return base.GetEnumerator();
		}

		#endregion
		#endregion
		
		#endregion

		#region Internal

		/// <summary>
		/// Always returns null whatever the input, so converting from a single string never
		/// produces a bag.
		/// </summary>
		internal static ImGearXMPBag<T> ConvertProperty( string value )
		{
			return null;
		}
		
		#endregion
	}
}
