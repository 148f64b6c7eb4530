/*
 * Declares native entry points in two libraries, MvsFilters64 and MvsSupport64, covering image
 * creation, reading and writing, channel and color conversion, cropping, drawing, windows,
 * statistics and system settings. No managed logic sits here: each method is an extern declaration
 * whose C# signature must match the native prototype exactly, or arguments arrive misaligned.
 * Images cross the boundary as BradadexImageStruct passed by ref, so native code gets the address
 * of the caller's struct and can fill or change it in place. Every method returns an int, and
 * other results come back through ref or out parameters or raw nint addresses.
 */
using System.Runtime.InteropServices;
using BelreTra.Common.Params;
using BelreTra.Region.Params;
using BelreTra.ToolInterface.Params;

namespace BelreTra.ToolInterface;

public class ToolInterfaceApi
{
    /// <summary>
    /// Given without a file extension, so the runtime's native loader resolves the
    /// platform-specific file. Every import except mvsGetSystem uses this name.
    /// </summary>
    private const string dllName = "MvsFilters64";

    /// <summary>
    /// Used only by mvsGetSystem, so reading a system feature loads this second library even though
    /// bradadexSetSystem lives in the first.
    /// </summary>
    private const string dllName1 = "MvsSupport64";

    /// <summary>
    /// By ref, each image struct is passed as an address, which is what lets the native side write
    /// results into imageExtended and the other destination structs.
    /// </summary>
    [DllImport(dllName)]
    public static extern int bradadexAppendChannel(ref BradadexImageStruct multiChannelImage, ref BradadexImageStruct image, ref BradadexImageStruct imageExtended);

    [DllImport(dllName)]
    public static extern int bradadexCreateEmptyImage(ref BradadexImageStruct img);

    [DllImport(dllName)]
    public static extern int bradadexGetDomainImage(ref BradadexImageStruct imgSrc, ref BradadexImageStruct imgDst, int type, int pixelFormat);

    [DllImport(dllName)]
    public static extern int bradadexReadImage(string fileName, ref BradadexImageStruct img);

    [DllImport(dllName)]
    public static extern int bradadexGrayToBgr(ref BradadexImageStruct imgSrc, ref BradadexImageStruct imgDst);

    /// <summary>
    /// Internal, so only code in this assembly can call it, unlike the public bradadexGrayToBgr.
    /// </summary>
    [DllImport(dllName)]
    internal static extern int bradadexBgrToRgb(ref BradadexImageStruct imgSrc, ref BradadexImageStruct imgDst);

    [DllImport(dllName)]
    public static extern int bradadexDrawRectangle(ref BradadexImageStruct imgSrc, ref BradadexRect rect, BradadexColor color, int thickness, int lineType, int shift);

    [DllImport(dllName)]
    public static extern int bradadexCreateWindow(string name, int flags);

    [DllImport(dllName)]
    public static extern int bradadexDispImage(string name, ref BradadexImageStruct imgSrc);

    [DllImport(dllName)]
    public static extern int bradadexWaitSeconds(int delay);

    [DllImport(dllName)]
    public static extern int bradadexClearWindow(string name);

    [DllImport(dllName)]
    public static extern int bradadexReleaseImage(ref BradadexImageStruct img);

    /// <summary>
    /// Height comes before width here, as in bradadexCreateImagePlanar and bradadexCreateImageEx,
    /// which adds a pixelFormat argument.
    /// </summary>
    [DllImport(dllName)]
    public static extern int bradadexCreateImage(ref BradadexImageStruct img, int height, int width, int imgDataType, int imgChannel);

    [DllImport(dllName)]
    public static extern int bradadexCreateImagePlanar(ref BradadexImageStruct img, int height, int width, int imgDataType, int imgChannel);

    [DllImport(dllName)]
    public static extern int bradadexDecompose3(ref BradadexImageStruct imgSrc, ref BradadexImageStruct img1, ref BradadexImageStruct img2, ref BradadexImageStruct img3);

    [DllImport(dllName)]
    public static extern int bradadexCompose3Planar(ref BradadexImageStruct img1, ref BradadexImageStruct img2, ref BradadexImageStruct img3, ref BradadexImageStruct imgDst);

    [DllImport(dllName)]
    public static extern int bradadexCompose3(ref BradadexImageStruct img1, ref BradadexImageStruct img2, ref BradadexImageStruct img3, ref BradadexImageStruct imgDst);

    /// <summary>
    /// The three nint arguments are raw addresses the garbage collector does not track, so managed
    /// buffers behind them must be pinned or unmanaged for the whole call.
    /// </summary>
    [DllImport(dllName)]
    public static extern int bradadexGenImage3Planar(ref BradadexImageStruct imgDst, int imgDataType, int height, int width, nint pixelPointerRed, nint pixelPointerGreen,
        nint pixelPointerBlue);

