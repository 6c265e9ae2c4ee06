using System;
using System.Collections;

namespace ImageGear.Formats
{
    /// <summary>The registered format filters, in the order they are asked.</summary>
    public class ImGearFileFilters : IEnumerable
    {
        private readonly ArrayList filters = new ArrayList();

        public int Count
        {
            get { return filters.Count; }
        }

        public IImGearFormat this[int index]
        {
            get { return (IImGearFormat)filters[index]; }
        }

        public int Add(IImGearFormat filter)
        {
            return filters.Add(filter);
        }

        public void Insert(int index, IImGearFormat filter)
        {
            filters.Insert(index, filter);
        }

        public void Remove(IImGearFormat filter)
        {
            filters.Remove(filter);
        }

        /// <summary>True when a filter of that format is registered.</summary>
        public bool Contains(ImGearFormats format)
        {
            return Get(format) != null;
        }

        /// <summary>The first filter of that format, or null.</summary>
        public IImGearFormat Get(ImGearFormats format)
        {
            foreach (IImGearFormat filter in filters)
            {
                if (filter.ID == format)
                {
                    return filter;
                }
            }
            return null;
        }

        public IEnumerator GetEnumerator()
        {
            return filters.GetEnumerator();
        }
    }
}
