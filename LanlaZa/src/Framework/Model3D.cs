/*
 * Wraps one captured 3D frame. SetFrame stores the frame, copies its point array, pixel
 * resolutions, device maxima and debug temperatures into read-only properties, and marks the model
 * valid. The bitmap methods and BinningState read the stored frame directly and return null or
 * Unknown while it has no data. AllocateData builds an empty frame shaped like another model's
 * frame and passes it through the same SetFrame path.
 */
using System.Linq.Expressions;
using BraveTro;
using System.Drawing;

namespace LanlaZa.Framework
{
    public class Model3D : DataBase
    {
        /// <summary>
        /// Only SetFrame and AllocateData assign this field, and every property below with a
        /// private setter is filled from it in SetFrame.
        /// </summary>
        private ManagedDataFrameFloat3DStruct mFrame;
        public DataPointFloat3DStruct[] Data
        {
            get;
            private set;
        }
        public int XResolution
        {
            get;
            private set;
        }
        public int YResolution
        {
            get;
            private set;
        }
        public float XMax
        {
            get;
            private set;
        }
        public float YMax
        {
            get;
            private set;
        }
        public float ZMax
        {
            get;
            private set;
        }

        public TemperatureFeedbackStructType TempCore
        {
            get;
            private set;
        }

        public TemperatureFeedbackStructType Temp0
        {
            get;
            private set;
        }

        public BinningStateEnum BinningState
        {
            get
            {
                if (mFrame.Data == null)
                {
                    return BinningStateEnum.Unknown;
                }

                // A BasicSetings.BinningState of 0 maps to Off, and any other value maps to
                // Binning2x2.
                return mFrame.FrameInfo.BasicSetings.BinningState == 0 ?
                    BinningStateEnum.Off : BinningStateEnum.Binning2x2;
            }
        }

        public bool IsCrossSection { get; set; }

        public Bitmap GetColorDepthBitmap(float Max, float Min)
        {
            if (mFrame.Data == null)
            {
                return null;
            }
            return mFrame.GetColorDepthBitmap(Max, Min);
        }

        public Bitmap GetGrayBitmap()
        {
            if (mFrame.Data == null)
            {
                return null;
            }
            return mFrame.GetGrayBitmap();
        }

        public void SetFrame(ManagedDataFrameFloat3DStruct frame)
        {
            mFrame = frame;
            Data = frame.Data;
            XResolution = frame.FrameInfo.DataInfo.XPixResolution;
            YResolution = frame.FrameInfo.DataInfo.YPixResolution;
            XMax = frame.FrameInfo.DeviceInfo.XMax;
            YMax = frame.FrameInfo.DeviceInfo.YMax;
            ZMax = frame.FrameInfo.DeviceInfo.ZMax;
            // Valid becomes true whether or not the frame carries data; BinningState and the
            // bitmap methods still test Data separately.
            Valid = true;
            TempCore = frame.FrameInfo.DebugInfo.TempCore;
            Temp0 = frame.FrameInfo.DebugInfo.Temp0;
        }

        /// <summary>
        /// 模拟3D图,使改模拟3D图的内存结构与参考3D图相同
        /// </summary>
        /// <param name="reference"></param>
        public void AllocateData(Model3D reference)
        {
            mFrame = new ManagedDataFrameFloat3DStruct();
            // The new point array matches the reference's length but holds only default points.
            // reference.Data must be set, since its Length is read here.
            mFrame.Data = new DataPointFloat3DStruct[reference.Data.Length];
            // Taking the reference's FrameInfo makes SetFrame pick up the same resolutions,
            // maxima, temperatures and binning state as the reference.
            mFrame.FrameInfo = reference.mFrame.FrameInfo;
            SetFrame(mFrame);
        }

        public static Model3D CreateInstance(bool enableKey)
        {
            Model3D ret = new Model3D();
            ret.IsCrossSection = false;
            if (enableKey)
            {
                ret.EnableKey();
            }
            return ret;
        }
    }
}