    [DllImport(dllName)]
    public static extern int bradadexReadImagePlanar(string fileName, ref BradadexImageStruct img);

    /// <summary>
    /// Unlike bradadexCreateImage, this takes width before height for both source and destination:
    /// a 640-wide, 480-high buffer goes in as srcWidth 640, srcHeight 480, while
    /// bradadexCreateImage would take height 480, width 640. The start position reverts to row,
    /// then column.
    /// </summary>
    [DllImport(dllName)]
    public static extern int bradadexGenImageInterleavedPlanar(ref BradadexImageStruct imgDst, nint pixelPointer, int srcType, int srcDataType, int srcWidth, int srcHeight,
        int alignment, int dstDataType, int dstWidth, int dstHeight, int startRow, int startColumn, int bitsPerChannel, int bitShift);

    [DllImport(dllName)]
    public static extern int bradadexGrayToBgrPlanar(ref BradadexImageStruct imgSrc, ref BradadexImageStruct imgDst);

    [DllImport(dllName)]
    public static extern int bradadexGenImage1(ref BradadexImageStruct imgSrc, int imgDataType, int height, int width, nint pixelPointer);

    [DllImport(dllName)]
    public static extern int bradadexGenImage3(ref BradadexImageStruct imgDst, int imgDataType, int height, int width, nint pixelPointerRed, nint pixelPointerGreen, nint pixelPointerBlue);

    [DllImport(dllName)]
    public static extern int bradadexGenImageInterleaved(ref BradadexImageStruct imgDst, nint pixelPointer, int srcType, int srcDataType, int srcWidth, int srcHeight, int alignment,
        int dstDataType, int dstWidth, int dstHeight, int startRow, int startColumn, int bitsPerChannel, int bitShift);

    /// <summary>
    /// Both outputs are ref, so the marshaler also passes their current values in; the order is
    /// height, then width.
    /// </summary>
    [DllImport(dllName)]
    public static extern int bradadexGetImageSize(ref BradadexImageStruct img, ref int height, ref int width);

    [DllImport(dllName)]
    public static extern int bradadexDrawLine(ref BradadexImageStruct imgSrc, ref BradadexPoint pt1, ref BradadexPoint pt2, BradadexColor color, int thickness, int lineType,
        int shift);

    /// <summary>
    /// LPStr sends the text as a null-terminated narrow string rather than UTF-16. Geometry travels
    /// by ref while the color struct is copied by value, and that split must match the native
    /// prototype.
    /// </summary>
    [DllImport(dllName)]
    public static extern int bradadexDrawText(ref BradadexImageStruct imgSrc, [MarshalAs(UnmanagedType.LPStr)] string text, ref BradadexPoint origin, int fontFace,
        double fontScale, BradadexColor color, int thickness, int lineType, int bottomLeftOrigin);

    /// <summary>
    /// Unlike bradadexDrawText, this takes a fontSize and has no thickness, lineType or origin flag
    /// arguments, so the two calls are not interchangeable.
    /// </summary>
    [DllImport(dllName)]
    public static extern int bradadexDrawTextAlpha(ref BradadexImageStruct imgSrc, [MarshalAs(UnmanagedType.LPStr)] string text, ref BradadexPoint origin, int fontFace,
        double fontSize, BradadexColor color);

    [DllImport(dllName)]
    public static extern int bradadexDrawCircle(ref BradadexImageStruct imgSrc, ref BradadexPoint center, int radius, BradadexColor color, int thickness, int lineType,
        int shift);

    /// <summary>
    /// The order is row, col, height, width: cropping a 50-high, 100-wide block whose top-left
    /// corner is at row 10, column 20 is called with 10, 20, 50, 100.
    /// </summary>
    [DllImport(dllName)]
    public static extern int bradadexCropPart(ref BradadexImageStruct imgSrc, int row, int col, int height, int width, ref BradadexImageStruct imgDst);

    [DllImport(dllName)]
    public static extern int bradadexCropDomain(ref BradadexImageStruct imgSrc, ref BradadexRegionStruct region, ref BradadexImageStruct imgDst);

    [DllImport(dllName)]
    public static extern int bradadexCropDomainEx(ref BradadexImageStruct imgSrc, ref BradadexImageStruct imgDst);

    [DllImport(dllName)]
    public static extern int bradadexAccessChannel(ref BradadexImageStruct imgSrc, ref BradadexImageStruct imgDst, int channel);

    [DllImport(dllName)]
    public static extern int bradadexConvertImageDataType(ref BradadexImageStruct imgSrc, ref BradadexImageStruct imgDst, int dataType);

