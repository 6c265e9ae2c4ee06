using System.Security;
using ImageGear.Core;

namespace ImageGear.Formats.XMP
{
   /// <summary>
   ///		Summary:
   ///			Provides access to the XMP value.
   ///		Remarks:
   ///			This class is the base type for all types of the values that stored in the XMP tree.
   /// </summary>
   /// <remarks>
   /// <para>There are several data types defined by the XMP standard: Text, Date,
   /// Aliases [Boolean, Integer, Real, Rational, Lang-Alt, Locale], Structures, Struct Aliases, and
   /// Ordered Arrays [Bag, Seq, and Alt].</para>
   /// <para>The .NET framework doesn't provide a suitable type for every XMP type. To
   /// make it easier to deal with XMP properties in your images, ImageGear provides the
   /// class @句(ImGearXMPValue). This class serves as an abstract base class for all 
   /// values derived from XMP.</para>
   /// </remarks>
   /// <seealso cref="ImGearXMPProperty"/>
   /// <seealso cref="T:ImageGear.Formats.XMP.ImGearXMPArray`1"/>
   /// <seealso cref="T:ImageGear.Formats.XMP.ImGearXMPLangAlt"/>
   /// <seealso cref="T:ImageGear.Formats.XMP.ImGearXMPRational"/>
   /// <seealso cref="T:ImageGear.Formats.XMP.ImGearXMPAlt`1"/>
   /// <seealso cref="T:ImageGear.Formats.XMP.ImGearXMPBag`1"/>
   /// <seealso cref="T:ImageGear.Formats.XMP.ImGearXMPSeq`1"/>
   public abstract class ImGearXMPValue
   {
      /// <summary>
      /// A concrete value type overrides this or ParseElement; the structure types keep the empty
      /// form.
      /// </summary>
      internal virtual void SetStringValue(string str)
      {
         ParseElement(str);
      }

      /// <summary>
      /// Reads the value from its text in the XMP packet; each value type parses its own form.
      /// </summary>
      internal virtual void ParseElement(string str)
      {
      }

      #region /// Protected Constructors ///

      /// <summary>
      ///		Summary:
      ///			Constructs an instance of the <see cref="ImGearXMPValue"/> class.
      ///		Returns:
      ///			A new instance of the <see cref="ImGearXMPValue"/> class.
      /// <remarks>
      ///		Creates a new <c>ImGearXMPValue</c> instance.
      /// </remarks>
      ///	</summary>
      protected ImGearXMPValue() { }

      #endregion
   }
}
