using BelreTra.Common.Params;
using BelreTra.BradadexContour.Params;
using BelreTra.Region.Params;
using System;
using System.Runtime.InteropServices;

//声明一个命名空间,项目中可能存在许多类,类名不能重复
namespace BelreTra.BradadexContour
{
    /// <summary>
    /// 轮廓操作
    /// </summary>
    class BradadexContourApi
    {
        const string dllName = "MvsFilters64";
        /// <summary>
        /// 创建空白的轮廓信息
        /// </summary>
        /// <param name="bradadexContours">目标轮廓信息</param>
        /// <returns>0---ok; -1---error</returns>
        [DllImport(dllName)]
        public static extern int bradadexCreateEmptyContourXld(ref BradadexContourStruct bradadexContours);

        /// <summary>
        /// 清空轮廓信息
        /// </summary>
        /// <param name="contourObj">目标轮廓信息</param>
        /// <returns>0---ok; -1---error</returns>
        [DllImport(dllName)]
        public static extern int bradadexClearContourXld(ref BradadexContourStruct contourObj);

        /// <summary>
        /// 清空自定义轮廓信息指针设置
        /// </summary>
        /// <param name="tuple">目标轮廓信息</param>
        /// <returns>0---ok; -1---error</returns>
        [DllImport(dllName)]
        public static extern int bradadexClearContourXldTuple(IntPtr tuple);

        /// <summary>
        /// 由区域生成轮廓信息
        /// </summary>
        /// <param name="regSrc">区域信息</param>
        /// <param name="bradadexContours">轮廓信息</param>
        /// <param name="model">生成轮廓模式</param>
        /// <returns>0---ok; -1---error</returns>
        [DllImport(dllName)]
        public static extern int bradadexGenContourRegionXld(ref BradadexRegionStruct regSrc, ref BradadexContourStruct bradadexContours, int model);

        /// <summary>
        /// 组合轮廓信息
        /// </summary>
        /// <param name="contourSrc1">轮廓信息1</param>
        /// <param name="contourSrc2">轮廓信息2</param>
        /// <param name="contourConcat">组合轮廓信息</param>
        /// <returns>0---ok; -1---error</returns>
        [DllImport(dllName)]
        public static extern int bradadexConcatContourXld(ref BradadexContourStruct contourSrc1, ref BradadexContourStruct contourSrc2, ref BradadexContourStruct contourConcat);

        /// <summary>
        /// 获取轮廓信息
        /// </summary>
        /// <param name="bradadexContours">轮廓信息</param>
        /// <param name="rows">轮廓点集的行坐标</param>
        /// <param name="cols">轮廓点集的列坐标</param>
        /// <param name="nPts">轮廓点集的点数</param>
        /// <returns>0---ok; -1---error</returns>
        [DllImport(dllName)]
        public static extern int bradadexGetContourXld(ref BradadexContourStruct bradadexContours, ref IntPtr rows, ref IntPtr cols, ref int nPts);

        /// <summary>
        /// 选择轮廓
        /// </summary>
        /// <param name="contourSrc">源轮廓信息</param>
        /// <param name="contourDst">目标轮廓信息</param>
        /// <param name="index">选择轮廓的索引</param>
        /// <param name="indexNum">选择轮廓个数</param>
        /// <returns>0---ok; -1---error</returns>
        [DllImport(dllName)]
        public static extern int bradadexSelectContourXld(ref BradadexContourStruct contourSrc, ref BradadexContourStruct contourDst, ref int index, int indexNum);

        /// <summary>
        /// 选择轮廓
        /// </summary>
        /// <param name="contourSrc">源轮廓信息</param>
        /// <param name="contourDst">目标轮廓信息</param>
        /// <param name="features">特征，共17个量可选(纯",string:string"纯们后面两种为扩展)</param>
        /// <param name="featuresNum">特征个数</param>
        /// <param name="operation">逻辑运算方式(0(and)或1(or))</param>
        /// <param name="min">min表示阈值下界，每一个特征必须要有一个下界</param>
        /// <param name="minNum">min个数</param>
        /// <param name="max">max表示阈值上界，每一个特征必须要有一个上界</param>
        /// <param name="maxNum">max个数</param>
        /// <returns>0---ok; -1---error</returns>
        [DllImport(dllName)]
        public static extern int bradadexSelectShapeContoursXld(ref BradadexContourStruct contourSrc, ref BradadexContourStruct contourDst, ref int features, int featuresNum, int operation, ref float min, int minNum, ref float max, int maxNum);

