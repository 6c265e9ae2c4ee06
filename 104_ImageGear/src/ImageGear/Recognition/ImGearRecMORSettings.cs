namespace ImageGear.Recognition
{
    /// <summary>
    /// Represents MOR recognition module settings.
    /// </summary>
    public sealed class ImGearRecMORSettings : ImGearRecSettingsCollectionObjectBase
    {
        internal ImGearRecMORSettings(A.NativeHandle rafInterface)
            : base()
        {
            this.Handle = rafInterface;
        }

        #region Public methods and properties

        /// <summary>
        /// Gets or sets a value indicating whether the image is faxed image.
        /// </summary>
        public bool IsFaxed
        {
            get
            {
                int isFaxed = 0;
                // The native call reports any non-zero value as true; 0 alone means false.
                int ret = A.NativeMethods.kRecGetMorFaxed( Handle.Value, out isFaxed );
                A.RecUtils.CheckError( ret );

                return ( ( isFaxed == 0 ) ? ( false ) : ( true ) );
            }

            set
            {
                // True is written as -1 (all bits set) and false as 0, the same convention
                // DespeckleMode uses.
                int ret = A.NativeMethods.kRecSetMorFaxed( Handle.Value, ( value == true ) ? ( -1 ) : ( 0 ) );
                A.RecUtils.CheckError( ret );
            }
        }
        #endregion
    }
}
