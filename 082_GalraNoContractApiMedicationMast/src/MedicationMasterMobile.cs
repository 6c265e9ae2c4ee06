/*
 * Extends the base medication record with a serialized medication name, which the constructor sets
 * to an empty string so a new instance never starts with a null name.
 */
using System;
using System.Runtime.Serialization;
namespace GalraNo.Contract.Api.MedicationMaster
{
    [DataContract(
        Name = "MedicationMasterMobile",
        Namespace = "GalraNo.Contract.Api.MedicationMaster")]
    public class MedicationMasterMobile : GalraNo.Contract.MedicationMaster.MedicationMaster
    {
        public MedicationMasterMobile()
        {
            MedicationName = String.Empty;
        }
        [DataMember]
        public String MedicationName
        {
            get;
            set;
        }
    }
}