        /// <summary>
        /// 复制轮廓信息
        /// </summary>
        /// <param name="contourSrc">源轮廓信息</param>
        /// <param name="contourDst">目标轮廓信息</param>
        /// <param name="index">复制轮廓的索引个数</param>
        /// <param name="numObj">指定区域个数</param>
        /// <returns>0---ok; -1---error</returns>
        [DllImport(dllName)]
        public static extern int bradadexCopyContourXld(ref BradadexContourStruct contourSrc, ref BradadexContourStruct contourDst, int index, int numObj);

        /// <summary>
        /// 按像素点画轮廓信息
        /// </summary>
        /// <param name="contourSrc">源轮廓信息</param>
        /// <param name="imgDst">目标图像信息</param>
        /// <param name="channel">目标图像需要显示的通道.(0---彩色图像红通道，单通道，灰度图像），（1---彩色图像绿通道，单通道，灰度图像），（2---彩色图像蓝通道，单通道，灰度图像），（3---全部通道）</param>
        /// <param name="color">C#中设置转指针传递值</param>
        /// <param name="width">全屏的宽度</param>
        /// <param name="height">全屏的高度</param>
        /// <remarks>多线程环境下，需要保证传入区域的线程安全</remarks>
        /// <returns>0---ok; -1---error</returns>
        [DllImport(dllName)]
        public static extern int bradadexContourXldToImage(ref BradadexContourStruct contourSrc, ref BradadexImageStruct imgDst, int channel, IntPtr color, int width, int height);

        /// <summary>
        /// 按像素点画轮廓信息
        /// </summary>
        /// <param name="contourSrc">源轮廓信息</param>
        /// <param name="imgSrc">源图像信息</param>
        /// <param name="imgDst">目标图像信息</param>
        /// <param name="channel">目标图像需要显示的通道.(0---彩色图像红通道，单通道，灰度图像），（1---彩色图像绿通道，单通道，灰度图像），（2---彩色图像蓝通道，单通道，灰度图像），（3---全部通道）</param>
        /// <param name="color">C#中设置转指针传递值</param>
        /// <remarks>多线程环境下，需要保证传入区域的线程安全</remarks>
        /// <returns>0---ok; -1---error</returns>
        [DllImport(dllName)]
        public static extern int bradadexDrawContourXld(ref BradadexContourStruct contourSrc, ref BradadexImageStruct imgSrc, ref BradadexImageStruct imgDst, int channel, IntPtr color);

        /// <summary>
        /// 计算轮廓长度
        /// </summary>
        /// <param name="contourSrc">轮廓信息</param>
        /// <param name="length">轮廓长度</param>
        /// <returns>0---ok; -1---error</returns>
        [DllImport(dllName)]
        public static extern int bradadexLengthContourXld(ref BradadexContourStruct contourSrc, ref IntPtr length, ref int nContours);

        /// <summary>
        /// 计算最小外接矩形 非最佳效果
        /// </summary>
        /// <param name="contourSrc">轮廓信息</param>
        /// <param name="row1">返回矩形窗口左上角y</param>
        /// <param name="column1">返回矩形窗口左上角x</param>
        /// <param name="row2">返回矩形窗口右下角y</param>
        /// <param name="column2">返回矩形窗口右下角x</param>
        /// <returns>0---ok; -1---error</returns>
        [DllImport(dllName)]
        public static extern int bradadexSmallestRectangle1ContourXld(ref BradadexContourStruct contourSrc, ref IntPtr row1, ref IntPtr column1, ref IntPtr row2, ref IntPtr column2, ref int nContours);

        /// <summary>
        /// 计算最小外接矩形 最佳效果
        /// </summary>
        /// <param name="contourSrc">轮廓信息</param>
        /// <param name="row">返回矩形中心y</param>
        /// <param name="column">返回矩形中心x</param>
        /// <param name="phi">返回矩形方向角</param>
        /// <param name="length1">返回矩形的半长</param>
        /// <param name="length2">返回矩形的半短</param>
        /// <remarks>可以获取到最佳的外接矩形的目标中心、角度、长宽值信息</remarks>
        /// <returns>0---ok; -1---error</returns>
        [DllImport(dllName)]
        public static extern int bradadexSmallestRectangle2ContourXld(ref BradadexContourStruct contourSrc, ref IntPtr row, ref IntPtr column, ref IntPtr phi, ref IntPtr length1, ref IntPtr length2, ref int nContours);

