using BelreTra.Common;
using BelreTra.Common.Params;
using BelreTra.ToolInterface.Params;
using BelreTra.Region.Params;
using System;
using System.Runtime.InteropServices;

namespace BelreTra.ToolInterface
{
	public class ToolInterfaceTool
	{	
		private int shapeType = 0;
		/// <summary>
		/// 创建空白图片
		/// </summary>
		/// <param name="img">mvp图像</param>
		/// <returns>错误码</returns>
		public ErrorInfoEnum bradadexCreateEmptyImage(ref BradadexImage img)
		{
			// Each wrapper method follows one pattern: take the image struct, let the native call
			// fill or rewrite it by ref, then push the result back with Update. Skipping Update
			// leaves the managed BradadexImage out of step with what the native side produced.
			BradadexImageStruct imgStruct =img.GetImageStruct ();
			int errInfo = ToolInterfaceApi.bradadexCreateEmptyImage(ref imgStruct);
			img.Update(imgStruct);
			return (ErrorInfoEnum)errInfo;
		}
		/// <summary>
		/// 读取一张图片或视频并保存,可以从文件读取图片(支持图片格式：".jpeg",".tiff",".jpg",":.BMP",".bmp",".jpe",".png")，
		/// 视频文件格式：".mp4",".avi",".wmv",".flv",".rmvb",".rm",".MP4",".AVI",".WMV",".FLV",".mov",".MOV"
		/// 也可以从相机读取 fileName = "cam"
		/// </summary>
		/// <param name="fileName">文件路径</param>
		/// <param name="img">输出最新读取的一帧图片</param>
		/// <returns>错误码</returns>
		public ErrorInfoEnum bradadexReadImage(string fileName, ref BradadexImage img,EBradadexImgPixelFormat type = EBradadexImgPixelFormat.BRADADEX_IMGPF_PACKED)
		{
			BradadexImageStruct imgStruct = img.GetImageStruct ();
			int errInfo = 0;
			// PACKED, the default, goes to bradadexReadImage. Every other pixel format goes to the
			// planar entry point.
			if (EBradadexImgPixelFormat.BRADADEX_IMGPF_PACKED == type) {
				errInfo = ToolInterfaceApi.bradadexReadImage (fileName, ref imgStruct);
			} else {
				errInfo = ToolInterfaceApi.bradadexReadImagePlanar (fileName, ref imgStruct);
			}

			img.Update (imgStruct);
			return (ErrorInfoEnum)errInfo;
		}
		/// <summary>
		/// 灰度图转彩色(Gray转Bgr)
		/// </summary>
		/// <param name="imgSrc">mvp灰度图</param>
		/// <param name="imgDst">mvp彩色图</param>
		/// <returns>错误码</returns>
		public ErrorInfoEnum bradadexGrayToBgr(ref BradadexImage imgSrc, ref BradadexImage imgDst,EBradadexImgPixelFormat type = EBradadexImgPixelFormat.BRADADEX_IMGPF_PACKED)
		{
			BradadexImageStruct imgStructSrc = imgSrc.GetImageStruct ();
			BradadexImageStruct imgStructDst = imgDst.GetImageStruct ();
			int errInfo = 0;
			// Any format other than PACKED is treated as planar. There is no separate check for
			// unknown values.
			if (type == EBradadexImgPixelFormat.BRADADEX_IMGPF_PACKED) {
				errInfo = ToolInterfaceApi.bradadexGrayToBgr (ref imgStructSrc, ref imgStructDst);

			} else {
				errInfo = ToolInterfaceApi.bradadexGrayToBgrPlanar (ref imgStructSrc, ref imgStructDst);
			}
			imgSrc.Update (imgStructSrc);
			imgDst.Update (imgStructDst);
			return (ErrorInfoEnum)errInfo;
		}
		/// <summary>
		/// 彩色图通道转换(Bgr转Rgb)
		/// </summary>
		/// <param name="imgSrc">原图(Bgr)</param>
		/// <param name="imgDst">目标图(RGB)</param>
		/// <returns>错误码</returns>
		internal ErrorInfoEnum bradadexBgrToRgb(ref BradadexImage imgSrc, ref BradadexImage imgDst)
		{
			BradadexImageStruct imgStructSrc = imgSrc.GetImageStruct ();
			BradadexImageStruct imgStructDst = imgDst.GetImageStruct ();
			int errInfo = ToolInterfaceApi.bradadexBgrToRgb(ref imgStructSrc,ref imgStructDst);
			imgSrc.Update (imgStructSrc);
			imgDst.Update (imgStructDst);
			return (ErrorInfoEnum)errInfo;
		}
		/// <summary>
		/// 绘制矩形
		/// </summary>
		/// <param name="imgSrc">原图</param>
		/// <param name="rect">矩形</param>
		/// <param name="color">绘制矩形的颜色</param>
		/// <param name="thickness">矩形框颜色粗细</param>
		/// <param name="lineType">设置线段与选中的矩形链接类型</param>
		/// <param name="shift">坐标点的小数位数</param>
		/// <returns>错误码</returns>
		public ErrorInfoEnum bradadexDrawRectangle(ref BradadexImage imgSrc, ref BradadexRect rect, BradadexColor color, int thickness, int lineType, int shift)
		{
			BradadexImageStruct imgStruct = imgSrc.GetImageStruct ();
			// rect is passed by ref straight through, so any native change to it reaches the
			// caller's variable.
			int errorCode = ToolInterfaceApi.bradadexDrawRectangle (ref imgStruct, ref rect, color, thickness,lineType,shift);
			imgSrc.Update (imgStruct);
			return (ErrorInfoEnum)errorCode;
		}
		/// <summary>
		/// 创建窗口 (同名字窗口如果已经存在则失效)
		/// </summary>
		/// <param name="name">窗口名</param>
		/// <param name="flags">创建窗口的属性值</param>
		/// <returns>错误码</returns>
		public ErrorInfoEnum bradadexCreateWindow(string name,int flags)
		{
			// Per the summary, creating a window with a name that already exists has no effect.
			// The result is only the native code.
			int errorCode = ToolInterfaceApi.bradadexCreateWindow (name, flags);
			return (ErrorInfoEnum)errorCode;
		}
	    /// <summary>
		/// 销毁所有窗口
		/// </summary>
		/// <returns>错误码</returns>
		public ErrorInfoEnum bradadexClearAllWindow()
		{
			int errorCode = ToolInterfaceApi.bradadexClearAllWindow();
			return (ErrorInfoEnum)errorCode;
		}
		/// <summary>
		/// 彩色图转换为灰度图
		/// </summary>
		/// <param name="imgSrc">原图</param>
		/// <param name="imgDst">目标图</param>
		/// <returns>错误信息</returns>
		public ErrorInfoEnum bradadexBgrToGray(ref BradadexImage imgSrc,ref BradadexImage imgDst)
		{
			BradadexImageStruct imgStructSrc = imgSrc.GetImageStruct ();
			BradadexImageStruct imgStructDst = imgDst.GetImageStruct ();
			int errorCode = ToolInterfaceApi.bradadexBgrToGray (ref imgStructSrc,ref imgStructDst);
			imgSrc.Update (imgStructSrc);
			imgDst.Update (imgStructDst);
			return (ErrorInfoEnum)errorCode;

		}
		/// <summary>
		/// 显示图片
		/// </summary>
		/// <param name="name">窗口名</param>
		/// <param name="imgSrc">图像</param>
		/// <returns>错误码</returns>
		public ErrorInfoEnum bradadexDispImage(String name, ref BradadexImage imgSrc)
		{
			BradadexImageStruct imgStructSrc = imgSrc.GetImageStruct ();
			// Display only. The struct is still refreshed because it is passed by ref.
			int errInfo = ToolInterfaceApi.bradadexDispImage (name, ref imgStructSrc);
			imgSrc.Update (imgStructSrc);
			return (ErrorInfoEnum)errInfo;
		}
		/// <summary>
		/// 获得图像上感兴趣部分的区域
		/// </summary>
		/// <param name="imgSrc">原图像</param>
		/// <param name="imgDst">感兴趣的图像</param>
		/// <param name="type">类型</param>
		/// <param name="pixelFormat">图像格式</param>
		/// <returns>错误信息</returns>
		public ErrorInfoEnum bradadexGetDomainImage(ref BradadexImage imgSrc,ref BradadexImage imgDst,EColorSpace type,
			EBradadexImgPixelFormat pixelFormat)
		{
			BradadexImageStruct imgStructSrc = imgSrc.GetImageStruct ();
			BradadexImageStruct imgStructDst = imgDst.GetImageStruct ();
			// Only imgDst is refreshed after this call. imgSrc's wrapper is left as it was before
			// the call, so any change the native side makes to the source struct is not carried
			// back.
			int errInfo = ToolInterfaceApi.bradadexGetDomainImage (ref imgStructSrc, ref imgStructDst, (int)type,(int)pixelFormat);
			imgDst.Update (imgStructDst);
			return (ErrorInfoEnum)errInfo;
		}
		/// <summary>
		/// 用一张图像覆盖另一张图像
		/// </summary>
		/// <param name="imgSrc">原图像</param>
		/// <param name="imgSrc1">用于覆盖的图像</param>
		/// <param name="imgDst">覆盖后的图像</param>
		/// <returns>错误信息</returns>
		public ErrorInfoEnum bradadexCoverImageInternal(ref BradadexImage imgSrc,ref BradadexImage imgSrc1, ref BradadexImage imgDst)
		{
			BradadexImageStruct imgStructSrc = imgSrc.GetImageStruct ();
			BradadexImageStruct imgStructSrc1 = imgSrc1.GetImageStruct ();
			BradadexImageStruct imgStructDst = imgDst.GetImageStruct ();
			// Both sources are read-only here. Only imgDst is refreshed from the native result.
			int errInfo = ToolInterfaceApi.bradadexCoverImageInternal (ref imgStructSrc, ref imgStructSrc1,ref imgStructDst);
			imgDst.Update (imgStructDst);
			return (ErrorInfoEnum)errInfo;
		}
		/// <summary>
		/// domain判断(与彩色灰度彩色判断不冲突，同时存在，优先判断domain)
		/// </summary>
		/// <param name="imgSrc">原图</param>
		/// <param name="flag">1代表存在，0代表不存在</param>
		/// <param name="domain">domain是1，</param>
		/// <param name="type">用于保存是灰度图还是彩色图</param>
		/// <param name="pixelFormat">要保存的图像格式</param>
		/// <returns>错误信息</returns>
		public ErrorInfoEnum bradadexJudgeImageInfo(ref BradadexImage imgSrc,out int flag,int domain,EColorSpace type,EBradadexImgPixelFormat pixelFormat)
		{
			BradadexImageStruct imgStructSrc = imgSrc.GetImageStruct ();
			// No wrapper is refreshed here. The answer comes back only through flag and the return
			// code. Per the summary, the domain check takes precedence over the gray/colour check.
			int errInfo = ToolInterfaceApi.bradadexJudgeImageInfo (ref imgStructSrc, out flag, domain,(int)type,(int)pixelFormat);
			return (ErrorInfoEnum)errInfo;
		}
		/// <summary>
		/// 窗口延迟
		/// </summary>
		/// <param name="delay">延迟时间，单位（ms）</param>
		/// <returns>错误码</returns>
		public ErrorInfoEnum bradadexWaitSeconds(int delay)
		{
			// delay is in milliseconds despite the method name.
			int errorCode = ToolInterfaceApi.bradadexWaitSeconds (delay);
			return (ErrorInfoEnum)errorCode;
		}
		/// <summary>
		/// 销毁窗口
		/// </summary>
		/// <param name="name">窗口名</param>
		/// <returns>错误码</returns>
		public ErrorInfoEnum bradadexClearWindow(String name)
		{
			int errorCode = ToolInterfaceApi.bradadexClearWindow (name);
			return (ErrorInfoEnum)errorCode;
		}
		/// <summary>
		/// 释放图像内存
		/// </summary>
		/// <param name="img">mvp图像</param>
		/// <returns>错误码</returns>
		public ErrorInfoEnum bradadexReleaseImage(ref BradadexImage img)
		{
			// Dispose runs first, then success is judged by whether meta was cleared: BRADADEX_SYS_OK
			// only when meta is IntPtr.Zero afterwards, otherwise BRADADEX_ERR_INPUT_CONTROL_VALUE. No
			// native call is made here.
			img.Dispose ();
			if (img.meta == IntPtr.Zero) {
				return ErrorInfoEnum.BRADADEX_SYS_OK ;
			}
			else
			{
				return ErrorInfoEnum.BRADADEX_ERR_INPUT_CONTROL_VALUE ;
			}
		}
		/// <summary>
		/// 创建图像
		/// </summary>
		/// <param name="img">mvp图像</param>
		/// <param name="height">图像的高度</param>
		/// <param name="width">图像的宽度</param>
		/// <param name="imgDataType">图像数据类型</param>
		/// <param name="imgChannel">图像的通道数</param>
		/// <returns>错误码</returns>
		public ErrorInfoEnum bradadexCreateImage(ref BradadexImage img,int height,int width, int imgDataType, int imgChannel, EBradadexImgPixelFormat type = EBradadexImgPixelFormat.BRADADEX_IMGPF_PACKED)
		{
			BradadexImageStruct imgStruct = img.GetImageStruct ();
			// Goes to the Ex entry point with the pixel format as an int. The default is packed.
			int errInfo = ToolInterfaceApi.bradadexCreateImageEx(ref imgStruct, height, width,imgDataType, imgChannel,(int)type);
			img.Update (imgStruct);
			return (ErrorInfoEnum)errInfo;

		}
		/// <summary>
		/// 分解图像三通道
		/// </summary>
		/// <param name="imgSrc">原图</param>
		/// <param name="img1">第一个通道</param>
		/// <param name="img2">第二个通道</param>
		/// <param name="img3">第三个通道</param>
		/// <returns>错误码</returns>
		public ErrorInfoEnum bradadexDecompose3(BradadexImage imgSrc, ref BradadexImage img1, ref BradadexImage img2, ref BradadexImage img3)
		{
			BradadexImageStruct imgStructSrc = imgSrc.GetImageStruct ();
			BradadexImageStruct imgStructDst1 = img1.GetImageStruct ();
			BradadexImageStruct imgStructDst2 = img2.GetImageStruct ();
			BradadexImageStruct imgStructDst3 = img3.GetImageStruct ();
			int errInfo = 0;
			// errInfo is assigned here directly. Its initial 0 is never returned.
			errInfo = ToolInterfaceApi.bradadexDecompose3(ref imgStructSrc,ref imgStructDst1, ref imgStructDst2,ref imgStructDst3);
			// The source is refreshed too, since it is passed by ref to the native call.
			imgSrc.Update (imgStructSrc);
			img1.Update (imgStructDst1);
			img2.Update (imgStructDst2);
			img3.Update (imgStructDst3);
			return (ErrorInfoEnum)errInfo;
		}
		/// <summary>
		/// 图像重构
		/// 将指定指针上data的数据构成指定类型的图像
		/// </summary>
		/// <param name="imgSrc">原图像</param>
		/// <param name="imgDataType">类型</param>
		/// <param name="width">图像宽</param>
		/// <param name="height">图像高</param>
		/// <param name="pixelPointer">图像指针</param>
		/// <returns>错误码</returns>
		public ErrorInfoEnum bradadexGenImage1(ref BradadexImage imgSrc, int imgDataType,int width, int height, IntPtr pixelPointer)
		{
			BradadexImageStruct imgStructSrc = imgSrc.GetImageStruct ();
			// The C# parameters come in as width then height, but the native call receives height
			// then width. Keep this order when editing either side.
			int errInfo = ToolInterfaceApi.bradadexGenImage1(ref imgStructSrc, imgDataType,height,width,pixelPointer);
			imgSrc.Update (imgStructSrc);
			return (ErrorInfoEnum)errInfo;
		}
		/// <summary>
		/// 彩色图重构
		/// </summary>
		/// <param name="imgDst">目标图</param>
		/// <param name="imgDataType">图像数据类型</param>
		/// <param name="height">图像高</param>
		/// <param name="width">图像宽</param>
		/// <param name="pixelPointerRed">图像指针</param>
		/// <param name="pixelPointerGreen">图像指针</param>
		/// <param name="pixelPointerBlue">图像指针</param>
		/// <param name="type">图像类型</param>
		/// <returns>错误码</returns>
		public ErrorInfoEnum bradadexGenImage3(ref BradadexImage imgDst, int imgDataType, int height, int width, IntPtr pixelPointerRed, IntPtr pixelPointerGreen, IntPtr pixelPointerBlue,EBradadexImgPixelFormat type = EBradadexImgPixelFormat.BRADADEX_IMGPF_PACKED)
		{
			BradadexImageStruct imgStructDst = imgDst.GetImageStruct ();
			int errInfo = 0;
			// Pointers are passed as given, in red, green, blue order, for both packed and planar.
			// The buffers must stay valid for the duration of the call.
			if (type == EBradadexImgPixelFormat.BRADADEX_IMGPF_PACKED) {
				errInfo = ToolInterfaceApi.bradadexGenImage3 (ref imgStructDst, imgDataType, height, width, pixelPointerRed, pixelPointerGreen, pixelPointerBlue);
			} else {
				errInfo = ToolInterfaceApi.bradadexGenImage3Planar (ref imgStructDst, imgDataType, height, width, pixelPointerRed, pixelPointerGreen, pixelPointerBlue);
			}
			imgDst.Update (imgStructDst);
			return (ErrorInfoEnum)errInfo;
		}

