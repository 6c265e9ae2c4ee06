using System;
using System.Windows.Media.Media3D;

namespace A
{
    /// <summary>
    /// Represents transformation matrix.
    /// 
    /// It has the following structure:
    /// m11, m12, m13  0
    /// m21, m22, m23  0
    /// m31, m32, m33  0
    /// 0,   0,   0    1
    /// </summary>
    internal class TransformMatrix
    {
        private Matrix3D matrix;

        /// <summary>
        /// Stores identity matrix.
        /// </summary>
        public TransformMatrix()
        {
            //
            // Identity matrix
            //
            M11 = 1.0;
            // The wrapped Matrix3D starts as the default struct value, so only the diagonal is set
            // here; M44 is never read by this class, so leaving it alone does not affect any
            // result.
            M22 = 1.0;
            M33 = 1.0;
        }

        /// <summary>
        /// Gets or sets m11 coefficient of transformation matrix.
        /// </summary>
        public double M11
        {
            get
            {
                return this.matrix.M11;
            }

            set
            {
                this.matrix.M11 = value;
            }
        }

        /// <summary>
        /// Gets or sets m12 coefficient of transformation matrix.
        /// </summary>
        public double M12
        {
            get
            {
                return this.matrix.M12;
            }

            set
            {
                this.matrix.M12 = value;
            }
        }

        /// <summary>
        /// Gets or sets m13 coefficient of transformation matrix.
        /// </summary>
        public double M13
        {
            get
            {
                return this.matrix.M13;
            }

            set
            {
                this.matrix.M13 = value;
            }
        }

        /// <summary>
        /// Gets or sets m21 coefficient of transformation matrix.
        /// </summary>
        public double M21
        {
            get
            {
                return this.matrix.M21;
            }

            set
            {
                this.matrix.M21 = value;
            }
        }

        /// <summary>
        /// Gets or sets m22 coefficient of transformation matrix.
        /// </summary>
        public double M22
        {
            get
            {
                return this.matrix.M22;
            }

            set
            {
                this.matrix.M22 = value;
            }
        }

        /// <summary>
        /// Gets or sets m23 coefficient of transformation matrix.
        /// </summary>
        public double M23
        {
            get
            {
                return this.matrix.M23;
            }

            set
            {
                this.matrix.M23 = value;
            }
        }

        /// <summary>
        /// Gets or sets m31 coefficient of transformation matrix.
        /// </summary>
        public double M31
        {
            get
            {
                return this.matrix.M31;
            }

            set
            {
                this.matrix.M31 = value;
            }
        }

        /// <summary>
        /// Gets or sets m32 coefficient of transformation matrix.
        /// </summary>
        public double M32
        {
            get
            {
                return this.matrix.M32;
            }

            set
            {
                this.matrix.M32 = value;
            }
        }

        /// <summary>
        /// Gets or sets m33 coefficient of transformation matrix.
        /// </summary>
        public double M33
        {
            get
            {
                return this.matrix.M33;
            }

            set
            {
                this.matrix.M33 = value;
            }
        }

        /// <summary>
        /// Gets or sets m41 coefficient of transformation matrix.
        /// </summary>
        public double OffsetX
        {
            get
            {
                return this.matrix.OffsetX;
            }

            set
            {
                this.matrix.OffsetX = value;
            }
        }

        /// <summary>
        /// Gets or sets m42 coefficient of transformation matrix.
        /// </summary>
        public double OffsetY
        {
            get
            {
                return this.matrix.OffsetY;
            }

            set
            {
                this.matrix.OffsetY = value;
            }
        }

        /// <summary>
        /// Gets or sets m43 coefficient of transformation matrix.
        /// </summary>
        public double OffsetZ
        {
            get
            {
                return this.matrix.OffsetZ;
            }

            set
            {
                this.matrix.OffsetZ = value;
            }
        }

        /// <summary>
        /// Rotates object around X axes.
        /// </summary>
        /// <param name="degrees">Rotation angle, degrees.</param>
        public void RotateX(double degrees)
        {
            // For every rotation the new matrix is multiplied on the right of this one, so it acts
            // after the transforms already stored: rotating then translating differs from
            // translating then rotating.
            double angle = degrees * Math.PI / 180.0;
            double sin = Math.Sin(angle);
            double cos = Math.Cos(angle);

            TransformMatrix rotate = new TransformMatrix();
            rotate.M22 = cos;
            // With row vectors, M23 = sin and M32 = -sin rotate Y toward Z. For 90 degrees, (0, 1,
            // 0) maps to (0, 0, 1).
            rotate.M23 = sin;
            rotate.M32 = -sin;
            rotate.M33 = cos;

            Multiply(rotate);
        }