        /// <summary>
        /// 计算面积中心点
        /// </summary>
        /// <param name="contourDst">轮廓信息</param>
        /// <param name="area">面积值</param>
        /// <param name="row">所有点的中心y</param>
        /// <param name="column">所有点的中心x</param>
        /// <returns>0---ok; -1---error</returns>
        [DllImport(dllName)]
        public static extern int bradadexAreaCenterPointsContourXld(ref BradadexContourStruct contourDst, ref IntPtr area, ref IntPtr row, ref IntPtr column, ref int nContours);

        /// <summary>
        /// 关闭的轮廓线判断
        /// </summary>
        /// <param name="contour">轮廓信息</param>
        /// <param name="isClosed">如果轮廓XLD的轮廓关闭,返回值为“1”;否则为“0”。</param>
        /// <returns>0---ok; -1---error</returns>
        [DllImport(dllName)]
        public static extern int bradadexTestClosedContourXld(ref BradadexContourStruct contour, ref IntPtr isClosed, ref int nContours);

        /// <summary>
        /// 判断是否包含自定义的轮廓曲线
        /// </summary>
        /// <param name="contour">轮廓信息</param>
        /// <param name="closeXLD">是否是关闭的轮廓线</param>
        /// <param name="doesIntersect"> 1 ：当前轮廓XLD是自身相交的自我交叉；0 ：不是自身相交的自我交叉。</param>
        /// <returns>0---ok; -1---error</returns>
        [DllImport(dllName)]
        public static extern int bradadexTestSelfIntersectionContourXld(ref BradadexContourStruct contour, int closeXLD, ref IntPtr doesIntersect, ref int nContours);

        /// <summary>
        /// 计算所有点的面积和中心
        /// </summary>
        /// <param name="contourSrc">轮廓信息</param>
        /// <param name="area">面积</param>
        /// <param name="row">所有点的中心</param>
        /// <param name="column">所有点的中心</param>
        /// <param name="pointOrder">面积的正负_判断面积为正或者负</param>
        /// <returns>0---ok; -1---error</returns>
        [DllImport(dllName)]
        public static extern int bradadexAreaCenterContourXld(ref BradadexContourStruct contourSrc, ref IntPtr area, ref IntPtr row, ref IntPtr column, ref IntPtr pointOrder, ref int nContours);

        /// <summary>
        /// 根据自定义点集生成轮廓信息
        /// </summary>
        /// <param name="contourSrc">目标轮廓信息</param>
        /// <param name="row">连接点集的 y</param>
        /// <param name="column">连接点集的 x</param>
        /// <param name="nPts">点信息的个数</param>
        /// <returns>0---ok; -1---error</returns>
        [DllImport(dllName)]
        public static extern int bradadexGenContourPolygonXld(ref BradadexContourStruct contourSrc, IntPtr row, IntPtr column, int nPts);

        /// <summary>
        /// 分割原始轮廓信息
        /// </summary>
        /// <param name="contours">轮廓信息</param>
        /// <param name="contoursSplit">分割轮廓信息</param>
        /// <param name="mode">分割模式</param>
        /// <param name="smoothCont">平滑次数</param>
        /// <param name="maxLineDist1">最大距离1</param>
        /// <param name="maxLineDist2">最大距离2</param>
        /// <returns>0---ok; -1---error</returns>
        [DllImport(dllName)]
        public static extern int bradadexSegmentContoursXld(ref BradadexContourStruct contours, ref BradadexContourStruct contoursSplit, int mode, int smoothCont, float maxLineDist1, float maxLineDist2);

