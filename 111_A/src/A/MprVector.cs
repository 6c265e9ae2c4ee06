namespace A {
/// <summary>
/// A mutable triple of doubles. AffineMatrix uses it as translation offsets in Translate and as
/// per-axis factors in Scale.
/// </summary>
internal class MprVector {
    private double x;
    private double y;
    private double z;
    public MprVector(double x, double y, double z) {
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
} // class MprVector
} // namespace A