		/// <summary>
		/// 插入图像
		/// </summary>
		/// <param name="imgDst">目标图</param>
		/// <param name="pixelPointer">原图</param>
		/// <param name="srcType">类型</param>
		/// <param name="srcDataType">原数据类型</param>
		/// <param name="srcWidth">原图宽</param>
		/// <param name="srcHeight">原图高</param>
		/// <param name="dstDataType">目标图数据类型</param>
		/// <param name="dstWidth">目标图宽</param>
		/// <param name="dstHeight">目标图高</param>
		/// <param name="startRow">起始行</param>
		/// <param name="startColumn">起始列</param>
		/// <param name="bitShift">数据位移</param>
		/// <param name="type">像素格式(默认交织)</param>
		/// <returns>错误码</returns>
		public ErrorInfoEnum bradadexGenImageInterleaved(ref BradadexImage imgDst, IntPtr pixelPointer, int srcType, int srcDataType,int srcWidth,int srcHeight, int dstDataType, int dstWidth, int dstHeight, int startRow, int startColumn, int bitShift,EBradadexImgPixelFormat type = EBradadexImgPixelFormat.BRADADEX_IMGPF_PACKED)
		{
			BradadexImageStruct imgStructDst = imgDst.GetImageStruct ();
			int errInfo = 0;
			if (EBradadexImgPixelFormat.BRADADEX_IMGPF_PACKED == type) {
				// The literal zeros sit where bradadexGenRGBImageInterleaved passes alignment and
				// bitsPerChannel. This wrapper always sends 0 for both, in packed and planar mode
				// alike.
				errInfo = ToolInterfaceApi.bradadexGenImageInterleaved(ref imgStructDst, pixelPointer,srcType,srcDataType,srcWidth,srcHeight,0,dstDataType,dstWidth,dstHeight,startRow,startColumn,0,bitShift);
			} else {
				// Same argument list as the packed branch. Only the entry point differs, chosen by
				// the pixel format.
				errInfo = ToolInterfaceApi.bradadexGenImageInterleavedPlanar(ref imgStructDst, pixelPointer,srcType,srcDataType,srcWidth,srcHeight,0,dstDataType,dstWidth,dstHeight,startRow,startColumn,0,bitShift);
			}
			imgDst.Update (imgStructDst);
			return (ErrorInfoEnum)errInfo;
		}
		/// <summary>
		/// 获取三通道图像指针
		/// </summary>
		/// <param name="imgSrc">原图</param>
		/// <param name="imgPointerRed">通道1数据指针</param>
		/// <param name="imgPointerGreen">通道2数据指针</param>
		/// <param name="imgPointerBlue">通道3数据指针</param>
		/// <param name="dataType">数据类型</param>
		/// <param name="width">图像宽度</param>
		/// <param name="height">图像高度</param>
		/// <returns>错误码</returns>
		public ErrorInfoEnum bradadexGetImagePointer3(ref BradadexImage imgSrc, ref IntPtr imgPointerRed, ref IntPtr imgPointerGreen, ref IntPtr imgPointerBlue, out BradadexImgDataType dataType,ref int width, ref int height)
		{
			BradadexImageStruct imgStruct = imgSrc.GetImageStruct ();
			int dataTyp = 0;
			// dataTyp is a plain int slot for the native call. It is converted to BradadexImgDataType
			// afterwards, so an unknown native value still casts without error. imgSrc is not
			// refreshed here.
			int errorCode = ToolInterfaceApi.bradadexGetImagePointer3 (ref imgStruct, ref imgPointerRed, ref imgPointerGreen, ref imgPointerBlue, ref dataTyp, ref width,ref height);
			// dataType is an out parameter, so it is assigned on every path, including when
			// errorCode reports a failure.
			dataType = (BradadexImgDataType)dataTyp;
			return (ErrorInfoEnum)errorCode;
		}
		/// <summary>
		/// 获取图像大小
		/// </summary>
		/// <param name="img">mvp图像</param>
		/// <param name="height">图像的高度</param>
		/// <param name="width">图像的宽度</param>
		/// <returns>错误码</returns>
		public ErrorInfoEnum bradadexGetImageSize(BradadexImage img, ref int height, ref int width)
		{
			BradadexImageStruct imgStruct = img.GetImageStruct ();
			// height and width are filled by the native call. The image struct is refreshed as
			// well.
			int errInfo = ToolInterfaceApi.bradadexGetImageSize(ref imgStruct, ref height, ref width);
			img.Update (imgStruct);
			return (ErrorInfoEnum)errInfo;
		}
		/// <summary>
		/// 绘制线段
		/// </summary>
		/// <param name="imgSrc">原图</param>
		/// <param name="pt1">起始点</param>
		/// <param name="pt2">终止点</param>
		/// <param name="color">线段颜色</param>
		/// <param name="thickness">线段粗细</param>
		/// <param name="lineType">线类型</param>
		/// <param name="shift">小数位数</param>
		/// <returns>错误码</returns>
		public ErrorInfoEnum bradadexDrawLine(ref BradadexImage imgSrc, ref BradadexPoint pt1, ref BradadexPoint pt2, BradadexColor color, int thickness, int lineType, int shift)
		{
			BradadexImageStruct imgStruct = imgSrc.GetImageStruct ();
			int errorCode = ToolInterfaceApi.bradadexDrawLine (ref imgStruct, ref pt1,ref pt2,color,thickness,lineType,shift);
			imgSrc.Update (imgStruct);
			return (ErrorInfoEnum)errorCode;
		}
		/// <summary>
		/// 添加文本到图像上
		/// </summary>
		/// <param name="imgSrc">原图</param>
		/// <param name="text">文本内容</param>
		/// <param name="origin">文本框左下角点</param>
		/// <param name="fontFace">字体样式</param>
		/// <param name="fontScale">字体大小</param>
		/// <param name="color">文本颜色</param>
		/// <param name="thickness">文本框线条粗细</param>
		/// <param name="lineType">文本框线的样式</param>
		/// <param name="bottomLeftOrigin">代表文本内容是否以原点为坐标原点,若为0则以左上角为坐标原点</param>
		/// <returns>错误码</returns>
		public ErrorInfoEnum bradadexDrawText(ref BradadexImage imgSrc, String text,ref BradadexPoint origin,int fontFace,double fontScale,BradadexColor color,int thickness,int lineType,int bottomLeftOrigin)
		{
			BradadexImageStruct imgStruct = imgSrc.GetImageStruct ();
			int errorCode = ToolInterfaceApi.bradadexDrawText (ref imgStruct,text,ref origin,fontFace,fontScale,color,thickness,lineType,bottomLeftOrigin);
			imgSrc.Update (imgStruct);
			return (ErrorInfoEnum)errorCode;
		}
		/// <summary>
		/// 给图像绘制文本
		/// </summary>
		/// <param name="imgSrc">原图像</param>
		/// <param name="text">文本内容</param>
		/// <param name="origin">文本框左下角点</param>
		/// <param name="fontFace">字体样式</param>
		/// <param name="fontSize">字体大小</param>
		/// <param name="color">文本颜色</param>
		/// <returns>错误码</returns>
		public ErrorInfoEnum bradadexDrawTextAlpha(ref BradadexImage imgSrc, String text,ref BradadexPoint origin,int fontFace, double fontSize,BradadexColor color)
		{
			BradadexImageStruct imgStruct = imgSrc.GetImageStruct ();
			int errorCode = ToolInterfaceApi.bradadexDrawTextAlpha (ref imgStruct,text,ref origin,fontFace,fontSize,color);
			imgSrc.Update (imgStruct);
			return (ErrorInfoEnum)errorCode;
		}
		/// <summary>
		/// 绘制圆形
		/// </summary>
		/// <param name="imgSrc">原图像</param>
		/// <param name="center">圆心坐标</param>
		/// <param name="radius">圆的半径</param>
		/// <param name="color">圆的颜色</param>
		/// <param name="thickness">线段粗细</param>
		/// <param name="lineType">线段的连接方式</param>
		/// <param name="shift">坐标点的小数点位数</param>
		/// <returns>错误码</returns>
		public ErrorInfoEnum bradadexDrawCircle(ref BradadexImage imgSrc,ref BradadexPoint center,int radius,BradadexColor color,int thickness,int lineType,int shift)
		{
			BradadexImageStruct imgStruct = imgSrc.GetImageStruct ();
			int errorCode = ToolInterfaceApi.bradadexDrawCircle (ref imgStruct,ref center,radius,color,thickness,lineType,shift);
			imgSrc.Update (imgStruct);
			return (ErrorInfoEnum)errorCode;
		}
		/// <summary>
		/// 裁剪图像
		/// </summary>
		/// <param name="imgSrc">原图</param>
		/// <param name="row">要裁剪的图像行数</param>
		/// <param name="col">要裁剪的图像列数</param>
		/// <param name="height">裁剪图像的高度</param>
		/// <param name="width">裁剪图像的宽度</param>
		/// <param name="imgDst">裁剪好的图像</param>
		/// <returns>错误码</returns>
		public ErrorInfoEnum bradadexCropPart(BradadexImage imgSrc,int row, int col, int height,int width, ref BradadexImage imgDst)
		{
			BradadexImageStruct imgStructSrc = imgSrc.GetImageStruct ();
			BradadexImageStruct imgStructDst = imgDst.GetImageStruct ();
			// row and col give the top-left start, and height and width give the crop size. Both
			// wrappers are refreshed.
			int errInfo = ToolInterfaceApi.bradadexCropPart(ref imgStructSrc,row,col,height,width,ref imgStructDst);
			imgSrc.Update (imgStructSrc);
			imgDst.Update (imgStructDst);
			return (ErrorInfoEnum)errInfo;
		}
		/// <summary>
		/// 裁剪图像
		/// </summary>
		/// <param name="imgSrc">原图像</param>
		/// <param name="region">ROI</param>
		/// <param name="imgDst">裁剪后的图像</param>
		/// <returns>错误码</returns>
		public ErrorInfoEnum bradadexCropDomain(BradadexImage imgSrc,BradadexRegions region,ref BradadexImage imgDst)
		{
			// The region struct is taken once and passed by ref. The region wrapper is not
			// refreshed afterwards.
			BradadexRegionStruct regionStruct = region.GetRegionStruct ();
			BradadexImageStruct imgStructSrc = imgSrc.GetImageStruct ();
			BradadexImageStruct imgStructDst = imgDst.GetImageStruct ();
			int errInfo = ToolInterfaceApi.bradadexCropDomain(ref imgStructSrc,ref regionStruct ,ref imgStructDst);
			imgSrc.Update (imgStructSrc);
			imgDst.Update (imgStructDst);
			return (ErrorInfoEnum)errInfo;
		}
		/// <summary>
		/// 裁剪图像
		/// </summary>
		/// <param name="imgSrc">原图像</param>
		/// <param name="imgDst">裁剪后的图像</param>
		/// <returns>错误码</returns>
		public ErrorInfoEnum bradadexCropDomain(BradadexImage imgSrc, ref BradadexImage imgDst)
		{
			BradadexImageStruct imgStructSrc = imgSrc.GetImageStruct ();
			BradadexImageStruct imgStructDst = imgDst.GetImageStruct ();
			// Without a region, the Ex entry point crops to the image's own domain.
			int errInfo = ToolInterfaceApi.bradadexCropDomainEx(ref imgStructSrc, ref imgStructDst);
			imgSrc.Update (imgStructSrc);
			imgDst.Update (imgStructDst);
			return (ErrorInfoEnum)errInfo;
		}
		/// <summary>
		/// 转换图像数据类型
		/// </summary>
		/// <param name="imgSrc">原图像</param>
		/// <param name="imgDst">转换后图像</param>
		/// <param name="dataType">数据类型</param>
		/// <returns>错误码</returns>
		public ErrorInfoEnum bradadexConvertImageDataType(BradadexImage imgSrc, ref BradadexImage imgDst, BradadexImgDataType dataType)
		{
			BradadexImageStruct imgStructSrc = imgSrc.GetImageStruct ();
			BradadexImageStruct imgStructDst = imgDst.GetImageStruct ();
			// The target data type travels as its int enum value.
			int errInfo = ToolInterfaceApi.bradadexConvertImageDataType (ref imgStructSrc,ref imgStructDst, (int)dataType);
			imgSrc.Update (imgStructSrc);
			imgDst.Update (imgStructDst);
			return (ErrorInfoEnum)errInfo;
		}
		/// <summary>
		/// 拷贝图像
		/// </summary>
		/// <param name="imgSrc">原图像</param>
		/// <param name="imgDst">目标图像</param>
		/// <returns>错误码</returns>
		public ErrorInfoEnum bradadexCopyImage(ref BradadexImage imgSrc,ref BradadexImage imgDst)
		{
			BradadexImageStruct imgStructSrc = imgSrc.GetImageStruct ();
			BradadexImageStruct imgStructDst = imgDst.GetImageStruct ();
			int errInfo = ToolInterfaceApi.bradadexCopyImage(ref imgStructSrc,ref imgStructDst);
			imgSrc.Update (imgStructSrc);
			imgDst.Update (imgStructDst);
			// Both wrappers are refreshed before returning. The KeepAlive calls keep imgSrc
			// reachable until after the native copy and the updates.
			GC.KeepAlive (imgSrc);
			GC.KeepAlive (imgSrc);
			return (ErrorInfoEnum)errInfo;
		}
		/// <summary>
		/// 获取原图像数据指针
		/// </summary>
		/// <param name="imgSrc">原图</param>
		/// <param name="imgPointer">数据指针</param>
		/// <param name="dataType">数据类型</param>
		/// <param name="width">图像宽度</param>
		/// <param name="height">图像高度</param>
		/// <returns>错误码</returns>
		public ErrorInfoEnum bradadexGetImagePointer1(BradadexImage imgSrc,ref IntPtr imgPointer,ref BradadexImgDataType dataType,ref int width,ref int height)
		{
			int dataTyp = 0;
			BradadexImageStruct imgStructSrc = imgSrc.GetImageStruct ();
			int errorCode = ToolInterfaceApi.bradadexGetImagePointer1(ref imgStructSrc,ref imgPointer,ref dataTyp,ref width,ref height);
			imgSrc.Update (imgStructSrc);
			// Same int-to-enum conversion as in bradadexGetImagePointer3. dataType is overwritten even
			// when the call fails.
			dataType = (BradadexImgDataType)dataTyp;
			return (ErrorInfoEnum)errorCode;
		}
		/// <summary>
		/// 获取灰度直方图
		/// </summary>
		/// <param name="imgSrc">原图像</param>
		/// <param name="absoluteHisto">整数数组，每一个像素点值的个数 </param>
		/// <param name="relativeHisto">浮点值,每一个像素点值在整个灰度值的像素个数占总图像素个数比例</param>
		/// <returns>错误码</returns>
		public ErrorInfoEnum bradadexGrayHisto(ref BradadexImage imgSrc, int[] absoluteHisto, float[] relativeHisto)
		{
			BradadexImageStruct imgStruct = imgSrc.GetImageStruct ();
			// The histogram arrays are passed as is. Their length must match what the native side
			// writes, because no size is sent with them.
			int errInfo = ToolInterfaceApi.bradadexGrayHisto(ref imgStruct, absoluteHisto, relativeHisto);
			imgSrc.Update (imgStruct);
			return (ErrorInfoEnum)errInfo;
		}
		/// <summary>
		/// 获取某一像素点的灰度值
		/// 坐标指定的点
		/// </summary>
		/// <param name="imgSrc">原图</param>
		/// <param name="row">指定点的行坐标</param>
		/// <param name="column">指定点的列坐标</param>
		/// <param name="grayval">指定点的灰度值</param>
		/// <returns>错误码</returns>
		public ErrorInfoEnum bradadexGetGrayVal(ref BradadexImage imgSrc,int row,int column, ref int[] grayval)
		{
			BradadexImageStruct imgStructSrc = imgSrc.GetImageStruct ();
			// Only a reference to the first element is passed. The array must therefore hold at
			// least one element, or grayval[0] throws IndexOutOfRangeException before any native
			// call. The native side writes through that reference into the array's storage
			// starting at index 0.
			int errInfo = ToolInterfaceApi.bradadexGetGrayVal (ref imgStructSrc,row,column,ref grayval[0]);
			imgSrc.Update (imgStructSrc);
			return (ErrorInfoEnum)errInfo;
		}
		/// <summary>
		/// 图像重构(彩色)
		/// 将指定指针上data的数据构成指定类型的图像
		/// </summary>
		/// <param name="imgR">通道1</param>
		/// <param name="imgG">通道2</param>
		/// <param name="imgB">通道3</param>
		/// <param name="pixelPointer">原图</param>
		/// <param name="srcType">原颜色类型</param>
		/// <param name="srcDataType">原数据类型</param>
		/// <param name="srcWidth">原图宽</param>
		/// <param name="srcHeight">原图高</param>
		/// <param name="alignment">原图对齐</param>
		/// <param name="dstDataType">目标图数据类型</param>
		/// <param name="dstWidth">目标图宽</param>
		/// <param name="dstHeight">目标图高</param>
		/// <param name="startRow">开始行</param>
		/// <param name="startColumn">开始列</param>
		/// <param name="bitsPerChannel">每通道位数</param>
		/// <param name="bitShift">数据位移</param>
		/// <returns>错误码</returns>
		public ErrorInfoEnum bradadexGenRGBImageInterleaved(ref BradadexImage imgR, ref BradadexImage imgG, ref BradadexImage imgB, IntPtr pixelPointer, EColorSpace srcType, BradadexImgDataType srcDataType,int srcWidth,int srcHeight,int alignment, BradadexImgDataType dstDataType, int dstWidth, int dstHeight, int startRow, int startColumn, int bitsPerChannel, int bitShift)
		{
			BradadexImageStruct imgStructSrcR = imgR.GetImageStruct ();
			BradadexImageStruct imgStructSrcG = imgG.GetImageStruct ();
			BradadexImageStruct imgStructSrcB = imgB.GetImageStruct ();
			// Enums are cast to int to match the native signature. imgR, imgG and imgB receive the
			// three output channels and are all refreshed afterwards.
			int errInfo = ToolInterfaceApi.bradadexGenRGBImageInterleaved(ref imgStructSrcR,ref imgStructSrcG,ref imgStructSrcB,pixelPointer,(int)srcType, (int)srcDataType, srcWidth,srcHeight,alignment,(int)dstDataType, dstWidth,dstHeight,startRow,startColumn,bitsPerChannel,bitShift);
			imgR.Update (imgStructSrcR);
			imgG.Update (imgStructSrcG);
			imgB.Update (imgStructSrcB);
			return (ErrorInfoEnum)errInfo;
		}
		/// <summary>
		/// 显示图像的强度信息
		/// 求均值 标准差
		/// </summary>
		/// <param name="imgSrc">原图像</param>
		/// <param name="meanVal">平均值</param>
		/// <param name="deviationVal">标准差</param>
		/// <returns>错误码</returns>
		public ErrorInfoEnum bradadexIntensity(ref BradadexImage imgSrc,ref float  meanVal,ref float deviationVal)
		{
			BradadexImageStruct imgStructSrc = imgSrc.GetImageStruct ();
			// meanVal and deviationVal are written directly through their refs.
			int errInfo = ToolInterfaceApi.bradadexIntensity (ref imgStructSrc,ref meanVal,ref deviationVal);
			imgSrc.Update (imgStructSrc);
			return (ErrorInfoEnum)errInfo;
		}
		/// <summary>
		/// 获取灰度图像最大最小灰度值
		/// </summary>
		/// <param name="imgSrc">原图像</param>
		/// <param name="percent">容差</param>
		/// <param name="minVal"> 最小值 </param>
		/// <param name="maxVal"> 最大值 </param>
		/// <param name="range">区间</param>
		/// <returns>错误码</returns>
		private ErrorInfoEnum bradadexMinMaxGary(ref BradadexImage imgSrc, int percent, ref int minVal, ref int maxVal, ref int range)
		{
			// The three integers travel to the native side as pointer-sized slots seeded with the
			// caller's current values. The results are cast back with (Int32), which throws
			// OverflowException on a 64-bit process if a slot comes back holding a value outside
			// the int range.
			IntPtr ptMin = new IntPtr (minVal);
			IntPtr ptMax = new IntPtr (maxVal);
			IntPtr ptRange = new IntPtr (range);
			BradadexImageStruct imgStructSrc = imgSrc.GetImageStruct ();
			int errInfo = ToolInterfaceApi.bradadexMinMaxGary(ref imgStructSrc, percent, ref ptMin, ref ptMax, ref ptRange);
			imgSrc.Update (imgStructSrc);
			// The outputs are written back only after the native call. minVal, maxVal and range
			// keep their new values even when errInfo reports a failure.
			minVal = (Int32)ptMin;
			maxVal = (Int32)ptMax;
			range = (Int32)ptRange;
			return (ErrorInfoEnum)errInfo;
		}
		/// <summary>
		/// BGR转换为HSV
		/// </summary>
		/// <param name="imgSrc">原图</param>
		/// <param name="imgH">H通道</param>
		/// <param name="imgS">S通道</param>
		/// <param name="imgV">V通道</param>
		/// <returns>错误码</returns>
		public ErrorInfoEnum bradadexBgrToHsv(ref BradadexImage imgSrc, ref BradadexImage imgH, ref BradadexImage imgS, ref BradadexImage imgV)
		{
			BradadexImageStruct imgStructSrc = imgSrc.GetImageStruct ();
			BradadexImageStruct imgStructH = imgH.GetImageStruct ();
			BradadexImageStruct imgStructS = imgS.GetImageStruct ();
			BradadexImageStruct imgStructV = imgV.GetImageStruct ();	
			// One BGR source splits into three single-channel outputs, H, S and V, and all four
			// wrappers are refreshed.
			int errInfo = ToolInterfaceApi.bradadexBgrToHsv (ref imgStructSrc,ref imgStructH, ref imgStructS, ref imgStructV);
			imgSrc.Update (imgStructSrc);
			imgH.Update (imgStructH);
			imgS.Update (imgStructS);
			imgV.Update (imgStructV);
			return (ErrorInfoEnum)errInfo;
		}
		/// <summary>
		/// RGB色系统转换
		/// 当操作结束后自动释放原图，调用时不能释放原图片
		/// </summary>
		/// <param name="imgR"> R的图片</param>
		/// <param name="imgG"> G的图片</param>
		/// <param name="imgB"> B的图片</param>
		/// <param name="imgDst1">dst第1通道</param>
		/// <param name="imgDst2">dst第2通道</param>
		/// <param name="imgDst3">dst第3通道</param>
		/// <param name="colorSpace">目标色系</param>
		/// <returns>错误码</returns>
		public ErrorInfoEnum bradadexTransFromRgb(BradadexImage imgR, BradadexImage imgG, BradadexImage imgB, ref BradadexImage imgDst1, ref BradadexImage imgDst2, ref BradadexImage imgDst3, EColorSpace colorSpace)
		{
			BradadexImageStruct imgStructSrcR = imgR.GetImageStruct ();
			BradadexImageStruct imgStructSrcG = imgG.GetImageStruct ();
			BradadexImageStruct imgStructSrcB = imgB.GetImageStruct ();
			BradadexImageStruct imgStructDst1 = imgDst1.GetImageStruct ();
			BradadexImageStruct imgStructDst2 = imgDst2.GetImageStruct ();
			BradadexImageStruct imgStructDst3 = imgDst3.GetImageStruct ();
			// Per the summary, the source channel images are released by the operation itself, so
			// callers must not release them beforehand. All six wrappers are refreshed afterwards
			// to reflect that.
			int errInfo = ToolInterfaceApi.bradadexTransFromRgb(ref imgStructSrcR, ref imgStructSrcG, ref imgStructSrcB, ref imgStructDst1, ref imgStructDst2, ref imgStructDst3, (int)colorSpace);
			imgR.Update (imgStructSrcR);
			imgG.Update (imgStructSrcG);
			imgB.Update (imgStructSrcB);
			imgDst1.Update (imgStructDst1);
			imgDst2.Update (imgStructDst2);
			imgDst3.Update (imgStructDst3);
			return (ErrorInfoEnum)errInfo;

		}
		/// <summary>
		/// 写图像并保存
		/// </summary>
		/// <param name="fileName">文件路径</param>
		/// <param name="img">mvp图像</param>
		/// <returns>错误码</returns>
		public ErrorInfoEnum bradadexWriteImage(String fileName, ref BradadexImage img)
		{
			BradadexImageStruct imgStruct = img.GetImageStruct ();
			// The image struct is refreshed after writing, because it is passed by ref.
			int errorCode = ToolInterfaceApi.bradadexWriteImage (fileName, ref imgStruct);
			img.Update (imgStruct);
			return (ErrorInfoEnum)errorCode;
		}
		/// <summary>
		/// 矩形清晰度评价
		/// </summary>
		/// <param name="imgSrc">原图</param>
		/// <param name="roi">评价的矩形区域</param>
		/// <param name="score">评价结果输出值</param>
		/// <returns>错误码</returns>
		public ErrorInfoEnum bradadexSharpnessRect(BradadexImage imgSrc, BradadexRect roi, ref double score)
		{
			BradadexImageStruct imgStructSrc = imgSrc.GetImageStruct ();
			// roi is a by-value copy in this method, so the ref passes this copy and any native
			// change to it is not seen by the caller.
			int errInfo = ToolInterfaceApi.bradadexSharpnessRect(ref imgStructSrc,ref roi,ref score);
			imgSrc.Update (imgStructSrc);
			return (ErrorInfoEnum)errInfo;
		}
		/// <summary>
		/// MVP图像用于放置文本的矩形大小
		/// 对文字进行描述
		/// </summary>
		/// <param name="text">被描述的文字内容</param>
		/// <param name="fontFace">选择字体样式</param>
		/// <param name="fontScale">字体缩放比例</param>
		/// <param name="thickness">文本框粗细</param>
		/// <param name="baseLine">文本显示基线的顺序</param>
		/// <param name="size">显示区域的大小</param>
		/// <returns>错误码</returns>
		public ErrorInfoEnum bradadexGetTextRectSize(String text, int fontFace, double fontScale, int thickness, ref int baseLine, ref BradadexSize size)
		{
			// baseLine is handed to the native side as a pointer-sized slot seeded with the
			// caller's value. size is filled through its ref.
			IntPtr ptBaseLine = new IntPtr (baseLine);
			int errorCode = ToolInterfaceApi.bradadexGetTextRectSize (text, fontFace, fontScale, thickness,ref ptBaseLine, ref size);
			baseLine = (Int32)ptBaseLine;
			return (ErrorInfoEnum)errorCode;
		}
		/// <summary>
		/// 绘制箭头
		/// </summary>
		/// <param name="imgSrc">原图</param>
		/// <param name="pt1">起始位置</param>
		/// <param name="pt2">结束位置</param>
		/// <param name="color">指定线的颜色</param>
		/// <param name="thickness">线段粗细</param>
		/// <param name="lineType">线类型</param>
		/// <param name="shift">位数</param>
		/// <param name="tipLength">箭头头部的长度</param>
		/// <returns>错误码</returns>
		public ErrorInfoEnum bradadexDrawArrow(ref BradadexImage imgSrc, ref BradadexPoint pt1, ref BradadexPoint pt2, BradadexColor color,int thickness, int lineType, int shift,double tipLength)
		{
			BradadexImageStruct imgStruct = imgSrc.GetImageStruct ();
			int errorCode = ToolInterfaceApi.bradadexDrawArrow (ref imgStruct, ref pt1,ref pt2, color, thickness,lineType,shift,tipLength);
			imgSrc.Update (imgStruct);
			return (ErrorInfoEnum)errorCode;
		}
		/// <summary>
		/// 通过错误码获取错误信息
		/// </summary>
		/// <param name="errCode">错误码</param>
		/// <param name="errInfo">错误信息</param>
		/// <returns>错误码</returns>
		public ErrorInfoEnum bradadexGetErrorInfo(int errCode, ref string errInfo)
		{
			IntPtr strPtr = IntPtr.Zero;
			// strPtr starts at IntPtr.Zero so that an untouched pointer stays zero.
			// Marshal.PtrToStringAnsi returns null for IntPtr.Zero, so errInfo can come back null.
			int errInfoRes = ToolInterfaceApi.bradadexGetErrorInfo (errCode, ref strPtr);
			// The text is read as ANSI from memory owned by the native side and copied into a
			// managed string. Nothing here frees strPtr.
			errInfo = Marshal.PtrToStringAnsi (strPtr);
			return (ErrorInfoEnum)errInfoRes;
		}
		/// <summary>
		/// 获取图像通道数
		/// </summary>
		/// <param name="imgSrc">原图像</param>
		/// <param name="channels">通道数</param>
		/// <returns>错误码</returns>
		public ErrorInfoEnum bradadexCountChannels(BradadexImage imgSrc,ref int channels)
		{
			BradadexImageStruct imgStruct = imgSrc.GetImageStruct ();
			// channels is written through its ref. The image wrapper is refreshed.
			int errorCode = ToolInterfaceApi.bradadexCountChannels (ref imgStruct,ref channels);
			imgSrc.Update (imgStruct);
			return (ErrorInfoEnum)errorCode;
		}
		/// <summary>
		/// 转换图像像素格式
		/// </summary>
		/// <param name="imgSrc">原图</param>
		/// <param name="imgDst">转换后的图片</param>
		/// <param name="pixelFormat">图像格式</param>
		/// <returns>错误码</returns>
		public ErrorInfoEnum bradadexConvertImagePixelFormat(ref BradadexImage imgSrc, ref BradadexImage imgDst, EBradadexImgPixelFormat pixelFormat)
		{
			BradadexImageStruct imgStructSrc = imgSrc.GetImageStruct ();
			BradadexImageStruct imgStructDst = imgDst.GetImageStruct ();
			int errInfo = ToolInterfaceApi.bradadexConvertImagePixelFormat (ref imgStructSrc,ref imgStructDst, (int)pixelFormat);
			// Only imgDst is written back. The source wrapper is not updated even though its
			// struct is passed by ref.
			imgDst.Update (imgStructDst);
			return (ErrorInfoEnum)errInfo;
		}
		/// <summary>
		/// 获取CPU时间
		/// </summary>
		/// <param name="milliSeconds">毫秒数</param>
		/// <returns>错误码</returns>
		public ErrorInfoEnum bradadexCountSeconds (ref double milliSeconds)
		{
			// The result is written straight into milliSeconds. No image is involved.
			int errorCode = ToolInterfaceApi.bradadexCountSeconds(ref milliSeconds);
			return (ErrorInfoEnum)errorCode;
		}
	}
}