        /// <summary>
        /// 最小二乘法拟合原始轮廓信息为直线
        /// </summary>
        /// <param name="contourSrc">源轮廓信息</param>
        /// <param name="algorithm">拟合方式 1：TLS 2:Huber 3:Tukey</param>
        /// <param name="maxNumPoints">最大点数 推荐1000</param>
        /// <param name="clippingPoints">过滤点数 推荐50</param>
        /// <param name="iterations">迭代次数 推荐100</param>
        /// <param name="clippingFactor">点过滤因子 推荐1.0</param>
        /// <param name="rowBegin">起始行坐标</param>
        /// <param name="colBegin">起始列坐标</param>
        /// <param name="rowEnd">结束行坐标</param>
        /// <param name="colEnd">结束列坐标</param>
        /// <param name="nr">方向向量y-组成部分</param>
        /// <param name="nc">方向向量x-组成部分</param>
        /// <param name="dist">坐标点到直线的距离</param>
        /// <remarks>拟合方式说明:TH:Weiss的总体最小二乘估计法，这是迄今为止最稳健的估计方法，可以处理90纯左右的异常点。HUBER(Huber1981):Huber1的径向约束Huber权函数，这对噪声数据是最佳的，但对异常点几乎没有稳健性。TUKEY(Mosteller和Tukey,1977):径向约束Tukey双权函数,虽然主要用于回归应用，也可以应用到这个程序中。这个函数通常会比较好，但不能处理异常点。</remarks>
        /// <returns>0---ok; -1---error</returns>
        [DllImport(dllName)]
        public static extern int bradadexFitLineContourXld(ref BradadexContourStruct contourSrc, int algorithm, int maxNumPoints, int clippingPoints, int iterations, float clippingFactor, ref IntPtr rowBegin, ref IntPtr colBegin, ref IntPtr rowEnd, ref IntPtr colEnd, ref IntPtr nr, ref IntPtr nc, ref IntPtr dist, ref int nContours);

        /// <summary>
        /// 计算包含原始轮廓FLX的最小外接正方形高和宽
        /// </summary>
        /// <param name="contour">轮廓信息</param>
        /// <param name="height">正方形的最小高度[像素]</param>
        /// <param name="width">正方形的最小宽度[像素]</param>
        /// <param name="ratio">宽高比[像素]</param>
        /// <returns>0---ok; -1---error</returns>
        [DllImport(dllName)]
        public static extern int bradadexHeightWidthRatioContourXld(ref BradadexContourStruct contour, ref IntPtr height, ref IntPtr width, ref IntPtr ratio, ref int nContours);

        /// <summary>
        /// 计算最小外接圆
        /// </summary>
        /// <param name="contour">轮廓信息</param>
        /// <param name="row">最小外接圆圆心Y</param>
        /// <param name="column">最小外接圆圆心X</param>
        /// <param name="radius">最小外接圆半径r</param>
        /// <param name="nContours">个数</param>
        /// <returns>0---ok; -1---error</returns>
        [DllImport(dllName)]
        public static extern int bradadexSmallestCircleContourXld(ref BradadexContourStruct contour, ref IntPtr row, ref IntPtr column, ref IntPtr radius, ref int nContours);

        /// <summary>
        /// 计算圆度
        /// </summary>
        /// <param name="contour">轮廓信息</param>
        /// <param name="circularity">圆度</param>
        /// <param name="nContours">个数</param>
        /// <remarks>圆度这个形状特征给出表面上区域的圆度</remarks>
        /// <returns>0---ok; -1---error</returns>
        [DllImport(dllName)]
        public static extern int bradadexCircularityContourXld(ref BradadexContourStruct contour, ref IntPtr circularity, ref int nContours);

        /// <summary>
        /// 计算矩形度
        /// </summary>
        /// <param name="contour">轮廓信息</param>
        /// <param name="rectangularity">矩形度</param>
        /// <param name="nContours">个数</param>
        /// <remarks>矩形度是衡量一个区域与最小外接矩形近似的特征参数，计算值等于区域面积与最小外接矩形面积的比值，长方形工件检测中主要用到这个特征参数，可以判断一个区域的缺陷大小。</remarks>
        /// <returns>0---ok; -1---error</returns>
        [DllImport(dllName)]
        public static extern int bradadexRectangularityContourXld(ref BradadexContourStruct contour, ref IntPtr rectangularity, ref int nContours);

        /// <summary>
        /// 计算紧密度
        /// </summary>
        /// <param name="contour">轮廓信息</param>
        /// <param name="compactness">紧密度</param>
        /// <param name="nContours">个数</param>
        /// <remarks>紧密度被定义为面积(A, Area)与周长的平方的比值,它是一个不依赖于区域大小的特征(尺度不变),一定不会小于1.对于一个圆, 它的紧密度为1.紧密度是面积和周长的一个比值,它反映一个区域的复杂程度。</remarks>
        /// <returns>0---ok; -1---error</returns>
        [DllImport(dllName)]
        public static extern int bradadexCompactnessContourXld(ref BradadexContourStruct contour, ref IntPtr compactness, ref int nContours);

