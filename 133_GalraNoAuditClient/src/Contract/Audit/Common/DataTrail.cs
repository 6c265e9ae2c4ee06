namespace GalraNo.Contract.Audit.Common
{
    /// <summary>
    /// One field of an audited record: its value before and after the change (only the new value
    /// for a record that is added or read).
    /// </summary>
    public class DataTrail
    {
        public string FieldName { get; set; }

        public string OldValue { get; set; }

        public string NewValue { get; set; }

        public override string ToString()
        {
            return OldValue == null ? FieldName + "=" + NewValue : FieldName + ": " + OldValue + " -> " + NewValue;
        }
    }
}
