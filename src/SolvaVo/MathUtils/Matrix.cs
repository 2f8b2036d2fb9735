/*
 * Dense float matrix stored row-major in a two-dimensional array, with the operations that network
 * training uses: products, sums, transposes, bias column handling, the logistic function and its
 * derivative, random initialization, crossover and mutation. Binary operations on mismatched
 * shapes log an error through Debug.LogError and return a zero matrix instead of throwing. Every
 * operation except the Randomize methods and the indexer setter returns a new matrix and leaves
 * its inputs unchanged.
 */
using System;
using System.Text;
using UnityEngine;

namespace SolvaVo.MathUtils
{
    public class Matrix
    {
        public int rows;
        public int cols;
        /// <summary>
        /// Indexed [row, col]; rows and cols must match its dimensions, because every loop uses
        /// those fields as bounds.
        /// </summary>
        public float[,] mat;

        #region constructors

        public Matrix(int iRows, int iCols)
        {
            rows = iRows;
            cols = iCols;
            mat = new float[rows, cols];
        }

        /// <summary>
        /// Deep copy with its own array, so changes to either matrix do not affect the other.
        /// </summary>
        public Matrix(Matrix m)
        {
            rows = m.rows;
            cols = m.cols;
            mat = new float[rows, cols];
            for (int i = 0; i < m.rows; i++)
            {
                for (int j = 0; j < m.cols; j++)
                {
                    mat[i, j] = m[i, j];
                }
            }
        }

        /// <summary>
        /// Uniform crossover: each element comes from m1 with probability random1, otherwise from
        /// m2. With random1 0.7, about 70% of the elements come from m1. m2 must be at least as
        /// large as m1.
        /// </summary>
        public Matrix(Matrix m1, Matrix m2, float random1)
        {
            rows = m1.rows;
            cols = m1.cols;
            mat = new float[rows, cols];

            float rand;
            for (int i = 0; i < m1.rows; i++)
            {
                for (int j = 0; j < m1.cols; j++)
                {
                    rand = UnityEngine.Random.Range(0.0f, 1.0f);
                    if (rand < random1)
                    {
                        mat[i, j] = m1[i, j];
                    }
                    else
                    {
                        mat[i, j] = m2[i, j];
                    }
                }
            }
        }