        /// <summary>
        /// 计算凸度
        /// </summary>
        /// <param name="contour">轮廓信息</param>
        /// <param name="convexity">凸度</param>
        /// <param name="nContours">个数</param>
        /// <remarks>凸度是衡量一个复杂度高的物体轮廓变化复杂性的特征参数，凸度计算公式为凸地与凸包的凸周长的比值。</remarks>
        /// <returns>0---ok; -1---error</returns>
        [DllImport(dllName)]
        public static extern int bradadexConvexityContourXld(ref BradadexContourStruct contour, ref IntPtr convexity, ref int nContours);

        /// <summary>
        /// 计算的二阶矩
        /// </summary>
        /// <param name="contour">轮廓信息</param>
        /// <param name="m11">mij对应区域的混合二阶矩</param>
        /// <param name="m20">mij对应区域的二阶矩</param>
        /// <param name="m02">mij对应区域的二阶矩</param>
        /// <remarks>使用这些特征，方向phi和区域的形状的长度以及长方形的两个半轴(ra和rb)进行计算(看到OperatorEllipticaxis)。特别地，这就要求区域有一个大于1的区域;否则，将出现错误消息。</remarks>
        /// <param name="nContours">个数</param>
        /// <returns>0---ok; -1---error</returns>
        [DllImport(dllName)]
        public static extern int bradadexMomentsContourXld(ref BradadexContourStruct contour, ref IntPtr m11, ref IntPtr m20, ref IntPtr m02, ref int nContours);

        /// <summary>
        /// 计算的二阶矩
        /// </summary>
        /// <param name="contour">轮廓信息</param>
        /// <param name="m11">mij对应区域的混合二阶矩</param>
        /// <param name="m20">mij对应区域的二阶矩</param>
        /// <param name="m02">mij对应区域的二阶矩</param>
        /// <param name="nContours">个数</param>
        /// <remarks>使用这些特征，方向phi和区域的形状的长度以及长方形的两个半轴(ra和rb)进行计算(看到OperatorEllipticaxis)。你必须小心地确保，您确实希望计算轮廓的二阶矩，因为这将导致一种对象的错觉，即您的点集对象将变成区域。</remarks>
        /// <returns>0---ok; -1---error</returns>
        [DllImport(dllName)]
        public static extern int bradadexMomentsPointsContourXld(ref BradadexContourStruct contour, ref IntPtr m11, ref IntPtr m20, ref IntPtr m02, ref int nContours);

        /// <summary>
        /// 生成地区与相同的二阶矩
        /// </summary>
        /// <param name="contour">轮廓信息</param>
        /// <param name="ra">一个大于或等于0的矩形的大半轴。</param>
        /// <param name="rb">一个大于或等于0的矩形的小半轴。</param>
        /// <param name="phi">角度值范围从0.0到π。</param>
        /// <param name="nContours">个数</param>
        /// <returns>0---ok; -1---error</returns>
        [DllImport(dllName)]
        public static extern int bradadexEllipticAxisContourXld(ref BradadexContourStruct contour, ref IntPtr ra, ref IntPtr rb, ref IntPtr phi, ref int nContours);

        /// <summary>
        /// 生成地区与相同的二阶矩
        /// </summary>
        /// <param name="contour">轮廓信息</param>
        /// <param name="ra">一个大于或等于0的矩形的大半轴。</param>
        /// <param name="rb">一个大于或等于0的矩形的小半轴。</param>
        /// <param name="phi">角度值范围从0.0到π。</param>
        /// <param name="nContours">个数</param>
        /// <remarks>你必须小心地确保，您确实希望计算轮廓的二阶矩，因为这将导致一种对象的错觉，即您的点集对象将变成区域。</remarks>
        /// <returns>0---ok; -1---error</returns>
        [DllImport(dllName)]
        public static extern int bradadexEllipticAxisPointsContourXld(ref BradadexContourStruct contour, ref IntPtr ra, ref IntPtr rb, ref IntPtr phi, ref int nContours);

        /// <summary>
        /// 生成椭圆的混合物值
        /// </summary>
        /// <param name="contour">轮廓信息</param>
        /// <param name="anisometry">为每个区域kind值>= 1确定</param>
        /// <param name="bulkiness">为每个区域kind值>= 1确定</param>
        /// <param name="structureFactor">为每个区域kind值>= 1确定</param>
        /// <param name="nContours">个数</param>
        /// <remarks>区域必须至少有1,可能大于区域，看到OperatorEllipticaxis。</remarks>
        /// <returns>0---ok; -1---error</returns>
        [DllImport(dllName)]
        public static extern int bradadexEccentricityContourXld(ref BradadexContourStruct contour, ref IntPtr anisometry, ref IntPtr bulkiness, ref IntPtr structureFactor, ref int nContours);

