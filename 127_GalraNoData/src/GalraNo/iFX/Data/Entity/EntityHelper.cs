using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GalraNo.Core;
using GalraNo.Data;

namespace GalraNo.iFX.Data.Entity
{
    /// <summary>
    /// The rows of a SmartDataTable as entities, made when the helper is: each property marked
    /// [Column] is filled from the column of that name. A column the result lacks leaves the
    /// property at its default.
    /// </summary>
    public class EntityHelper<T> : IEnumerable<T> where T : new()
    {
        private readonly List<T> _entities;

        public EntityHelper(SmartDataTable table)
        {
            _entities = Read(table).ToList();
        }

        public EntityHelper(DatabaseClient client, SmartDataTable table)
            : this(table)
        {
        }

        public IEnumerable<T> ReadAll()
        {
            return _entities;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _entities.GetEnumerator();
        }

        private static IEnumerable<T> Read(SmartDataTable table)
        {
            var columns = new List<KeyValuePair<PropertyInfo, ColumnAttribute>>();
            foreach (PropertyInfo property in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
            {
                var column = (ColumnAttribute)Attribute.GetCustomAttribute(property, typeof(ColumnAttribute));
                if (column != null && property.CanWrite && table.Columns.Any(c => string.Equals(c, column.Name, StringComparison.OrdinalIgnoreCase)))
                    columns.Add(new KeyValuePair<PropertyInfo, ColumnAttribute>(property, column));
            }

            foreach (SmartRow row in table)
            {
                T entity = new T();
                foreach (var column in columns)
                    column.Key.SetValue(entity, Convert(row[column.Value.Name], column.Key.PropertyType, column.Value.CustomConverter), null);
                yield return entity;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private static object Convert(NGValue value, Type type, bool customConverter)
        {
            if (customConverter)
            {
                MethodInfo converter = typeof(T).GetMethod("To" + type.Name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static, null, new[] { typeof(NGValue) }, null);
                return converter.Invoke(null, new object[] { value });
            }

            Type underlying = Nullable.GetUnderlyingType(type);
            if (underlying != null)
            {
                if (value.IsNull)
                    return null;
                type = underlying;
            }

            if (type == typeof(string)) return value.IsNull ? null : value.GetString();
            if (type == typeof(Guid)) return value.GetSysGuidSafe();
            if (type == typeof(DateTime)) return value.GetDateTimeSafe();
            if (type == typeof(int)) return value.GetInt32Safe();
            if (type == typeof(bool)) return value.GetBoolean();
            if (type == typeof(char)) return value.GetChar();
            if (type == typeof(byte[])) return value.GetImage();
            if (type.IsEnum) return value.IsNull ? Activator.CreateInstance(type) : Enum.ToObject(type, value.GetInt32Safe());
            if (value.IsNull) return type.IsValueType ? Activator.CreateInstance(type) : null;
            return System.Convert.ChangeType(value.Value, type);
        }
    }
}
