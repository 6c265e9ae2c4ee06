using System.Collections.Generic;
using System.ServiceModel;
using GalraNo.Contract.ClinicalChart;
using GalraNo.Contract.ServiceItem;

namespace GalraNo.Engine.ServiceItem
{
    [ServiceContract(Namespace = "http://www.galrano.com")]
    public interface IServiceItemEngine : GalraNo.iFX.Contract.IService
    {
        /// <summary>
        /// The billing details of the procedure's service item, or of each member when the item
        /// is a group. Throws with ExceptionMissingPosValue when no place of service is known.
        /// </summary>
        [OperationContract]
        IEnumerable<Sim> GetSimInfo(PatientProcedure patientProcedure, PatientEncounter patientEncounter);
    }
}
