/*
 * Plane geometry on points given as (row, column) pairs: point-to-line distance, point-to-point
 * distance and the signed direction angle of a segment. Each measure has a scalar overload and an
 * array overload. The array overloads first pass -1107 to BradadexAPI.ErrorMessage when an input
 * is null, empty or of unequal length. They then compute element i from the i-th entry of every
 * input array into a new array of the same length. The class holds no fields, so its methods may
 * be called in any order.
 */
using System;
using BelreTra.Common;


namespace BelreTra.MeasureTool
{
    /// <summary>
    /// Stateless helper class; every method works only on its arguments and returns a new value or
    /// array.
    /// </summary>
    public   class BradadexMisc
    {
        /// <summary>
        /// 点到直线距离
        /// </summary>
        /// <param name="row">点的x坐标</param>
        /// <param name="column">点的y坐标</param>
        /// <param name="row1">直线上点1的x坐标</param>
        /// <param name="column1">直线上点1的y坐标</param>
        /// <param name="row2">直线上点2的x坐标</param>
        /// <param name="column2">直线上点2的y坐标</param>
        /// <returns>点到直线距离</returns>
        public double[] BradadexDistancePl(double[] row, double[] column, double[] row1 , double[] column1, double[] row2, double[] column2)
        {
            // Every one of the six arrays must be non-null and hold at least one element,
            // otherwise error code -1107 is reported.
            if (row == null||row.Length<1||column==null||column.Length<1||row1==null||column1==null||row2==null||column2==null||row1.Length<1 || column1.Length < 1 || row2.Length < 1|| column2.Length < 1)
            {
                BradadexAPI.ErrorMessage(-1107);
            }
            // All six arrays must share one length, since index i is read from each of them in the
            // loop below.
            if (row.Length != column.Length || column.Length != row1.Length || row1.Length != column1.Length || row2.Length != column2.Length || row1.Length != row2.Length || column2.Length != column1.Length)
            {
                BradadexAPI.ErrorMessage(-1107);
            }
            double[] res = new double[row.Length];
            for (int i = 0; i < row.Length; i++)
            {
                double X1 = row1[i];
                double X2 = row2[i];
                double Y1 = column1[i];
                double Y2 = column2[i];
                // Equal columns mean the line is column = Y1, so the distance is the column offset
                // alone; two identical line points also land here.
                if (Y1== Y2)
                {
                    res[i] = Math.Abs(column[i] - Y1);
                }
                else if (X1 == X2)
                {
                    // Equal rows with different columns mean the line is row = X1, so the distance
                    // is the row offset.
                    res[i] = Math.Abs(row[i] - X1);
                }
                else
                {
                    // The line is written as row = k * column + b through (X1, Y1) and (X2, Y2);
                    // substituting column = Y1 gives back row = X1.
                    double k = ((X1 - X2) * 1.0) / (Y1 - Y2);
                    double b = ((Y1 * X2 - Y2 * X1) * 1.0) / (Y1 - Y2);
                    // Standard distance from a point to the line k*c - r + b = 0; for the line
                    // through (0,0) and (2,2), k = 1 and b = 0, so point (0,2) gives 2 / sqrt(2) ≈
                    // 1.414.
                    res[i] = Math.Abs(k * column[i] - row[i] + b) / Math.Sqrt((k * k + 1));
                }
            }
            return res;
        }

        /// <summary>
        /// 点到直线距离
        /// </summary>
        /// <param name="row">点的x坐标</param>
        /// <param name="column">点的y坐标</param>
        /// <param name="row1">直线上点1的x坐标</param>
        /// <param name="column1">直线上点1的y坐标</param>
        /// <param name="row2">直线上点2的x坐标</param>
        /// <param name="column2">直线上点2的y坐标</param>
        /// <returns>点到直线距离</returns>
        public double BradadexDistancePl(double row, double column, double row1, double column1, double row2, double column2)
        {
            // Scalar form of the same calculation, with no input checks; the extra braces only
            // scope the temporaries.
            double res = 0;
            {
                double X1 = row1;
                double X2 = row2;
                double Y1 = column1;
                double Y2 = column2;
                // Same case order as the array overload: an equal column is tested before an equal
                // row, so identical line points measure against column = Y1.
                if (Y1 == Y2)
                {
                    res = Math.Abs(column - Y1);
                }
                else if (X1 == X2)
                {
                    res = Math.Abs(row - X1);
                }
                else
                {
                    double k = ((X1 - X2) * 1.0) / (Y1 - Y2);
                    double b = ((Y1 * X2 - Y2 * X1) * 1.0) / (Y1 - Y2);
                    res = Math.Abs(k * column - row + b) / Math.Sqrt((k * k + 1));
                }
            }
            return res;
        }

