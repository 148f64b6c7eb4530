using System;
using DALMELIO.Core.DataTypes;

namespace DALMELIO.Core.Utilities
{
    //  比較常用的是double, float
    public static class NumericTools
    {
        public const int FloatDigits = 6;

        #region Data Validation
        public static bool AlmostEquals(this double double1, double double2, double precision = 1e-06)
        {
            // Two NaNs count as equal and the sign of precision is ignored; e.g. 1.0 and 1.0000005
            // are equal at the default 1e-6.
            return double.IsNaN(double1) && double.IsNaN(double2) || Math.Abs(double1 - double2) <= Math.Abs(precision);
        }

        public static bool AlmostEquals(this float float1, float float2, float precision = 1e-06f)
        {
            // The tolerance is absolute: from 16 upward adjacent floats differ by at least 1.9e-6,
            // so there the default precision accepts only identical values.
            return double.IsNaN(float1) && double.IsNaN(float2) || Math.Abs(float1 - float2) <= Math.Abs(precision);
        }

        public static bool AlmostEquals(this DPoint p1, DPoint p2, double precision = 1e-06)
        {
            return p1.X.AlmostEquals(p2.X, precision) && p1.Y.AlmostEquals(p2.Y, precision);
        }

        ///<summary>
        ///作double比較用。如果精度相符，不算小於。否則反之
        ///例如double() x = 3, y = 4；x.AlmostNotLessThan(y);回傳false。再者，x.AlmostNotLessThan(1)回傳true。
        ///</summary>
        /// <param name="double1">double第一值</param>
        /// <param name="double2">double第二值</param>
        /// <param name="precision">缺省精度設定為10 的負6次方</param>
        /// <returns>bool型態</returns>
        public static bool AlmostNotLessThan(this double double1, double double2, double precision = 1e-06)
        {
            if (double1 > double2)
                return true;

            // Values just below double2 still pass: 2.9999995 is not less than 3 at the default
            // precision.
            return double1.AlmostEquals(double2, precision);
        }

        ///<summary>
        ///作double比較用。如果精度相符，不算大於。否則反之
        ///例如double() x = 3, y = 4；x.AlmostNotGreaterThan(y);回傳true。再者，x.AlmostNotGreaterThan(1)回傳false。
        ///</summary>
        /// <param name="double1">double第一值</param>
        /// <param name="double2">double第二值</param>
        /// <param name="precision">缺省精度設定為10 的負6次方</param>
        /// <returns>bool型態</returns>
        public static bool AlmostNotGreaterThan(this double double1, double double2, double precision = 1e-06)
        {
            if (double1 < double2)
                return true;

            // Likewise 3.0000005 is not greater than 3 at the default precision.
            return double1.AlmostEquals(double2, precision);
        }

        ///<summary>
        ///區域大小比較，size1 的寬高總和不小於 size2 的寬高總和時回傳true。
        ///</summary>
        ///<param name="size1">資料1</param>
        ///<param name="size2">資料2</param>
        ///<returns>bool</returns>
        public static bool NotLessThan(this IntSize size1, IntSize size2)
        {
            // Only the sums are compared: 10x1 is not less than 5x5 because 11 >= 10.
            return size1.Height + size1.Width >= size2.Height + size2.Width;
        }

        #endregion

        #region others

        //角度轉弧度
        public static double ToRadians(double angle)
        {
            return angle * Math.PI / 180;
        }

        //弧度轉角度
        public static double ToDegrees(double angle)
        {
            return angle / Math.PI * 180;
        }

        ///<summary>
        ///判斷兩個區域有無交集。
        ///</summary>
        ///<param name="source">資料一區域</param>
        ///<param name="dest">資料二區域</param>
        public static bool Intersect(IntRect source, IntRect dest)
        {
            // Comparisons are strict, so rectangles that only touch at an edge, e.g. X=0, Width=10
            // and X=10, do not intersect.
            return source.X < dest.X + dest.Width && source.X + source.Width > dest.X &&
                   source.Y < dest.Y + dest.Height && source.Y + source.Height > dest.Y;
        }

        ///<summary>
        /// 檢查值是否是一合法值。
        ///</summary>
        ///<param name="val">參考值</param>
        ///<remarks>
        /// <para>目前所檢查的範圍，包括NaN、無窮大、負無窮大。</para>
        /// </remarks>
        ///<returns>bool型態</returns>
        public static bool IsValid(this double val)
        {
            return !double.IsNaN(val) && !double.IsInfinity(val) && !double.IsNegativeInfinity(val);
        }

        ///<summary>
        ///檢查值是否在合理範圍內
        ///</summary>
        ///<param name="value">比較值 例如 10</param>
        ///<param name="min">最小值 例如 5</param>
        ///<param name="max">最大值 例如 15</param>
        ///<returns>value介於min和max回傳原來值，小於min回傳min，大於max回傳max</returns>
        public static T GetCheckValue<T>(this T value, T min, T max) where T : IComparable<T>
        {
            // min is tested first, so if min exceeds max any value below min returns min.
            if (value.CompareTo(min) < 0) return min;
            return value.CompareTo(max) > 0 ? max : value;
        }
        #endregion
    }
}
