/*
 * Counts how often each sample value occurs and keeps the used bins in a doubly linked list sorted
 * by ascending count between Head and Tail sentinels, so the node before Tail holds the highest
 * count. Subclasses supply BinOf, SetSource and WriteMode; callers Reset, then Add and Remove
 * samples by index.
 */
using System;
namespace A {
internal class ModeHistogram {
  protected HistogramNode[] Nodes;
  protected HistogramNode Head;
  protected HistogramNode Tail;
  
  public ModeHistogram(SK image) {
    int binCount = image.BitsPerChannel <= 8 ? 256 : 65536;
    Nodes = new HistogramNode[binCount];
    Tail = new HistogramNode();
    Head = new HistogramNode();
    // Head's zero count stops Remove's backward walk and Tail's large count stops Add's forward
    // walk, so neither walk moves a node past a sentinel.
    Tail.Count = 16777215;
    Tail.Next = null;
    Head.Count = 0;
    Head.Previous = null;
  }
  
  /// <summary>
  /// Must run before the first Add, since only here is the empty Head-to-Tail chain linked;
  /// clearing Nodes restarts every count.
  /// </summary>
  public void Reset() {
    Array.Clear(Nodes, 0, Nodes.Length);
    Head.Next = Tail;
    Tail.Previous = Head;
  }
  
  public virtual int BinOf(int index) {
    return 0;
  }
  
  public void Unlink(HistogramNode node) {
    node.Previous.Next = node.Next;
    node.Next.Previous = node.Previous;
  }
  
  /// <summary>
  /// Note the argument order: next comes before previous.
  /// </summary>
  public void InsertBetween(HistogramNode node, HistogramNode next, HistogramNode previous) {
    next.Previous = previous.Next = node;
    node.Previous = previous;
    node.Next = next;
  }
  
  public void Remove(int index) {
    // The bin must hold a node from an earlier Add since Reset, or this reads null.
    HistogramNode node = Nodes[BinOf(index)];
    if ((node.Count = node.Count - 1) == 0) {
      Unlink(node);
      node.Previous = node.Next = null;
    } else {
      HistogramNode position;
      for (position = node; position.Previous != null && node.Count < position.Previous.Count; position = position.Previous) {
      }
      if (position != node) {
		Unlink(node);
		InsertBetween(node, position, position.Previous);
      }
    }
  }
  
  public virtual void SetSource(Array data) {
  }
  
  public virtual void WriteMode(int index) {
  }
  
  public void Add(int index) {
    int bin = BinOf(index);
    HistogramNode node = Nodes[bin];
    if (node == null) {
      node = new HistogramNode();
      Nodes[bin] = node;
    }
    node.Value = bin;
    // A new bin has count 1, the lowest possible, so it goes straight after Head; otherwise it
    // moves forward past every node with a smaller count.
    if ((node.Count = node.Count + 1) == 1) {
      InsertBetween(node, Head.Next, Head);
    } else {
      HistogramNode position;
      for (position = node; position.Next != null && node.Count > position.Next.Count; position = position.Next) {
      }
      if (position != node) {
		Unlink(node);
		InsertBetween(node, position.Next, position);
      }
    }
  }
}
}
