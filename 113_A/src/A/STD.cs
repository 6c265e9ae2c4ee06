using System.Globalization;

namespace A
{
    /// <summary>
    /// A length attribute of an SVG element: its name N, its value I in pixels and the text K
    /// written to the attribute; the default text stands until a value is set.
    /// </summary>
    internal class STD
    {
        private readonly string defaultValue;
        private double? value;

        public STD(string name, JSD element, PTD direction, string defaultValue)
        {
            N = name;
            Element = element;
            Direction = direction;
            this.defaultValue = defaultValue;
        }

        public string N { get; private set; }

        public JSD Element { get; private set; }

        public PTD Direction { get; private set; }

        public double I
        {
            get { return value ?? 0; }
            set { this.value = value; }
        }

        public string K
        {
            get { return value.HasValue ? value.Value.ToString(CultureInfo.InvariantCulture) : defaultValue; }
        }
    }
}