        /// <summary>
        /// 点到点距离
        /// </summary>
        /// <param name="row1">点1的x坐标</param>
        /// <param name="column1">点1的y坐标</param>
        /// <param name="row2">点2的x坐标</param>
        /// <param name="column2">点2的y坐标</param>
        /// <returns>两点间的距离</returns>
        public double[] BradadexDistancePp(double[] row1, double[] column1, double[] row2, double[] column2)
        {
            // The four arrays must be non-null and non-empty, otherwise error code -1107 is
            // reported.
            if (row1 == null || column1 == null || row2 == null || column2 == null || row1.Length < 1 || column1.Length < 1 || row2.Length < 1 || column2.Length < 1)
            {
                BradadexAPI.ErrorMessage(-1107);
            }
            if (row1.Length != column1.Length || row2.Length != column2.Length || row1.Length != row2.Length || column2.Length != column1.Length)
            {
                BradadexAPI.ErrorMessage(-1107);
            }
            double[] res = new double[row1.Length];
            for (int i=0;i<row1.Length;i++)
            {
                // Euclidean distance per index; for example (0,0) and (3,4) give sqrt(9 + 16) = 5.
                res[i] = Math.Sqrt((Math.Pow((row1[i] - row2[i]), 2) + Math.Pow((column1[i] - column2[i]),2)));
            }
            return res;
        }

        /// <summary>
        /// 点到点距离
        /// </summary>
        /// <param name="row1">点1的x坐标</param>
        /// <param name="column1">点1的y坐标</param>
        /// <param name="row2">点2的x坐标</param>
        /// <param name="column2">点2的y坐标</param>
        /// <returns>两点间的距离</returns>
        public double BradadexDistancePp(double row1, double column1, double row2, double column2)
        {
            double res = 0;
            {
                // Same Euclidean formula for one pair of points.
                res = Math.Sqrt((Math.Pow((row1 - row2), 2) + Math.Pow((column1 - column2), 2)));
            }
            return res;
        }

        /// <summary>
        /// 夹角
        /// </summary>
        /// <param name="row1">点1的x坐标</param>
        /// <param name="column1">点1的y坐标</param>
        /// <param name="row2">点2的x坐标</param>
        /// <param name="column2">点2的y坐标</param>
        /// <returns>角度</returns>
        public double BradadexAngleLx(double row1, double column1, double row2, double column2)
        {
            double res = 0;
           // A zero-length segment has no direction, so 0 is returned instead of dividing by zero.
           if (column1== column2 && row1 == row2)
           {
                res = 0.0;
           }
          else 
          {
                // Math.Acos of the column step over the length gives an angle in radians between 0
                // and π, measured from the positive column axis. The sign comes from the row step:
                // positive when point 2 has the smaller row, negative otherwise. For example (1,0)
                // to (0,1) gives acos(1/√2) ≈ 0.785.
                if (row1 > row2)
                {
                     res = Math.Acos((column2-column1) / Math.Sqrt( Math.Pow(row1 - row2, 2)+ Math.Pow(column1 - column2, 2)));
                }
                else if (row1 <= row2)
                {
                     // When the rows are equal, this branch yields -0 if column2 is larger and -π
                     // if it is smaller, so results lie in [-π, π).
                     res = 0-Math.Acos((column2 - column1) / Math.Sqrt(Math.Pow(row1 - row2, 2) + Math.Pow(column1 - column2, 2)));
                }
                             
          }
            return res;
        }

        /// <summary>
        /// 夹角
        /// </summary>
        /// <param name="row1">点1的x坐标</param>
        /// <param name="column1">点1的y坐标</param>
        /// <param name="row2">点2的x坐标</param>
        /// <param name="column2">点2的y坐标</param>
        /// <returns>角度</returns>
        public double[] BradadexAngleLx(double[] row1, double[] column1, double[] row2, double[] column2)
        {
            if (row1 == null || column1 == null || row2 == null || column2 == null || row1.Length < 1 || column1.Length < 1 || row2.Length < 1 || column2.Length < 1)
            {
                BradadexAPI.ErrorMessage(-1107);
            }
            if (row1.Length != column1.Length || row2.Length != column2.Length || row1.Length != row2.Length || column2.Length != column1.Length)
            {
                BradadexAPI.ErrorMessage(-1107);
            }
            double[] res = new double[row1.Length];
            for (int i = 0; i < row1.Length; i++)
            {
                // Per-index version of the scalar angle: identical points give 0.
                if (column1[i] == column2[i] && row1[i] == row2[i])
                {
                    res[i] = 0.0;
                }
                else
                {
                    // Same sign rule as the scalar overload, applied to the i-th pair of points.
                    if (row1[i] > row2[i])
                    {
                        res[i] = Math.Acos((column2[i] - column1[i]) / Math.Sqrt(Math.Pow(row1[i] - row2[i], 2) + Math.Pow(column1[i] - column2[i], 2)));
                    }
                    else if (row1[i] <= row2[i])
                    {
                        res[i] = 0 - Math.Acos((column2[i] - column1[i]) / Math.Sqrt(Math.Pow(row1[i] - row2[i], 2) + Math.Pow(column1[i] - column2[i], 2)));
                    }

                }
            }
            return res;
        }
    }
}
