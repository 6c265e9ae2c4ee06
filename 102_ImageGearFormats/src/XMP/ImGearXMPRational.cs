using System;
using ImageGear.Core;
using ImageGear.Formats.Common;

namespace ImageGear.Formats.XMP
{
	/// <summary>
	/// Defines an XMP Rational object.
	/// </summary>
	/// <seealso cref="T:ImageGear.Formats.XMP.ImGearXMPBag`1"/>
	/// <seealso cref="T:ImageGear.Formats.XMP.ImGearXMPSeq`1"/>
	/// <seealso cref="T:ImageGear.Formats.XMP.ImGearXMPProperty"/>
	/// <seealso cref="T:ImageGear.Formats.XMP.ImGearXMPValue"/>
	/// <seealso cref="T:ImageGear.Formats.XMP.ImGearXMPArray`1"/>
	/// <seealso cref="T:ImageGear.Formats.XMP.ImGearXMPLangAlt"/>

	public class ImGearXMPRational : ImGearXMPValue
	{
		#region Fields

		/// <summary>
		/// This is a default value until a constructor or SetStringValue assigns it, so the
		/// parameterless constructor leaves it at the type's default.
		/// </summary>
		private ImGearRationalInt rational;

		#endregion

		#region Public

		#region Constructors

		/// <summary>
		/// This constructor initializes a new instance of the <strong>ImGearXMPRational</strong> class.
		/// </summary>
		public ImGearXMPRational() 
		{
		}

		/// <summary>
		/// This constructor initializes a new instance of the <strong>ImGearXMPRational</strong> class.
		/// </summary>
		/// <param name="value">
		/// An <strong>ImGearRationalInt</strong> object that specifies the value.
		/// </param>
		/// <seealso cref="T:ImageGear.Core.ImGearRationalInt"/>
		public ImGearXMPRational( ImGearRationalInt value )
		{
			this.rational = value;
		}

		#endregion

		#region Properties

		/// <summary>
		/// The Value property is a read-only value that returns an <strong>ImGearRationalInt</strong> object.
		/// </summary>
		/// <value>
		/// An <strong>ImGearRationalInt</strong> object that specifies the value.
		/// </value>
        /// <seealso cref="T:ImageGear.Core.ImGearRationalInt"/>
		public ImGearRationalInt Value
		{
			get { return rational; }
		}

		#endregion

		#endregion

		#region Internal

		internal override void SetStringValue( string value )
		{
			// Unlike ConvertProperty, this does not catch parse failures. Any exception from
			// FromString reaches the caller, for example the array constructor that calls it for
			// each element.
			this.rational = ImGearRationalInt.FromString( value );
		}
		
		#region Functions

		/// <summary>
		/// This function converts the value of the current <strong>ImGearXMPRational</strong>
		/// object to its equivalent string representation.
		/// </summary>
		/// <seealso cref="T:ImageGear.Formats.XMP.ImGearXMPValue"/>
 
		public override string ToString()
		{
			// Writes the numerator, then StringsResource.separator, then the denominator. For
			// example, a value of 3 over 4 becomes "3", the separator, and "4". This text is what
			// ImGearXMPArray.ToArray emits for rational elements.
			return string.Format( "{0}{1}{2}", rational.Numerator.ToString(), StringsResource.separator, rational.Denominator.ToString() );
		}

		/// <summary>
		/// Returns null when the input is null and also when FromString throws FormatException, so
		/// callers cannot tell a missing value from a malformed one. Other exception types still
		/// propagate.
		/// </summary>
		internal static ImGearXMPRational ConvertProperty( string value )
		{
			if( value == null )
				return null;

			ImGearXMPRational temp = new ImGearXMPRational();			
			try
			{
				temp.rational = ImGearRationalInt.FromString( value );
			}
			catch( FormatException )
			{
				// Setting temp to null discards the partly built object, so a failed parse never
				// yields an instance.
				temp = null;
			}
			
			return temp;
		}

		#endregion

		#endregion
	}
}