        /// <summary>
        /// The same crossover, drawing from a caller-owned System.Random instead of
        /// UnityEngine.Random.
        /// </summary>
        public Matrix(Matrix m1, Matrix m2, float random1, System.Random _local)
        {
            rows = m1.rows;
            cols = m1.cols;
            mat = new float[rows, cols];

            float rand;
            for (int i = 0; i < m1.rows; i++)
            {
                for (int j = 0; j < m1.cols; j++)
                {					
					rand = (float)_local.NextDouble();
                    if (rand < random1)
                    {
                        mat[i, j] = m1[i, j];
                    }
                    else
                    {
                        mat[i, j] = m2[i, j];
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Each element, with probability randomNodePercentage, gets an offset of 2 * rand -
        /// randomValue, where rand lies in [0, randomValue], so the offset falls in [-randomValue,
        /// randomValue]. Example: randomValue 0.1 and rand 0.03 add -0.04.
        /// </summary>
        public void Randomize(float randomNodePercentage, float randomValue)
        {
            float rand;
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    rand = UnityEngine.Random.Range(0.0f, 1.0f);
                    if (rand < randomNodePercentage)
                    {
                        rand = UnityEngine.Random.Range(0.0f, randomValue);
                        mat[i, j] += 2.0f * rand - randomValue;
                    }
                }
            }
        }

        /// <summary>
        /// Like Randomize, but each changed element is clamped to [0, 1]; elements that are not
        /// changed are not clamped.
        /// </summary>
        public void Randomize01(float randomNodePercentage, float randomValue)
        {
            float rand;
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    rand = UnityEngine.Random.Range(0.0f, 1.0f);
                    if (rand < randomNodePercentage)
                    {
                        rand = UnityEngine.Random.Range(0.0f, randomValue);
                        mat[i, j] += 2.0f * rand - randomValue;

                        mat[i, j] = Mathf.Clamp01(mat[i, j]);
                    }
                }
            }
        }
        /// <summary>
        /// NextDouble lies in [0, 1), so rand lies in [0, randomValue) and the offset falls in
        /// [-randomValue, randomValue).
        /// </summary>
        public void Randomize(float randomNodePercentage, float randomValue, System.Random _local)
        {
            float rand;
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    rand = (float)_local.NextDouble();
                    if (rand < randomNodePercentage)
                    {
                        rand = (float)_local.NextDouble() * randomValue;
                        mat[i, j] += 2.0f * rand - randomValue;
                    }
                }
            }
        }

        public void Randomize01(float randomNodePercentage, float randomValue, System.Random _local)
        {
            float rand;
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    rand = (float)_local.NextDouble();
                    if (rand < randomNodePercentage)
                    {
                        rand = (float)_local.NextDouble() * randomValue;
                        mat[i, j] += 2.0f * rand - randomValue;

                        mat[i, j] = Mathf.Clamp01(mat[i, j]);
                    }
                }
            }
        }

        /// <summary>
        /// No checks beyond the array's own, so an index out of range throws
        /// IndexOutOfRangeException.
        /// </summary>
        public float this[int iRow, int iCol]
        {
            get
            {
                return mat[iRow, iCol];
            }
            set
            {
                mat[iRow, iCol] = value;
            }
        }

        /// <summary>
        /// Element (i, j) moves to (j, i), so a 2 by 3 matrix becomes 3 by 2.
        /// </summary>
        public static Matrix Transpose(Matrix m)
        {
            Matrix mResult = new Matrix(m.cols, m.rows);

            for (int i = 0; i < m.rows; i++)
            {
                for (int j = 0; j < m.cols; j++)
                {
                    mResult[j, i] = m[i, j];
                }
            }

            return mResult;
        }

        public static float SumOfSquares(Matrix m)
        {
            float sum = 0.0f;
            int rows = m.rows;
            int cols = m.cols;
            float element;
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    element = m.mat[i, j];
                    sum += element * element;
                }
            }

            return sum;
        }

        /// <summary>
        /// y and A must have the same shape, and A's values must lie strictly inside (0, 1);
        /// Mathf.Log of 0 gives negative infinity.
        /// </summary>
        public static float SumOfLogs(Matrix y, Matrix A)
        {
            float sum = 0.0f;
            int rows = y.rows;
            int cols = y.cols;
            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    sum += y.mat[i, j] * Mathf.Log(A.mat[i, j]) + (1.0f - y.mat[i, j]) * Mathf.Log(1.0f - A.mat[i, j]);
                }
            }

            return sum;
        }
        /// <summary>
        /// Each row's sum of squares is scaled by weight[i, 0], so weight needs at least as many
        /// rows as m.
        /// </summary>
        public static float SumOfSquaresWeight(Matrix m, Matrix weight)
        {
            float sum = 0.0f;
            int rows = m.rows;
            int cols = m.cols;
            float element, rowSum = 0.0f;
            for (int i = 0; i < rows; i++)
            {
                rowSum = 0.0f;
                for (int j = 0; j < cols; j++)
                {
                    element = m.mat[i, j];
                    rowSum += element * element;
                }

                sum += rowSum * weight.mat[i, 0];
            }

            return sum;
        }

        /// <summary>
        /// An out-of-range row returns 0 instead of throwing.
        /// </summary>
        public static float SumOfSquaresRows(Matrix m, int rowNumber)
        {
            float sum = 0.0f;

            if (rowNumber >= 0 && rowNumber < m.rows)
            {
                for (int i = 0; i < m.cols; i++)
                {
                    sum += m[rowNumber, i] * m[rowNumber, i];
                }
            }

            return sum;
        }

        /// <summary>
        /// An out-of-range column returns 0 instead of throwing.
        /// </summary>
        public static float SumOfSquaresColumns(Matrix m, int columnNumber)
        {
            float sum = 0.0f;

            if (columnNumber >= 0 && columnNumber < m.cols)
            {
                for (int i = 0; i < m.rows; i++)
                {
                    sum += m[i, columnNumber] * m[i, columnNumber];
                }
            }

            return sum;
        }

        public static Matrix ZeroMatrix(int iRows, int iCols)
        {
            Matrix mResult = new Matrix(iRows, iCols);

            for (int i = 0; i < iRows; i++)
            {
                for (int j = 0; j < iCols; j++)
                {
                    mResult[i, j] = 0.0f;
                }
            }
            return mResult;
        }
        public static Matrix OneMatrix(int iRows, int iCols)
        {
            Matrix mResult = new Matrix(iRows, iCols);

            for (int i = 0; i < iRows; i++)
            {
                for (int j = 0; j < iCols; j++)
                {
                    mResult[i, j] = 1.0f;
                }
            }
            return mResult;
        }

        /// <summary>
        /// Shifts every column right by one and fills column 0 with ones for the bias; a 2 by 3
        /// matrix becomes 2 by 4.
        /// </summary>
        public static Matrix AddBeginColumnOnes(Matrix m)
        {
            int iRows = m.rows;
            int iCols = m.cols;
            Matrix mResult = new Matrix(iRows, iCols + 1);

            for (int i = 0; i < iRows; i++)
            {
                for (int j = 0; j < iCols; j++)
                {
                    mResult[i, j + 1] = m[i, j];
                }
                mResult[i, 0] = 1.0f;
            }
            return mResult;
        }

        /// <summary>
        /// Elementwise sigmoid 1 / (1 + e^-x): 0 maps to 0.5, and large positive values approach 1.
        /// </summary>
        public static Matrix Logistic(Matrix m)
        {
            int iRows = m.rows;
            int iCols = m.cols;
            Matrix mResult = new Matrix(iRows, iCols);

            for (int i = 0; i < iRows; i++)
            {
                for (int j = 0; j < iCols; j++)
                {
                    mResult[i, j] = 1.0f / (1.0f + Mathf.Exp(-m[i, j]));
                }
            }
            return mResult;
        }

        /// <summary>
        /// delta and A must have the same shape; each element becomes delta * A * (1 - A), so A 0.8
        /// and delta 0.5 give 0.08.
        /// </summary>
        public static Matrix BackpropagationLogistic(Matrix delta, Matrix A)
        {
            int iRows = delta.rows;
            int iCols = delta.cols;
            Matrix mResult = new Matrix(iRows, iCols);

            for (int i = 0; i < iRows; i++)
            {
                for (int j = 0; j < iCols; j++)
                {
                    mResult[i, j] = delta.mat[i, j] * A.mat[i, j] * (1.0f - A.mat[i, j]);
                }
            }
            return mResult;
        }
        /// <summary>
        /// Drops column 0, the inverse of AddBeginColumnOnes in shape; a matrix with one column
        /// gives zero columns.
        /// </summary>
        public static Matrix RemoveBeginColumn(Matrix m)
        {
            Matrix mResult = new Matrix(m.rows, m.cols - 1);

            for (int i = 0; i < m.rows; i++)
            {
                for (int j = 0; j < m.cols - 1; j++)
                {
                    mResult[i, j] = m[i, j + 1];
                }
            }

            return mResult;
        }

        /// <summary>
        /// Uniform values in [-eps, eps] with eps = sqrt(6) / sqrt(rows + cols - 1); rows includes
        /// the bias row, so the denominator counts real inputs plus outputs. For 26 by 10, eps is
        /// 2.449 / 5.916, about 0.414.
        /// </summary>
        public static Matrix NeuralRandomMatrix(int iRows, int iCols)
        {
            float epsInit = Mathf.Sqrt(6) / Mathf.Sqrt(iRows + iCols - 1);
            Matrix mResult = new Matrix(iRows, iCols);
            for (int i = 0; i < iRows; i++)
            {
                for (int j = 0; j < iCols; j++)
                {
                    mResult[i, j] = UnityEngine.Random.Range(0.0f, 1.0f) * 2.0f * epsInit - epsInit;
                }
            }
            return mResult;
        }

        public static Matrix RandomMatrix(int iRows, int iCols)
        {
            Matrix mResult = new Matrix(iRows, iCols);
            for (int i = 0; i < iRows; i++)
            {
                for (int j = 0; j < iCols; j++)
                {
                    mResult[i, j] = UnityEngine.Random.Range(0.0f, 1.0f);
                }
            }
            return mResult;
        }

        /// <summary>
        /// Ones on the main diagonal up to the smaller dimension; non-square shapes are allowed.
        /// </summary>
        public static Matrix IdentityMatrix(int iRows, int iCols)
        {
            Matrix mResult = ZeroMatrix(iRows, iCols);

            for (int i = 0; i < Math.Min(iRows, iCols); i++)
            {
                mResult[i, i] = 1.0f;
            }

            return mResult;
        }

        /// <summary>
        /// Plain triple loop costing rows * cols * m1.cols multiplications. A shape mismatch
        /// returns a zero matrix of m1.rows by m2.cols.
        /// </summary>
        public static Matrix StupidMultiply(Matrix m1, Matrix m2)
        {
            Matrix mResult = ZeroMatrix(m1.rows, m2.cols);
            if (m1.cols != m2.rows)
            {
                Debug.LogError("StupidMultiply wrong dimension of matrices m1: " + m1.rows + "x" + m1.cols + "  m2: " + m2.rows + "x" + m2.cols);
                return mResult;
            }

            int rows = mResult.rows;
            int cols = mResult.cols;
            int n = m1.cols;

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    for (int k = 0; k < n; k++)
                    {
                        mResult[i, j] += m1.mat[i, k] * m2.mat[k, j];
                    }
                }
            }

            return mResult;
        }

        static private Matrix Multiply(float n, Matrix m)
        {
            Matrix mResult = new Matrix(m.rows, m.cols);

            for (int i = 0; i < m.rows; i++)
            {
                for (int j = 0; j < m.cols; j++)
                {
                    mResult[i, j] = m[i, j] * n;
                }
            }

            return mResult;
        }

        /// <summary>
        /// A shape mismatch returns a zero matrix shaped like m1.
        /// </summary>
        static private Matrix Add(Matrix m1, Matrix m2)
        {
            Matrix result = new Matrix(m1.rows, m1.cols);
            if (m1.rows != m2.rows || m1.cols != m2.cols)
            {
                Debug.LogError("Add wrong dimension of matrices m1: " + m1.rows + "x" + m1.cols + "  m2: " + m2.rows + "x" + m2.cols);
                return result;
            }

            for (int i = 0; i < result.rows; i++)
            {
                for (int j = 0; j < result.cols; j++)
                {
                    result[i, j] = m1[i, j] + m2[i, j];
                }
            }
            return result;
        }

        /// <summary>
        /// Elementwise product, reached through the ^ operator; a shape mismatch returns a zero
        /// matrix shaped like m1.
        /// </summary>
        static public Matrix Mul(Matrix m1, Matrix m2)
        {
            Matrix result = new Matrix(m1.rows, m1.cols);
            if (m1.rows != m2.rows || m1.cols != m2.cols)
            {
                Debug.LogError("Mul wrong dimension of matrices m1: " + m1.rows + "x" + m1.cols + "  m2: " + m2.rows + "x" + m2.cols);
                return result;
            }

            for (int i = 0; i < result.rows; i++)
            {
                for (int j = 0; j < result.cols; j++)
                {
                    result[i, j] = m1[i, j] * m2[i, j];
                }
            }
            return result;
        }

        /// <summary>
        /// Header line with the size, then one line per row with the values separated by commas.
        /// </summary>
        static public StringBuilder Print(Matrix m)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("size (" + m.rows + "x" + m.cols + ")\n");

            for (int i = 0; i < m.rows; i++)
            {
                for (int j = 0; j < m.cols; j++)
                {
                    sb.Append((j == 0 ? "" : ", "));
                    sb.Append(m[i, j]);
                }

                sb.Append("\n");
            }
            return sb;
        }
        static public StringBuilder PrintSimple(Matrix m)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("size (" + m.rows + "x" + m.cols + ")\n");

            return sb;
        }
        #region overloaded unary operators
        static public Matrix operator -(Matrix m)
        {
            return Multiply(-1, m);
        }
        #endregion
        #region overloaded binary operators
        static public Matrix operator +(Matrix m1, Matrix m2)
        {
            return Add(m1, m2);
        }
        static public Matrix operator -(Matrix m1, Matrix m2)
        {
            // Negates m2 into a new matrix, then adds it.
            return Add(m1, -m2);
        }
        static public Matrix operator *(Matrix m1, Matrix m2)
        {
            return StupidMultiply(m1, m2);
        }
        static public Matrix operator *(float n, Matrix m)
        {
            return Multiply(n, m);
        }
        /// <summary>
        /// Elementwise product, not a power or XOR.
        /// </summary>
        static public Matrix operator ^(Matrix m1, Matrix m2)
        {
            return Mul(m1, m2);
        }
        #endregion
    }
}
