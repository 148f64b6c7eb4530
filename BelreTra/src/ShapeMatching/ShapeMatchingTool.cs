/*
 * Keeps one native align handle in _handle, which the constructor fills, and forwards each
 * operation to ShapeMatchingApi with it. Each wrapper method starts from BRADADEX_SYS_OK and
 * replaces that with the native return code through CheckResult, so errors are reported as values
 * rather than exceptions. Methods that take BradadexImage values convert them to
 * BradadexImageStruct before the call and pass each struct back to Update afterwards. The
 * constructor reports the create status through its ref parameter.
 */
using BelreTra.Common;
using BelreTra.Common.Params;
using BelreTra.ShapeMatching.Params;
using System;

namespace BelreTra.ShapeMatching
{
    /// <summary>
    /// Owns one native align instance, created in the constructor. After bradadexAlignRelease the handle
    /// must not be used again.
    /// </summary>
    internal class ShapeMatchingTool
    {
        /// <summary>
        /// Zero until the constructor's create call writes it by reference; create and release are
        /// the only calls that receive it by reference.
        /// </summary>
        IntPtr _handle;

        public ShapeMatchingTool(ref BradadexAlignChannelParam param, ref ErrorInfoEnum result)
        {
            _handle = IntPtr.Zero;
            // The constructor never throws on a failed create; the status reaches the caller only
            // through result, and later calls go out with whatever handle create left.
            int res = ShapeMatchingApi.bradadexAlignCreate(ref _handle, ref param);
            result = CheckResult(result, res);
        }
        /// <summary>
        /// The incoming value is overwritten by the native code cast to ErrorInfoEnum; an enum cast
        /// does not validate, so a code with no named member comes back as that raw number, for
        /// example a return of 999 gives (ErrorInfoEnum)999.
        /// </summary>
        private ErrorInfoEnum CheckResult(ErrorInfoEnum result, int code)
        {
            try
            {
                result = (ErrorInfoEnum)code;
            }
            catch (Exception)
            {
            }
            return result;
        }
        public ErrorInfoEnum bradadexAlignSetConfig(ref BradadexAlignConfigParam param)
        {
            ErrorInfoEnum result = ErrorInfoEnum.BRADADEX_SYS_OK;
            int res = ShapeMatchingApi.bradadexAlignSetConfig(_handle, ref param);
            result = CheckResult(result, res);
            return result;
        }
        public ErrorInfoEnum bradadexAlignGetConfig(ref BradadexAlignConfigParam param)
        {
            ErrorInfoEnum result = ErrorInfoEnum.BRADADEX_SYS_OK;
            int res = ShapeMatchingApi.bradadexAlignGetConfig(_handle, ref param);
            result = CheckResult(result, res);
            return result;
        }
        public ErrorInfoEnum bradadexAlignProcess(ref BradadexAlignProcessParam param, ref BradadexAlignProcessResult result)
        {
            ErrorInfoEnum errorInfoEnum = ErrorInfoEnum.BRADADEX_SYS_OK;
            int res = ShapeMatchingApi.bradadexAlignProcess(_handle, ref param, ref result);
            errorInfoEnum = CheckResult(errorInfoEnum, res);
            return errorInfoEnum;
        }
        public ErrorInfoEnum bradadexAlignGetVersion(ref string version)
        {
            ErrorInfoEnum errorInfoEnum = ErrorInfoEnum.BRADADEX_SYS_OK;
            // Goes straight to the library without the handle, so it works before or after
            // release.
            // The library writes a pointer to its own version string, which is copied here.
            IntPtr ptr = IntPtr.Zero;
            int res = ShapeMatchingApi.bradadexAlignGetVersion(ref ptr);
            // PtrToStringAnsi reads up to the first zero byte, and if the library left ptr as
            // IntPtr.Zero the version becomes null; the conversion happens before the status is
            // checked.
            version = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(ptr);
            errorInfoEnum = CheckResult(errorInfoEnum, res);
            return errorInfoEnum;
        }
        public ErrorInfoEnum bradadexAlignRelease()
        {
            ErrorInfoEnum errorInfo = ErrorInfoEnum.BRADADEX_SYS_OK;
            // _handle goes by reference so the library receives the field itself, and the object
            // keeps whatever value the library leaves there.
            int result = ShapeMatchingApi.bradadexAlignRelease(ref _handle);
            errorInfo = CheckResult(errorInfo, result);
            return errorInfo;
        }
        public ErrorInfoEnum bradadexReadPatternParam(string filePath)
        {
            ErrorInfoEnum result = ErrorInfoEnum.BRADADEX_SYS_OK;
            // filePath is marshaled as an ANSI string by DllImport's default, so characters
            // outside the system code page may not survive the conversion.
            int res = ShapeMatchingApi.bradadexReadPatternParam(_handle, filePath);
            result = CheckResult(result, res);
            return result;
        }
        public ErrorInfoEnum bradadexWritePatternParam(string filePath)
        {
            ErrorInfoEnum result = ErrorInfoEnum.BRADADEX_SYS_OK;
            int res = ShapeMatchingApi.bradadexWritePatternParam(_handle, filePath);
            result = CheckResult(result, res);
            return result;
        }
        public ErrorInfoEnum bradadexGetTrainingThresh(ref BradadexImage image, BradadexImage mask, BradadexRect roi, ref int edgeThresh, ref int compThresh)
        {
            ErrorInfoEnum result = ErrorInfoEnum.BRADADEX_SYS_OK;
            // The images go in as structs built from the managed objects, and after the call both
            // are handed back to Update, even when the call failed.
            BradadexImageStruct _image = image.GetImageStruct();
            BradadexImageStruct _mask = mask.GetImageStruct();
            int res = ShapeMatchingApi.bradadexGetTrainingThresh(_handle, ref _image, ref _mask, roi, ref edgeThresh, ref compThresh);
            image.Update(_image);
            mask.Update(_mask);
            result = CheckResult(result, res);
            return result;
        }
        public ErrorInfoEnum bradadexGetPatternTrainingEdge(ref BradadexImage image, ref BradadexImage mask, BradadexRect roi, ref BradadexAlignPatternEdge edge)
        {
            ErrorInfoEnum result = ErrorInfoEnum.BRADADEX_SYS_OK;
            BradadexImageStruct _image = image.GetImageStruct();
            BradadexImageStruct _mask = mask.GetImageStruct();
            // The trailing 0 is the subpixel argument of the native call, fixed here so callers
            // cannot change it.
            int res = ShapeMatchingApi.bradadexGetPatternTrainingEdge(_handle, ref _image, ref _mask, roi, ref edge, 0);
            image.Update(_image);
            mask.Update(_mask);
            result = CheckResult(result, res);
            return result;
        }
        public ErrorInfoEnum bradadexGetPatternModelEdge(ref BradadexAlignPatternEdge edge)
        {
            ErrorInfoEnum result = ErrorInfoEnum.BRADADEX_SYS_OK;
            int res = ShapeMatchingApi.bradadexGetPatternModelEdge(_handle, ref edge);
            result = CheckResult(result, res);
            return result;
        }
        /// <summary>
        /// drawImage is the image the native call draws into; the source image and mask are
        /// converted and handed back to Update in the same way.
        /// </summary>
        public ErrorInfoEnum bradadexDrawTrainingEdge(BradadexImage image, BradadexImage mask, BradadexRect roi, ref BradadexImage drawImage)
        {
            ErrorInfoEnum result = ErrorInfoEnum.BRADADEX_SYS_OK;
            BradadexImageStruct _image = image.GetImageStruct();
            BradadexImageStruct _mask = mask.GetImageStruct();
            BradadexImageStruct _drawImage = drawImage.GetImageStruct();
            int res = ShapeMatchingApi.bradadexDrawTrainingEdge(_handle, ref _image, ref _mask, roi, ref _drawImage);
            image.Update(_image);
            mask.Update(_mask);
            drawImage.Update(_drawImage);
            result = CheckResult(result, res);
            return result;
        }
        public ErrorInfoEnum bradadexDrawShapeModel(ref BradadexImage drawImage)
        {
            ErrorInfoEnum result = ErrorInfoEnum.BRADADEX_SYS_OK;
            BradadexImageStruct _drawImage = drawImage.GetImageStruct();
            int res = ShapeMatchingApi.bradadexDrawShapeModel(_handle, ref _drawImage);
            drawImage.Update(_drawImage);
            result = CheckResult(result, res);
            return result;
        }
        public ErrorInfoEnum bradadexGetPatternMatchingEdge(ref BradadexAlignPatternEdge edge)
        {
            ErrorInfoEnum result = ErrorInfoEnum.BRADADEX_SYS_OK;
            int res = ShapeMatchingApi.bradadexGetPatternMatchingEdge(_handle, ref edge);
            result = CheckResult(result, res);
            return result;
        }
    }
}
