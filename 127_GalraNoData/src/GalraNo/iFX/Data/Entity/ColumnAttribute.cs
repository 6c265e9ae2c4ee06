using System;

namespace GalraNo.iFX.Data.Entity
{
    /// <summary>
    /// Names the result column a property is filled from by EntityHelper. With CustomConverter the
    /// value is handed to the entity's own static To&lt;PropertyType&gt;(NGValue) method instead of
    /// being converted to the property's type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class ColumnAttribute : Attribute
    {
        public ColumnAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public bool CustomConverter { get; set; }
    }
}
