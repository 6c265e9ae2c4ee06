using System;

namespace A
{
	/// <summary>
	/// A matrix of doubles: built from a two-dimensional array, multiplied, pseudo-inverted
	/// ((A^T A)^-1 A^T, the inverse of a square invertible matrix) and read back as an array.
	/// </summary>
	internal class IGDoubleMatrix
	{
		private readonly double[,] values;

		public IGDoubleMatrix(double[,] values)
		{
			this.values = (double[,])values.Clone();
		}

		/// <summary>A matrix of rows by columns zeros.</summary>
		public IGDoubleMatrix(int rows, int columns)
		{
			this.values = new double[rows, columns];
		}

		public int GetRowCount()
		{
			return Rows;
		}

		public int GetColCount()
		{
			return Columns;
		}

		public double GetElem(int row, int column)
		{
			return values[row, column];
		}

		public void SetElem(int row, int column, double value)
		{
			values[row, column] = value;
		}

		private int Rows
		{
			get { return values.GetLength(0); }
		}

		private int Columns
		{
			get { return values.GetLength(1); }
		}

		public double[,] GetValues()
		{
			return (double[,])values.Clone();
		}

		public static IGDoubleMatrix operator *(IGDoubleMatrix left, IGDoubleMatrix right)
		{
			if (left.Columns != right.Rows)
			{
				throw new ArgumentException("The matrices do not fit for multiplication.");
			}
			double[,] product = new double[left.Rows, right.Columns];
			for (int i = 0; i < left.Rows; i++)
			{
				for (int j = 0; j < right.Columns; j++)
				{
					double sum = 0.0;
					for (int k = 0; k < left.Columns; k++)
					{
						sum += left.values[i, k] * right.values[k, j];
					}
					product[i, j] = sum;
				}
			}
			return new IGDoubleMatrix(product);
		}

		public IGDoubleMatrix Transpose()
		{
			double[,] transposed = new double[Columns, Rows];
			for (int i = 0; i < Rows; i++)
			{
				for (int j = 0; j < Columns; j++)
				{
					transposed[j, i] = values[i, j];
				}
			}
			return new IGDoubleMatrix(transposed);
		}

		public IGDoubleMatrix PseudoInverse()
		{
			IGDoubleMatrix transposed = Transpose();
			return (transposed * this).Inverse() * transposed;
		}

		/// <summary>The inverse of a square matrix, by Gauss-Jordan elimination with partial pivoting.</summary>
		private IGDoubleMatrix Inverse()
		{
			int n = Rows;
			double[,] work = (double[,])values.Clone();
			double[,] inverse = new double[n, n];
			for (int i = 0; i < n; i++)
			{
				inverse[i, i] = 1.0;
			}
			for (int column = 0; column < n; column++)
			{
				int pivot = column;
				for (int row = column + 1; row < n; row++)
				{
					if (Math.Abs(work[row, column]) > Math.Abs(work[pivot, column]))
					{
						pivot = row;
					}
				}
				if (work[pivot, column] == 0.0)
				{
					throw new InvalidOperationException("The matrix is singular.");
				}
				for (int k = 0; k < n; k++)
				{
					double swap = work[column, k];
					work[column, k] = work[pivot, k];
					work[pivot, k] = swap;
					swap = inverse[column, k];
					inverse[column, k] = inverse[pivot, k];
					inverse[pivot, k] = swap;
				}
				double scale = work[column, column];
				for (int k = 0; k < n; k++)
				{
					work[column, k] /= scale;
					inverse[column, k] /= scale;
				}
				for (int row = 0; row < n; row++)
				{
					if (row == column)
					{
						continue;
					}
					double factor = work[row, column];
					for (int k = 0; k < n; k++)
					{
						work[row, k] -= factor * work[column, k];
						inverse[row, k] -= factor * inverse[column, k];
					}
				}
			}
			return new IGDoubleMatrix(inverse);
		}
	}
}
