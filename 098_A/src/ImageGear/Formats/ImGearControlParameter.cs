using System;
using System.Collections;

namespace ImageGear.Formats
{
    /// <summary>A named setting of a format filter, with its current value.</summary>
    public class ImGearControlParameter
    {
        private readonly string name;
        private object value;

        public ImGearControlParameter(string name, object value)
        {
            this.name = name;
            this.value = value;
        }

        public string Name
        {
            get { return name; }
        }

        public object Value
        {
            get { return value; }
            set { this.value = value; }
        }
    }

    /// <summary>The settings of a format filter.</summary>
    public class ImGearControlParameters : IEnumerable
    {
        private readonly ArrayList parameters = new ArrayList();

        public int Count
        {
            get { return parameters.Count; }
        }

        public ImGearControlParameter this[int index]
        {
            get { return (ImGearControlParameter)parameters[index]; }
        }

        /// <summary>Adds a setting and returns its index.</summary>
        public int Add(ImGearControlParameter parameter)
        {
            return parameters.Add(parameter);
        }

        /// <summary>Adds a setting (see Add).</summary>
        public int B(ImGearControlParameter parameter)
        {
            return Add(parameter);
        }

        /// <summary>The setting of that name, or null.</summary>
        public ImGearControlParameter GetByName(string name)
        {
            foreach (ImGearControlParameter parameter in parameters)
            {
                if (parameter.Name == name)
                {
                    return parameter;
                }
            }
            return null;
        }

        public IEnumerator GetEnumerator()
        {
            return parameters.GetEnumerator();
        }
    }
}
