using System;
using System.Linq;
using System.Drawing;

namespace BraveTro
{
    /// <summary>
    /// Holds a 2D-mode frame whose Data block stores DataNumber gray images one after another.
    /// </summary>
    public unsafe struct UnmanagedDataFrame2DStruct
    {
        /// <summary>
        /// Package head, see definition for more detail
        /// </summary>
        public HeadPackStructType FrameInfo;
        /// <summary>
        /// Data body pointer
        /// </summary>
        public byte* Data;
        /// <summary>
        /// Only 2D scan mode. Get a gray scaled bitmap, each pic per call
        /// </summary>
        /// <param name="PicIndex">Index of pictures, start from 0</param>
        /// <returns></returns>
        public Bitmap GetGrayBitmap(byte PicIndex = 0)
        {
            // DataNumber must be at least 1. If it were 0, the subtraction would give -1 and every
            // index would be rejected.
            if (PicIndex > FrameInfo.DataInfo.DataNumber - 1)
                throw new ArgumentOutOfRangeException("Picture index out of range");
            return(Utils.ConvertGrayByteArrayToGrayBitmap(Data,
                (uint)FrameInfo.DataInfo.XPixResolution, (uint)FrameInfo.DataInfo.YPixResolution, PicIndex));
        }
        /// <summary>
        /// For 2D scan, this returns the intelegent exposuring prediction image. It may not be valid if dynamic image merging
        /// is set off.
        /// </summary>
        /// <returns></returns>
        public Bitmap GetExposurePredictionBitmap()
        {
            return (Utils.GetExposurePredictionBitmap(FrameInfo, Data));
        }
        /// <summary>
        /// Save current data frame into a *.data file. It can be reloaded by this software in the future.
        /// Managed data will work as well, check ManagedDataFrame2DStruct.SaveDataFrame.
        /// </summary>
        /// <param name="FileName"></param>
        /// <returns></returns>
        public bool SaveDataFrame(string FileName)
        {
            // The depth limits are passed as 0 because they apply to float scans only.
            return (Utils.InternalSaveDataFrame(FrameInfo, Data, FileName, 0.0f, 0.0f));
        }
    }
}