        /// <summary>
        /// 生成椭圆的混合物值
        /// </summary>
        /// <param name="contour">轮廓信息</param>
        /// <param name="anisometry">为每个区域kind值>= 1确定</param>
        /// <param name="nContours">个数</param>
        /// <remarks>这个过程只给主要组件值anisometry输出，因为bulkiness和structurefactor没有点。</remarks>
        /// <returns>0---ok; -1---error</returns>
        [DllImport(dllName)]
        public static extern int bradadexEccentricityPointsContourXld(ref BradadexContourStruct contour, ref IntPtr anisometry, ref int nContours);

        /// <summary>
        /// 计算相连的点数
        /// </summary>
        /// <param name="contour">轮廓信息</param>
        /// <param name="length">相连的点数</param>
        /// <param name="nContours">个数</param>
        /// <returns>0---ok; -1---error</returns>
        [DllImport(dllName)]
        public static extern int bradadexContourPointNumContourXld(ref BradadexContourStruct contour, ref IntPtr length, ref int nContours);

        /// <summary>
        /// 计算方向，显示测量结果
        /// </summary>
        /// <param name="contour">轮廓信息</param>
        /// <param name="phi">方向</param>
        /// <param name="nContours">个数</param>
        /// <returns>0---ok; -1---error</returns>
        [DllImport(dllName)]
        public static extern int bradadexOrientationContourXld(ref BradadexContourStruct contour, ref IntPtr phi, ref int nContours);

        /// <summary>
        /// 计算方向，显示测量结果
        /// </summary>
        /// <param name="contour">轮廓信息</param>
        /// <param name="phi">方向</param>
        /// <param name="nContours">个数</param>
        /// <remarks>你必须小心地确保，您确实希望计算轮廓的方向，因为这将导致一种对象的错觉，即您的点集对象将变成区域。</remarks>
        /// <returns>0---ok; -1---error</returns>
        [DllImport(dllName)]
        public static extern int bradadexOrientationPointsContourXld(ref BradadexContourStruct contour, ref IntPtr phi, ref int nContours);

        /// <summary>
        /// 计算轮廓上任意两点之间的最大直径
        /// </summary>
        /// <param name="contour">轮廓信息</param>
        /// <param name="row1">返回最大直径线段的起点y</param>
        /// <param name="column1">返回最大直径线段的起点x</param>
        /// <param name="row2">返回最大直径线段的终点y</param>
        /// <param name="column2">返回最大直径线段的终点x</param>
        /// <param name="diameter">最大直径的值</param>
        /// <param name="nContours">个数</param>
        /// <returns>0---ok; -1---error</returns>
        [DllImport(dllName)]
        public static extern int bradadexDiameterContourXld(ref BradadexContourStruct contour, ref IntPtr row1, ref IntPtr column1, ref IntPtr row2, ref IntPtr column2, ref IntPtr diameter, ref int nContours);

        /// <summary>
        /// 仿射变换轮廓信息
        /// </summary>
        /// <param name="contour">源轮廓信息</param>
        /// <param name="contourAffineTrans">目标轮廓信息</param>
        /// <param name="homMat">单应性矩阵</param>
        /// <remarks>必须为至少在3个点的对象。</remarks>
        /// <returns>0---ok; -1---error</returns>
        [DllImport(dllName)]
        public static extern int bradadexAffineTransContourXld(ref BradadexContourStruct contour, ref BradadexContourStruct contourAffineTrans, ref BradadexHomMatStruct homMat);

        /// <summary>
        /// 生成十字架形状表示指点
        /// </summary>
        /// <param name="cross">目标轮廓信息</param>
        /// <param name="row">连接点集的 y</param>
        /// <param name="col">连接点集的 x</param>
        /// <param name="nPts">点信息的个数</param>
        /// <param name="size">横条的长度</param>
        /// <param name="angle">横条的角度</param>
        /// <returns>0---ok; -1---error</returns>
        [DllImport(dllName)]
        public static extern int bradadexGenCrossContourXld(ref BradadexContourStruct cross, ref float row, ref float col, int nPts, float size, float angle);

