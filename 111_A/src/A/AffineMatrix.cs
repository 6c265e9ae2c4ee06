/*
 * Keeps a 3-D affine transform as a 3x3 linear part plus a translation, held in a WPF Matrix3D,
 * and treats points as row vectors, so Transform maps (x, y, z) to (x·M11 + y·M21 + z·M31 +
 * OffsetX, and likewise for y and z). RotateX, RotateY, RotateZ and Scale each build a fresh
 * matrix and pass it to Multiply, which appends it after the existing transform, so the calls take
 * effect in the order they are made. Translate adds straight to the offsets, which also acts after
 * everything already there. Invert replaces the matrix with its inverse in place, and Clone gives
 * an independent copy.
 */
using System;
using ImageGear.Core;
using System.Windows.Media.Media3D;
namespace A {
internal class AffineMatrix {
    /// <summary>
    /// Matrix3D is a struct, so the setters below change this field's entries in place. Only the
    /// upper 3x3 block and the offset row are ever read or written here.
    /// </summary>
    private Matrix3D matrix;
    /// <summary>
    /// Ones on the diagonal make a new instance the identity in its 3x3 part, with zero offsets.
    /// The rotation and scale helpers rely on this, because any entry they leave unset must pass
    /// the untouched axis through.
    /// </summary>
    public AffineMatrix() {
        this.M11 = 1D;
        this.M22 = 1D;
        this.M33 = 1D;
    }
    public double M11 {
        get {
            return matrix.M11;
        }
        set {
            this.matrix.M11 = value;
        }
    }
    public double M12 {
        get {
            return matrix.M12;
        }
        set {
            this.matrix.M12 = value;
        }
    }
    public double M13 {
        get {
            return matrix.M13;
        }
        set {
            this.matrix.M13 = value;
        }
    }
    public double M21 {
        get {
            return matrix.M21;
        }
        set {
            this.matrix.M21 = value;
        }
    }
    public double M22 {
        get {
            return matrix.M22;
        }
        set {
            this.matrix.M22 = value;
        }
    }
    public double M23 {
        get {
            return matrix.M23;
        }
        set {
            this.matrix.M23 = value;
        }
    }
    public double M31 {
        get {
            return matrix.M31;
        }
        set {
            this.matrix.M31 = value;
        }
    }
    public double M32 {
        get {
            return matrix.M32;
        }
        set {
            this.matrix.M32 = value;
        }
    }
    public double M33 {
        get {
            return matrix.M33;
        }
        set {
            this.matrix.M33 = value;
        }
    }
    public double OffsetX {
        get {
            return matrix.OffsetX;
        }
        set {
            this.matrix.OffsetX = value;
        }
    }
    public double OffsetY {
        get {
            return matrix.OffsetY;
        }
        set {
            this.matrix.OffsetY = value;
        }
    }
    public double OffsetZ {
        get {
            return matrix.OffsetZ;
        }
        set {
            this.matrix.OffsetZ = value;
        }
    }
    /// <summary>
    /// Degrees are converted to radians. With these entries a point maps to y' = y·cos − z·sin and
    /// z' = y·sin + z·cos, and x is unchanged; for example, 90° sends (0, 1, 0) to (0, 0, 1).
    /// </summary>
    public void RotateX(double degrees) {
        double radians = degrees * 3.1415926535897931D / 180D;
        double sin = Math.Sin(radians);
        double cos = Math.Cos(radians);
        AffineMatrix rotation = new AffineMatrix();
        rotation.M22 = cos;
        rotation.M23 = sin;
        rotation.M32 = -sin;
        rotation.M33 = cos;
        this.Multiply(rotation);
    }
    /// <summary>
    /// Maps x' = x·cos + z·sin and z' = −x·sin + z·cos, and y is unchanged; for example, 90° sends
    /// (1, 0, 0) to (0, 0, −1).
    /// </summary>
    public void RotateY(double degrees) {
        double radians = degrees * 3.1415926535897931D / 180D;
        double sin = Math.Sin(radians);
        double cos = Math.Cos(radians);
        AffineMatrix rotation = new AffineMatrix();
        rotation.M11 = cos;
        rotation.M13 = -sin;
        rotation.M31 = sin;
        rotation.M33 = cos;
        this.Multiply(rotation);
    }
    /// <summary>
    /// Maps x' = x·cos − y·sin and y' = x·sin + y·cos, and z is unchanged; for example, 90° sends
    /// (1, 0, 0) to (0, 1, 0).
    /// </summary>
    public void RotateZ(double degrees) {
        double radians = degrees * 3.1415926535897931D / 180D;
        double sin = Math.Sin(radians);
        double cos = Math.Cos(radians);
        AffineMatrix rotation = new AffineMatrix();
        rotation.M22 = cos;
        rotation.M21 = -sin;
        rotation.M12 = sin;
        rotation.M11 = cos;
        this.Multiply(rotation);
    }
    /// <summary>
    /// Copies all twelve values into a new instance with its own Matrix3D field, so later changes
    /// to either one leave the other alone.
    /// </summary>
    public AffineMatrix Clone() {
        return new AffineMatrix {
            M11 = this.M11,
            M12 = this.M12,
            M13 = this.M13,
            M21 = this.M21,
            M22 = this.M22,
            M23 = this.M23,
            M31 = this.M31,
            M32 = this.M32,
            M33 = this.M33,
            OffsetX = this.OffsetX,
            OffsetY = this.OffsetY,
            OffsetZ = this.OffsetZ
        };
    }
    /// <summary>
    /// Each slot is overwritten with a new MprPoint from the overload below. The point objects that
    /// were passed in are not modified.
    /// </summary>
    internal void Transform(MprPoint[] points) {
        for (int i = 0; i < points.Length; i++) {
            points[i] = this.Transform(points[i]);
        }
    }
    internal MprPoint Transform(MprPoint point) {
        double x = point.X * this.M11 + point.Y * this.M21 + point.Z * this.M31 + this.OffsetX;
        double y = point.X * this.M12 + point.Y * this.M22 + point.Z * this.M32 + this.OffsetY;
        double z = point.X * this.M13 + point.Y * this.M23 + point.Z * this.M33 + this.OffsetZ;
        return new MprPoint(x, y, z);
    }
    /// <summary>
    /// Builds the 3x3 inverse as the adjugate divided by the determinant. Since p' = p·M + t, it
    /// follows that p = p'·M⁻¹ − t·M⁻¹, so the new offsets are −t multiplied by the fresh inverse.
    /// </summary>
    internal void Invert() {
        double determinant = this.M11 * (this.M22 * this.M33 - this.M23 * this.M32) + this.M12 * (this.M23 * this.M31 - this.M33 * this.M21) + this.M13 * (this.M21 * this.M32 - this.M22 * this.M31);
        // A determinant below 1e-7 in magnitude is passed to ImGearException.ThrowError with error
        // code 52 and a string-table message.
        if (Math.Abs(determinant) < 9.9999999999999995E-08D) {
            ImageGear.Core.ImGearException.ThrowError((ImGearErrorCodes)52, StringTable.Get(3071));
        }
        // All nine entries and three offsets go into locals first, because every formula still
        // reads the old entries. Writing the fields as they were computed would mix old and new
        // values.
        double i11 = (this.M22 * this.M33 - this.M23 * this.M32) / determinant;
        double i12 = (this.M13 * this.M32 - this.M12 * this.M33) / determinant;
        double i13 = (this.M12 * this.M23 - this.M13 * this.M22) / determinant;
        double i21 = (this.M23 * this.M31 - this.M21 * this.M33) / determinant;
        double i22 = (this.M11 * this.M33 - this.M13 * this.M31) / determinant;
        double i23 = (this.M13 * this.M21 - this.M11 * this.M23) / determinant;
        double i31 = (this.M21 * this.M32 - this.M22 * this.M31) / determinant;
        double i32 = (this.M31 * this.M12 - this.M11 * this.M32) / determinant;
        double i33 = (this.M11 * this.M22 - this.M12 * this.M21) / determinant;
        double offsetX = -(this.OffsetX * i11 + this.OffsetY * i21 + this.OffsetZ * i31);
        double offsetY = -(this.OffsetX * i12 + this.OffsetY * i22 + this.OffsetZ * i32);
        double offsetZ = -(this.OffsetX * i13 + this.OffsetY * i23 + this.OffsetZ * i33);
        this.M11 = i11;
        this.M12 = i12;
        this.M13 = i13;
        this.M21 = i21;
        this.M22 = i22;
        this.M23 = i23;
        this.M31 = i31;
        this.M32 = i32;
        this.M33 = i33;
        this.OffsetX = offsetX;
        this.OffsetY = offsetY;
        this.OffsetZ = offsetZ;
    }
    /// <summary>
    /// The offset is added after the current transform and is not scaled or rotated by it. For
    /// example, offsets (1, 0, 0) plus (2, 3, 0) give (3, 3, 0).
    /// </summary>
    internal void Translate(MprVector offset) {
        this.OffsetX += offset.X;
        this.OffsetY += offset.Y;
        this.OffsetZ += offset.Z;
    }
    /// <summary>
    /// The scale is appended after the existing transform, so it also scales offsets already
    /// present. For example, offset (2, 0, 0) with factors (−1, 1, 1) becomes (−2, 0, 0).
    /// </summary>
    internal void Scale(MprVector factors) {
        AffineMatrix scale = new AffineMatrix();
        scale.M11 = factors.X;
        scale.M22 = factors.Y;
        scale.M33 = factors.Z;
        this.Multiply(scale);
    }
    /// <summary>
    /// Sets this to this × other. The clone is needed because this instance's entries are
    /// overwritten while the remaining products still need their old values. The offset row passes
    /// through other's linear part and then gains other's offset, so the result equals applying the
    /// current transform first and other second.
    /// </summary>
    private void Multiply(AffineMatrix other) {
        AffineMatrix current = this.Clone();
        this.M11 = current.M11 * other.M11 + current.M12 * other.M21 + current.M13 * other.M31;
        this.M12 = current.M11 * other.M12 + current.M12 * other.M22 + current.M13 * other.M32;
        this.M13 = current.M11 * other.M13 + current.M12 * other.M23 + current.M13 * other.M33;
        this.M21 = current.M21 * other.M11 + current.M22 * other.M21 + current.M23 * other.M31;
        this.M22 = current.M21 * other.M12 + current.M22 * other.M22 + current.M23 * other.M32;
        this.M23 = current.M21 * other.M13 + current.M22 * other.M23 + current.M23 * other.M33;
        this.M31 = current.M31 * other.M11 + current.M32 * other.M21 + current.M33 * other.M31;
        this.M32 = current.M31 * other.M12 + current.M32 * other.M22 + current.M33 * other.M32;
        this.M33 = current.M31 * other.M13 + current.M32 * other.M23 + current.M33 * other.M33;
        this.OffsetX = current.OffsetX * other.M11 + current.OffsetY * other.M21 + current.OffsetZ * other.M31 + other.OffsetX;
        this.OffsetY = current.OffsetX * other.M12 + current.OffsetY * other.M22 + current.OffsetZ * other.M32 + other.OffsetY;
        this.OffsetZ = current.OffsetX * other.M13 + current.OffsetY * other.M23 + current.OffsetZ * other.M33 + other.OffsetZ;
    }
} // class AffineMatrix
} // namespace A