    [DllImport(dllName)]
    public static extern int bradadexCopyImage(ref BradadexImageStruct imgSrc, ref BradadexImageStruct imgDst);

    [DllImport(dllName)]
    public static extern int bradadexGetGrayVal(ref BradadexImageStruct imgSrc, int row, int column, ref int grayval);

    /// <summary>
    /// row, column and grayval are address-sized values, not managed arrays, so the marshaler
    /// copies nothing behind them. Whatever they refer to must stay valid for the call.
    /// </summary>
    [DllImport(dllName)]
    public static extern int bradadexGetGrayValN(ref BradadexImageStruct imgSrc, nint row, nint column, int nPts, ref nint grayval);

    [DllImport(dllName)]
    public static extern int bradadexGenRGBImageInterleaved(ref BradadexImageStruct imgR, ref BradadexImageStruct imgG, ref BradadexImageStruct imgB, nint pixelPointer, int srcType,
        int srcDataType, int srcWidth, int srcHeight, int alignment, int dstDataType, int dstWidth, int dstHeight, int startRow, int startColumn, int bitsPerChannel,
        int bitShift);

    /// <summary>
    /// The pixel address comes back together with its data type and dimensions. All of them come
    /// from the same call and are needed together to read the buffer correctly.
    /// </summary>
    [DllImport(dllName)]
    public static extern int bradadexGetImagePointer1(ref BradadexImageStruct imgSrc, ref nint imgPointer, ref int dataType, ref int width,
        ref int height);

    [DllImport(dllName)]
    public static extern int bradadexGetImagePointer3(ref BradadexImageStruct imgSrc, ref nint imgPointerRed,
        ref nint imgPointerGreen, ref nint imgPointerBlue, ref int dataType, ref int width, ref int height);

    /// <param name="imgSrc">[in]8u 单通道图像。</param>
    /// <param name="absoluteHisto">[out]统计值数目（256 个）。默认 256，大小若是小于 256，后面系统有问题。</param>
    /// <param name="relativeHisto">[OUT]统计值 float 数值（256 个）。默认 256，大小若是小于 256，后面系统有问题。</param>
    [DllImport(dllName)]
    public static extern int bradadexGrayHisto(ref BradadexImageStruct imgSrc, [MarshalAs(UnmanagedType.LPArray, SizeConst = 256)] int[] absoluteHisto,
        [MarshalAs(UnmanagedType.LPArray, SizeConst = 256)] float[] relativeHisto);

    /// <summary>
    /// Mean and deviation come back as float through ref, so the caller's variables receive the
    /// results.
    /// </summary>
    [DllImport(dllName)]
    public static extern int bradadexIntensity(ref BradadexImageStruct imgSrc, ref float meanVal, ref float deviationVal);

    /// <summary>
    /// Internal, so it is reachable only from this assembly. minVal, maxVal and range come back as
    /// pointer-sized nint values, not int.
    /// </summary>
    [DllImport(dllName)]
    internal static extern int bradadexMinMaxGary(ref BradadexImageStruct imgSrc, int percent, ref nint minVal, ref nint maxVal, ref nint range);

    [DllImport(dllName)]
    public static extern int bradadexBgrToGray(ref BradadexImageStruct imgSrc, ref BradadexImageStruct imgDst);

    [DllImport(dllName)]
    public static extern int bradadexBgrToHsv(ref BradadexImageStruct imgSrc, ref BradadexImageStruct imgH, ref BradadexImageStruct imgS, ref BradadexImageStruct imgV);

    /// <summary>
    /// Takes the red, green and blue planes as separate images and writes three destination images.
    /// bradadexTransToRgb takes the same shape of arguments in the other direction.
    /// </summary>
    [DllImport(dllName)]
    public static extern int bradadexTransFromRgb(ref BradadexImageStruct imgR, ref BradadexImageStruct imgG, ref BradadexImageStruct imgB, ref BradadexImageStruct imgDst1, ref BradadexImageStruct imgDst2,
        ref BradadexImageStruct imgDst3, int colorSpace);

    [DllImport(dllName)]
    public static extern int bradadexTransToRgb(ref BradadexImageStruct imgSrc1, ref BradadexImageStruct imgSrc2, ref BradadexImageStruct imgSrc3, ref BradadexImageStruct imgR, ref BradadexImageStruct imgG,
        ref BradadexImageStruct imgB, int colorSpace);

    [DllImport(dllName)]
    public static extern int bradadexTestEqualImage(ref BradadexImageStruct imgSrc1, ref BradadexImageStruct imgSrc2, ref int isEqual);

    [DllImport(dllName)]
    public static extern int bradadexWriteImage(string fileName, ref BradadexImageStruct img);