        /// <summary>
        /// 生成矩形轮廓信息
        /// </summary>
        /// <param name="contourDst">目标轮廓信息</param>
        /// <param name="row">中心坐标y</param>
        /// <param name="column">中心坐标x</param>
        /// <param name="phi">方向角度[π]</param>
        /// <param name="length1">从中心到端点的距离[1/2 长度和长度2]</param>
        /// <param name="length2">从中心到端点的距离[长度1和1/2宽度]</param>
        /// <param name="nRect">矩形的个数</param>
        /// <returns>0---ok; -1---error</returns>
        [DllImport(dllName)]
        public static extern int bradadexGenRectangle2ContourXld(ref BradadexContourStruct contourDst, ref float row, ref float column, ref float phi, ref float length1, ref float length2, int nRect);

        /// <summary>
        /// 轮廓信息的排序
        /// </summary>
        /// <param name="contour">源轮廓信息</param>
        /// <param name="sortedContour">目标轮廓信息</param>
        /// <param name="sortMode">排序依据</param>
        /// <param name="order">排序顺序 1升序 0降序</param>
        /// <param name="rowOrCol">排序长度 1是行 0是列</param>
        /// <returns>0---ok; -1---error</returns>
        [DllImport(dllName)]
        public static extern int bradadexSortContourXld(ref BradadexContourStruct contour, ref BradadexContourStruct sortedContour, int sortMode, int order, int rowOrCol);

        /// <summary>
        /// 比较两个轮廓的梯度方向
        /// </summary>
        /// <param name="contourModel"> 模型轮廓</param>
        /// <param name="contourTodo">  被比较轮廓</param>
        /// <param name="distThr">      轮廓之间的距离阈值[距离阈值值越大耗时越长]</param>
        /// <param name="tupleSize">    距离模型轮廓点的长度</param>
        /// <param name="smoothSize">   相连长度内样本点的个数(要求奇数)</param>
        /// <param name="iterations">   正交回归线的迭代比率 [0--1.5],如果为0则变为反走样,逆向纹理。当为1.5时,则会忽略大部分的离群值</param>
        /// <param name="contourDst">   比较点的新轮廓</param>
        /// <returns>0---ok; -1---error</returns>
        [DllImport(dllName)]
        public static extern int bradadexCompareGradDirectionContourXld(ref BradadexContourStruct contourModel, ref BradadexContourStruct contourTodo, float distThr, int tupleSize, int smoothSize, int iterations, ref BradadexContourStruct contourDst);

        /// <summary>
        ///  将共享端点的轮廓追加不连接
        /// </summary>
        /// <param name="contourSrc">源轮廓</param>
        /// <param name="contourDst">共享端点轮廓</param>
        /// <returns>0---ok; -1---error</returns>
        [DllImport(dllName)]
        public static extern int bradadexUnion1ContourXld(ref BradadexContourStruct contourSrc, ref BradadexContourStruct contourDst);

        /// <summary>
        /// 合并附近共享端点的轮廓
        /// </summary>
        /// <param name="contourSrc">源轮廓</param>
        /// <param name="contourUnion">共享端点轮廓</param>
        /// <param name="maxDistAbs">像素的聚类绝对尺寸</param>
        /// <param name="maxDistRel">像素的相对大小聚类</param>
        /// <param name="mode">一种轮廓点动作的(靠近轮廓终点的方向改变之前确定)</param>
        /// <remarks>结合器合并共享端点的轮廓XLD更一般的运算符。在第一步，输入轮廓XLD对象是“集群”由argumentmaxdistabs和maxdistrel聚类。这样，轮廓XLD对象已经专注于定义组中问题，他们之间存在一个差距。结合器与这样的差距试图找到一个可能的连接。对于每对轮廓有两种可能的连接时会创建，在共享端点给联合轮廓作出贡献点的数量被用来选择一个连接程序，理想的情况是知道分离轮廓的适当连接过程。mode设置理想记住正确类型的连接。</remarks>
        /// <returns>0---ok; -1---error</returns>
        [DllImport(dllName)]
        public static extern int bradadexUnionAdjacentContoursXld(ref BradadexContourStruct contourSrc, ref BradadexContourStruct contourUnion, float maxDistAbs, float maxDistRel, int mode);

        /// <summary>
        /// 合并附近站对齐的轮廓
        /// </summary>
        /// <param name="contourSrc">源轮廓信息</param>
        /// <param name="contourUnion">合并轮廓信息</param>
        /// <param name="maxDistAbs">像素的绝对近似距离</param>
        /// <param name="maxDistRel">像素的相对近似距离</param>
        /// <param name="maxShift">像素偏移量</param>
        /// <param name="maxAngle">弧度表示角度[0 - 3.14]</param>
        /// <param name="mode">连接方法</param>
        /// <returns>0---ok; -1---error</returns>
        [DllImport(dllName)]
        public static extern int bradadexUnionCollinearContoursXld(ref BradadexContourStruct contourSrc, ref BradadexContourStruct contourUnion, float maxDistAbs, float maxDistRel, float maxShift, float maxAngle, int mode);

