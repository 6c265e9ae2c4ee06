using System.Collections;
using System.Collections.Generic;
using ImageGear.Core;
using ImageGear.Formats.Common;

namespace ImageGear.Formats.XMP
{
	/// <summary>
	/// Defines an XMP Sequence.
	/// </summary>
	/// <seealso cref="T:ImageGear.Formats.XMP.ImGearXMPProperty"/>
	/// <seealso cref="T:ImageGear.Formats.XMP.ImGearXMPValue"/>
	/// <seealso cref="T:ImageGear.Formats.XMP.ImGearXMPBag`1"/>
	/// <seealso cref="T:ImageGear.Formats.XMP.ImGearXMPArray`1"/>
	/// <seealso cref="T:ImageGear.Formats.XMP.ImGearXMPRational"/>
	/// <seealso cref="T:ImageGear.Formats.XMP.ImGearXMPLangAlt"/>

	public sealed class ImGearXMPSeq<T> : ImGearXMPArray<T> where T: ImGearXMPValue, new()
	{
		#region Public

		#region Constructors

		/// <summary>
		/// This constructor initializes a new instance of the <strong>ImGearXMPSeq</strong> class.
		/// </summary>
		public ImGearXMPSeq()
		{
		}

		/// <summary>
		/// This constructor initializes a new instance of the <strong>ImGearXMPSeq</strong> class.
		/// </summary>
		public ImGearXMPSeq( string[] value ) : base( value )
		{
		}

		#endregion	
	
		#region Methods

		#region Functions

		/// <summary>
		/// This function performs an iteration through a <strong>ImGearXMPSeq</strong> object. 
		/// </summary>
		/// <remarks> 
		/// The XMP standard defines a sequence as an ordered array of properties. For example, 
		/// a Sequence might describe steps to perform or a set of name parts comprising a
		/// full name. Algorithmically, a Seq is handled by iterating through the array members
		/// using the @句(@句) method.
		/// </remarks>
		/// <returns>
		/// An object containing the iterator.
		/// </returns>   
		/// <seealso cref="T:ImageGear.Formats.XMP.ImGearXMPBag`1"/>

		public IEnumerator GetEnumerator()
		{
			// Returns the non-generic enumerator of the underlying list, in insertion order. This
			// public method hides the base class's generic version, so a foreach over this type
			// yields object elements.
			return base.GetEnumerator();
		}

		#endregion
		#endregion
		
		#endregion

		#region Internal

		/// <summary>
		/// Always returns null for any input, including non-null strings.
		/// </summary>
		internal static ImGearXMPSeq<T> ConvertProperty( string value )
		{
			return null;
		}
		
		#endregion
	}
}
