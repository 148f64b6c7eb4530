/*
 * Adapts one structured-light 3D camera to the generic Camera3DVisitor. Range, get and set
 * requests for the camera-specific parameters are answered against the connected WonsorSL3DDevice,
 * and every other parameter falls through to the base class. Each handled case first checks
 * IsConnected and that the current device casts to WonsorSL3DDevice, and reports
 * ERR_DEVICE_DISCONECT otherwise. Driver detection and camera enumeration go to WonsorSL3DHelper,
 * and device creation goes to the device constructor. The file also declares sequential-layout
 * structs that mirror native memory blocks, plus two enums carrying translation keys, one of which
 * drives the exposure-count mapping.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Utilities;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device.Camera3D;

namespace DALMELIO.WonsorSL
{
    /// <summary>
    /// Fields are laid out in declaration order, so order and types must match the native block
    /// this maps onto. On a 64-bit process height_ ends at offset 20 and four padding bytes push
    /// depthImageData_ to 24. The last pointer ends at 56, and validPointsNum_ is padded out to a
    /// total size of 64.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct WS3DGridData
    {
        public float dx_;          //原点水平坐标
        public float dy_;          //原点垂直坐标
        public float dz_;          //原点深度坐标
        public int width_;         //水平方向宽度
        public int height_;        //垂直方向高度
        /// <summary>
        /// The IntPtr fields hold addresses only; reading the pixels means copying from that memory
        /// while it is still owned and kept alive by its producer.
        /// </summary>
        public IntPtr depthImageData_;  //内存管理交给SDK内部
        public IntPtr depthImage_;  //保存高度信息图像，无需外部释放
        public IntPtr textureData_; //保存纹理信息图像，无需外部释放
        public IntPtr maskflag_;    //标记栅格是否有效,为1：格子数据丢失，为0：格子数据正常
        public int validPointsNum_;//有效的点数,整个测高信息中的总体的点数
    }

    /// <summary>
    /// The byte length of data_ is not stored. It has to be derived from width_, height_ and
    /// channel_ together with the element size the producer writes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct WS3DImageData
    {
        public int channel_;        //通道数
        public int width_;          //图像宽度
        public int height_;         //图像高度
        public IntPtr data_;        //图像数据地址，内存管理交给SDK内部
    };

    // 3D-MetaData
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct WS3DMetaData
    {
        /// <summary>
        /// This struct follows the same sequential-layout rule. On 64-bit, imgW_ and imgH_ fill
        /// offsets 0 to 7, so x_ starts at 8 with no padding, and each pointer takes 8 bytes up to
        /// maskflag_ at 80. validPointsNum_ at 88 is then padded to put realTimeParam_ at 96, for a
        /// total of 104 bytes. On 32-bit every field is 4 bytes, for a total of 56.
        /// </summary>
        public int imgW_;			//图像宽度
        public int imgH_;			//图像高度
        public IntPtr x_;			//x内存缓冲区指针
        public IntPtr y_;			//y内存缓冲区指针
        public IntPtr z_;			//z内存缓冲区指针
        public IntPtr nx_;			//x方向的法向量，不参与验板
        public IntPtr ny_;			//y方向的法向量，不参与验板
        public IntPtr nz_;			//z方向的法向量，不参与验板
        public IntPtr textureData_; //纹理数据指针
        public IntPtr depthImageData_;//深度图数据（电路图）
        public IntPtr previewImgData_;//预览图数据
        public IntPtr maskflag_;	//水平标记值
        public int validPointsNum_; //有效点数
        public IntPtr realTimeParam_;//实时参数

    }

    /// <summary>
    /// The four ints fill offsets 0 to 15, so gain starts at 16 on its 8-byte boundary and the
    /// struct is 24 bytes. Changing any field to another type shifts gain and corrupts the read.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct WSCamPara
    {
        public int exposureNum; //输出曝光段数
        public int exposureTime; //曝光时间1，单位us 
        public int exposureTime2; //曝光时间2，单位us 
        public int exposureTime3; //曝光时间3，单位us 
        public double gain; //可见光增益1
    }

    /// <summary>
    /// Holds no state of its own. Every parameter is read or written through _3DDevice, the device
    /// held by the base class, and each switch routes unknown parameters back to the base
    /// implementation.
    /// </summary>
    internal class WonsorSL3DVisitor : Camera3DVisitor
    {
        #region 属性

        /// <summary>
        /// Because this uses as, a null or differently typed _device gives null rather than an
        /// exception, and every handled case then reports a disconnect.
        /// </summary>
        private WonsorSL3DDevice _3DDevice => _device as WonsorSL3DDevice;

        #endregion

        #region 构造函数

        /// <summary>
        /// Only passes the camera to the base constructor; this class has no fields of its own to
        /// initialise.
        /// </summary>
        public WonsorSL3DVisitor(WonsorSLCamera3D camera3DWorsonSL) : base(camera3DWorsonSL)
        {
        }

        #endregion

        /// <summary>
        /// Supplies ranges for the three exposure slots and the two height limits only. The
        /// exposure ranges share a fixed lower bound of 100 and take their upper bound from
        /// Exposure_MaxValue. Both height parameters get the same span, from MinHeight_MinValue to
        /// MaxHeight_MaxValue, so the range alone does not keep MinHeight below MaxHeight.
        /// </summary>
        protected override ParamResultEnum OnGetParamRange(DeviceParameterEnum paramName, out ParameterRange parameterRange)
        {
            // Starts at the enum's zero value, which is what a handled case returns when the
            // device is connected.
            ParamResultEnum paramResult = 0;
            parameterRange = null;
            // Set only in the default branch. It marks a parameter that this class does not
            // answer, so the base must.
            bool bIsExecuted = false;
            switch (paramName)
            {
                case DeviceParameterEnum.Camera3DExposure3D1:
                case DeviceParameterEnum.Camera3DExposure3D2:
                case DeviceParameterEnum.Camera3DExposure3D3:
                    if (IsConnected && _3DDevice != null)
                    {
                        parameterRange = new ParameterRange() { Min = 100, Max = _3DDevice.Exposure_MaxValue };
                    }
                    else
                    {
                        // parameterRange stays null on this path, so callers must check the result
                        // code before using the range.
                        paramResult = ParamResultEnum.ERR_DEVICE_DISCONECT;
                    }

                    break;
                case DeviceParameterEnum.Camera3DMaxHeight:
                case DeviceParameterEnum.Camera3DMinHeight:
                    if (IsConnected && _3DDevice != null)
                    {
                        parameterRange = new ParameterRange()
                            { Min = _3DDevice.MinHeight_MinValue, Max = _3DDevice.MaxHeight_MaxValue };
                    }
                    else
                    {
                        paramResult = ParamResultEnum.ERR_DEVICE_DISCONECT;
                    }

                    break;
                default:
                    bIsExecuted = true;
                    break;
            }

            // The base call assigns its own range through the out parameter, replacing the null
            // given above.
            if (bIsExecuted)
                return base.OnGetParamRange(paramName, out parameterRange);

            return paramResult;
        }

        /// <summary>
        /// Each handled parameter is read straight from a device property and boxed in paramValue
        /// as that property's own type, so callers must unbox with that exact type. The exposure
        /// count is the only value that is converted, from the device's one-based count to the
        /// zero-based enum.
        /// </summary>
        protected override ParamResultEnum OnGetParamValue(DeviceParameterEnum paramName, object param, out object paramValue)
        {
            paramValue = null;
            bool bIsExecuted = false;
            ParamResultEnum paramResult = 0;
            switch (paramName)
            {
                // The setter unboxes this value as double, so a round trip works only when the
                // caller passes back a boxed double.
                case DeviceParameterEnum.Camera3DGain3D3D1:
                    if (IsConnected && _3DDevice != null)
                    {
                        paramValue = _3DDevice.Gain3D;
                    }
                    else
                    {
                        paramResult = ParamResultEnum.ERR_DEVICE_DISCONECT;
                    }

                    break;

                // For example, a device ExposureNum of 3 gives Third. A count of 0 or above 3
                // casts to an enum value with no named member, because enum casts do no range
                // check.
                case DeviceParameterEnum.Camera3DExposureNumber:
                    if (IsConnected && _3DDevice != null)
                    {
                        // The device count is one based, so one is subtracted to get the zero
                        // based enum member, mirroring the +1 in the setter.
                        paramValue = (WonsorSL3DExposureNumber)(_3DDevice.ExposureNum - 1);
                    }
                    else
                    {
                        paramResult = ParamResultEnum.ERR_DEVICE_DISCONECT;
                    }

                    break;

                // The three exposure getters return the stored values as they are; only the
                // setters also accept a double.
                case DeviceParameterEnum.Camera3DExposure3D1:
                    if (IsConnected && _3DDevice != null)
                    {
                        paramValue = _3DDevice.Exposure3D_1st;
                    }
                    else
                    {
                        paramResult = ParamResultEnum.ERR_DEVICE_DISCONECT;
                    }

                    break;

                case DeviceParameterEnum.Camera3DExposure3D2:
                    if (IsConnected && _3DDevice != null)
                    {
                        paramValue = _3DDevice.Exposure3D_2nd;
                    }
                    else
                    {
                        paramResult = ParamResultEnum.ERR_DEVICE_DISCONECT;
                    }

                    break;

                case DeviceParameterEnum.Camera3DExposure3D3:
                    if (IsConnected && _3DDevice != null)
                    {
                        paramValue = _3DDevice.Exposure3D_3rd;
                    }
                    else
                    {
                        paramResult = ParamResultEnum.ERR_DEVICE_DISCONECT;
                    }

                    break;

                case DeviceParameterEnum.Camera3DNoiseRadius:
                    if (IsConnected && _3DDevice != null)
                    {
                        paramValue = _3DDevice.NoiseRadius;
                    }
                    else
                    {
                        paramResult = ParamResultEnum.ERR_DEVICE_DISCONECT;
                    }

                    break;

                case DeviceParameterEnum.Camera3DDenoisePixel:
                    if (IsConnected && _3DDevice != null)
                    {
                        paramValue = _3DDevice.DenoisePixel;
                    }
                    else
                    {
                        paramResult = ParamResultEnum.ERR_DEVICE_DISCONECT;
                    }

                    break;

                case DeviceParameterEnum.Camera3DDenoiseAverage:
                    if (IsConnected && _3DDevice != null)
                    {
                        paramValue = _3DDevice.DenoiseAverage;
                    }
                    else
                    {
                        paramResult = ParamResultEnum.ERR_DEVICE_DISCONECT;
                    }

                    break;

                case DeviceParameterEnum.Camera3DDenoiseVariance:
                    if (IsConnected && _3DDevice != null)
                    {
                        paramValue = _3DDevice.DenoiseVariance;
                    }
                    else
                    {
                        paramResult = ParamResultEnum.ERR_DEVICE_DISCONECT;
                    }

                    break;

                case DeviceParameterEnum.Camera3DSmoothParam:
                    if (IsConnected && _3DDevice != null)
                    {
                        paramValue = _3DDevice.SmoothParam;
                    }
                    else
                    {
                        paramResult = ParamResultEnum.ERR_DEVICE_DISCONECT;
                    }

                    break;


                // Max and min heights are read independently, and nothing here checks their
                // relative order.
                case DeviceParameterEnum.Camera3DMaxHeight:
                    if (IsConnected && _3DDevice != null)
                    {
                        paramValue = _3DDevice.MaxHeight;
                    }
                    else
                    {
                        paramResult = ParamResultEnum.ERR_DEVICE_DISCONECT;
                    }

                    break;

                case DeviceParameterEnum.Camera3DMinHeight:
                    if (IsConnected && _3DDevice != null)
                    {
                        paramValue = _3DDevice.MinHeight;
                    }
                    else
                    {
                        paramResult = ParamResultEnum.ERR_DEVICE_DISCONECT;
                    }

                    break;

                case DeviceParameterEnum.Camera3DMinGrayThre:
                    if (IsConnected && _3DDevice != null)
                    {
                        paramValue = _3DDevice.MinGrayThre;
                    }
                    else
                    {
                        paramResult = ParamResultEnum.ERR_DEVICE_DISCONECT;
                    }

                    break;

                case DeviceParameterEnum.Camera3DMaxGrayThre:
                    if (IsConnected && _3DDevice != null)
                    {
                        paramValue = _3DDevice.MaxGrayThre;
                    }
                    else
                    {
                        paramResult = ParamResultEnum.ERR_DEVICE_DISCONECT;
                    }

                    break;

                // Any parameter not listed above, including ones handled only for ranges, is
                // answered by the base.
                default:
                    bIsExecuted = true;
                    break;
            }

            if (bIsExecuted)
                return base.OnGetParamValue(paramName, param, out paramValue);

            return paramResult;
        }

        /// <summary>
        /// Each handled parameter is written to the device by unboxing paramValue to the property's
        /// type. Apart from the three exposure slots the unboxing is exact, so callers must box the
        /// precise type, such as float for the denoise and height values and int for radius,
        /// smoothing and gray thresholds. A boxed value of another numeric type throws
        /// InvalidCastException, and null throws NullReferenceException, instead of returning an
        /// error code.
        /// </summary>
        protected override ParamResultEnum OnSetParamValue(DeviceParameterEnum paramName, object param, object paramValue)
        {
            bool bIsExecuted = false;
            ParamResultEnum paramResult = 0;
            switch (paramName)
            {
                case DeviceParameterEnum.Camera3DGain3D3D1:
                    if (IsConnected && _3DDevice != null)
                    {
                        _3DDevice.Gain3D = (double)paramValue;
                    }
                    else
                    {
                        paramResult = ParamResultEnum.ERR_DEVICE_DISCONECT;
                    }

                    break;

                case DeviceParameterEnum.Camera3DExposureNumber:
                    if (IsConnected && _3DDevice != null)
                    {
                        // This is the inverse of the getter: First (0) becomes a device count of 1
                        // and Third (2) becomes 3. Unboxing to int accepts a boxed int and also a
                        // boxed enum whose underlying type is int, such as
                        // WonsorSL3DExposureNumber.
                        _3DDevice.ExposureNum = (int)paramValue + 1;
                    }
                    else
                    {
                        paramResult = ParamResultEnum.ERR_DEVICE_DISCONECT;
                    }

                    break;

                case DeviceParameterEnum.Camera3DExposure3D1:
                    if (IsConnected && _3DDevice != null)
                    {
                        // Pattern matching tests the boxed runtime type, so both int and double
                        // are accepted. A double is truncated toward zero, so 1500.9 becomes 1500,
                        // and no range check against OnGetParamRange is made here.
                        if (paramValue is int val1)
                        {
                            _3DDevice.Exposure3D_1st = val1;
                        }
                        else if (paramValue is double dVal1)
                        {
                            _3DDevice.Exposure3D_1st = (int)dVal1;
                        }
                        else
                        {
                            // Any other boxed type is logged with its runtime type and rejected
                            // with an error code, and nothing is written to the device.
                            RunningLog.WriteWarning(VPModule.Mote_Driver, "WonsorSL",
                                $"Exposure3D_1st value type is not correct {paramValue.GetType()}");
                            paramResult = ParamResultEnum.ERROR_EXPOSURE3D_1st_VARLUE_Not_Correct;
                        }
                    }
                    else
                    {
                        paramResult = ParamResultEnum.ERR_DEVICE_DISCONECT;
                    }

                    break;

                case DeviceParameterEnum.Camera3DExposure3D2:
                    if (IsConnected && _3DDevice != null)
                    {
                        if (paramValue is int val2)
                        {
                            _3DDevice.Exposure3D_2nd = val2;
                        }
                        else if (paramValue is double dVal2)
                        {
                            _3DDevice.Exposure3D_2nd = (int)dVal2;
                        }
                        else
                        {
                            RunningLog.WriteWarning(VPModule.Mote_Driver, "WonsorSL",
                                $"Exposure3D_2nd value type is not correct {paramValue.GetType()}");
                            paramResult = ParamResultEnum.ERROR_EXPOSURE3D_1st_VARLUE_Not_Correct;
                        }
                    }
                    else
                    {
                        paramResult = ParamResultEnum.ERR_DEVICE_DISCONECT;
                    }

                    break;

                case DeviceParameterEnum.Camera3DExposure3D3:
                    if (IsConnected && _3DDevice != null)
                    {
                        if (paramValue is int val3)
                        {
                            _3DDevice.Exposure3D_3rd = val3;
                        }
                        else if (paramValue is double dVal3)
                        {
                            _3DDevice.Exposure3D_3rd = (int)dVal3;
                        }
                        else
                        {
                            RunningLog.WriteWarning(VPModule.Mote_Driver, "WonsorSL",
                                $"Exposure3D_3rd value type is not correct {paramValue.GetType()}");
                            paramResult = ParamResultEnum.ERROR_EXPOSURE3D_1st_VARLUE_Not_Correct;
                        }
                    }
                    else
                    {
                        paramResult = ParamResultEnum.ERR_DEVICE_DISCONECT;
                    }

                    break;

                case DeviceParameterEnum.Camera3DNoiseRadius:
                    if (IsConnected && _3DDevice != null)
                    {
                        _3DDevice.NoiseRadius = (int)paramValue;
                    }
                    else
                    {
                        paramResult = ParamResultEnum.ERR_DEVICE_DISCONECT;
                    }

                    break;

                // DenoisePixel, DenoiseAverage and DenoiseVariance need a boxed float; a value
                // boxed as double, such as 0.5, does not unbox to float.
                case DeviceParameterEnum.Camera3DDenoisePixel:
                    if (IsConnected && _3DDevice != null)
                    {
                        _3DDevice.DenoisePixel = (float)paramValue;
                    }
                    else
                    {
                        paramResult = ParamResultEnum.ERR_DEVICE_DISCONECT;
                    }

                    break;

                case DeviceParameterEnum.Camera3DDenoiseAverage:
                    if (IsConnected && _3DDevice != null)
                    {
                        _3DDevice.DenoiseAverage = (float)paramValue;
                    }
                    else
                    {
                        paramResult = ParamResultEnum.ERR_DEVICE_DISCONECT;
                    }

                    break;

                case DeviceParameterEnum.Camera3DDenoiseVariance:
                    if (IsConnected && _3DDevice != null)
                    {
                        _3DDevice.DenoiseVariance = (float)paramValue;
                    }
                    else
                    {
                        paramResult = ParamResultEnum.ERR_DEVICE_DISCONECT;
                    }

                    break;

                case DeviceParameterEnum.Camera3DSmoothParam:
                    if (IsConnected && _3DDevice != null)
                    {
                        _3DDevice.SmoothParam = (int)paramValue;
                    }
                    else
                    {
                        paramResult = ParamResultEnum.ERR_DEVICE_DISCONECT;
                    }

                    break;

                // The height limits are written one at a time as floats, so setting MaxHeight
                // below the current MinHeight is not rejected here.
                case DeviceParameterEnum.Camera3DMaxHeight:
                    if (IsConnected && _3DDevice != null)
                    {
                        _3DDevice.MaxHeight = (float)paramValue;
                    }
                    else
                    {
                        paramResult = ParamResultEnum.ERR_DEVICE_DISCONECT;
                    }

                    break;

                case DeviceParameterEnum.Camera3DMinHeight:
                    if (IsConnected && _3DDevice != null)
                    {
                        _3DDevice.MinHeight = (float)paramValue;
                    }
                    else
                    {
                        paramResult = ParamResultEnum.ERR_DEVICE_DISCONECT;
                    }

                    break;

                case DeviceParameterEnum.Camera3DMinGrayThre:
                    if (IsConnected && _3DDevice != null)
                    {
                        _3DDevice.MinGrayThre = (int)paramValue;
                    }
                    else
                    {
                        paramResult = ParamResultEnum.ERR_DEVICE_DISCONECT;
                    }

                    break;

                case DeviceParameterEnum.Camera3DMaxGrayThre:
                    if (IsConnected && _3DDevice != null)
                    {
                        _3DDevice.MaxGrayThre = (int)paramValue;
                    }
                    else
                    {
                        paramResult = ParamResultEnum.ERR_DEVICE_DISCONECT;
                    }

                    break;

                default:
                    bIsExecuted = true;
                    break;
            }

            // Only the default branch reaches this, handing the untouched paramValue and param to
            // the base setter.
            if (bIsExecuted)
                return base.OnSetParamValue(paramName, param, paramValue);

            return paramResult;
        }

        /// <summary>
        /// Driver presence comes from a static member of the helper and does not depend on any
        /// connected device.
        /// </summary>
        protected override bool HasDriver()
        {
            return WonsorSL3DHelper.HasDriver;
        }

        /// <summary>
        /// Because this uses as, info of any other concrete type reaches the device constructor as
        /// null.
        /// </summary>
        protected override IVPCamera3DDevice CreateCamera3DDevice(IVPCamera3DInfo info)
        {
            return new WonsorSL3DDevice(info as WonsorSL3DDeviceInfo);
        }

        /// <summary>
        /// Camera enumeration is delegated entirely to the helper; nothing is filtered or cached
        /// here.
        /// </summary>
        protected override IList<IVPCamera3DInfo> GetCamera3DInfos()
        {
            return WonsorSL3DHelper.GetCameras();
        }

        /// <summary>
        /// Unlike the parameter methods, this does not check IsConnected. It returns the device's
        /// Handler whenever the cast to WonsorSL3DDevice succeeds, and 0 when it fails.
        /// </summary>
        public int GetDeviceHandler()
        {
            int handler = 0;
            if (_3DDevice != null)
            {
                handler = _3DDevice.Handler;
            }

            return handler;
        }
    }

    /// <summary>
    /// Each member carries a TranslaterDescription resource key, and the members keep their default
    /// values of 0 and 1.
    /// </summary>
    public enum WonsorSLTriggerModel
    {
        [TranslaterDescription("Camera3D.Wonsor.TriggerSource.Software")]
        SoftTrigger,
        [TranslaterDescription("Camera3D.Wonsor.TriggerSource.External")]
        HardWareTrigger
    }

    /// <summary>
    /// Member order matters because the visitor adds one to these zero-based values to form the
    /// device's exposure count. Inserting or reordering members changes which count is sent: First
    /// gives 1, Second 2, Third 3.
    /// </summary>
    public enum WonsorSL3DExposureNumber
    {
        [TranslaterDescription("Camera3D.WonsorSL.Exposure3D.1st")]
        First,
        [TranslaterDescription("Camera3D.WonsorSL.Exposure3D.2nd")]
        Second,
        [TranslaterDescription("Camera3D.WonsorSL.Exposure3D.3rd")]
        Third,
    }
}
