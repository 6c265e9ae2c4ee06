namespace ImageGear.Formats.XMP
{
   /// <summary>
   ///		Summary:
   ///			Provides access to the XMP structure.
   ///		Remarks:
   ///			This class is the base type for structures that used for providing the clear structure access to the XMP tags, sub-elements, and so on.
   /// </summary>
   public abstract class ImGearXMPStructure : ImGearXMPValue
   {
      /// <summary>
      /// GetKeyValues must emit the same keys that SetKeyValues reads, so a structure written to
      /// the tree can be read back.
      /// </summary>
      internal abstract void SetKeyValues( ImGearXMPKeyValue[] keyValues );

      internal abstract ImGearXMPKeyValue[] GetKeyValues();
      #region /// Public Constructors ///

      /// <summary>
      ///		Summary:
      ///			Constructs an instance of the <see cref="ImGearXMPStructure"/> class.
      ///		Returns:
      ///			A new instance of the <see cref="ImGearXMPStructure"/> class.
      /// <remarks>
      ///		Creates a new <c>ImGearXMPStructure</c> instance.
      /// </remarks>
      ///	</summary>
      public ImGearXMPStructure() { }

      /// <summary>
      /// This calls the abstract SetKeyValues, so the derived override runs before the derived
      /// constructor body; an override must not rely on anything that body sets.
      /// </summary>
      internal ImGearXMPStructure(ImGearXMPKeyValue[] keyValues)
      {
         SetKeyValues(keyValues);
      }
      #endregion
   }
}
