namespace ImageGear.Formats.XMP
{
   /// <summary>
   ///		Summary:
   ///			Provides access to the XMP value.
   ///		Remarks:
   ///			This class is the base type for all types of the values that stored in the XMP tree.
   /// </summary>
   public abstract class ImGearXMPValue
   {
      /// <summary>
      /// Every concrete value type must override this, even with an empty body, as the structure
      /// types do.
      /// </summary>
      internal abstract void SetStringValue(string str);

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
