namespace ImageGear.ART.Windows.Controls.MarkPropertyGrid.Converters
{
	/// <summary>
	/// An enum value as a combo box item: shown by its name, compared by its value.
	/// </summary>
	internal class EnumWrapper
	{
		public EnumWrapper(object value)
		{
			Value = value;
		}

		public object Value { get; private set; }

		public override string ToString()
		{
			return Value.ToString();
		}

		public override bool Equals(object obj)
		{
			EnumWrapper other = obj as EnumWrapper;
			return other != null && Equals(other.Value, Value);
		}

		public override int GetHashCode()
		{
			return Value.GetHashCode();
		}
	}
}
