/*
 * Groups the settings for image binarization and small-region clearing into nested structs, each
 * with a Default instance. BlobParameterSharp combines one ImageBinaryParamater with one
 * ClearOperationParameter. ImageBinaryParamater carries a parameter struct for every binary
 * method, and binaryMethod names the selected method. Because these are structs, each read of
 * Default returns a copy, so callers can change their copy without altering the shared default.
 */
using System;
using System.Runtime.InteropServices;

namespace DALMELIO.Data.Model.TwoDimension
{
    public struct HardFixedParameter
    {
        /// <summary>
        /// A byte, so the threshold can only be 0 to 255; the default of 128 sits at the midpoint.
        /// </summary>
        public byte threshold;
        public static HardFixedParameter Default { get; } = new HardFixedParameter
        {
            threshold = 128, //单阈值 
        };
    }
    
    public struct HardRelativeParameter
    {
        public int lowTailPercent;          // 低端截取比例
        public int highTailPercent;         // 高端截取比例
        public int thresholdPercent;            // 阈值比例
        /// <summary>
        /// Only thresholdPercent is set; both tail percentages keep their zero value.
        /// </summary>
        public static HardRelativeParameter Default { get; } = new HardRelativeParameter
        {
            thresholdPercent = 50, //阈值比例 50
        };
    }

    public struct SoftFixedParameter
    {
        public byte lowThreshold;
        public byte highThreshold;
        /// <summary>
        /// A byte caps steps at 255, and the default of 254 is one below that cap.
        /// </summary>
        public byte steps;
        public static SoftFixedParameter Default { get; } = new SoftFixedParameter
        {
            lowThreshold = 100, //低阈值(左极限)
            highThreshold = 128, //高阈值(右极限)
            steps = 254,    //阶梯数
        };
    }

    public struct SoftRelativeParameter
    {
        public int lowTailPercent;
        public int highTailPercent;
        public int lowThresholdPercent;
        public int highThresholdPercent;
        public byte steps;
        /// <summary>
        /// The default window spans 40 to 60 percent, with no tails cut off at either end.
        /// </summary>
        public static SoftRelativeParameter Default { get; } = new SoftRelativeParameter
        {
            lowTailPercent = 0, //低端截取占比
            highTailPercent = 0, //高端截取占比
            lowThresholdPercent = 40, //低阈值占比
            highThresholdPercent = 60, //高阈值占比
            steps = 254,    //阶梯数
        };
    }
    public struct ImageBinaryParamater
    {
        public BlobType blobType;
        public ImageBinaryMethod binaryMethod;
        [MarshalAs(UnmanagedType.I1)]
        public bool whiteObject;
        public HardFixedParameter hardFixedParam;
        public HardRelativeParameter hardRelativeParam;
        public HardDynamicParameter hardDynamicParam;
        public SoftFixedParameter softFixedParam;
        public SoftRelativeParameter softRelativeParam;
        /// <summary>
        /// hardDynamicParam is not assigned here, so it stays zero-initialised, while the other
        /// four method structs take their own Default values.
        /// </summary>
        public static ImageBinaryParamater Default { get; } = new ImageBinaryParamater
        {
            blobType = BlobType.ObjectAndBackground,
            binaryMethod = ImageBinaryMethod.HardFixed,
            whiteObject = false,
            hardFixedParam = HardFixedParameter.Default,
            hardRelativeParam = HardRelativeParameter.Default,
            softFixedParam = SoftFixedParameter.Default,
            softRelativeParam = SoftRelativeParameter.Default
        };

    }

    public struct ClearOperationParameter
    {
        public ClearOperation clearOperation;       //滤波的处理
        public Single minAreaThreshold;
        
        /// <summary>
        /// minAreaThreshold is a Single, so fractional areas are allowed; the default is 50 with
        /// Pruning as the operation.
        /// </summary>
        public static ClearOperationParameter Default { get; } = new ClearOperationParameter
        {
            clearOperation = ClearOperation.Pruning,
            minAreaThreshold = 50
        };
    }

    public struct BlobParameterSharp
    {
        public ImageBinaryParamater imgBinaryParam;
        public ClearOperationParameter clearOperationParam;
        public static BlobParameterSharp Default { get; } = new BlobParameterSharp
        {
            imgBinaryParam = ImageBinaryParamater.Default,
            clearOperationParam = ClearOperationParameter.Default,
        };
    }

}
