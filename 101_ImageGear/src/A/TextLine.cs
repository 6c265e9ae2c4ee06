#region Using Directives
#endregion

namespace A {  
  /// <summary>Contains a line of text.</summary>
  internal class TextLine {
    /// <summary>The number of characters.</summary>
    public int CharCount;                       

    /// <summary>The line text.</summary>
    public string Text;                 

    /// <summary>The character codes of the line text.</summary>
    public byte[] CodeList;

    /// <summary>The widths given for each character code.</summary>
    public double[] Widths;
  }
}
