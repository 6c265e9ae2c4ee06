/*
 * Carries the inherited custom dosage settings plus every defined value of both interval enums,
 * which the constructor fills in so each new instance lists all the choices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using GalraNo.Contract.MedicationMaster;

namespace GalraNo.Contract.Api.MedicationMaster
{
    [DataContract(
        Name = "CustomDosageOrderOptions",
        Namespace = "GalraNo.Contract.Api.MedicationMaster")]
    public class CustomDosageOrderOptions : CustomDosageOrderSettings
    {
        [DataMember]
        public IEnumerable<CustomDosageOrderIntervalUnit> IntervalUnits { get; set; }

        [DataMember]
        public IEnumerable<Interval> Intervals { get; set; }

        public CustomDosageOrderOptions()
        {
            // ToList turns each enum sequence into a concrete list, so the serializer gets fixed
            // values instead of a deferred query.
            IntervalUnits = Enum.GetValues(typeof(CustomDosageOrderIntervalUnit)).Cast<CustomDosageOrderIntervalUnit>().ToList();
            Intervals = Enum.GetValues(typeof(Interval)).Cast<Interval>().ToList();
        }
    }
}
