using BelreTra.MeasureTool.BradadexXldContour.Params;
using System.Runtime.InteropServices;

namespace BelreTra.MeasureTool.BradadexXldContour
{
    /// <summary>
    /// This class is internal, so these imports are reachable only from inside this assembly. Every
    /// generator fills the BradadexXldTotalContour passed by ref.
    /// </summary>
    internal class BradadexXldContourApi
    {
        /// <summary>
        /// These contour functions come from a different native library than the metrology model.
        /// Angles passed to the generators are in degrees.
        /// </summary>
        private const string dllName = "align64";

        /// <summary>
        /// 读取XLD轮廓文件接口
        /// </summary>
        /// <param name="filename">轮廓文件名， “C:/XXX/bad.xld”</param>
        /// <param name="xldContour">轮廓信息输出</param>
        [DllImport(dllName)]
        public static extern int bradadexReadXldContour(string filename, ref BradadexXldTotalContour xldContour);
        /// <summary>
        /// 写入XLD轮廓文件接口
        /// </summary>
        /// <param name="filename">轮廓文件名， “C:/XXX/bad.xld”</param>
        /// <param name="xldContour">XLD轮廓</param>
        [DllImport(dllName)]
        public static extern int bradadexWriteXldContour(string filename, ref BradadexXldTotalContour xldContour);


        /// <summary>
        /// 生成一个直线的Contour对象
        /// </summary>
        /// <param name="xldContour">XLD轮廓结构体</param>
        /// <param name="sx">起始点X</param>
        /// <param name="sy">起始点Y</param>
        /// <param name="ex">终止点X</param>
        /// <param name="ey">终止点Y</param>
        [DllImport(dllName)]
        public static extern int bradadexGenLineXldContour(ref BradadexXldTotalContour xldContour, float sx, float sy, float ex, float ey);


        /// <summary>
        /// 生成一个折线的Contour对象
        /// </summary>
        /// <param name="xldContour">XLD轮廓对象</param>
        /// <param name="vertex">顶点结构体指针</param>
        /// <param name="num">顶点结构个数</param>
        /// <param name="closed">是否闭合，true是闭合，false是不闭合</param>
        [DllImport(dllName)]
        public static extern int bradadexGenPloyLineXldContour(ref BradadexXldTotalContour xldContour, ref BradadexXldContourVertex vertex, int num, bool closed = false);

        /// <summary>
        /// 生成多条线段的Contour对象
        /// </summary>
        /// <param name="xldContour">XLD轮廓对象</param>
        /// <param name="vertex">顶点结构体指针(前两个点作为第一条线段的起始点和终止点，后两个点作为第二条线段的起始点和终止点，依次类推)</param>
        /// <param name="num">顶点结构个数(至少num=2，且只能为偶数)</param>
        [DllImport(dllName)]
        public static extern int bradadexGenSegmentsXldContour(ref BradadexXldTotalContour xldContour, ref BradadexXldContourVertex vertex, int num);


        /// <summary>
        /// 生成一个边角的Contour对象
        /// </summary>
        /// <param name="xldContour">XLD轮廓结构体</param>
        /// <param name="cx">起点X</param>
        /// <param name="cy">起点Y</param>
        /// <param name="len">长度</param>
        /// <param name="angle">角度，单位是°</param>
        [DllImport(dllName)]
        public static extern int bradadexGenCornerXldContour(ref BradadexXldTotalContour xldContour, float cx, float cy, float len, float angle);


        /// <summary>
        /// 生成一个圆的Contour对象
        /// </summary>
        /// <param name="xldContour">XLD轮廓结构体</param>
        /// <param name="cx">中心X</param>
        /// <param name="cy">中心Y</param>
        /// <param name="radius">半径</param>
        [DllImport(dllName)]
        public static extern int bradadexGenCircleXldContour(ref BradadexXldTotalContour xldContour, float cx, float cy, float radius);

        /// <summary>
        /// 生成一个环的Contour对象
        /// </summary>
        /// <param name="xldContour">XLD轮廓结构体</param>
        /// <param name="cx">中心X</param>
        /// <param name="cy">中心Y</param>
        /// <param name="minRadius">最小半径</param>
        /// <param name="maxRadius">最大半径</param>
        [DllImport(dllName)]
        public static extern int bradadexGenCircle2XldContour(ref BradadexXldTotalContour xldContour, float cx, float cy, float minRadius, float maxRadius);

        /// <summary>
        /// 生成一个矩形的Contour对象
        /// </summary>
        /// <param name="xldContour">XLD轮廓结构体</param>
        /// <param name="cx">中心X</param>
        /// <param name="cy">中心Y</param>
        /// <param name="lx">长度</param>
        /// <param name="ly">宽度</param>
        /// <param name="angle">角度，单位是°</param>
        [DllImport(dllName)]
        public static extern int bradadexGenRectangleXldContour(ref BradadexXldTotalContour xldContour, float cx, float cy, float lx, float ly, float angle);

        /// <summary>
        /// 生成一个十字的Contour对象
        /// </summary>
        /// <param name="xldContour">XLD轮廓结构体</param>
        /// <param name="cx">中心X</param>
        /// <param name="cy">中心Y</param>
        /// <param name="len">长度</param>
        /// <param name="angle">角度，单位是°</param>
        [DllImport(dllName)]
        public static extern int bradadexGenCrossXldContour(ref BradadexXldTotalContour xldContour, float cx, float cy, float len, float angle);

        /// <summary>
        /// 生成一个X字的Contour对象
        /// </summary>
        /// <param name="xldContour">XLD轮廓结构体</param>
        /// <param name="cx">中心X</param>
        /// <param name="cy">中心Y</param>
        /// <param name="len">长度</param>
        /// <param name="angle">角度，单位是°</param>
        [DllImport(dllName)]
        public static extern int bradadexGenCross2XldContour(ref BradadexXldTotalContour xldContour, float cx, float cy, float len, float angle);

        /// <summary>
        /// 生成一个三角形的Contour对象
        /// </summary>
        /// <param name="xldContour">XLD轮廓结构体</param>
        /// <param name="cx">中心X</param>
        /// <param name="cy">中心Y</param>
        /// <param name="len">长度</param>
        /// <param name="angle">角度，单位是°</param>
        [DllImport(dllName)]
        public static extern int bradadexGenTriangleXldContour(ref BradadexXldTotalContour xldContour, float cx, float cy, float len, float angle);

        /// <summary>
        /// 释放XLD对象
        /// </summary>
        /// <param name="xldContour">XLD轮廓结构体</param>
        [DllImport(dllName)]
        public static extern int bradadexReleaseXldContour(ref BradadexXldTotalContour xldContour);
    }
}
