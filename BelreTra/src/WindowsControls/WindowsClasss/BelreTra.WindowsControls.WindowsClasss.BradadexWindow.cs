/*
 * Drives a native image display window from managed code: OpenWindow creates the window and has
 * the native side write its handle into windowHandle, the native calls then pass that handle, and
 * CloseWindow releases it and sets it back to 0. Several display calls copy strings, arrays or
 * structs into unmanaged memory, call BradadexWindowsApi and free the memory again inside the same
 * step. Interactive Draw calls seed their out values and pass them by reference to the native
 * side. DispImage keeps a composite image in showImage that is fed back into each later DispImage
 * until ClearWindow replaces it. Open window handles are also tracked in the shared
 * BradadexOperatorSet.WindowList, and native mouse events reach the owning control through
 * MouseBack once AddMouseCallBack has run.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using BelreTra.Common;
using BelreTra.Common.Params;
using BelreTra.WindowsControls.WindowsClasss;
using BelreTra.Region.Params;
using BelreTra.BradadexContour.Params;
using BelreTra.ToolInterface;

namespace BelreTra.WindowsControls.WindowsClasss
{
    /// <summary>
    /// Wraps one native display window identified by windowHandle. Most display calls run through
    /// bradadexControl.Invoke, so Fathcontrol must assign the owning control before any of them is used.
    /// Invoke on a null control throws NullReferenceException. The Draw and Get methods call the
    /// native layer directly on the caller's thread.
    /// </summary>
    public class BradadexWindow
    {
        /// <summary>
        /// Image last sent to the native display by DispImage. Once it holds pixel data, each
        /// further DispImage passes it to bradadexCoverImageInternal as both the base and the
        /// output. ClearWindow replaces it with a new BradadexImage, so the next DispImage starts
        /// again from a converted copy.
        /// </summary>
        internal BradadexImage showImage;
        int _Trow;
        int _Tcolumn;
        string _Tcontent;
        bool _IsFillRegion;
        //定义获取窗体上简单图片的大小
        int _setPartRow1;
        /// <summary>
        /// Together with _setPartRow1, these hold the corners last accepted by SetPart, truncated
        /// to int. GetPart returns them as they are, so it returns four zeros before any successful
        /// SetPart, and a call that fails the corner check leaves them unchanged.
        /// </summary>
        int _setPartColumn1;
        int _setPartRow2;
        int _setPartColumn2;

        /// <summary>
        /// Keeps the delegate given to bradadexAttachMouseCallback referenced from this object,
        /// alongside the GCHandle taken in AddMouseCallBack, which keeps it from being collected
        /// while native code can still call it.
        /// </summary>
        private BradadexWindowsApi.MouseCALLBACK mouseCallBack;
        private bool MouseEvent = false;

        //region显示
        bool bFill = false;
        /// <summary>
        /// Owning control, assigned only by Fathcontrol. MouseBack and the methods that use Invoke
        /// dereference it without checking. The Draw methods check it before calling Focus and
        /// still reach the native call when it is null.
        /// </summary>
        BradadexWindowControl bradadexControl = null;
        /// <summary>
        /// False until the first DispImage, which creates showImage before entering Invoke. Nothing
        /// resets it, so later calls, including those after ClearWindow, keep using whichever image
        /// showImage holds.
        /// </summary>
        bool isLoad = false;
        /// <summary>
        /// Tool object that DispImage uses to convert or combine images before they are displayed.
        /// </summary>
        internal BelreTra.ToolInterface.ToolInterfaceTool internalTool = new ToolInterfaceTool();

        /// <summary>
        /// 无参数构造函数
        /// </summary>
        public BradadexWindow()
        {
        }

        /// <summary>
        /// Parent window handle recorded by OpenWindow; the native open call receives the argument
        /// itself, not this field.
        /// </summary>
        IntPtr _fatherWindow = IntPtr.Zero;

        //定义窗口的句柄
        public long windowHandle = 0;

        double _lastdelta = 0;

        /// <summary>
        /// 是否能够选择区域
        /// </summary>
        /// <param name="r"></param>
        private void IsEnbleControl(bool r)
        {
        }

        /// <summary>
        /// Set::DrawingStyle
        /// </summary>
        /// <param name="mode"></param>
        public void SetDraw(string mode)  //添加   "fill" 可以以填充的方式显示画图            
        {
            // The mode string is copied into an unmanaged ANSI buffer because the native call
            // takes a pointer. The buffer is freed right after the call inside the same delegate.
            // SetColor and SetFont pass their strings directly and allocate no buffer here.
            bradadexControl.Invoke(new Action(() => {
                IsEnbleControl(false);
                IntPtr infoPTR = Marshal.StringToHGlobalAnsi(mode);
                BradadexWindowsApi.bradadexSetDraw(windowHandle, infoPTR);
                FreeInptr(infoPTR);
            }));
        }

        /// <summary>
        /// WheelDisable
        /// </summary>
        public void SetWheelDisable(bool istrue)
        {
            // istrue is passed through unchanged; the setting is not recorded anywhere on the
            // managed side.
            bradadexControl.Invoke(new Action(() => {
                IsEnbleControl(false);
                BradadexWindowsApi.bradadexSetWheelDisable(windowHandle, istrue);
            }));
        }

        /// <summary>
        /// 设置字体的格式是否是粗体 
        /// </summary>
        /// <param name="istrue"></param>
        public void SetFontBold(bool istrue)
        {
            bradadexControl.Invoke(new Action(() =>
            {
                IsEnbleControl(false);
                BradadexWindowsApi.bradadexSetFontBold(windowHandle, istrue);
            }));
        }

        /// <summary>
        /// 关闭图片窗口
        /// </summary>
        public void CloseWindow()
        {
            // Runs directly without Invoke, so it does not need the owning control. After the
            // native close, the handle is removed from the shared WindowList, so the direction
            // loop in OpenWindow no longer visits it.
            int erro = BradadexWindowsApi.bradadexCloseWindow(windowHandle);
            BradadexOperatorSet.WindowList.Remove(windowHandle);
            // Later calls on this object pass 0 as the window handle until OpenWindow assigns a
            // new one.
            windowHandle = 0;
        }

        /// <summary>
        /// 清除图形显示
        /// </summary>
        public void ClearWindow()
        { 
            bradadexControl.Invoke(new Action(()=> {
                // Dropping the old showImage makes the next DispImage take the conversion branch
                // instead of covering the previous image.
                showImage = new BradadexImage();
                bFill = false;
                int erro = BradadexWindowsApi.bradadexClearWindowEx(windowHandle);
            }));
        }

        /// <summary>
        /// Runs directly on the caller's thread, like SetMouseEvent, SetTposition, SetLineWidth,
        /// ResizeWindow and SetClockWiseDircetion, so it works without bradadexControl.
        /// </summary>
        public void StopPaint()
        {
            int erro = BradadexWindowsApi.stop_paint(windowHandle);
        }
        /// <summary>
        /// 设置释放相应的鼠标消息
        /// </summary>
        /// <param name="r"></param>
        public void SetMouseEvent(bool r)
        {
            // r goes straight to the native acceptMouseEvent. Routing the events into MouseBack is
            // a separate step done by AddMouseCallBack.
            int erro = BradadexWindowsApi.acceptMouseEvent(windowHandle, r);
        }

        public void SetPaint(string mode)
        {
        }

        /// <summary>
        /// 清除指定类型的图形
        /// </summary>
        /// <param name="type"></param>
        public void ClearContent(EBradadexShapeType type)
        {
            bradadexControl.Invoke(new Action(() =>
            {
                // The shape type is passed as its integer value, so the native layer receives the
                // underlying number of the EBradadexShapeType member.
                int erro = BradadexWindowsApi.bradadexClearContent(this.windowHandle, (int)type);
            }));
        }

        /// <summary>
        /// 在图形窗口中压入绘制圆的消息
        /// </summary>
        /// <param name="row"></param>
        /// <param name="colum"></param>
        /// <param name="radius"></param>
        public void DispCircle(double row, double colum, double radius)
        {
            bradadexControl.Invoke(new Action(() => {
                IsEnbleControl(false);
                // Arguments are passed in row, column, radius order, the same order the
                // BradadexCircle64f overload builds from cy and cx.
                int erro = BradadexWindowsApi.bradadexDispCircle(windowHandle, row, colum, radius);
            }));
        }

        /// <summary>
        /// 在图形窗口中压入绘制圆的消息
        /// </summary>
        /// <param name="circle"></param>
        public void DispCircle(BradadexCircle64f circle)
        {
            bradadexControl.Invoke(new Action(() => {
                IsEnbleControl(false);
                // cy is passed as the row and cx as the column, matching the row-then-column order
                // of the other overload.
                int erro = BradadexWindowsApi.bradadexDispCircle(windowHandle, circle.cy, circle.cx, circle.radius);
            }));
        }

        /// <summary>
        /// 在图形窗口中压入绘制椭圆的消息
        /// </summary>
        /// <param name="ellipse"></param>
        public void DispEllipse(BradadexEllipse ellipse)
        {
            bradadexControl.Invoke(new Action(() => {
                IsEnbleControl(false);
                // ra goes to the angle slot, and rx and ry go to the two radii. The DrawEllipse
                // methods fill these fields in the same order, so an ellipse they return can be
                // passed straight to this overload.
                int erro = BradadexWindowsApi.bradadexDispEllipse(windowHandle, ellipse.cy, ellipse.cx, ellipse.ra, ellipse.rx, ellipse.ry);
            }));
        }

        /// <summary>
        /// 在图形窗口中压入绘制椭圆的消息
        /// </summary>
        /// <param name="centerRow"></param>
        /// <param name="centerCol"></param>
        /// <param name="phi"></param>
        /// <param name="radius1"></param>
        /// <param name="radius2"></param>
        public void DispEllipse(double centerRow, double centerCol, double phi, double radius1, double radius2)
        {
            bradadexControl.Invoke(new Action(() => {
                IsEnbleControl(false);
                // Takes the same five values in the same order as DrawEllipseMod's inputs, with
                // the angle before the two radii.
                int erro = BradadexWindowsApi.bradadexDispEllipse(windowHandle, centerRow, centerCol, phi, radius1, radius2);
            }));
        }

        /// <summary>
        ///  在图形窗口中压入绘制箭头的消息
        /// </summary>
        /// <param name="row1"></param>
        /// <param name="column1"></param>
        /// <param name="row2"></param>
        /// <param name="column2"></param>
        /// <param name="size"></param>
        public void DispArrow(double row1, double column1, double row2, double column2, double size)
        {
            bradadexControl.Invoke(new Action(()=> {
                // Both end points are passed as row/column pairs, start point first; size is
                // forwarded unchanged.
                int erro = BradadexWindowsApi.bradadexDispArrow(this.windowHandle, row1, column1, row2, column2, size);
            }));
        }

        /// <summary>
        /// 在图形窗口中压入绘制交叉点的消息
        /// </summary>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <param name="size"></param>
        /// <param name="angle"></param>
        public void DispCross(double row, double column, double size, double angle)
        {
            bradadexControl.Invoke(new Action(() => {
                // size and angle are forwarded unchanged after the centre's row and column.
                int erro = BradadexWindowsApi.bradadexDispCross(windowHandle, row, column, size, angle);
            }));
        }


        /// <summary>
        /// 将图像压入到图形窗口的图形显示队列中
        /// </summary>
        /// <param name="image"></param>
        public void DispImage(BradadexImage image)
        {
            // This setup runs on the caller's thread before Invoke, so showImage exists even when
            // image turns out to be null.
            if (!isLoad)
            {
                showImage = new BradadexImage();
                isLoad = true;
            }
            bradadexControl.Invoke(new Action(() => {
                // A null image returns inside the delegate and leaves both showImage and the
                // display untouched.
                if (null == image)
                {
                    return;
                }
                ErrorInfoEnum bradadexErrorInfo;
                // When showImage already holds pixel data, the new image is combined into it, with
                // showImage as both base and result. Otherwise image is converted into showImage
                // as packed RGB. In either case the window shows showImage, not image.
                if (showImage.imageData != IntPtr.Zero)
                {
                    bradadexErrorInfo = internalTool.bradadexCoverImageInternal(ref showImage, ref image, ref showImage);
                }
                else
                {
                    internalTool.bradadexGetDomainImage(ref image, ref showImage, EColorSpace.BRADADEX_COLOR_SPACE_RGB, EBradadexImgPixelFormat.BRADADEX_IMGPF_PACKED);
                }
                // The struct view of showImage is taken after the update, so the native display
                // receives the combined or converted pixels.
                BradadexImageStruct imagestruct = showImage.GetImageStruct();
                int erro = BradadexWindowsApi.bradadexDispImageEx(ref imagestruct, windowHandle);
            }));
        }

        /// <summary>
        /// 在图形窗口中压入绘制直线的消息
        /// </summary>
        /// <param name="row1"></param>
        /// <param name="column1"></param>
        /// <param name="row2"></param>
        /// <param name="column2"></param>
        public void DispLine(double row1, double column1, double row2, double column2)
        {
            bradadexControl.Invoke(new Action(() => {
                IsEnbleControl(false);
                // Points are given as (row, column) pairs; the BradadexLineSegTwoPt64f overload
                // builds the same order from y and x.
                int erro = BradadexWindowsApi.bradadexDispLine(windowHandle, row1, column1, row2, column2);
            }));
        }

        /// <summary>
        /// 在图形窗口中压入绘制直线的消息
        /// </summary>
        /// <param name="lineSeg"></param>
        public void DispLine(BradadexLineSegTwoPt64f lineSeg)
        {
            bradadexControl.Invoke(new Action(() => {
                IsEnbleControl(false);
                // Each point's y is passed as its row and its x as its column.
                int erro = BradadexWindowsApi.bradadexDispLine(windowHandle, lineSeg.pt1.y, lineSeg.pt1.x, lineSeg.pt2.y, lineSeg.pt2.x);
            }));
        }

        /// <summary>
        /// 在图形窗口中压入绘制多边形的消息
        /// </summary>
        /// <param name="row"></param>
        /// <param name="col"></param>
        public void DispPolygon(double[] row, double[] col)
        {
            bradadexControl.Invoke(new Action(() => {
                IsEnbleControl(false);
                // The polygon is drawn only when row is non-empty and col has exactly the same
                // length. Empty or mismatched arrays do nothing, so three rows with two columns
                // draws nothing. A null array throws when its Length is read.
                if (row.Length > 0 && col.Length == row.Length)
                {
                    // Both coordinate arrays are copied to unmanaged buffers and passed with the
                    // shared count. Both buffers are released through FreeInptr after the native
                    // call.
                    IntPtr p_Row = MarshalTool.MarshalStructArrayToPtr<double>(row, row.Length);
                    IntPtr p_Col = MarshalTool.MarshalStructArrayToPtr<double>(col, col.Length);
                    int erro = BradadexWindowsApi.bradadexDispPolygon(windowHandle, p_Row, p_Col, row.Length);
                    FreeInptr(p_Row);
                    FreeInptr(p_Col);
                }
            }));
        }

        /// <summary>
        /// 在图形窗口中压入绘制矩形的消息
        /// </summary>
        /// <param name="rectangle"></param>
        public void DispRectangle(BradadexRectangle rectangle)
        {
            bradadexControl.Invoke(new Action(() => {
                IsEnbleControl(false);
                // BradadexRectangle stores full side lengths, while the native call takes half lengths.
                // For example, lx 100 and ly 40 are passed as 50 and 20.
                int erro = BradadexWindowsApi.bradadexDispRectangle2(windowHandle, rectangle.cy, rectangle.cx, rectangle.ra, rectangle.lx / 2.0, rectangle.ly/2.0);
            }));
        }

        /// <summary>
        /// Passes the two corners unchanged and makes the same native call as DispRectangle1.
        /// </summary>
        public void DispRectangle(double row1, double column1, double row2, double column2)
        {
            bradadexControl.Invoke(new Action(() => {
                IsEnbleControl(false);
                int erro = BradadexWindowsApi.bradadexDispRectangle1(windowHandle, row1, column1, row2, column2);
            }));
        }

        /// <summary>
        /// 显示Region
        /// </summary>
        public void DispRegion(BradadexRegions dispRegions)
        {
            bradadexControl.Invoke(new Action(() => {
                // The region's struct is copied to unmanaged memory and passed with the window
                // handle after it. The copy is freed with Marshal.FreeHGlobal directly rather than
                // through FreeInptr. A null dispRegions throws inside the delegate.
                BradadexRegionStruct s = dispRegions.GetRegionStruct();
                IntPtr regionPtr = MarshalTool.MarshalStructureToPtr(s);
                int erro = BradadexWindowsApi.bradadexDispRegion(regionPtr, this.windowHandle);
                Marshal.FreeHGlobal(regionPtr);
            }));
        }

        /// <summary>
        /// 显示Xld
        /// </summary>
        public void DispXld(BradadexContours XLDObject)
        {
            bradadexControl.Invoke(new Action(() => {
                IsEnbleControl(false);
                // Contours whose RawDataPtr is zero are skipped, so an empty BradadexContours
                // draws nothing.
                if (XLDObject.RawDataPtr != IntPtr.Zero)
                {
                    BradadexContourStruct XLDStruct = XLDObject.GetBradadexContourStruct();
                    IntPtr IntPtrXld = MarshalTool.MarshalStructureToPtr(XLDStruct);
                    int 返回值 = BradadexWindowsApi.bradadexDispXld(IntPtrXld, this.windowHandle);
                    FreeInptr(IntPtrXld);
                }
            }));
        }

        /// <summary>
        /// 设置该窗口显示图像的坐标偏移量
        /// </summary>
        /// <param name="row"></param>
        /// <param name="column"></param>
        public void SetTposition(int row, int column)
        {
            // Runs without Invoke. The WriteString overload that takes a point calls the same
            // native setter inside Invoke before writing its text.
            int erro = BradadexWindowsApi.bradadexSetTposition(windowHandle, row, column);
        }

        /// <summary>
        /// 屏幕截图
        /// </summary>
        /// <param name="screenShootImage"></param>
        public void shoot_Down(out BradadexImage screenShootImage)
        {
            // Runs on the caller's thread without Invoke. The image's struct goes to the native
            // dump by reference, and Update then writes it back into the image, so the returned
            // image reflects what the native side filled in.
            screenShootImage = new BradadexImage();
            BradadexImageStruct imgStruct = screenShootImage.GetImageStruct();
            int erro = BradadexWindowsApi.bradadexDumpWindowImage(windowHandle, ref imgStruct);
            screenShootImage.Update(imgStruct);
        }

        /// <summary>
        /// Builds the screenshot inside bradadexControl.Invoke with the same struct round trip as
        /// shoot_Down. The image is created outside the delegate so that the captured variable can
        /// be returned after Invoke completes.
        /// </summary>
        public BradadexImage dumwindow_Method()
        {
            BradadexImage screenShootImage = new BradadexImage();
            bradadexControl.Invoke(new Action(() =>
            {
                BradadexImageStruct imgStruct = screenShootImage.GetImageStruct();
                int erro = BradadexWindowsApi.bradadexDumpWindowImage(windowHandle, ref imgStruct);
                screenShootImage.Update(imgStruct);
            }));
            return screenShootImage;
        }

        /// <summary>
        /// Delegate shape matching dumwindow_Method, so the DumpWindowImage overloads can pass it
        /// to Invoke and get the image back as Invoke's result.
        /// </summary>
        public delegate BradadexImage dumwindowDel();

        public delegate void shootDown(out BradadexImage image);

        /// <summary>
        /// The dump runs through two Invoke calls: the outer one here and the inner one inside
        /// dumwindow_Method.
        /// </summary>
        public void DumpWindowImage(out BradadexImage screenShootImage)
        {
            screenShootImage = new BradadexImage();
            dumwindowDel dumpwin = new dumwindowDel(dumwindow_Method);
            // Invoke returns the delegate's result as object, so it is cast back to BradadexImage. The
            // image created first is replaced.
            screenShootImage = (BradadexImage)bradadexControl.Invoke(dumpwin);
        }

        /// <summary>
        /// Follows the same steps as the out overload but returns the image; the image created on
        /// the first line is discarded once Invoke returns.
        /// </summary>
        public BradadexImage DumpWindowImage()
        {
            BradadexImage screenShootImage = new BradadexImage();
            dumwindowDel dumpwin = new dumwindowDel(dumwindow_Method);
            screenShootImage = (BradadexImage)bradadexControl.Invoke(dumpwin);
            return screenShootImage;
        }

        /// <summary>
        /// 设置线条的宽度
        /// </summary>
        /// <param name="width"></param>
        public void SetLineWidth(double width)
        {
            // width is forwarded unchanged as a double, and the call runs without Invoke.
            int erro = BradadexWindowsApi.bradadexSetLineWidth(this.windowHandle, width);
        }

        /// <summary>
        /// 获得灰度信息
        /// </summary>
        public void Getgrayval(double Row, double Column, out double Grayval)
        {
            Grayval = 0;
            BradadexImagePixelInfo bradadexImgPixelInfo = new BradadexImagePixelInfo();
            // An unmanaged buffer is sized from a zeroed BradadexImagePixelInfo. The native call fills
            // it, it is copied back into a managed struct, and then it is freed.
            IntPtr imgPixelInfoPTR = MarshalTool.MarshalStructureToPtr(new BradadexImagePixelInfo());
            int erro = BradadexWindowsApi.bradadexGetPixelInfo(this.windowHandle, Row, Column, imgPixelInfoPTR);
            bradadexImgPixelInfo = MarshalTool.MarshalPtrToStruct<BradadexImagePixelInfo>(imgPixelInfoPTR);
            // Only the gray member of the pixel info is kept; GetpixelInfo returns the whole
            // struct.
            Grayval = bradadexImgPixelInfo.gray;

            FreeInptr(imgPixelInfoPTR);
        }
        /// <summary>
        /// 获取鼠标悬浮的信息
        /// </summary>
        public void GetpixelInfo(BradadexPoint2D64f points, out BradadexImagePixelInfo pixelInfo)
        {
            pixelInfo = new BradadexImagePixelInfo();
            IntPtr imgPixelInfoPTR = MarshalTool.MarshalStructureToPtr(new BradadexImagePixelInfo());
            // Uses the same unmanaged buffer round trip as Getgrayval but returns the whole
            // BradadexImagePixelInfo. points.y is used as the row and points.x as the column.
            int erro = BradadexWindowsApi.bradadexGetPixelInfo(this.windowHandle, points.y, points.x, imgPixelInfoPTR);
            pixelInfo = MarshalTool.MarshalPtrToStruct<BradadexImagePixelInfo>(imgPixelInfoPTR);

            FreeInptr(imgPixelInfoPTR);
        }
        /// <summary>
        /// 获取鼠标悬浮的像素信息
        /// </summary>
        public void Getpixelinfo(BradadexPoint2D64f points, out BradadexImagePixelInfo pixelInfo)
        {
            pixelInfo = new BradadexImagePixelInfo();
            IntPtr imgPixelInfoPTR = MarshalTool.MarshalStructureToPtr(new BradadexImagePixelInfo());
            // Same steps and result as GetpixelInfo; the two differ only in the case of their
            // names.
            int erro = BradadexWindowsApi.bradadexGetPixelInfo(this.windowHandle, points.y, points.x, imgPixelInfoPTR);
            pixelInfo = MarshalTool.MarshalPtrToStruct<BradadexImagePixelInfo>(imgPixelInfoPTR);
            FreeInptr(imgPixelInfoPTR);
        }

        /// <summary>
        /// 获取窗口简单图片的信息 左上角+右下角
        /// </summary>
        /// <param name="row1">左上角的行坐标</param>
        /// <param name="column1">左上角的列坐标</param>
        /// <param name="row2">右下角的行坐标</param>
        /// <param name="column2">右下角的列坐标</param>
        public void GetPart(out int row1, out int column1, out int row2, out int column2)
        {
            row1 = _setPartRow1;
            column1 = _setPartColumn1;
            row2 = _setPartRow2;
            column2 = _setPartColumn2;
        }

        /// <summary>
        /// 设置窗口简单图片的信息 左上角+右下角
        /// </summary>
        /// <param name="row1">左上角的行坐标</param>
        /// <param name="col1">左上角的列坐标</param>
        /// <param name="row2">右下角的行坐标</param>
        /// <param name="col2">右下角的列坐标</param>
        public void SetPart(double row1, double col1, double row2, double col2)
        {
            bradadexControl.Invoke(new Action(() =>
            {
                // Corners must be ordered, and equal coordinates pass, so row1 == row2 is
                // accepted. Row1 20 with row2 10 is rejected through BradadexAPI.ErrorMessage, and
                // then neither the native part nor the cached corners change.
                if (row1 > row2 || col1 > col2)
                {
                    BradadexAPI.ErrorMessage(-1107);
                }
                else
                {
                    int erro = BradadexWindowsApi.bradadexSetPart(this.windowHandle, row1, col1, row2, col2);
                    // The cast to int truncates toward zero, so SetPart(10.7, 0, 99.9, 50) is
                    // later reported by GetPart as 10, 0, 99, 50.
                    _setPartRow1 = (int)row1;
                    _setPartColumn1 = (int)col1;
                    _setPartRow2 = (int)row2;
                    _setPartColumn2 = (int)col2;
                }
            }));
        }

        /// <summary>
        /// 绘制圆 显示交互的UI
        /// </summary>
        /// <param name="circle"></param>
        public void DrawCircle(out BradadexCircle64f circle)
        {
            // Draw methods run on the caller's thread, not through Invoke. Focus is requested only
            // when an owning control exists, so they still reach the native call before
            // Fathcontrol.
            IsEnbleControl(true);
            if(bradadexControl != null)
            {
                bradadexControl.Focus();
            }            
            // A fresh circle is created so its fields can be passed by reference to receive the
            // results, with cy as row and cx as column.
            circle = new BradadexCircle64f();
            int erro = BradadexWindowsApi.bradadexDrawCircleEx(this.windowHandle, ref circle.cy, ref circle.cx, ref circle.radius);
        }

        /// <summary>
        /// 绘制圆 显示交互的UI
        /// </summary>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <param name="radius"></param>
        public void DrawCircle(out double row,out double column, out double radius)
        {
            IsEnbleControl(true);
            if (bradadexControl != null)
            {
                bradadexControl.Focus();
            }
            // C# requires out parameters to be assigned before they can be passed by ref, so these
            // seeds are set first. The caller receives them if the native call leaves them
            // unchanged.
            row = 1;
            column = 1;
            radius = 1;
            int erro = BradadexWindowsApi.bradadexDrawCircleEx(this.windowHandle, ref row, ref column, ref radius);
        }

        /// <summary>
        /// 绘制圆 显示固定修改的UI
        /// </summary>
        /// <param name="circle"></param>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <param name="radius"></param>
        public void DrawCircle(out BradadexCircle64f circle, double row, double column, double radius)
        {
            IsEnbleControl(true);
            if (bradadexControl != null)
            {
                bradadexControl.Focus();
            }
            // The given row, column and radius go to the native call by value as the starting
            // circle, and the result lands in the new circle's fields.
            circle = new BradadexCircle64f();
            int erro = BradadexWindowsApi.bradadexDrawCircleMod(windowHandle, row, column, radius, ref circle.cy, ref circle.cx, ref circle.radius);
        }

        /// <summary>
        /// 绘制圆 显示固定修改的UI
        /// </summary>
        /// <param name="rowIn"></param>
        /// <param name="columnIn"></param>
        /// <param name="radiusIn"></param>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <param name="radius"></param>
        public void DrawCircleMod(double rowIn, double columnIn, double radiusIn,  out double row, out double column, out double radius)
        {
            IsEnbleControl(true);
            if (bradadexControl != null)
            {
                bradadexControl.Focus();
            }
            // Outputs start as copies of the inputs, so they hold the starting circle if the
            // native call does not change them.
            column = columnIn;
            row = rowIn;
            radius = radiusIn;
            int erro = BradadexWindowsApi.bradadexDrawCircleMod(windowHandle, rowIn, columnIn, radiusIn, ref row, ref column, ref radius);
        }

        /// <summary>
        /// 绘制椭圆 显示交互的UI
        /// </summary>
        /// <param name="ellipse"></param>
        public void DrawEllipse(out BradadexEllipse ellipse)
        {
            if (bradadexControl != null)
            {
                bradadexControl.Focus();
            }
            IsEnbleControl(true);
            // The starting values the native call receives are the zeroed temporaries below, not
            // the 1s set on ellipse.
            ellipse = new BradadexEllipse();
            double trow1 = 0;
            double tcolumn1 = 0;
            double tphi1 = 0;
            double tradius1 = 0;
            double tradius2 = 0;
            ellipse.cx = 1f;
            ellipse.cy = 1f;
            ellipse.ra = 0.0f;
            ellipse.rx = 1f;
            ellipse.ry = 1f;
            int erro = BradadexWindowsApi.bradadexDrawEllipse(windowHandle, ref trow1, ref tcolumn1, ref tphi1, ref tradius1, ref tradius2);
            // Results come back as doubles in temporaries and are narrowed to float, so BradadexEllipse
            // keeps only single precision. The defaults set before the call are always replaced.
            ellipse.cx = (float)tcolumn1;
            ellipse.cy = (float)trow1;
            ellipse.ra = (float)tphi1;
            ellipse.rx = (float)tradius1;
            ellipse.ry = (float)tradius2;
        }

        /// <summary>
        /// 绘制椭圆   显示交互的UI
        /// </summary>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <param name="phi"></param>
        /// <param name="radius1"></param>
        /// <param name="radius2"></param>
        public void DrawEllipse(out double row, out double column, out double phi, out double radius1, out double radius2) 
        { 
            if (bradadexControl != null)
            {
                bradadexControl.Focus();
            }
            IsEnbleControl(true);
            // Unlike DrawEllipse(out BradadexEllipse), which passes zeros, this overload passes 1,
            // 1, 0, 1, 1 as starting values.
            column = 1;
            row = 1;
            phi = 0;
            radius1 = 1;
            radius2 = 1;
            int erro = BradadexWindowsApi.bradadexDrawEllipse(windowHandle, ref row, ref column, ref phi, ref radius1, ref radius2);
        }


        /// <summary>
        /// 绘制椭圆 显示固定修改的UI
        /// </summary>
        /// <param name="ellipse"></param>
        public void DrawEllipse(out BradadexEllipse ellipse, double row, double column, double rowradius, double columnradius)
        {
            if (bradadexControl != null)
            {
                bradadexControl.Focus();
            }
            IsEnbleControl(true);
            double trow1 = 0;
            double tcolumn1 = 0;
            double tphi1 = 0;
            double tradius1 = 0;
            double tradius2 = 0;
            // The ellipse fields set from the arguments are overwritten after the call. The native
            // side receives the arguments themselves, with angle 0, columnradius as the first
            // radius and rowradius as the second.
            ellipse = new BradadexEllipse();
            ellipse.cx = (float)column;
            ellipse.cy = (float)row;
            ellipse.rx = (float)columnradius;
            ellipse.ry = (float)rowradius;
            int erro = BradadexWindowsApi.bradadexDrawEllipseMod(windowHandle, row, column, 0, columnradius, rowradius, ref trow1, ref tcolumn1, ref tphi1, ref tradius1, ref tradius2);
            ellipse.cx = (float)tcolumn1;
            ellipse.cy = (float)trow1;
            ellipse.ra = (float)tphi1;
            ellipse.rx = (float)tradius1;
            ellipse.ry = (float)tradius2;
        }
        /// <summary>
        /// 绘制椭圆 显示固定修改的UI
        /// </summary>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <param name="phi"></param>
        /// <param name="radius1"></param>
        /// <param name="radius2"></param>
        public void DrawEllipseMod(double rowIn, double columnIn, double phiIn, double radius1In, double radius2In, out double row, out double column, out double phi, out double radius1, out double radius2)
        {
            if (bradadexControl != null)
            {
                bradadexControl.Focus();
            }
            IsEnbleControl(true);
            // Outputs start as copies of the inputs, which are also passed by value as the
            // starting ellipse.
            column = columnIn;
            row = rowIn;
            phi = phiIn;
            radius1 = radius1In;
            radius2 = radius2In;
            int erro = BradadexWindowsApi.bradadexDrawEllipseMod(windowHandle, rowIn, columnIn, phiIn, radius1In, radius2In, ref row, ref column, ref phi, ref radius1, ref radius2);
        }

        /// <summary>
        /// 绘制线段  显示可交互的UI
        /// </summary>
        /// <param name="row1"></param>
        /// <param name="column1"></param>
        /// <param name="row2"></param>
        /// <param name="column2"></param>
        public void DrawLine(out double row1, out double column1, out double row2, out double column2)
        {
            if (bradadexControl != null)
            {
                bradadexControl.Focus();
            }
            IsEnbleControl(true);
            // Seed end points (1,1) and (2,2) give the by-reference arguments defined values
            // before the native line call.
            row1 = 1;
            column1 = 1;
            row2 = 2;
            column2 = 2;
            int erro = BradadexWindowsApi.bradadexDrawLineEx(windowHandle, ref row1, ref column1, ref row2, ref column2);
        }

        /// <summary>
        /// 绘制线段  显示固定修改的UI
        /// </summary>
        /// <param name="row1"></param>
        /// <param name="column1"></param>
        /// <param name="row2"></param>
        /// <param name="column2"></param>
        public void DrawLine(out double row1, out double column1, out double row2, out double column2, double rowstartpose, double columnstartpose, double rowendpose, double columnendpose)
        {
            if (bradadexControl != null)
            {
                bradadexControl.Focus();
            }
            IsEnbleControl(true);
            // Outputs start at the given end points, which are also passed by value. DrawLineMod
            // makes the same native call with its inputs listed first.
            row1 = rowstartpose;
            column1 = columnstartpose;
            row2 = rowendpose;
            column2 = columnendpose;
            int t = BradadexWindowsApi.bradadexDrawLineMod(windowHandle, rowstartpose, columnstartpose, rowendpose, columnendpose, ref row1, ref column1, ref row2, ref column2);
        }
        /// <summary>
        /// 绘制线段  显示固定修改的UI
        /// </summary>
        /// <param name="row1"></param>
        /// <param name="column1"></param>
        /// <param name="row2"></param>
        /// <param name="column2"></param>
        public void DrawLineMod(double row1In, double column1In, double row2In, double column2In, out double row1, out double column1, out double row2, out double column2)
        {
            if (bradadexControl != null)
            {
                bradadexControl.Focus();
            }
            IsEnbleControl(true);
            row1 = row1In;
            column1 = column1In;
            row2 = row2In;
            column2 = column2In;
            int t = BradadexWindowsApi.bradadexDrawLineMod(windowHandle, row1In, column1In, row2In, column2In, ref row1, ref column1, ref row2, ref column2);
        }

        /// <summary>
        /// 绘制点  显示交互的UI
        /// </summary>
        /// <param name="row"></param>
        /// <param name="column"></param>
        public void DrawPoint(out double row, out double column)
        {
            if (bradadexControl != null)
            {
                bradadexControl.Focus();
            }
            IsEnbleControl(true);
            // Both coordinates start at 1 so they can be passed by reference to the native point
            // call.
            row = 1;
            column = 1;
            int erro = BradadexWindowsApi.bradadexDrawPoint(windowHandle, ref row, ref column);
        }

        /// <summary>
        /// 绘制点  显示固定修改的UI
        /// </summary>
        /// <param name="row"></param>
        /// <param name="column"></param>
        public void DrawPointMod(double rowIn, double columnIn, out double row, out double column)
        {
            if (bradadexControl != null)
            {
                bradadexControl.Focus();
            }
            IsEnbleControl(true);
            // Outputs start at the input point. DrawPoint with setrow and setcolumn makes the same
            // native call with its inputs listed last.
            row = rowIn;
            column = columnIn;
            int erro = BradadexWindowsApi.bradadexDrawPointMod(windowHandle, rowIn, columnIn, ref row, ref column);
        }
        /// <summary>
        /// 绘制点  显示固定修改的UI
        /// </summary>
        /// <param name="row"></param>
        /// <param name="column"></param>
        public void DrawPoint(out double row, out double column,double setrow,double setcolumn)
        {
            if (bradadexControl != null)
            {
                bradadexControl.Focus();
            }
            IsEnbleControl(true);
            column = setcolumn;
            row = setrow;
            int erro = BradadexWindowsApi.bradadexDrawPointMod(windowHandle, setrow, setcolumn, ref row, ref column);
        }

        /// <summary>
        /// 绘制矩形  显示固定修改的UI
        /// </summary>
        /// <param name="rect"></param>
        /// <param name="row1"></param>
        /// <param name="column1"></param>
        /// <param name="row2"></param>
        /// <param name="column2"></param>
        public void DrawRectangle(out BradadexRectangle rect, double row1,double column1,double row2,double column2)
        {
            if (bradadexControl != null)
            {
                bradadexControl.Focus();
            }
            IsEnbleControl(true);
            rect = new BradadexRectangle();
            // The two corners become a centred rectangle: row1 10, column1 20, row2 50 and column2
            // 120 give cx 70, cy 30, lx 100 and ly 40. Math.Abs keeps the lengths positive
            // whichever corner comes first.
            rect.cx = (float)((column1 + column2) / 2.0f);
            rect.cy = (float)((row1 + row2) / 2.0f);
            rect.lx = (float)Math.Abs(column1 - column2);
            rect.ly = (float)Math.Abs(row1 - row2);
            double trow1 = 1;
            double tcolumn1 = 1;
            double tphi1 = 1;
            double tlength1 = 1;
            double tlength2 = 1;
            // The rectangle starts unrotated at angle 0, and its full lengths are halved for the
            // native call, so the example passes 50 and 20. The temporaries receive the results.
            int erro = BradadexWindowsApi.bradadexDrawRectangle2Mod(windowHandle, rect.cy, rect.cx, 0, rect.lx/2.0, rect.ly/2.0, ref trow1, ref tcolumn1, ref tphi1, ref tlength1, ref tlength2);
            rect.cx = (float)tcolumn1;
            rect.cy = (float)trow1;
            // ra is taken straight from the native angle; only the lengths need converting.
            rect.ra = (float)tphi1;
            // The native call returns half lengths, so they are doubled back to BradadexRectangle's
            // full lengths. A returned 25 becomes lx 50.
            rect.lx = (float)tlength1 * 2.0f;
            rect.ly = (float)tlength2 * 2.0f;
        }

        /// <summary>
        /// 绘制矩形  显示交互的UI
        /// </summary>
        /// <param name="rect"></param>
        public void DrawRectangle(out BradadexRectangle rect)
        {
            if (bradadexControl != null)
            {
                bradadexControl.Focus();
            }
            IsEnbleControl(true);
            // The field values set here never reach the native call, which starts from the
            // temporaries seeded with 1. They are overwritten after the call.
            rect = new BradadexRectangle();
            rect.cx = 1;
            rect.cy = 1;
            rect.lx = 1;
            rect.ly = 1;
            double trow1 = 1;
            double tcolumn1 = 1;
            double tphi1 = 1;
            double tlength1 = 1;
            double tlength2 = 1;
            int erro = BradadexWindowsApi.bradadexDrawRectangle2(windowHandle, ref trow1, ref tcolumn1, ref tphi1, ref tlength1, ref tlength2);
            rect.cx = (float)tcolumn1;
            rect.cy = (float)trow1;
            rect.ra = (float)tphi1;
            // Doubling to full lengths matches the corner-based DrawRectangle, so a returned 12.5
            // becomes lx 25.
            rect.lx = (float)tlength1*2.0f;
            rect.ly = (float)tlength2*2.0f;
        }
        /// <summary>
        /// 绘制矩形  显示交互的UI
        /// </summary>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <param name="phi"></param>
        /// <param name="length1"></param>
        /// <param name="length2"></param>
        public void DrawRectangle2(out double row, out double column, out double phi, out double length1, out double length2)
        {
            if (bradadexControl != null)
            {
                bradadexControl.Focus();
            }
            IsEnbleControl(true);
            // Native values are returned unchanged, so length1 and length2 are half lengths. For
            // the same rectangle, DrawRectangle(out BradadexRectangle) reports lx and ly twice as
            // large.
            row = 1;
            column = 1;
            phi = 0;
            length1 = 1;
            length2 = 1;
            int erro = BradadexWindowsApi.bradadexDrawRectangle2(windowHandle, ref row, ref column, ref phi, ref length1, ref length2);
        }


        /// <summary>
        /// 绘制矩形  显示交互的UI
        /// </summary>
        /// <param name="row1"></param>
        /// <param name="column1"></param>
        /// <param name="row2"></param>
        /// <param name="column2"></param>
        public void DrawRectangle1(out double row1, out double column1, out double row2, out double column2)
        {
            if (bradadexControl != null)
            {
                bradadexControl.Focus();
            }
            IsEnbleControl(true);
            // Seed corners (1,1) and (2,2) give the by-reference arguments defined values before
            // the native call.
            row1 = 1;
            column1 = 1;
            row2 = 2;
            column2 = 2;
            int erro = BradadexWindowsApi.bradadexDrawRectangle1(windowHandle, ref row1, ref column1, ref row2, ref column2);
        }
        /// <summary>
        /// 绘制矩形  显示固定修改的UI
        /// </summary>
        /// <param name="row1In"></param>
        /// <param name="column1In"></param>
        /// <param name="row2In"></param>
        /// <param name="column2In"></param>
        public void DrawRectangle1Mod(double row1In, double column1In, double row2In, double column2In, out double row1, out double column1, out double row2, out double column2)
        {
            if (bradadexControl != null)
            {
                bradadexControl.Focus();
            }
            IsEnbleControl(true);
            // Outputs start as the input corners, which are also passed by value to the native
            // call.
            row1 = row1In;
            column1 = column1In;
            row2 = row2In;
            column2 = column2In;
            int erro = BradadexWindowsApi.bradadexDrawRectangle1Mod(windowHandle, row1In, column1In, row2In, column2In, ref row1, ref column1, ref row2, ref column2);
        }
        /// <summary>
        /// 绘制矩形  显示固定修改的UI
        /// </summary>
        /// <param name="rowIn"></param>
        /// <param name="columnIn"></param>
        /// <param name="phiIn"></param>
        /// <param name="length1In"></param>
        /// <param name="length2In"></param>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <param name="phi"></param>
        /// <param name="length1"></param>
        /// <param name="length2"></param>
        public void DrawRectangle2Mod(double rowIn, double columnIn, double phiIn, double length1In, double length2In, out double row, out double column, out double phi, out double length1, out double length2)
        {
            if (bradadexControl != null)
            {
                bradadexControl.Focus();
            }
            IsEnbleControl(true);
            // Outputs start as the input rectangle. Lengths stay in the native half-length form
            // both in and out, while the BradadexRectangle overloads halve and double them.
            row = rowIn;
            column = columnIn;
            phi = phiIn;
            length1 = length1In;
            length2 = length2In;
            int erro = BradadexWindowsApi.bradadexDrawRectangle2Mod(windowHandle, rowIn, columnIn, phiIn, length1In, length2In, ref row, ref column, ref phi, ref length1, ref length2);
        }

        /// <summary>
        /// Same native call as DispRectangle with four doubles.
        /// </summary>
        public void DispRectangle1(double row1, double column1, double row2, double column2)
        {
            bradadexControl.Invoke(new Action(() =>
            {
                IsEnbleControl(false);
                int erro = BradadexWindowsApi.bradadexDispRectangle1(windowHandle, row1, column1, row2, column2);
            }));
        }

        /// <summary>
        /// 在图形窗口中压入绘制矩形的消息
        /// </summary>
        /// <param name="centerRow"></param>
        /// <param name="centerCol"></param>
        /// <param name="phi"></param>
        /// <param name="length1"></param>
        /// <param name="length2"></param>
        public void DispRectangle2(double centerRow, double centerCol, double phi, double length1, double length2)
        {
            // length1 and length2 go to the native call unchanged, so they are half lengths.
            // DispRectangle(BradadexRectangle) halves lx and ly to reach the same form.
            bradadexControl.Invoke(new Action(() => {
                IsEnbleControl(false);
                int erro = BradadexWindowsApi.bradadexDispRectangle2(windowHandle, centerRow, centerCol, phi, length1, length2);
            }));
        }

        /// <summary>
        /// 设置当前需要绘制的颜色
        /// </summary>
        /// <param name="color"></param>
        public void SetColor(string color)
        {
            bradadexControl.Invoke(new Action(() => {
                // The color string is passed as a managed string, so no unmanaged buffer is
                // allocated or freed here, unlike SetDraw.
                int erro = BradadexWindowsApi.bradadexSetColor(windowHandle, color);
            }));
        }
        /// <summary>
        /// 设置图形窗口输出的字体格式
        /// </summary>
        /// <param name="str"></param>
        public void SetFont(string str)
        {
            bradadexControl.Invoke(new Action(() => {
                int erro = BradadexWindowsApi.bradadexSetFont(windowHandle, str);
            }));
        }

        /// <summary>
        /// 向图形窗口中框体区域显示字符串
        /// </summary>
        /// <param name="stringVal"></param>
        /// <param name="fontSize"></param>
        /// <param name="point2d"></param>
        public void WriteString(string stringVal, int fontSize, BradadexPoint2D64f point2d)
        {
            bradadexControl.Invoke(new Action(() => {
                IsEnbleControl(false);
                // Font, position and text are set in that order inside one Invoke. The font string
                // is built from the size, so fontSize 16 gives "-黑体-16-". The point's y is used as
                // the row and its x as the column.
                BradadexWindowsApi.bradadexSetFont(windowHandle, ("-黑体-" + fontSize + "-"));
                BradadexWindowsApi.bradadexSetTposition(windowHandle, point2d.y, point2d.x);
                BradadexWindowsApi.bradadexWriteString(windowHandle, stringVal);
            }));
        }

        /// <summary>
        /// 在图像所在的位置显示字符串
        /// </summary>
        /// <param name="stringVal"></param>
        public void WriteString(string stringVal)
        {
            bradadexControl.Invoke(new Action(() => {
                // Only writes the text; font and position are not set here, unlike the overload
                // with a point.
                int erro = BradadexWindowsApi.bradadexWriteString(windowHandle, stringVal);
            }));
        }

        /// <summary>
        /// 获取鼠标的亚像素位置和按键状态
        /// </summary>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <param name="button"></param>
        public void GetmpositionSubPix(out double row, out double column, out int button)
        {
            // Outputs start at 0 so they can be passed by reference. GetMpositionSubPix below
            // makes the same call under a name that differs only in case.
            row = 0;
            column = 0;
            button = 0;
            int erro = BradadexWindowsApi.bradadexGetMpositionSubPix(windowHandle, ref row, ref column, ref button);
        }

        /// <summary>
        /// 获取鼠标的亚像素位置和按键状态
        /// </summary>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <param name="button"></param>
        public void GetMpositionSubPix(out double row, out double column, out int button)
        {
            row = 0;
            column = 0;
            button = 0;
            int erro = BradadexWindowsApi.bradadexGetMpositionSubPix(windowHandle, ref row, ref column, ref button);
        }
        /// <summary>
        /// 打开窗口的接口
        /// </summary>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="fatherWindow"></param>
        /// <param name="mode"></param>
        /// <param name="machine"></param>
        public void OpenWindow(int row, int column, int width, int height, IntPtr fatherWindow, string mode, string machine)
        {
            _fatherWindow = fatherWindow;
            BradadexRect2D32s rect = new BradadexRect2D32s()
            {
                y = row,
                x = column,
                width = width,
                height = height
            };
            // The third native argument is IntPtr.Zero, and the machine name is passed as an ANSI
            // buffer that is freed right after the call.
            IntPtr t = IntPtr.Zero;
            IntPtr info = Marshal.StringToHGlobalAnsi(machine);
            // The native call writes the new handle into windowHandle by reference, so the field
            // holds the new window only after this line.
            int erro = BradadexWindowsApi.open_window(ref rect,(long)fatherWindow, t, info, ref windowHandle);
            FreeInptr(info);
            // Registering the handle in the shared WindowList lets CloseWindow remove it later and
            // lets the loop below reach it.
            BradadexOperatorSet.WindowList.Add(windowHandle);
            // When a direction has been set globally, it is reapplied to every window in
            // WindowList, including the one just opened, and to every handle in
            // OperatorWindowHandleList. With three open windows and two operator windows this
            // makes five native calls.
            if (BradadexOperatorSet.isSetDirection)
            {
                int i = 0;
                for (; i < BradadexOperatorSet.WindowList.Count; i++)
                {
                    int error = BradadexWindowsApi.bradadexSetClockWiseDircetion(BradadexOperatorSet.WindowList[i], BradadexOperatorSet.UIDirection);
                }
                i = 0;
                for (; i < BradadexOperatorSet.OperatorWindowHandleList.Count; i++)
                {
                    int error = BradadexWindowsApi.bradadexSetClockWiseDircetion(BradadexOperatorSet.OperatorWindowHandleList[i], BradadexOperatorSet.UIDirection);
                }
            }

        }

        /// <summary>
        /// Native mouse callback attached by AddMouseCallBack. It builds a BradadexMouseEventArgs
        /// from the native event info and calls the owning control's handler for the state
        /// directly, not through Invoke.
        /// </summary>
        private int MouseBack(ref BradadexMouseEventArgsInfo backInfo)
        {

            // The 按下 state reaches MouseDown only for the left, middle or right button, and other
            // button values are dropped. All three branches call the same handler with the same
            // arguments.
            if(backInfo.state == (int)EMouseState.按下)
            {
                BradadexMouseEventArgs e = new BradadexMouseEventArgs(backInfo.button, backInfo.clicks, backInfo.x, backInfo.y, backInfo.delta);
                if (backInfo.button == EMouseButtons.Left)
                {
                    bradadexControl.BradadexWindowControl_MouseDown(bradadexControl, e);
                }
                else if (backInfo.button == EMouseButtons.Middle)
                {
                    bradadexControl.BradadexWindowControl_MouseDown(bradadexControl, e);
                }
                else if (backInfo.button == EMouseButtons.Right)
                {
                    bradadexControl.BradadexWindowControl_MouseDown(bradadexControl, e);
                }
            }
            else if (backInfo.state == (int)EMouseState.弹起)
            {
                // The 弹起, 移动 and 滚动 states are forwarded for any button value.
                BradadexMouseEventArgs e = new BradadexMouseEventArgs(backInfo.button, backInfo.clicks, backInfo.x, backInfo.y, backInfo.delta);
                bradadexControl.BradadexWindowControl_MouseUp(bradadexControl, e);
            }
            else if (backInfo.state == (int)EMouseState.移动)
            {
                BradadexMouseEventArgs e = new BradadexMouseEventArgs(backInfo.button, backInfo.clicks, backInfo.x, backInfo.y, backInfo.delta);
                bradadexControl.BradadexWindowControl_MouseMove(bradadexControl, e);
            }
            else if (backInfo.state == (int)EMouseState.滚动)
            {
                BradadexMouseEventArgs e = new BradadexMouseEventArgs(backInfo.button,backInfo.clicks,backInfo.x,backInfo.y,backInfo.delta);                
                bradadexControl.BradadexWindowControl_MouseWeel(bradadexControl, e);
            }
            // A state matching none of the four values gets here without any handler being called,
            // and the callback returns 0 in every case.
            return 0;
        }

        /// <summary>
        /// 设置rgba
        /// </summary>
        /// <param name="r">红色</param>
        /// <param name="g">绿色</param>
        /// <param name="b">蓝色</param>
        /// <param name="a">透明度</param>
        public void SetRgba(int r, int g, int b, int a)
        {
            // The four components are passed to the native call unchanged as ints.
            bradadexControl.Invoke(new Action(() => {
                int erro = BradadexWindowsApi.bradadexSetRgba(this.windowHandle, r, g, b, a);
            }));
        }


        /// <summary>
        /// Each call creates a new delegate, stores it in mouseCallBack and takes a GCHandle on it,
        /// which keeps the delegate reachable for as long as that handle is not freed.
        /// </summary>
        public void AddMouseCallBack()
        {
            mouseCallBack = new BradadexWindowsApi.MouseCALLBACK(this.MouseBack);
            GCHandle GChand = GCHandle.Alloc(mouseCallBack);
            // After this call the native window raises mouse events through MouseBack, which
            // forwards them to bradadexControl. The owning control must therefore be set before the
            // first event arrives.
            BradadexWindowsApi.bradadexAttachMouseCallback(windowHandle, mouseCallBack);
        }

        //设置窗口内部的位置
        internal void ResizeWindow(int row, int column, int width, int height)
        {
            // Internal resize that passes the four values to the native call unchanged, without
            // Invoke.
            int erro = BradadexWindowsApi.bradadexResizeWindow(windowHandle, row, column, width, height);
        }

        /// <summary>
        /// 设置区域的方向
        /// </summary>
        /// <param name="direction"></param>
        public void SetClockWiseDircetion(int direction)
        {
            // Applies only to this window. OpenWindow applies BradadexOperatorSet.UIDirection to
            // all registered windows when isSetDirection is set.
            int erro = BradadexWindowsApi.bradadexSetClockWiseDircetion(this.windowHandle, direction);
        }

        /// <summary>
        /// 设置所属的窗口控件
        /// </summary>
        /// <param name="control"></param>
        internal void Fathcontrol(BradadexWindowControl control)
        {
            // Must run before any method that uses Invoke or mouse forwarding, since those
            // dereference bradadexControl.
            bradadexControl = control;
        }

        internal void regionToBgrImage(BradadexRegions dispRegions, BradadexImage image, byte r, byte g, byte b)
        {
            
        }

        /// <summary>
        /// Frees an HGlobal block and skips IntPtr.Zero. Any exception raised while freeing is
        /// caught and not rethrown. It serves both Marshal.StringToHGlobalAnsi buffers and
        /// MarshalTool buffers in this class.
        /// </summary>
        private void FreeInptr(IntPtr ptr)
        {
            try
            {
                if (ptr != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(ptr);
                    ptr = IntPtr.Zero;
                }
            }
            catch (Exception)
            { }
        }
    }
}
