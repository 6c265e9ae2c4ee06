/*
 * Adds a serialized integer Id to the base sig and resets it to zero in both the constructor and
 * the OnDeserializing hook, because the data contract serializer does not run constructors when it
 * builds an instance.
 */
using System.Runtime.Serialization;

namespace GalraNo.Contract.Api.MedicationMaster
{
    [DataContract(
        Name = "MobileSig",
        Namespace = "GalraNo.Contract.Api.MedicationMaster")]
    public class MobileSig : GalraNo.Contract.MedicationMaster.Sig
    {
        public MobileSig()
        {
            Initialize();
        }

        [OnDeserializing]
        private void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }

        private void Initialize()
        {
            Id = 0;
        }

        [DataMember]
        public int Id { get; set; }
    }
}
