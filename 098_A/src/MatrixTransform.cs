/*
 * Multiplies each pixel's channels by a caller-supplied matrix. Create picks a byte, short or int
 * subclass from format.A. The constructor stores the matrix and takes MaxValue from EH.C for
 * format.B. Each Convert computes one output channel per matrix row as the dot product of that row
 * with the input channels, then rounds, clamps to [0, MaxValue] and writes it. Rows count outputs
 * and columns count inputs, so a 3×4 matrix reads four samples and writes three. The short
 * subclass has unrolled paths for 3×4 and 3×3 matrices.
 */
using System;
using ImageGear.Core;

namespace A
{
    #region class MatrixTransform
    internal abstract class MatrixTransform
        : PixelConverter
    {
        #region constructors

        protected MatrixTransform(int depth, double[,] matrix)
        {
            // Only the reference is stored, so later changes to the caller's array show up in the
            // next Convert call.
            Matrix = matrix;
            MaxValue = EH.C[depth];
        }
        #endregion

        #region methods

        /// <summary>
        /// Negative sums become 0 and sums above MaxValue become MaxValue. The cast truncates
        /// toward zero, so callers pass sum + 0.5 to round. For example, 254.7 gives 255 and -0.3
        /// gives 0.
        /// </summary>
        protected uint ClampToMax(double value)
        {
            return !(value > 0) ? 0u : value >= this.MaxValue ? this.MaxValue : (uint)value;
        }

        public static MatrixTransform Create(RM.QM format, double[,] matrix)
        {
            // SM.B receives the format before format.A and format.B are read.
            SM.B(format);

            switch (format.A)
            {
                case WN.VN.B:
                    return new ByteMatrixTransform(format.B, matrix);
                case WN.VN.C:
                    return new ShortMatrixTransform(format.B, matrix);
                case WN.VN.D:
                    return new IntMatrixTransform(format.B, matrix);
            }
            // Any other format.A value gives null instead of a transform.
            return null;
        }
        #endregion

        #region fields

        /// <summary>
        /// Indexed as Matrix[row, column], with the row being the output channel and the column the
        /// input channel.
        /// </summary>
        protected readonly double[,] Matrix;
        /// <summary>
        /// The upper bound used by ClampToMax and by the unrolled short paths.
        /// </summary>
        protected readonly uint MaxValue;
        #endregion
    }
    #endregion

    #region class ByteMatrixTransform
    internal sealed class ByteMatrixTransform
        : MatrixTransform
    {
        #region constructors

        public ByteMatrixTransform(int depth, double[,] matrix)
            : base(depth, matrix)
        { }
        #endregion

        #region methods

        public override void Convert(ImGearArrayRef source, int sourceStep, ImGearArrayRef target, int targetStep, int count)
        {
            byte[] sourceData = (byte[])source.Content;
            byte[] targetData = (byte[])target.Content;
            // The dimensions are read on every call, so one transform works with any matrix shape.
            // The target needs rows elements per pixel and the source columns elements.
            int columns = this.Matrix.GetLength(1);
            int rows = this.Matrix.GetLength(0);

            int sourceIndex = source.Offset;
            int targetIndex = target.Offset;

            while (count-- != 0)
            {
                // Rows and columns are walked from last to first. Each row's sum writes only its
                // own target element, so the order does not change the result.
                int row = rows;
                while (row-- != 0)
                {
                    double sum = 0;

                    int column = columns;
                    // Example: row {0.299, 0.587, 0.114} on (100, 50, 200) sums to 29.9 + 29.35 +
                    // 22.8 = 82.05, which becomes 82.55 with the 0.5 and is stored as 82.
                    while (column-- != 0)
                        sum += this.Matrix[row, column] * sourceData[sourceIndex + column];

                    targetData[targetIndex + row] = (byte)this.ClampToMax(sum + .5);
                }

                // Pixels may be padded: targetStep and sourceStep can exceed rows and columns, and
                // the extra elements are skipped.
                targetIndex += targetStep;
                sourceIndex += sourceStep;
            }
        }
        #endregion
    }
    #endregion

