using BelreTra.Common;
using BelreTra.Common.Params;

namespace BelreTra.Recognition.BarCode.Params
{
    /// <summary>
    /// 各种一维码解码器类型
    /// </summary>
    internal class EBarCodeTypes
    {
    }
}
