/*
 * Pairs a DetailedRefillRequest with person identity fields; unlike the other types here, it
 * carries no data contract attributes.
 */
using System;
using System.Xml.Serialization;

namespace GalraNo.Contract.ErxRefills
{
    public class UnMatchedRefillRequest 
    {
        /// <summary>
        /// Request is not set here, so it stays null until assigned.
        /// </summary>
        public UnMatchedRefillRequest()
        {
           PersonID=Guid.Empty;
           PersonName = string.Empty;
           HomeNumber = string.Empty;
           MedicationName = string.Empty;
           Address = string.Empty;
           DateOfBirth= string.Empty;
        }
        public Guid PersonID { get; set; }

        
        public string PersonName { get;set;}

        public string HomeNumber { get;set;}

        public string MedicationName { get;set;}

        public string Address { get;set;}

        public string DateOfBirth { get;set;}

        public DetailedRefillRequest Request { get;set;}
    }
}
