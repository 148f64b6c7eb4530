using BelreTra.Common.Params;
using System.Runtime.InteropServices;

namespace BelreTra.MeasureTool.BradadexFitLine
{
    /// <summary>
    /// Static entry points for fitting that need no handle or create and release step.
    /// </summary>
    public class BradadexFitLineApi
    {
        private const string dllName = "totalmeasure64";

        #region 
        /// <summary>
        ///     直线拟合（RANSAC）算法
        /// </summary>
        /// <param name="BradadexPoint2D32fpts"> 输入点集 </param>
        /// <param name="totalNum"> 输入点个数 </param>
        /// <param name="ignoreNum"> 忽略外围点个数 </param>
        /// <param name="line"> 直线参数 </param>
        /// <param name="rms"> 拟合误差 </param>
        [DllImport(dllName, EntryPoint = "bradadexFitLine")]
        public static extern int bradadexFitLine(ref BradadexPoint2D32f BradadexPoint2D32fpts, int totalNum, int ignoreNum, ref BradadexLinePA line, ref float rms);

        /// <summary>
        ///     圆拟合（RANSAC）算法
        /// </summary>
        /// <param name="pts"> 输入点集 </param>
        /// <param name="totalNum"> 输入点个数 </param>
        /// <param name="ignoreNum"> 忽略外围点个数 </param>
        /// <param name="circle"> 圆参数 </param>
        /// <param name="rms"> 拟合误差 </param>
        [DllImport(dllName, EntryPoint = "bradadexFitCircle")]
        public static extern int bradadexFitCircle(ref BradadexPoint2D32f pts, int totalNum, int ignoreNum, ref BradadexCircle circle, ref float rms);
        #endregion
    }
}
