using System;

namespace Cal2.MetrologyBase.Temperatures.Conversions
{
    /// <summary>
    /// Least-squares solution of an overdetermined linear system A·x = y (more equations than
    /// unknowns), used to fit sensor coefficients to calibration points.
    /// </summary>
    public static class OverdeterminedEquation
    {
        /// <summary>
        /// Solves the normal equations (Aᵀ·A)·x = Aᵀ·y by Gaussian elimination with partial
        /// pivoting. Returns false (x filled with NaN) when the system has fewer equations than
        /// unknowns or its columns are linearly dependent.
        /// </summary>
        public static bool ITest(double[,] a, double[] y, out double[] x)
        {
            int rows = a.GetLength(0);
            int cols = a.GetLength(1);
            x = new double[cols];
            for (int i = 0; i < cols; i++)
                x[i] = double.NaN;
            if (rows < cols || y == null || y.Length < rows)
                return false;

            // Augmented normal matrix [AᵀA | Aᵀy].
            double[,] m = new double[cols, cols + 1];
            for (int i = 0; i < cols; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    double sum = 0;
                    for (int k = 0; k < rows; k++)
                        sum += a[k, i] * a[k, j];
                    m[i, j] = sum;
                }
                double sy = 0;
                for (int k = 0; k < rows; k++)
                    sy += a[k, i] * y[k];
                m[i, cols] = sy;
            }

            for (int c = 0; c < cols; c++)
            {
                int pivot = c;
                for (int r = c + 1; r < cols; r++)
                    if (Math.Abs(m[r, c]) > Math.Abs(m[pivot, c]))
                        pivot = r;
                if (m[pivot, c] == 0 || double.IsNaN(m[pivot, c]))
                    return false;
                if (pivot != c)
                {
                    for (int j = c; j <= cols; j++)
                    {
                        double t = m[c, j];
                        m[c, j] = m[pivot, j];
                        m[pivot, j] = t;
                    }
                }
                for (int r = c + 1; r < cols; r++)
                {
                    double f = m[r, c] / m[c, c];
                    for (int j = c; j <= cols; j++)
                        m[r, j] -= f * m[c, j];
                }
            }

            double[] result = new double[cols];
            for (int i = cols - 1; i >= 0; i--)
            {
                double sum = m[i, cols];
                for (int j = i + 1; j < cols; j++)
                    sum -= m[i, j] * result[j];
                result[i] = sum / m[i, i];
            }
            x = result;
            return true;
        }
    }
}
