namespace GalraNo.Contract.PatientProblems
{
    using System.Runtime.Serialization;

    [DataContract(Namespace = "GalraNo.Contract.PatientProblems")]
    public class Snomed
    {

    }
}
