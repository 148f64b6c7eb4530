using BelreTra.Common.Params;
using BelreTra.BradadexContour.Params;
using System;
using System.Runtime.InteropServices;

namespace BelreTra.MeasureTool.BradadexMetrology
{
    /// <summary>
    /// 测量模型
    /// </summary>
    public class MetrologyApi
    {
        /// <summary>
        /// The library name is given without an extension and is resolved by the platform loader at
        /// the first call into it. Every entry point in this class uses this library.
        /// </summary>
        private const string dllName = "MvsFilters64";

        /// <summary>
        /// 创建测量模型
        /// </summary>
        /// <param name="MetrologyHandle"></param>
        /// <returns>成功：BRADADEX_OK，失败：返回错误码</returns>
        [DllImport(dllName)]
        public static extern int bradadexCreateMetrologyModel(ref IntPtr MetrologyHandle);

        /// <summary>
        /// 设置模型对应测量图像的大小，必须和测量使用的图像大小保持一致
        /// </summary>
        /// <param name="MetrologyHandle">模型</param>
        /// <param name="Width">宽</param>
        /// <param name="Height">高</param>
        /// <returns>成功：BRADADEX_OK，失败：返回错误码</returns>
        [DllImport(dllName)]
        public static extern int bradadexSetMetrologyModelImageSize(IntPtr MetrologyHandle, int Width, int Height);

        /// <summary>
        /// 添加线段测量对象
        /// </summary>
        /// <param name="MetrologyHandle">模型</param>
        /// <param name="RowBegin">测量线段起始点行坐标，范围[0, Image Height）</param>
        /// <param name="ColumnBegin">测量线段起始点列坐标，范围[0, Image Width）</param>
        /// <param name="RowEnd">测量线段终止点行坐标，范围[0, Image Height）</param>
        /// <param name="ColumnEnd">测量线段终止点列坐标，范围[0, Image Width）</param>
        /// <param name="LineObjNum">行个数</param>
        /// <param name="MeasureLength1">找边界点时，边界点两侧主要极性方向搜索范围（精确到像素）</param>
        /// <param name="MeasureLength2">找边界点时，边界点两侧次要极性方向搜索范围（精确到像素）</param>
        /// <param name="FilterHalfSize">找边界点时，用于求导的高斯核参数（精度0.1像素）</param>
        /// <param name="MeasureThreshold">找边界点时，边界点附近明暗程度差异的阈值</param>
        /// <param name="GenParamName">规定模型算法参数名称数组</param>
        /// <param name="GenParamValue">规定模型算法参数值数组</param>
        /// <param name="ParamNum">规定模型算法参数个数</param>
        /// <param name="index">Metrology handle的索引</param>
        [DllImport(dllName)]
        public static extern int bradadexAddMetrologyObjectLineMeasure(IntPtr MetrologyHandle, IntPtr RowBegin, IntPtr ColumnBegin, IntPtr RowEnd, IntPtr ColumnEnd,
                                                          int LineObjNum, float MeasureLength1, float MeasureLength2, int FilterHalfSize, float MeasureThreshold,
                                                          IntPtr GenParamName, IntPtr GenParamValue, int ParamNum, ref IntPtr index);

        /// <summary>
        /// 添加圆测量对象
        /// </summary>
        /// <param name="MetrologyHandle">模型</param>
        /// <param name="Row">圆心行数组，单位像素，0≤row＜Image Height</param>
        /// <param name="Column">圆心列数组，单位像素，0≤column＜Image Height </param>
        /// <param name="Radius">圆半径数组，单位像素</param>
        /// <param name="CircleObjNum">圆个数</param>
        /// <param name="MeasureLength1">找边界点时，边界点内外侧主要极性方向搜索范围（精确到像素）</param>
        /// <param name="MeasureLength2">找边界点时，边界点内外侧次要极性方向搜索范围（精确到像素）</param>
        /// <param name="FilterHalfSize">找边界点时，用于求导的高斯核参数（精度0.1像素）</param>
        /// <param name="MeasureThreshold">找边界点时，边界点附近明暗程度差异的阈值</param>
        /// <param name="GenParamName">规定模型算法参数名称</param>
        /// <param name="GenParamValue">规定模型算法参数值</param>
        /// <param name="ParamNum">规定模型算法参数个数</param>
        /// <param name="index">Metrology handle的索引</param>
        [DllImport(dllName)]
        public static extern int bradadexAddMetrologyObjectCircleMeasure(IntPtr MetrologyHandle, IntPtr Row, IntPtr Column, IntPtr Radius, int CircleObjNum,
                                                            float MeasureLength1, float MeasureLength2, int FilterHalfSize, float MeasureThreshold,
                                                            IntPtr GenParamName, IntPtr GenParamValue, int ParamNum, ref IntPtr index);

