namespace ImageGear.Formats.XMP
{
   /// <summary>
   ///		Summary:
   ///			Provides access to the XMP value.
   ///		Remarks:
   ///			This class is the base type for all types of the values that stored in the XMP tree.
   /// </summary>
   public abstract partial class ImGearXMPValue
   {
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
