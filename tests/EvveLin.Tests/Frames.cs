using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BraveTro;

namespace EvveLin.Tests
{
    static unsafe class Frames
    {
        public const int W = 16, H = 12, N = W * H;

        /// <summary>
        /// A simplified Z map as the camera sends it with its RGB image (Z plane, then R, G, B
        /// planes): left half red (220, 0, 10), right half green (0, 200, 10).
        /// </summary>
        public static UnmanagedDataFrameUndefinedStruct ZMapWithRgb()
        {
            var frame = new UnmanagedDataFrameUndefinedStruct();
            frame.FrameInfo.DataInfo.DataFormat = DataFormatType.FixZMapSimple;
            frame.FrameInfo.DataInfo.XPixResolution = W;
            frame.FrameInfo.DataInfo.YPixResolution = H;
            frame.FrameInfo.PostProcessSettings.PointScaleSetting.ZIncrement = 0.001f;
            frame.FrameInfo.ExternalExposureSettings.ExternalExposureEnable = 2; // RGB image present
            frame.Data = (byte*)Marshal.AllocHGlobal(N * 5);
            byte* rgb = frame.Data + 2 * N;
            for (int i = 0; i < N; i++)
            {
                bool green = i % W >= W / 2;
                ((ushort*)frame.Data)[i] = (ushort)(1000 + i);
                rgb[i] = (byte)(green ? 0 : 220);
                rgb[i + N] = (byte)(green ? 200 : 0);
                rgb[i + 2 * N] = 10;
            }
            return frame;
        }

        public static void Free(UnmanagedDataFrameUndefinedStruct frame) => Marshal.FreeHGlobal((IntPtr)frame.Data);

        public static IEnumerable<Control> All(Control c) =>
            c.Controls.Cast<Control>().SelectMany(k => new[] { k }.Concat(All(k)));

        public static T Find<T>(Control c, string name) where T : Control => (T)c.Controls.Find(name, true)[0];
    }
}
