namespace GalraNo.Audit.Client
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using GalraNo.Contract.Audit.Common;
    using GalraNo.iFX.Core;

    public static class DataTrailHelper
    {
        /// <summary>
        /// The record's public properties and values, less those the omit type leaves out.
        /// </summary>
        public static DataTrail[] ToDataTrail(this object value, OmitType omit)
        {
            if (value == null || (omit & OmitType.All) != 0)
            {
                return new DataTrail[0];
            }

            return value.GetType().GetProperties()
                .Where(p => p.CanRead && p.GetIndexParameters().Length == 0)
                .Where(p => !((omit & OmitType.Practice) != 0 && p.Name.IndexOf("Practice", StringComparison.Ordinal) >= 0))
                .Where(p => !((omit & OmitType.Encounter) != 0 && p.Name.IndexOf("Encounter", StringComparison.Ordinal) >= 0))
                .Select(p => new DataTrail { FieldName = p.Name, NewValue = Convert.ToString(p.GetValue(value, null)) })
                .ToArray();
        }

        public static DataTrail[] ToDataTrail(this IEnumerable<CompareResult> differences)
        {
            return differences
                .Select(d => new DataTrail { FieldName = d.PropertyName, OldValue = Convert.ToString(d.OriginalValue), NewValue = Convert.ToString(d.CurrentValue) })
                .ToArray();
        }
    }
}
