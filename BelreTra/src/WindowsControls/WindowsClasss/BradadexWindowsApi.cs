using BelreTra.Common.Params;
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace BelreTra.WindowsControls.WindowsClasss
{
    /// <summary>
    /// api需要直调动态库的参数写在该类中
    /// </summary>
    class BradadexWindowsApi
    {

        /// <summary>
        /// 本C接口dll动态链接库
        /// </summary>
        private const string dllName = @"BradadexCanvas";
        #region 直接调用C库的
        /// <summary>
        /// 打开或者创建窗口
        /// </summary>
        /// <param name="Rect"></param>
        /// <param name="FatherWindow"></param>
        /// <param name="Mode"></param>
        /// <param name="Machine"></param>
        /// <param name="WindowHandle"></param>
        /// <returns></returns>
        [DllImport(dllName, EntryPoint = "open_window", CharSet = CharSet.None, CallingConvention = CallingConvention.Cdecl)]
        public static extern int open_window(ref BradadexRect2D32s Rect, long FatherWindow, IntPtr Mode, IntPtr Machine, ref long WindowHandle);

        /// <summary>
        /// 新版的打开或者创建窗口
        /// </summary>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="fatherWindow"></param>
        /// <param name="mode"></param>
        /// <param name="machine"></param>
        /// <param name="windowHandle"></param>
        /// <returns></returns>
        [DllImport(dllName, EntryPoint = "bradadexOpenWindow", CharSet = CharSet.None, CallingConvention = CallingConvention.Cdecl)]
        public static extern int bradadexOpenWindow(int row, int column, int width, int height, long fatherWindow, IntPtr mode, IntPtr machine, ref long windowHandle);

        /// <summary>
        /// 停止绘制
        /// </summary>
        /// <param name="WindowHandle"></param>
        /// <returns></returns>
        [DllImport(dllName, EntryPoint = "stop_paint", CharSet = CharSet.None, CallingConvention = CallingConvention.Cdecl)]
        public static extern int stop_paint(long WindowHandle);

        /// <summary>
        /// 是否可以操作使用窗口上的鼠标事件
        /// </summary>
        /// <param name="WindowHandle"></param>
        /// <param name="enbale"></param>
        /// <returns></returns>
        [DllImport(dllName, EntryPoint = "acceptMouseEvent", CharSet = CharSet.None, CallingConvention = CallingConvention.Cdecl)]
        public static extern int acceptMouseEvent(long WindowHandle, bool enbale);

        /// <summary>
        /// 设置那种绘图模式，draw_margin实心mode，完成后是实心封闭图形，draw_nomargin空心mode，完成后是空心的图形
        /// </summary>
        /// <param name="WindowHandle"></param>
        /// <param name="Mode"></param>
        /// <returns></returns>
        [DllImport(dllName, EntryPoint= "bradadexSetDraw", CharSet = CharSet.None, CallingConvention = CallingConvention.Cdecl)]
        public static extern int bradadexSetDraw(long WindowHandle, IntPtr Mode);


        /// <summary>
        /// 关闭窗口
        /// </summary>
        /// <param name="WindowHandle"></param>
        ///  <returns></returns>
        [DllImport(dllName, EntryPoint= "bradadexCloseWindow", CharSet = CharSet.None, CallingConvention = CallingConvention.Cdecl)]
        public static extern int bradadexCloseWindow(long WindowHandle);


        /// <summary>
        /// 清除该窗口的内容
        /// </summary>
        /// <param name="WindowHandle"></param>
        /// <returns></returns>
        [DllImport(dllName, EntryPoint = "bradadexClearWindowEx", CharSet = CharSet.None, CallingConvention = CallingConvention.Cdecl)]
        public static extern int bradadexClearWindowEx(long WindowHandle);


        /// <summary>
        /// 清除该窗口的标记信息，传0表示点
        /// </summary>
        /// <param name="WindowHandle"></param>
        /// <param name="type">传0表示点</param>
        /// <returns></returns>
        [DllImport(dllName, EntryPoint = "bradadexClearContent", CharSet = CharSet.None, CallingConvention = CallingConvention.Cdecl)]
        public static extern int bradadexClearContent(long WindowHandle, int type);


        /// <summary>
        /// 绘制一个圆
        /// </summary>
        /// <param name="WindowHandle"></param>
        /// <param name="Row"></param>
        /// <param name="Column"></param>
        /// <param name="Radius"></param>
        /// <returns></returns>
        [DllImport(dllName, EntryPoint = "bradadexDispCircle", CharSet = CharSet.None, CallingConvention = CallingConvention.Cdecl)]
        public static extern int bradadexDispCircle(long WindowHandle, double Row, double Column, double Radius);


        /// <summary>
        /// 绘制椭圆
        /// </summary>
        /// <param name="WindowHandle"></param>
        /// <param name="CenterRow"></param>
        /// <param name="CenterCol"></param>
        /// <param name="Phi"></param>
        /// <param name="Radius1"></param>
        /// <param name="Radius2"></param>
        /// <returns></returns>
        [DllImport(dllName, EntryPoint = "bradadexDispEllipse", CharSet = CharSet.None, CallingConvention = CallingConvention.Cdecl)]
        public static extern int bradadexDispEllipse(long WindowHandle, double CenterRow, double CenterCol, double Phi, double Radius1, double Radius2);


        /// <summary>
        /// 绘制一个箭头
        /// </summary>
        /// <param name="WindowHandle"></param>
        /// <param name="Row1"></param>
        /// <param name="Column1"></param>
        /// <param name="Row2"></param>
        /// <param name="Column2"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        [DllImport(dllName, EntryPoint = "bradadexDispArrow", CharSet = CharSet.None, CallingConvention = CallingConvention.Cdecl)]
        public static extern int bradadexDispArrow(long WindowHandle, double Row1, double Column1, double Row2, double Column2, double size);


        /// <summary>
        /// 绘制一个十字
        /// </summary>
        /// <param name="WindowHandle"></param>
        /// <param name="Row"></param>
        /// <param name="Column"></param>
        /// <param name="size"></param>
        /// <param name="angle"></param>
        /// <returns></returns>
        [DllImport(dllName, EntryPoint = "bradadexDispCross", CharSet = CharSet.None, CallingConvention = CallingConvention.Cdecl)]
        public static extern int bradadexDispCross(long WindowHandle, double Row, double Column, double size, double angle);


        /// <summary>
        /// 显示图像，增强版
        /// </summary>
        /// <param name="Image"></param>
        /// <param name="WindowHandle"></param>
        /// <returns></returns>
        [DllImport(dllName, EntryPoint = "bradadexDispImageEx", CharSet = CharSet.None, CallingConvention = CallingConvention.Cdecl)]
        public static extern int bradadexDispImageEx(ref BradadexImageStruct Image, long WindowHandle);


        /// <summary>
        /// 显示线
        /// </summary>
        /// <param name="WindowHandle"></param>
        /// <param name="Row1"></param>
        /// <param name="Column1"></param>
        /// <param name="Row2"></param>
        /// <param name="Column2"></param>
        /// <returns></returns>
        [DllImport(dllName, EntryPoint = "bradadexDispLine", CharSet = CharSet.None, CallingConvention = CallingConvention.Cdecl)]
        public static extern int bradadexDispLine(long WindowHandle, double Row1, double Column1, double Row2, double Column2);


        /// <summary>
        /// 显示多边形
        /// </summary>
        /// <param name="WindowHandle"></param>
        /// <param name="Row"></param>
        /// <param name="Column"></param>
        /// <param name="pointsNum"></param>
        /// <returns></returns>
        [DllImport(dllName, EntryPoint = "bradadexDispPolygon", CharSet = CharSet.None, CallingConvention = CallingConvention.Cdecl)]
        public static extern int bradadexDispPolygon(long WindowHandle, IntPtr Row, IntPtr Column, int pointsNum);


        /// <summary>
        /// 显示矩形
        /// </summary>
        /// <param name="WindowHandle"></param>
        /// <param name="CenterRow"></param>
        /// <param name="CenterCol"></param>
        /// <param name="Phi"></param>
        /// <param name="Length1"></param>
        /// <param name="Length2"></param>
        /// <returns></returns>
        [DllImport(dllName, EntryPoint = "bradadexDispRectangle2", CharSet = CharSet.None, CallingConvention = CallingConvention.Cdecl)]
        public static extern int bradadexDispRectangle2(long WindowHandle, double CenterRow, double CenterCol, double Phi, double Length1, double Length2);


        /// <summary>
        /// 显示矩形
        /// </summary>
        /// <param name="WindowHandle"></param>
        /// <param name="Row1"></param>
        /// <param name="Column1"></param>
        /// <param name="Row2"></param>
        /// <param name="Column2"></param>
        /// <returns></returns>
        [DllImport(dllName, EntryPoint = "bradadexDispRectangle1", CharSet = CharSet.None, CallingConvention = CallingConvention.Cdecl)]
        public static extern int bradadexDispRectangle1(long WindowHandle, double Row1, double Column1, double Row2, double Column2);


        /// <summary>
        /// 显示region数据
        /// </summary>
        /// <param name="Regions"></param>
        /// <param name="WindowHandle"></param>
        /// <returns></returns>
        [DllImport(dllName, EntryPoint = "bradadexDispRegion", CharSet = CharSet.None, CallingConvention = CallingConvention.Cdecl)]
        public static extern int bradadexDispRegion(IntPtr Regions, long WindowHandle);


        /// <summary>
        /// 显示xld
        /// </summary>
        /// <param name="Contours"></param>
        /// <param name="WindowHandle"></param>
        /// <returns></returns>
        [DllImport(dllName, EntryPoint = "bradadexDispXld", CharSet = CharSet.None, CallingConvention = CallingConvention.Cdecl)]
        public static extern int bradadexDispXld(IntPtr Contours, long WindowHandle);


        /// <summary>
        /// 设置文字打印或者显示的位置
        /// </summary>
        /// <param name="WindowHandle"></param>
        /// <param name="Row"></param>
        /// <param name="Col"></param>
        /// <returns></returns>

        [DllImport(dllName, EntryPoint = "bradadexSetTposition", CharSet = CharSet.None, CallingConvention = CallingConvention.Cdecl)]
        public static extern int bradadexSetTposition(long WindowHandle, double Row, double Col);


        /// <summary>
        /// dump窗口的图像
        /// </summary>
        /// <param name="WindowHandle"></param>
        /// <param name="DumpImage"></param>
        /// <returns></returns>
        [DllImport(dllName, EntryPoint = "bradadexDumpWindowImage", CharSet = CharSet.None, CallingConvention = CallingConvention.Cdecl)]
        public static extern int bradadexDumpWindowImage(long WindowHandle, ref BradadexImageStruct DumpImage);


        /// <summary>
        /// 设置线条的大小
        /// </summary>
        /// <param name="WindowHandle"></param>
        /// <param name="width"></param>
        /// <returns></returns>
        [DllImport(dllName, EntryPoint = "bradadexSetLineWidth", CharSet = CharSet.None, CallingConvention = CallingConvention.Cdecl)]
        public static extern int bradadexSetLineWidth(long WindowHandle, double width);


        /// <summary>
        /// 获取该点的像素信息
        /// </summary>
        /// <param name="WindowHandle"></param>
        /// <param name="Row"></param>
        /// <param name="Col"></param>
        /// <param name="pixelInfo"></param>
        /// <returns></returns>
        [DllImport(dllName, EntryPoint = "bradadexGetPixelInfo", CharSet = CharSet.None, CallingConvention = CallingConvention.Cdecl)]
        public static extern int bradadexGetPixelInfo(long WindowHandle, double Row, double Col, IntPtr pixelInfo);


        /// <summary>
        /// 设置显示图像的局部
        /// </summary>
        /// <param name="WindowHandle"></param>
        /// <param name="Row1"></param>
        /// <param name="Col1"></param>
        /// <param name="Row2"></param>
        /// <param name="Col2"></param>
        /// <returns></returns>
        [DllImport(dllName, EntryPoint = "bradadexSetPart", CharSet = CharSet.None, CallingConvention = CallingConvention.Cdecl)]
        public static extern int bradadexSetPart(long WindowHandle, double Row1, double Col1, double Row2, double Col2);


        /// <summary>
        /// 无效滚轮，只能鼠标拖动
        /// </summary>
        /// <param name="WindowHandle"></param>
        /// <param name="isTrue"></param>
        /// <returns></returns>
        [DllImport(dllName, EntryPoint = "bradadexSetWheelDisable", CharSet = CharSet.None, CallingConvention = CallingConvention.Cdecl)]
        public static extern int bradadexSetWheelDisable(long WindowHandle, bool isTrue);


        /// <summary>
        /// 设置文字展示是否加粗
        /// </summary>
        /// <param name="WindowHandle"></param>
        /// <param name="isTrue"></param>
        /// <returns></returns>
        [DllImport(dllName, EntryPoint = "bradadexSetFontBold", CharSet = CharSet.None, CallingConvention = CallingConvention.Cdecl)]
        public static extern int bradadexSetFontBold(long WindowHandle, bool isTrue);

        /// <summary>
        /// 交互绘制圆
        /// </summary>
        /// <param name="WindowHandle"></param>
        /// <param name="Row"></param>
        /// <param name="Col"></param>
        /// <param name="Radius"></param>
        /// <returns></returns>
        [DllImport(dllName, EntryPoint = "bradadexDrawCircleEx", CharSet = CharSet.None, CallingConvention = CallingConvention.Cdecl)]
        public static extern int bradadexDrawCircleEx(long WindowHandle, ref double Row, ref double Col, ref double Radius);


        /// <summary>
        /// 交互绘制圆，指定默认输入区域
        /// </summary>
        /// <param name="WindowHandle"></param>
        /// <param name="RowIn"></param>
        /// <param name="ColumnIn"></param>
        /// <param name="RadiusIn"></param>
        /// <param name="Row"></param>
        /// <param name="Col"></param>
        /// <param name="Radius"></param>
        /// <returns></returns>
        [DllImport(dllName, EntryPoint = "bradadexDrawCircleMod", CharSet = CharSet.None, CallingConvention = CallingConvention.Cdecl)]
        public static extern int bradadexDrawCircleMod(long WindowHandle, double RowIn, double ColumnIn, double RadiusIn, ref double Row, ref double Col, ref double Radius);


        /// <summary>
        /// 交互式绘制椭圆
        /// </summary>
        /// <param name="WindowHandle"></param>
        /// <param name="Row"></param>
        /// <param name="Col"></param>
        /// <param name="Phi"></param>
        /// <param name="Radius1"></param>
        /// <param name="Radius2"></param>
        /// <returns></returns>
        [DllImport(dllName, EntryPoint = "bradadexDrawEllipse", CharSet = CharSet.None, CallingConvention = CallingConvention.Cdecl)]
        public static extern int bradadexDrawEllipse(long WindowHandle, ref double Row, ref double Col, ref double Phi, ref double Radius1, ref double Radius2);


        /// <summary>
        /// 交互式绘制椭圆，带有预设值形状
        /// </summary>
        /// <param name="WindowHandle"></param>
        /// <param name="RowIn"></param>
        /// <param name="ColIn"></param>
        /// <param name="PhiIn"></param>
        /// <param name="Radius1In"></param>
        /// <param name="Radius2In"></param>
        /// <param name="Row"></param>
        /// <param name="Col"></param>
        /// <param name="Phi"></param>
        /// <param name="Radius1"></param>
        /// <param name="Radius2"></param>
        /// <returns></returns>
        [DllImport(dllName, EntryPoint = "bradadexDrawEllipseMod", CharSet = CharSet.None, CallingConvention = CallingConvention.Cdecl)]
        public static extern int bradadexDrawEllipseMod(long WindowHandle, double RowIn, double ColIn, double PhiIn, double Radius1In, double Radius2In, ref double Row, ref double Col, ref double Phi, ref double Radius1, ref double Radius2);


        /// <summary>
        /// 交互式绘制线
        /// </summary>
        /// <param name="WindowHandle"></param>
        /// <param name="Row1"></param>
        /// <param name="Column1"></param>
        /// <param name="Row2"></param>
        /// <param name="Column2"></param>
        /// <returns></returns>
        [DllImport(dllName, EntryPoint = "bradadexDrawLineEx", CharSet = CharSet.None, CallingConvention = CallingConvention.Cdecl)]
        public static extern int bradadexDrawLineEx(long WindowHandle, ref double Row1, ref double Column1, ref double Row2, ref double Column2);


        /// <summary>
        /// 交互式绘制线，预设值显示
        /// </summary>
        /// <param name="WindowHandle"></param>
        /// <param name="Row1In"></param>
        /// <param name="Column1In"></param>
        /// <param name="Row2In"></param>
        /// <param name="Column2In"></param>
        /// <param name="Row1"></param>
        /// <param name="Column1"></param>
        /// <param name="Row2"></param>
        /// <param name="Column2"></param>
        /// <returns></returns>
        [DllImport(dllName, EntryPoint = "bradadexDrawLineMod", CharSet = CharSet.None, CallingConvention = CallingConvention.Cdecl)]
        public static extern int bradadexDrawLineMod(long WindowHandle, double Row1In, double Column1In, double Row2In, double Column2In, ref double Row1, ref double Column1, ref double Row2, ref double Column2);


        /// <summary>
        /// 交互式绘制点
        /// </summary>
        /// <param name="WindowHandle"></param>
        /// <param name="Row"></param>
        /// <param name="Column"></param>
        /// <returns></returns>
        [DllImport(dllName, EntryPoint = "bradadexDrawPoint", CharSet = CharSet.None, CallingConvention = CallingConvention.Cdecl)]
        public static extern int bradadexDrawPoint(long WindowHandle, ref double Row, ref double Column);


        /// <summary>
        /// 交互式绘制点，预设值
        /// </summary>
        /// <param name="WindowHandle"></param>
        /// <param name="RowIn"></param>
        /// <param name="ColumnIn"></param>
        /// <param name="Row"></param>
        /// <param name="Column"></param>
        /// <returns></returns>
        [DllImport(dllName, EntryPoint = "bradadexDrawPointMod", CharSet = CharSet.None, CallingConvention = CallingConvention.Cdecl)]
        public static extern int bradadexDrawPointMod(long WindowHandle, double RowIn, double ColumnIn, ref double Row, ref double Column);


        /// <summary>
        /// 绘制矩形，1样式
        /// </summary>
        /// <param name="WindowHandle"></param>
        /// <param name="Row1"></param>
        /// <param name="Column1"></param>
        /// <param name="Row2"></param>
        /// <param name="Column2"></param>
        /// <returns></returns>
        [DllImport(dllName, EntryPoint = "bradadexDrawRectangle1", CharSet = CharSet.None, CallingConvention = CallingConvention.Cdecl)]
        public static extern int bradadexDrawRectangle1(long WindowHandle, ref double Row1, ref double Column1, ref double Row2, ref double Column2);


        /// <summary>
        /// 绘制矩形，1样式，预设值
        /// </summary>
        /// <param name="WindowHandle"></param>
        /// <param name="Row1In"></param>
        /// <param name="Column1In"></param>
        /// <param name="Row2In"></param>
        /// <param name="Column2In"></param>
        /// <param name="Row1"></param>
        /// <param name="Column1"></param>
        /// <param name="Row2"></param>
        /// <param name="Column2"></param>
        /// <returns></returns>
        [DllImport(dllName, EntryPoint = "bradadexDrawRectangle1Mod", CharSet = CharSet.None, CallingConvention = CallingConvention.Cdecl)]
        public static extern int bradadexDrawRectangle1Mod(long WindowHandle, double Row1In, double Column1In, double Row2In, double Column2In, ref double Row1, ref double Column1, ref double Row2, ref double Column2);


        /// <summary>
        /// 绘制矩形，2样式
        /// </summary>
        /// <param name="WindowHandle"></param>
        /// <param name="Row"></param>
        /// <param name="Column"></param>
        /// <param name="Phi"></param>
        /// <param name="Length1"></param>
        /// <param name="Length2"></param>
        /// <returns></returns>
        [DllImport(dllName, EntryPoint = "bradadexDrawRectangle2", CharSet = CharSet.None, CallingConvention = CallingConvention.Cdecl)]
        public static extern int bradadexDrawRectangle2(long WindowHandle, ref double Row, ref double Column, ref double Phi, ref double Length1, ref double Length2);


        /// <summary>
        /// 绘制矩形，2样式，预设值
        /// </summary>
        /// <param name="WindowHandle"></param>
        /// <param name="RowIn"></param>
        /// <param name="ColumnIn"></param>
        /// <param name="PhiIn"></param>
        /// <param name="Length1In"></param>
        /// <param name="Length2In"></param>
        /// <param name="Row"></param>
        /// <param name="Column"></param>
        /// <param name="Phi"></param>
        /// <param name="Length1"></param>
        /// <param name="Length2"></param>
        /// <returns></returns>
        [DllImport(dllName, EntryPoint = "bradadexDrawRectangle2Mod", CharSet = CharSet.None, CallingConvention = CallingConvention.Cdecl)]
        public static extern int bradadexDrawRectangle2Mod(long WindowHandle, double RowIn, double ColumnIn, double PhiIn, double Length1In, double Length2In, ref double Row, ref double Column, ref double Phi, ref double Length1, ref double Length2);


        /// <summary>
        /// 设置显示的颜色
        /// </summary>
        /// <param name="WindowHandle"></param>
        /// <param name="color"></param>
        /// <returns></returns>
        [DllImport(dllName, EntryPoint = "bradadexSetColor", CharSet = CharSet.None, CallingConvention = CallingConvention.Cdecl)]
        public static extern int bradadexSetColor(long WindowHandle, string color);


        /// <summary>
        /// 设置显示文字的字体
        /// </summary>
        /// <param name="WindowHandle"></param>
        /// <param name="Font"></param>
        /// <returns></returns>
        [DllImport(dllName, EntryPoint = "bradadexSetFont", CharSet = CharSet.None, CallingConvention = CallingConvention.Cdecl)]
        public static extern int bradadexSetFont(long WindowHandle, string Font);

        /// <summary>
        /// 往窗口上写字
        /// </summary>
        /// <param name="WindowHandle"></param>
        /// <param name="strings"></param>
        /// <returns></returns>
        [DllImport(dllName, EntryPoint = "bradadexWriteString", CharSet = CharSet.None, CallingConvention = CallingConvention.Cdecl)]
        public static extern int bradadexWriteString(long WindowHandle, string strings);


        /// <summary>
        /// 设置显示的RGBA颜色
        /// </summary>
        /// <param name="WindowHandle"></param>
        /// <param name="r"></param>
        /// <param name="g"></param>
        /// <param name="b"></param>
        /// <param name="a"></param>
        /// <returns></returns>
        [DllImport(dllName, EntryPoint = "bradadexSetRgba", CharSet = CharSet.None, CallingConvention = CallingConvention.Cdecl)]
        public static extern int bradadexSetRgba(long WindowHandle, int r, int g, int b, int a);


        /// <summary>
        /// 重置窗口的大小
        /// </summary>
        /// <param name="WindowHandle"></param>
        /// <param name="Row"></param>
        /// <param name="Column"></param>
        /// <param name="Width"></param>
        /// <param name="Height"></param>
        /// <returns></returns>
        [DllImport(dllName, EntryPoint = "bradadexResizeWindow", CharSet = CharSet.None, CallingConvention = CallingConvention.Cdecl)]
        public static extern int bradadexResizeWindow(long WindowHandle, int Row, int Column, int Width, int Height);


        /// <summary>
        /// 获取鼠标输入的相对坐标，和是否按下鼠标输入
        /// </summary>
        /// <param name="WindowHandle"></param>
        /// <param name="Row"></param>
        /// <param name="Column"></param>
        /// <param name="Button"></param>
        /// <returns></returns>
        [DllImport(dllName, EntryPoint = "bradadexGetMpositionSubPix", CharSet = CharSet.None, CallingConvention = CallingConvention.Cdecl)]
        public static extern int bradadexGetMpositionSubPix(long WindowHandle, ref double Row, ref double Column, ref int Button);


        /// <summary>
        /// 窗口监听获取鼠标坐标和输出日志
        /// </summary>
        /// <param name="isMonitor"></param>
        /// <returns></returns>
        [DllImport(dllName, EntryPoint = "bradadexMonitorWindow", CharSet = CharSet.None, CallingConvention = CallingConvention.Cdecl)]
        public static extern int bradadexMonitorWindow(bool isMonitor);


        /// <summary>
        /// 窗口等待x个毫秒
        /// </summary>
        /// <param name="millionSecond"></param>
        /// <returns></returns>
        [DllImport(dllName, EntryPoint = "bradadexWindowWaitMillionSecond", CharSet = CharSet.None, CallingConvention = CallingConvention.Cdecl)]
        public static extern int bradadexWindowWaitMillionSecond(int millionSecond);


        /// <summary>
        /// 设置顺时针方向
        /// </summary>
        /// <param name="WindowHandle"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        [DllImport(dllName, EntryPoint = "bradadexSetClockWiseDircetion", CharSet = CharSet.None, CallingConvention = CallingConvention.Cdecl)]
        public static extern int bradadexSetClockWiseDircetion(long WindowHandle, int direction);


        /// <summary>
        /// 鼠标事件回调委托
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int MouseCALLBACK(ref BradadexMouseEventArgsInfo info);


        /// <summary>
        /// 获取点击或者操作鼠标的过程中的相关信息
        /// </summary>
        /// <param name="WindowHandle"></param>
        /// <param name="MouseCallBack"></param>
        /// <returns></returns>
        [DllImport(dllName, EntryPoint =  "bradadexAttachMouseCallback", CharSet = CharSet.None, CallingConvention = CallingConvention.Cdecl)]
        public static extern int bradadexAttachMouseCallback(long WindowHandle, [MarshalAs(UnmanagedType.FunctionPtr)] MouseCALLBACK MouseCallBack);

        /// <summary>
        /// 获取鼠标当前位置委托
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public delegate int PostionCallBack(BradadexCurrentMouseInfo info);
        #endregion 直接调用C库的
    }
}
