namespace ImageGear.Formats.PDF
{
    /// <title>ImGearPDFSaveOptions</title>
    ///
    /// <summary>
    ///  A derived class from ImGearSaveOptions. This class is a place holder for adding any new variable(s)
    /// to ImGearSaveOptions class without updating the object model.
    /// </summary>
    public class ImGearPDFSaveOptions : ImGearSaveOptions
    {
        private ImGearPDFPreflightConvertOptions _preflightOptions;
        public ImGearPDFSaveOptions()
           : base()
        {
        }

        /// <summary>
        /// Stored as given with no validation, and it stays null until a caller assigns preflight
        /// settings.
        /// </summary>
        public ImGearPDFPreflightConvertOptions PreflightOptions
        {
            get
            {
                return _preflightOptions;
            }
            set
            {
                _preflightOptions = value;
            }
        }
    }
}