    #region class ShortMatrixTransform
    internal sealed class ShortMatrixTransform
        : MatrixTransform
    {
        #region constructors

        public ShortMatrixTransform(int depth, double[,] matrix)
            : base(depth, matrix)
        { }
        #endregion

        #region methods

        /// <summary>
        /// Unrolled path for a 3×4 matrix, which Convert chooses. Called directly with a smaller
        /// matrix, the indexing below throws IndexOutOfRangeException.
        /// </summary>
        public void TransformFourToThree(ImGearArrayRef source, int sourceStep, ImGearArrayRef target, int targetStep, int count)
        {
            short[] sourceData = (short[])source.Content;
            short[] targetData = (short[])target.Content;

            int sourceIndex = source.Offset;
            int targetIndex = target.Offset;

            // The twelve entries are copied into locals once per call rather than read from the
            // two-dimensional array for every pixel.
            double m00 = this.Matrix[0, 0], m01 = this.Matrix[0, 1], m02 = this.Matrix[0, 2], m03 = this.Matrix[0, 3];
            double m10 = this.Matrix[1, 0], m11 = this.Matrix[1, 1], m12 = this.Matrix[1, 2], m13 = this.Matrix[1, 3];
            double m20 = this.Matrix[2, 0], m21 = this.Matrix[2, 1], m22 = this.Matrix[2, 2], m23 = this.Matrix[2, 3];

            while (count-- != 0)
            {
                // Reading through ushort keeps samples above 32767 positive.
                ushort v0 = (ushort)sourceData[sourceIndex];
                ushort v1 = (ushort)sourceData[sourceIndex + 1];
                ushort v2 = (ushort)sourceData[sourceIndex + 2];
                ushort v3 = (ushort)sourceData[sourceIndex + 3];
                double sum = (m00 * v0 + m01 * v1) + m02 * v2 + m03 * v3;

                // No 0.5 is added here. The nested conditional clamps to [0, MaxValue] and the
                // ushort cast truncates, so a sum of 100.9 is stored as 100.
                targetData[targetIndex++] = (short)(ushort)(MaxValue < sum ? MaxValue : 0 > sum ? 0 : sum);

                sum = (m10 * v0 + m11 * v1) + m12 * v2 + m13 * v3;
                targetData[targetIndex++] = (short)(ushort)(MaxValue < sum ? MaxValue : 0 > sum ? 0 : sum);

                sum = (m20 * v0 + m21 * v1) + m22 * v2 + m23 * v3;
                targetData[targetIndex++] = (short)(ushort)(MaxValue < sum ? MaxValue : 0 > sum ? 0 : sum);

                // The three increments have already moved targetIndex by 3, so adding targetStep −
                // 3 leaves a net advance of targetStep per pixel.
                targetIndex += targetStep - 3;
                sourceIndex += sourceStep;
            }
        }
        /// <summary>
        /// Same pattern as TransformFourToThree for a 3×3 matrix: three samples in, three out,
        /// clamped and truncated without the 0.5.
        /// </summary>
        public void TransformThreeToThree(ImGearArrayRef source, int sourceStep, ImGearArrayRef target, int targetStep, int count)
        {
            short[] sourceData = (short[])source.Content;
            short[] targetData = (short[])target.Content;

            int sourceIndex = source.Offset;
            int targetIndex = target.Offset;

            double m00 = this.Matrix[0, 0], m01 = this.Matrix[0, 1], m02 = this.Matrix[0, 2];
            double m10 = this.Matrix[1, 0], m11 = this.Matrix[1, 1], m12 = this.Matrix[1, 2];
            double m20 = this.Matrix[2, 0], m21 = this.Matrix[2, 1], m22 = this.Matrix[2, 2];

            while (count-- != 0)
            {
                ushort v0 = (ushort)sourceData[sourceIndex];
                ushort v1 = (ushort)sourceData[sourceIndex + 1];
                ushort v2 = (ushort)sourceData[sourceIndex + 2];
                double sum = (m00 * v0 + m01 * v1) + m02 * v2;

                targetData[targetIndex++] = (short)(ushort)(MaxValue < sum ? MaxValue : 0 > sum ? 0 : sum);

                sum = (m10 * v0 + m11 * v1) + m12 * v2;
                targetData[targetIndex++] = (short)(ushort)(MaxValue < sum ? MaxValue : 0 > sum ? 0 : sum);

                sum = (m20 * v0 + m21 * v1) + m22 * v2;
                targetData[targetIndex++] = (short)(ushort)(MaxValue < sum ? MaxValue : 0 > sum ? 0 : sum);

                targetIndex += targetStep - 3;
                sourceIndex += sourceStep;
            }
        }

        public override void Convert(ImGearArrayRef source, int sourceStep, ImGearArrayRef target, int targetStep, int count)
        {
            // The arrays are cast before the shape checks, so a wrong element type throws even on
            // the unrolled paths, which cast again themselves.
            short[] sourceData = (short[])source.Content;
            short[] targetData = (short[])target.Content;

            int columns = this.Matrix.GetLength(1);
            int rows = this.Matrix.GetLength(0);

            // A 3-row, 4-column matrix takes the unrolled four-to-three path, and a 3×3 matrix the
            // three-to-three path; every other shape falls through to the general loop.
            if (4 == columns && 3 == rows)
            {
                this.TransformFourToThree(source, sourceStep, target, targetStep, count);
                return;
            }

            if (3 == columns && 3 == rows)
            {
                this.TransformThreeToThree(source, sourceStep, target, targetStep, count);
                return;
            }

            int sourceIndex = source.Offset;
            int targetIndex = target.Offset;

            while (count-- != 0)
            {
                int row = rows;
                while (row-- != 0)
                {
                    double sum = 0;

                    int column = columns;
                    // Reads through ushort, as in the unrolled paths, so 16-bit samples are
                    // treated as unsigned.
                    while (column-- != 0)
                        sum += this.Matrix[row, column] * (ushort)sourceData[sourceIndex + column];

                    // The ushort-then-short cast keeps the bit pattern, so 65535 is stored as −1
                    // and reads back as 65535.
                    targetData[targetIndex + row] = (short)(ushort)this.ClampToMax(sum + .5);
                }

                targetIndex += targetStep;
                sourceIndex += sourceStep;
            }
        }
        #endregion
    }
    #endregion