        /// <summary>
        /// 获取测量模型参数
        /// </summary>
        /// <param name="MetrologyHandle">模型</param>
        /// <param name="Index">测量对象的index</param>
        /// <param name="IndexNum">测量对象的个数</param>
        /// <param name="GenParamName">测量对象参数名称，注意transition为int类型，其余为float类型</param>
        /// <param name="InParamNum">测量对象参数名称的个数</param>
        /// <param name="GenParamValue">测量对象参数名称对应的参数值,分配内存空间</param>
        /// <param name="OutParamNum">测量模型结果对象中数据名称的个数，表明实际获取几个数据</param>
        [DllImport(dllName)]
        public static extern int bradadexGetMetrologyObjectParam(IntPtr MetrologyHandle, ref int Index, int IndexNum, ref int GenParamName, int InParamNum
            , ref IntPtr GenParamValue, ref int OutParamNum);


        /// <summary>
        /// 设置测量模型参数
        /// </summary>
        /// <param name="MetrologyHandle">模型</param>
        /// <param name="Index">测量对象的index</param>
        /// <param name="IndexNum">测量对象的个数</param>
        /// <param name="GenParamName">需要修改的测量对象参数名称</param>
        /// <param name="InParamNum">需要修改的数据的个数</param>
        /// <param name="GenParamValue">需要修改的测量对象参数值</param>
        [DllImport(dllName)]
        public static extern int bradadexSetMetrologyObjectParam(IntPtr MetrologyHandle, ref int Index, int IndexNum, ref int GenParamName, int InParamNum
            , ref float GenParamValue);

        /// <summary>
        /// 获取测量对象的标记边缘点
        /// </summary>
        /// <param name="Contour">测量对象，测量对象的类型</param>
        /// <param name="MetrologyHandle">模型</param>
        /// <param name="Index">测量对象的 index</param>
        /// <param name="IndexNum">测量对象 index 对应元素的个数</param>
        /// <param name="Transition">边缘的明暗特征,默认all</param>
        /// <param name="Row">标记边缘点对应的行坐标，分配内存空间</param>
        /// <param name="Column">标记边缘点对应的列坐标，分配内存空间</param>
        /// <param name="length">边缘点的数量</param>
        [DllImport(dllName)]
        public static extern int bradadexGetMetrologyObjectMeasures(ref BradadexContourStruct Contour, IntPtr MetrologyHandle, ref int Index, int IndexNum
            , int Transition, ref IntPtr Row, ref IntPtr Column, ref int length);


        /// <summary>
        /// 获取测量模型结果对象轮廓
        /// </summary>
        /// <param name="Contour">结果对象轮廓</param>
        /// <param name="MetrologyHandle">模型</param>
        /// <param name="Index">测量对象的 index</param>
        /// <param name="IndexNum">测量对象 index 对应元素的个数</param>
        /// <param name="Resolution">图像分辨率，1表示一个像素1mm</param>
        [DllImport(dllName)]
        public static extern int bradadexGetMetrologyObjectResultContour(ref BradadexContourStruct Contour, IntPtr MetrologyHandle, ref int Index, int IndexNum
            , float Resolution);


        /// <summary>
        /// 应用测量模型
        /// </summary>
        /// <param name="Image">输入图像</param>
        /// <param name="MetrologyHandle">模型</param>
        [DllImport(dllName)]
        public static extern int bradadexApplyMetrologyModel(ref BradadexImageStruct Image, IntPtr MetrologyHandle);

        /// <summary>
        /// 获取测量模型结果对象结果
        /// </summary>
        /// <param name="MetrologyHandle">模型</param>
        /// <param name="Index">测量对象的index</param>
        /// <param name="IndexNum">测量对象的个数</param>
        /// <param name="GenParamName">结果对象的数据名称，形如：result_row</param>
        /// <param name="InParamNum1">结果对象的数据名称的个数</param>
        /// <param name="GenParamValue">结果对象的数据名称对应的值，形如：result_row对应的0.3664</param>
        /// <param name="InParamNum2">结果对象的数据名称的个数</param>
        /// <param name="Parameter">查询结果</param>
        /// <param name="OutParamNum">结果对象中数据名称的个数,表明实际获取几个数据</param>
        [DllImport(dllName)]
        public static extern int bradadexGetMetrologyObjectResult(IntPtr MetrologyHandle, ref int Index, int IndexNum, ref int GenParamName, int InParamNum1,
                                        ref int GenParamValue, int InParamNum2, ref IntPtr Parameter, ref int OutParamNum);

        /// <summary>
        /// 清空测量模型
        /// </summary>
        /// <param name="MetrologyHandle">清空测量模型</param>
        [DllImport(dllName)]
        public static extern int bradadexClearMetrologyModel(ref IntPtr MetrologyHandle);
    }
}
