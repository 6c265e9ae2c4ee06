/*
 * A mutable 3-D point of doubles. AffineMatrix.Transform reads one and returns a new instance, and
 * its array overload swaps array slots instead of changing points.
 */
namespace A {
internal class MprPoint {
    private double x;
    private double y;
    private double z;
    public MprPoint(double x, double y, double z) {
        this.X = x;
        this.Y = y;
        this.Z = z;
    }
    public double X {
        get {
            return x;
        }
        set {
            this.x = value;
        }
    }
    public double Y {
        get {
            return y;
        }
        set {
            this.y = value;
        }
    }
    public double Z {
        get {
            return z;
        }
        set {
            this.z = value;
        }
    }
} // class MprPoint
} // namespace A