    #region class IntMatrixTransform
    internal sealed class IntMatrixTransform
        : MatrixTransform
    {
        #region constructors

        public IntMatrixTransform(int depth, double[,] matrix)
            : base(depth, matrix)
        { }
        #endregion

        #region methods

        public override void Convert(ImGearArrayRef source, int sourceStep, ImGearArrayRef target, int targetStep, int count)
        {
            int[] sourceData = (int[])source.Content;
            int[] targetData = (int[])target.Content;
            int columns = this.Matrix.GetLength(1);
            int rows = this.Matrix.GetLength(0);

            int sourceIndex = source.Offset;
            int targetIndex = target.Offset;

            while (count-- != 0)
            {
                int row = rows;
                while (row-- != 0)
                {
                    double sum = 0;

                    int column = columns;
                    // Reads through uint, so a stored int −1 counts as 4294967295.
                    while (column-- != 0)
                        sum += this.Matrix[row, column] * (uint)sourceData[sourceIndex + column];

                    // ClampToMax returns a uint, and casting it to int keeps the bits: 4294967295
                    // is stored as −1 and reads back through uint unchanged.
                    targetData[targetIndex + row] = (int)this.ClampToMax(sum + .5);
                }

                targetIndex += targetStep;
                sourceIndex += sourceStep;
            }
        }
        #endregion
    }
    #endregion
}
