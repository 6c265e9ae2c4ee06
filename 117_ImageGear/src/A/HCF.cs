/*
 * Pairs a GN with a rectangle and an orientation, all set once by the constructor and exposed
 * read-only as D, E and F.
 */
using ImageGear.Core;

namespace A {
  internal class HCF {
    private GN item;
    private ImGearRectangle rectangle;
    private ImGearOrientationModes orientation;

    public HCF(GN item, ImGearRectangle rectangle, ImGearOrientationModes orientation) {
      this.item=item; this.rectangle=rectangle; this.orientation=orientation;
    }

    public GN D {get {return this.item;}}
    public ImGearRectangle E {get {return rectangle;}}
    public ImGearOrientationModes F {get {return orientation;}}
  }
}