        /// <summary>
        /// Rotates object around Y axes.
        /// </summary>
        /// <param name="degrees">Rotation angle, degrees.</param>
        public void RotateY(double degrees)
        {
            double angle = degrees * Math.PI / 180.0;
            double sin = Math.Sin(angle);
            double cos = Math.Cos(angle);

            TransformMatrix rotate = new TransformMatrix();
            rotate.M11 = cos;
            // For 90 degrees, (1, 0, 0) maps to (0, 0, -1) and (0, 0, 1) maps to (1, 0, 0).
            rotate.M13 = -sin;
            rotate.M31 = sin;
            rotate.M33 = cos;

            Multiply(rotate);
        }

        /// <summary>
        /// Rotates object around Z axes.
        /// </summary>
        /// <param name="degrees">Rotation angle, degrees.</param>
        public void RotateZ(double degrees)
        {
            double angle = degrees * Math.PI / 180.0;
            double sin = Math.Sin(angle);
            double cos = Math.Cos(angle);

            TransformMatrix rotate = new TransformMatrix();
            rotate.M22 = cos;
            rotate.M21 = -sin;
            // For 90 degrees, (1, 0, 0) maps to (0, 1, 0).
            rotate.M12 = sin;
            rotate.M11 = cos;

            Multiply(rotate);
        }

        /// <summary>
        /// Clones this matrix.
        /// </summary>
        /// <returns>Returns clone of this matrix.</returns>
        public TransformMatrix Clone()
        {
            // The new instance starts as the identity and every coefficient this class uses is
            // then copied over it.
            TransformMatrix matrix = new TransformMatrix();
            matrix.M11 = M11;
            matrix.M12 = M12;
            matrix.M13 = M13;
            matrix.M21 = M21;
            matrix.M22 = M22;
            matrix.M23 = M23;
            matrix.M31 = M31;
            matrix.M32 = M32;
            matrix.M33 = M33;
            matrix.OffsetX = OffsetX;
            matrix.OffsetY = OffsetY;
            matrix.OffsetZ = OffsetZ;
            return matrix;
        }

        /// <summary>
        /// Transform LDC array with this matrix.
        /// </summary>
        /// <param name="points">LDC array to transform with this Matrix.</param>
        internal void Transform(LDC[] points)
        {
            for (int i = 0; i < points.Length; i++)
            {
                // Each point is replaced in place with a new object, so the array changes but the
                // original point objects do not.
                points[i] = Transform(points[i]);
            }
        }

        /// <summary>
        /// Transform LDC with this matrix.
        /// </summary>
        /// <param name="point">LDC to transform with this matrix.</param>
        /// <returns>Transformed LDC (as a new LDC object).</returns>
        internal LDC Transform(LDC point)
        {
            //
            // Transform point with this matrix
            //
            double x1 = point.X * M11 + point.Y * M21 + point.Z * M31 + OffsetX;
            double y1 = point.X * M12 + point.Y * M22 + point.Z * M32 + OffsetY;
            double z1 = point.X * M13 + point.Y * M23 + point.Z * M33 + OffsetZ;

            //
            // Create transformed point
            //
            LDC p1 = new LDC(x1, y1, z1);

            //
            // Return transformed point
            //
            return p1;
        }