        /// <summary>
        /// 计算平行的不闭合轮廓
        /// </summary>
        /// <param name="contours">轮廓信息</param>
        /// <param name="parallelContours">平行的不闭合轮廓信息</param>
        /// <param name="mode">方向</param>
        /// <param name="distance">两条轮廓的距离</param>
        /// <returns>0---ok; -1---error</returns>
        [DllImport(dllName)]
        public static extern int bradadexGenParallelContourXld(ref BradadexContourStruct contours, ref BradadexContourStruct parallelContours, int mode, float distance);

        /// <summary>
        /// 生成椭圆段的轮廓
        /// </summary>
        /// <param name="contCircle">目标轮廓信息</param>
        /// <param name="row">椭圆段中心y</param>
        /// <param name="column">椭圆段中心x</param>
        /// <param name="radius">椭圆的的长轴长度</param>
        /// <param name="startPhi">假轴和x轴之间的角</param>
        /// <param name="endPhi">起始点的起始位置</param>
        /// <param name="pointOrder">用于创建轮廓的点的顺序</param>
        /// <param name="resolution">轮廓点之间的距离的倒数</param>
        /// <param name="nContours">个数</param>
        /// <remarks>表示圆的标准 StartPhi endPhi表示最大弧度 -π到π;resolution假设设置为10，那么一个轮廓的长度加10次，那么达到半径的一周，坐标点的数量，就是长度和半径的半序，</remarks>
        /// <returns>0---ok; -1---error</returns>
        [DllImport(dllName)]
        public static extern int bradadexGenCircleContourXld(ref BradadexContourStruct contCircle, IntPtr row, IntPtr column, IntPtr radius, IntPtr startPhi, IntPtr endPhi, IntPtr pointOrder, float resolution, int nContours);

        /// <summary>
        /// 轮廓的形状装换
        /// </summary>
        /// <param name="contourSrc">源轮廓信息</param>
        /// <param name="contourDst">目标轮廓信息</param>
        /// <param name="type">装换的方式</param>
        /// <returns>0---ok; -1---error</returns>
        [DllImport(dllName)]
        public static extern int bradadexShapeTransXld(ref BradadexContourStruct contourSrc, ref BradadexContourStruct contourDst, int type);

        /// <summary>
        /// 将轮廓XLD对象写入文件
        /// </summary>
        /// <param name="contourSrc">轮廓信息</param>
        /// <param name="fileName">文件路径</param>
        /// <returns>0---ok; -1---error</returns>
        [DllImport(dllName)]
        public static extern int bradadexWriteContourXld(ref BradadexContourStruct contourSrc, string fileName);

        /// <summary>
        /// 从文件中读取轮廓
        /// </summary>
        /// <param name="contourSrc">轮廓信息</param>
        /// <param name="fileName">文件路径</param>
        /// <returns>0---ok; -1---error</returns>
        [DllImport(dllName)]
        public static extern int bradadexReadContourXld(ref BradadexContourStruct contourSrc, string fileName);

        /// <summary>
        /// 测试两个XLDs之间的区别
        /// </summary>
        /// <param name="contour1">轮廓信息1</param>
        /// <param name="contour2">轮廓信息2</param>
        /// <param name="isEqual">两个XLD相等时为1；两个XLD不同时为0。</param>
        /// <param name="length">返回轮廓长度</param>
        /// <returns>0---ok; -1---error</returns>
        [DllImport(dllName)]
        public static extern int bradadexTestEqualContourXld(ref BradadexContourStruct contour1, ref BradadexContourStruct contour2, ref IntPtr isEqual, ref int length);


        /// <summary>
        /// 兼容旧版本无实际意义已弃用
        /// </summary>
        [Obsolete("兼容旧版本无实际意义已弃用")]
        public static IntPtr bradadexCreateContourXldHandle(int width, int height)
        {
            // This performs no native call and ignores width and height, so every caller gets
            // IntPtr.Zero whatever it passes. The Obsolete attribute only raises a compiler
            // warning, so existing calls still build and still receive a zero handle.
            return IntPtr.Zero;
        }
    }
}
