using System;

namespace GalraNo.GaldaRel.Data
{
    /// <summary>
    /// A record that an id names is not in the database (or is deleted).
    /// </summary>
    public class ObjectNotFoundException : Exception
    {
        public ObjectNotFoundException(string message)
            : base(message)
        {
        }
    }
}