        /// <summary>
        /// Inverts this matrix.
        /// </summary>
        internal void Invert()
        {
            // Check determinant
            double det = M11 * (M22 * M33 - M23 * M32) +
                M12 * (M23 * M31 - M33 * M21) +
                M13 * (M21 * M32 - M22 * M31);
            // Near-singular matrices are rejected instead of dividing by a tiny determinant; for a
            // diagonal scale (0.001, 0.001, 0.01) the determinant is 1e-8 and the call fails.
            if (Math.Abs(det) < 1e-7)
            {
                // Error, matrix is singular
                ImageGear.Core.ImGearException.ThrowError(ImageGear.Core.ImGearErrorCodes.IG_ERROR_BAD_MESSAGE, TDC.B(1));
            }

            // Compute inverted matrix
            double m11 = (M22 * M33 - M23 * M32) / det;
            double m12 = (M13 * M32 - M12 * M33) / det;
            double m13 = (M12 * M23 - M13 * M22) / det;

            double m21 = (M23 * M31 - M21 * M33) / det;
            double m22 = (M11 * M33 - M13 * M31) / det;
            double m23 = (M13 * M21 - M11 * M23) / det;

            double m31 = (M21 * M32 - M22 * M31) / det;
            double m32 = (M31 * M12 - M11 * M32) / det;
            double m33 = (M11 * M22 - M12 * M21) / det;

            // The new offset is minus the old offset run through the inverted 3x3 part. An offset
            // (5, 0, 0) with identity rotation becomes (-5, 0, 0).
            double m41 = -(OffsetX * m11 + OffsetY * m21 + OffsetZ * m31);
            double m42 = -(OffsetX * m12 + OffsetY * m22 + OffsetZ * m32);
            double m43 = -(OffsetX * m13 + OffsetY * m23 + OffsetZ * m33);

            //
            // Store inverted matrix coefficients in this instance.
            //
            M11 = m11;
            M12 = m12;
            M13 = m13;
            M21 = m21;
            M22 = m22;
            M23 = m23;
            M31 = m31;
            M32 = m32;
            M33 = m33;
            OffsetX = m41;
            OffsetY = m42;
            OffsetZ = m43;
        }

        /// <summary>
        /// Translates object along X, Y and Z axis.
        /// </summary>
        /// <param name="vector">Value indicating how much to move.</param>
        internal void Translate(Coordinate3D vector)
        {
            // Added directly to the offsets, so the move applies after the current rotation and
            // scale and is not itself rotated or scaled.
            OffsetX += vector.X;
            OffsetY += vector.Y;
            OffsetZ += vector.Z;
        }

        /// <summary>
        /// Scales object around X, Y and Z axis.
        /// </summary>
        /// <param name="vector">Value indicating scale proportions.</param>
        internal void Scale(Coordinate3D vector)
        {
            TransformMatrix scale = new TransformMatrix();
            // A zero factor makes the matrix singular, so a later Invert call fails.
            scale.M11 = vector.X;
            scale.M22 = vector.Y;
            scale.M33 = vector.Z;
            Multiply(scale);
        }

        /// <summary>
        /// Multiplies this matrix with the specified matrix.
        /// </summary>
        /// <param name="other">The specified second operand.</param>
        private void Multiply(TransformMatrix other)
        {
            //
            // Clone this matrix
            //
            TransformMatrix matrix1 = Clone();

            //
            // Multiply this matrix by the specified matrix
            //
            M11 = matrix1.M11 * other.M11 + matrix1.M12 * other.M21 + matrix1.M13 * other.M31;
            M12 = matrix1.M11 * other.M12 + matrix1.M12 * other.M22 + matrix1.M13 * other.M32;
            M13 = matrix1.M11 * other.M13 + matrix1.M12 * other.M23 + matrix1.M13 * other.M33;
            M21 = matrix1.M21 * other.M11 + matrix1.M22 * other.M21 + matrix1.M23 * other.M31;
            M22 = matrix1.M21 * other.M12 + matrix1.M22 * other.M22 + matrix1.M23 * other.M32;
            M23 = matrix1.M21 * other.M13 + matrix1.M22 * other.M23 + matrix1.M23 * other.M33;
            M31 = matrix1.M31 * other.M11 + matrix1.M32 * other.M21 + matrix1.M33 * other.M31;
            M32 = matrix1.M31 * other.M12 + matrix1.M32 * other.M22 + matrix1.M33 * other.M32;
            M33 = matrix1.M31 * other.M13 + matrix1.M32 * other.M23 + matrix1.M33 * other.M33;
            // The old offsets go through the 3x3 part of the other matrix before its offsets are
            // added, so the other matrix acts after this one on points.
            OffsetX = matrix1.OffsetX * other.M11 + matrix1.OffsetY * other.M21 + matrix1.OffsetZ * other.M31 + other.OffsetX;
            OffsetY = matrix1.OffsetX * other.M12 + matrix1.OffsetY * other.M22 + matrix1.OffsetZ * other.M32 + other.OffsetY;
            OffsetZ = matrix1.OffsetX * other.M13 + matrix1.OffsetY * other.M23 + matrix1.OffsetZ * other.M33 + other.OffsetZ;
        }
    }
}
