namespace GalraNo.Audit.Client
{
    using System;

    /// <summary>
    /// The fields a data trail leaves out: Practice and Encounter leave out the fields whose
    /// names hold that word, All leaves out every field; the others leave all fields in.
    /// </summary>
    [Flags]
    public enum OmitType
    {
        Default = 0,
        Add = 1,
        Practice = 2,
        Partial = 4,
        Encounter = 8,
        CompareApplicableMinimumRequired = 16,
        Audit = 32,
        All = 64
    }
}
