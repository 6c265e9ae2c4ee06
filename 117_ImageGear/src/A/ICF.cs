namespace A {
  /// <summary>
  /// Settable holder for a control, two flags and four integers. The property names do not follow
  /// the field order: H maps to the third value and J to the first.
  /// </summary>
  internal class ICF {
    private ImageGear.Web.ComponentControl control; private bool firstFlag; private bool secondFlag;
    private int firstValue; private int secondValue; private int thirdValue; private int fourthValue;
    internal ICF() {}
    internal int H {get {return thirdValue;} set {thirdValue=value;}} internal int I {get {return secondValue;} set
      {secondValue=value;}} internal int J {get {return firstValue;} set {firstValue=value;}} internal bool K {get
      {return firstFlag;} set {firstFlag=value;}} internal ImageGear.Web.ComponentControl L {get {return control;}
      set {control=value;}} internal bool M {get {return secondFlag;} set {secondFlag=value;}} internal int N {get
      {return fourthValue;} set {fourthValue=value;}}
  }
}
