using System.Runtime.InteropServices;

using BelreTra.Common.Params;

namespace BelreTra.OCR.Params
{
    /// <summary>
    /// Managed counterpart of the native debug output; imgBin owns its pixel data after
    /// bradadexOCRGetDebug fills it.
    /// </summary>
    public class BradadexOCRDebugParamEx
    {

        //图像输入
        public BelreTra.Common.Params.BradadexImage imgBin;

        //保留参数
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 31)]
        public int[] reserved;
    }




}
