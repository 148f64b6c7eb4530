using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
namespace DVPCameraType
{
    /// <summary>
    /// 选择项描述
    /// </summary>
    [Description("选择项描述")]
    public struct dvpEnumDescr
    {
        /// <summary>
        /// 枚举对应值
        /// </summary>
        [Description("枚举对应值")]
        public Int32 iEnumValue;
        /// <summary>
        /// 枚举对应名
        /// </summary>
        [Description("枚举对应名")]
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public String szEnumName;
    }
}
