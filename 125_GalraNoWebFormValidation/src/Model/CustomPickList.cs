using System;

namespace GalraNo.WebForm.Validation.Model
{
    /// <summary>
    /// One custom pick-list item as the validator compares it: the pick list it belongs to and the
    /// item's description.
    /// </summary>
    public class CustomPickList
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }
}
