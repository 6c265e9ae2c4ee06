/*
 * A bin's value, its count and its neighbours in the count-ordered list.
 */
namespace A {
internal class HistogramNode {
  public int Value;
  public int Count;
  public HistogramNode Next;
  public HistogramNode Previous;
  
  public HistogramNode() {
    Count = 0;
  }
}
}
