using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace GalraNo.iFX.Core
{
    /// <summary>
    /// One property whose value differs between two objects of a type.
    /// </summary>
    public class CompareResult
    {
        public string PropertyName { get; set; }

        public object OriginalValue { get; set; }

        public object CurrentValue { get; set; }
    }

    /// <summary>
    /// Copies between the layers' versions of a contract (the API's and the core's), property by
    /// property of the same name, and lists the differences between two versions of one object.
    /// </summary>
    public static class ObjectExtensions
    {
        /// <summary>
        /// The core version of an API object.
        /// </summary>
        public static TTo MapUp<TFrom, TTo>(this TFrom source) where TTo : new()
        {
            return Map<TFrom, TTo>(source);
        }

        /// <summary>
        /// The API version of a core object, handed to the finishing function when one is given.
        /// </summary>
        public static TTo MapDown<TFrom, TTo>(this TFrom source, Func<TTo, TTo> finish = null) where TTo : new()
        {
            TTo result = Map<TFrom, TTo>(source);
            return finish == null ? result : finish(result);
        }

        /// <summary>
        /// The public properties whose values differ between the original and the current object.
        /// </summary>
        public static IEnumerable<CompareResult> CompareTo<T>(this T original, T current)
        {
            var results = new List<CompareResult>();
            foreach (PropertyInfo property in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!property.CanRead || property.GetIndexParameters().Length > 0)
                    continue;
                object before = original == null ? null : property.GetValue(original, null);
                object after = current == null ? null : property.GetValue(current, null);
                if (!Equals(before, after))
                    results.Add(new CompareResult { PropertyName = property.Name, OriginalValue = before, CurrentValue = after });
            }
            return results;
        }

        /// <summary>
        /// True for a null list or one without items.
        /// </summary>
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> items)
        {
            return items == null || !items.Any();
        }

        /// <summary>
        /// Runs the action on each item of the list.
        /// </summary>
        public static void Update<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (T item in items)
                action(item);
        }

        /// <summary>
        /// A copy of the object, property by property, handed to the change, which returns the result.
        /// </summary>
        public static T Copy<T>(this T source, Func<T, T> change) where T : new()
        {
            return change(Map<T, T>(source));
        }

        private static TTo Map<TFrom, TTo>(TFrom source) where TTo : new()
        {
            if (source == null)
                return default(TTo);
            TTo result = new TTo();
            foreach (PropertyInfo target in typeof(TTo).GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanWrite))
            {
                PropertyInfo property = source.GetType().GetProperty(target.Name, BindingFlags.Public | BindingFlags.Instance);
                if (property == null || !property.CanRead)
                    continue;
                object value = property.GetValue(source, null);
                if (value == null || target.PropertyType.IsInstanceOfType(value))
                    target.SetValue(result, value, null);
                else if (target.PropertyType.IsEnum && value is Enum)
                    target.SetValue(result, Enum.ToObject(target.PropertyType, Convert.ToInt64(value)), null);
            }
            return result;
        }
    }
}
