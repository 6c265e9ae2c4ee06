namespace GalraNo.Contract.ElectronicContentLib
{
    using System.Runtime.Serialization;

    [DataContract(Namespace = "GalraNo.Contract.ElectronicContentLib")]
    public class AnnotationPreferences
    {

    }
}
