/*
 * Holds one camera's description as filled in by the native SDK; the two pointer fields refer to
 * ANSI strings that SerialNum and ProductType convert to managed strings on every read.
 */
#region

using System;
using System.Runtime.InteropServices;

#endregion

namespace DALMELIO.WonsorSL
{
    //初始化传出相机信息结构体
    public struct WSCAMInformation
    {
        public int sensorWidth;
        public int sensorHeight;
        public nint serialNum;
        public nint productType;
        public int MinHeight;
        public int MaxHeight;

        public string SerialNum
        {
            get { return Marshal.PtrToStringAnsi(serialNum); }
        }

        public string ProductType
        {
            get { return Marshal.PtrToStringAnsi(productType); }
        }
    };
}
