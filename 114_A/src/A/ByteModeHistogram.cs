/*
 * Binds the mode histogram to byte data: each sample byte is its own bin, and WriteMode stores the
 * top-count bin into the byte array taken from the image.
 */
using System;
namespace A {
internal class ByteModeHistogram : ModeHistogram {
  private byte[] destination;
  private byte[] source;
  
  public ByteModeHistogram(SK image)
        : base(image) {
    destination = (byte[]) image.A;
  }
  
  public override void SetSource(Array data) {
    source = (byte[]) data;
  }
  
  public override int BinOf(int index) {
    return source[index];
  }
  
  public override void WriteMode(int index) {
    destination[index] = (byte) Tail.Previous.Value;
  }
}
}