    /// <summary>
    /// The table comes back as an opaque nint handle through ref. bradadexApplyColorTransLut then
    /// takes it by value, and bradadexClearColorTransLut is the only declared call that takes it
    /// back, so create must come first and clear last.
    /// </summary>
    [DllImport(dllName)]
    public static extern int bradadexCreateColorTransLut(int colorSpace, int transDirection, int numBits, ref nint colorTransLUTHandle);

    [DllImport(dllName)]
    public static extern int bradadexApplyColorTransLut(ref BradadexImageStruct imgSrc1, ref BradadexImageStruct imgSrc2, ref BradadexImageStruct imgSrc3, ref BradadexImageStruct imgDst1, ref BradadexImageStruct imgDst2,
        ref BradadexImageStruct imgDst3, nint colorTransLUTHandle);

    /// <summary>
    /// The handle goes by ref here, unlike in bradadexApplyColorTransLut, so the native side can
    /// write back to the caller's handle variable.
    /// </summary>
    [DllImport(dllName)]
    public static extern int bradadexClearColorTransLut(ref nint colorTransLUTHandle);

    [DllImport(dllName)]
    public static extern int bradadexCreateImageEx(ref BradadexImageStruct img, int height, int width, int imgDataType, int imgChannel, int pixelFormat);

    /// <param name="imgSrc">[in]必须是 8u_C1。</param>
    /// <param name="roi">[in]图像有效范围。</param>
    /// <param name="score">[out]得分越大越清晰。</param>
    [DllImport(dllName)]
    public static extern int bradadexSharpnessRect(ref BradadexImageStruct imgSrc, ref BradadexRect roi, ref double score);

    /// <summary>
    /// Only this import names Cdecl; the rest use the DllImport default convention. The difference
    /// matters only on 32-bit x86, since 64-bit platforms use a single convention.
    /// </summary>
    [DllImport(dllName, CallingConvention = CallingConvention.Cdecl)]
    public static extern int bradadexClearAllWindow();

    /// <summary>
    /// The baseline comes back as a pointer-sized nint, while the size is written into the caller's
    /// BradadexSize through ref.
    /// </summary>
    [DllImport(dllName)]
    public static extern int bradadexGetTextRectSize(string text, int fontFace, double fontScale, int thickness, ref nint _baseLine, ref BradadexSize size);

    [DllImport(dllName)]
    public static extern int bradadexDrawArrow(ref BradadexImageStruct imgSrc, ref BradadexPoint pt1, ref BradadexPoint pt2, BradadexColor color, int thickness, int lineType,
        int shift, double tipLength);

    /// <param name="errCode">[in]错误码。</param>
    /// <param name="errInfo">[out]反馈错误码信息。</param>
    [DllImport(dllName)]
    public static extern int bradadexGetErrorInfo(int errCode, ref nint errInfo);

    [DllImport(dllName)]
    public static extern int bradadexCountChannels(ref BradadexImageStruct imgSrc, ref int channels);

    /// <param name="milliSeconds">[OUT]从系统启动以秒为单位计算的时间（精度为微秒）。</param>
    [DllImport(dllName)]
    public static extern int bradadexCountSeconds(ref double milliSeconds);

    /// <summary>
    /// flag is out, so the marshaler does not pass the caller's value in; only the native write
    /// counts.
    /// </summary>
    [DllImport(dllName)]
    public static extern int bradadexJudgeImageInfo(ref BradadexImageStruct imgSrc, out int flag, int domain, int type, int pixelFormat);

    [DllImport(dllName)]
    public static extern int bradadexGetImageTypeInternal(ref BradadexImageStruct imgSrc, out int type);

    /// <param name="imgSrc">[in]原图像。</param>
    /// <param name="imgDst">[out]目标图像。</param>
    /// <param name="pixelFormat">[in]目标图像像素格式。</param>
    [DllImport(dllName)]
    public static extern int bradadexConvertImagePixelFormat(ref BradadexImageStruct imgSrc, ref BradadexImageStruct imgDst, int pixelFormat);

    [DllImport(dllName)]
    public static extern int bradadexGetImagePixelFormat(ref BradadexImageStruct imgSrc, out int pixelFormat);

    /// <summary>
    /// The matching getter, mvsGetSystem, is imported from MvsSupport64 rather than from this
    /// library.
    /// </summary>
    [DllImport(dllName)]
    public static extern int bradadexSetSystem(int sysFeature, int sysParam);

    [DllImport(dllName1)]
    public static extern int mvsGetSystem(int sysFeature, out int sysParam);

    [DllImport(dllName)]
    public static extern int bradadexCoverImageInternal(ref BradadexImageStruct imgSrc, ref BradadexImageStruct imgSrc2, ref BradadexImageStruct imgDst);
}
