namespace GalraNo.Contract.DrugUtilizationReview
{
    /// <summary>
    /// How a contraindication's condition relates to the drug (Contraindication.NavCode): direct
    /// when the drug is given alone for it, related otherwise.
    /// </summary>
    public enum ContraindicationNavCode
    {
        Monotherapy = 1
    }
}
