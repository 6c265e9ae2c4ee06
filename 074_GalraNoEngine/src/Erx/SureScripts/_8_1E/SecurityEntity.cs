namespace GalraNo.Engine.Erx.SureScripts._8_1E
{
    public class SecurityEntity
    {
        public SecurityEntity()
        {
            SecondaryIdentification = string.Empty;
            TertiaryIdentification = string.Empty;
        }
        public string TertiaryIdentification { get; set; }

        public string SecondaryIdentification { get; set; }


        public bool IsEmpty
        {
            get
            {
                // Secondary ID must be non-null or Trim throws; tertiary may be null.
                // Whitespace-only values count as empty.
                return (string.IsNullOrEmpty(SecondaryIdentification.Trim() + (TertiaryIdentification ?? string.Empty).Trim()));
            }
        }
    }
}
