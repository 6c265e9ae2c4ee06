namespace GalraNo.Contract.Pharmacies
{
    /// <summary>
    /// The values of Pharmacy.PharmacyType: what a pharmacy is to the patient. A pharmacy search
    /// sets 1 for a retail pharmacy and 2 for a mail order one.
    /// </summary>
    public static class PharmacyType
    {
        public const int Unknown = 0;

        public const int ChoiceOne = 1;

        public const int MailOrder = 2;

        public const int ChoiceTwo = 3;
    }
}
