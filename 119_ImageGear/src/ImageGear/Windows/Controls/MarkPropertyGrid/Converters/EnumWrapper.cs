using System;

namespace ImageGear.Windows.Controls.MarkPropertyGrid.Converters
{
  /// <summary>
  /// Represents a two-way converter between enumerated type value strings and enumerated type values
  /// </summary>
  [System.Reflection.Obfuscation(Exclude = true, Feature = "renaming")]
  class EnumWrapper
  {
    public EnumWrapper() { }
    public string Name { get; set; }
    public object Value { get; set; }

    public override string ToString()
    {
      return Name;
    }

    /// <summary>
    /// Hashing and equality use only Value, never Name, so Value must not be null. Equals compares
    /// Value against another wrapper's Value, or directly against obj otherwise.
    /// </summary>
    public override int GetHashCode()
    {
      return Value.GetHashCode();
    }

    public override bool Equals(object obj)
    {
      var other = obj as EnumWrapper;
      return Value.Equals(other != null ? other.Value : obj);
    }
  }
}
