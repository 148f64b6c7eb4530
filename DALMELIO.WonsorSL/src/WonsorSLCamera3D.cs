/*
 * Connects a WonsorSL structured-light 3D camera to the shared Camera3DBase workflow by supplying
 * its own setting object and visitor, and by moving fourteen camera parameters between that
 * setting and the visitor. OnInitialize pushes the parameters before base initialization runs.
 * DownloadParamValueFromDevice copies values from the visitor back into the setting, and
 * UploadParamValueToDevice sends them again. All three methods read the setting through an `as`
 * cast to WonsorSL3DSetting and use the same fourteen parameter keys in the same order, so a
 * parameter added in one place must be added in all three.
 */
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Services.Zalnovio.Device.Camera3D;
using IStructuredLight3D = DALMELIO.Models.Base.Specific.Device.IStructuredLight3D;

namespace DALMELIO.WonsorSL
{
    /// <summary>
    /// 以太网通讯的相机类
    /// </summary>
    /// <remarks>
    /// <para>
    ///     WonsorSL
    /// </para>
    /// </remarks>
    /// <seealso cref="Camera3DBase" />
    /// <seealso cref="IStructuredLight3D" />
    /// <seealso cref="IMultiExposureCamera" />
    public class WonsorSLCamera3D : Camera3DBase, IStructuredLight3D, IMultiExposureCamera, IParameterControl
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public WonsorSLCamera3D()
            : base("WonsorSL3D")
        {
        }

        /// <summary>
        /// <inheritdoc />
        /// </summary>
        public override DeviceTypeEnum DeviceType => DeviceTypeEnum.Camera3DWonsorSL;

        /// <summary>
        /// 是否支持采样周期
        /// </summary>
        public bool IsSamplingCycleEnabled => false;

        /// <summary>
        /// 是否支持批量点数
        /// </summary>
        public bool IsBatchPointEnabled => false;

        /// <summary>
        /// 是否支持格式
        /// </summary>
        public bool IsPixelFormatEnabled => true;

        /// <summary>
        /// <inheritdoc />
        /// </summary>
        /// <returns>
        /// <inheritdoc />
        /// </returns>
        protected override Camera3DSettingBase CreateCamera3DSetting()
        {
            // The initialize, download and upload methods all cast Setting to this type with `as`.
            // Any other setting type would give null and make their first property access throw,
            // so this factory and those casts must stay in step.
            return new WonsorSL3DSetting();
        }

        /// <summary>
        /// <inheritdoc />
        /// </summary>
        /// <returns>
        /// <inheritdoc />
        /// </returns>
        protected override ICamera3DVisitor CreateCamera3DVisitor()
        {
            // The visitor is built around this camera instance itself.
            return new WonsorSL3DVisitor(this);
        }

        /// <summary>
        /// <inheritdoc />
        /// </summary>
        /// <returns>
        /// <inheritdoc />
        /// </returns>
        protected override DeviceResultEnum OnInitialize()
        {
            // When Status is None, no parameter is pushed and only the base initialization runs.
            if (Status != DeviceStatus.None)
            {
                // The `as` cast gives null for any setting type other than WonsorSL3DSetting, and
                // the next line would then throw.
                var setting = Setting as WonsorSL3DSetting;
                // A null or empty IP fails at once, before any parameter is sent and without
                // calling base.OnInitialize.
                if (string.IsNullOrEmpty(setting.NetSettings.IP))
                {
                    return DeviceResultEnum.Failed;
                }

                bool isFirstConnect = setting.IsFirstConnect;

                {
                    // Each call pairs a parameter key with the matching setting property. The text
                    // argument only labels the call, and the order here matches
                    // UploadParamValueToDevice.
                    TrySetParamValueToVisitor(DeviceParameterEnum.Camera3DGain3D3D1, setting.Gain3D,
                        "Initialize Set 3D Gain");
                    TrySetParamValueToVisitor(DeviceParameterEnum.Camera3DExposureNumber, setting.ExposureNumber,
                        "Initialize Set 3D Exposure number");
                    TrySetParamValueToVisitor(DeviceParameterEnum.Camera3DExposure3D1, setting.Exposure3D_1st,
                        "Initialize Set 3D Exposure3D_1st");
                    TrySetParamValueToVisitor(DeviceParameterEnum.Camera3DExposure3D2, setting.Exposure3D_2nd,
                        "Initialize Set 3D Exposure3D_2nd");
                    TrySetParamValueToVisitor(DeviceParameterEnum.Camera3DExposure3D3, setting.Exposure3D_3rd,
                        "Initialize Set 3D Exposure3D_3rd");
                    TrySetParamValueToVisitor(DeviceParameterEnum.Camera3DMaxGrayThre, setting.MaxGrayThre,
                        "Initialize Set 3D MaxGrayThre");
                    TrySetParamValueToVisitor(DeviceParameterEnum.Camera3DMinGrayThre, setting.MinGrayThre,
                        "Initialize Set 3D MinGrayThre");
                    TrySetParamValueToVisitor(DeviceParameterEnum.Camera3DNoiseRadius, setting.NoiseRadius,
                        "Initialize Set 3D NoiseRadius");
                    TrySetParamValueToVisitor(DeviceParameterEnum.Camera3DDenoisePixel, setting.DeNoisePixel,
                        "Initialize Set 3D DeNoisePixel");
                    TrySetParamValueToVisitor(DeviceParameterEnum.Camera3DDenoiseAverage, setting.DeNoiseAverage,
                        "Initialize Set 3D DeNoiseAverage");
                    TrySetParamValueToVisitor(DeviceParameterEnum.Camera3DDenoiseVariance, setting.DeNoiseVariance,
                        "Initialize Set 3D DeNoiseVariance");
                    TrySetParamValueToVisitor(DeviceParameterEnum.Camera3DMaxHeight, setting.MaxHeight,
                        "Initialize Set 3D MaxHeight");
                    TrySetParamValueToVisitor(DeviceParameterEnum.Camera3DMinHeight, setting.MinHeight,
                        "Initialize Set 3D MinHeight");
                    TrySetParamValueToVisitor(DeviceParameterEnum.Camera3DSmoothParam, setting.SmoothParam,
                        "Initialize Set 3D SmoothParam");
                }
                // The values sent above reach the visitor before the base initialization sequence
                // starts.
                return base.OnInitialize(); // 强制使用初始化参数
            }

            return base.OnInitialize();

        }

        /// <summary>
        /// Reads back the same fourteen parameters that OnInitialize and UploadParamValueToDevice
        /// send, writing each value into the setting through its setter lambda.
        /// </summary>
        protected override void DownloadParamValueFromDevice()
        {
            // The base download runs first, so the camera-specific reads below happen after
            // whatever the base class loads.
            base.DownloadParamValueFromDevice();

            // Uses the same `as` cast as the other methods, so Setting must be a WonsorSL3DSetting
            // here too.
            WonsorSL3DSetting setting = Setting as WonsorSL3DSetting;
            // Each type argument must match the setting property it assigns. Gain3D is read as
            // double and ExposureNumber as WonsorSL3DExposureNumber, and a mismatch would not
            // compile in the setter lambda.
            TryGetParamValueFromVisitor<double>(DeviceParameterEnum.Camera3DGain3D3D1, x => setting.Gain3D = x,
               "Initialize DownloadParam 3D Gain");
            TryGetParamValueFromVisitor<WonsorSL3DExposureNumber>(DeviceParameterEnum.Camera3DExposureNumber, x => setting.ExposureNumber = x,
               "Initialize DownloadParam 3D Exposure number");
            // The three exposure values, both gray thresholds and NoiseRadius are all read as int.
            TryGetParamValueFromVisitor<int>(DeviceParameterEnum.Camera3DExposure3D1, x => setting.Exposure3D_1st = x,
               "Initialize DownloadParam 3D Exposure3D_1st");
            TryGetParamValueFromVisitor<int>(DeviceParameterEnum.Camera3DExposure3D2, x => setting.Exposure3D_2nd = x,
               "Initialize DownloadParam 3D Exposure3D_2nd");
            TryGetParamValueFromVisitor<int>(DeviceParameterEnum.Camera3DExposure3D3, x => setting.Exposure3D_3rd = x,
               "Initialize DownloadParam 3D Exposure3D_3rd");
            TryGetParamValueFromVisitor<int>(DeviceParameterEnum.Camera3DMaxGrayThre, x => setting.MaxGrayThre = x,
               "Initialize DownloadParam 3D MaxGrayThre");
            TryGetParamValueFromVisitor<int>(DeviceParameterEnum.Camera3DMinGrayThre, x => setting.MinGrayThre = x,
               "Initialize DownloadParam 3D MinGrayThre");
            TryGetParamValueFromVisitor<int>(DeviceParameterEnum.Camera3DNoiseRadius, x => setting.NoiseRadius = x,
               "Initialize DownloadParam 3D NoiseRadius");
            // The denoise values and both height limits are read as float. SmoothParam, further
            // down, goes back to int.
            TryGetParamValueFromVisitor<float>(DeviceParameterEnum.Camera3DDenoisePixel, x => setting.DeNoisePixel = x,
               "Initialize DownloadParam 3D DeNoisePixel");
            TryGetParamValueFromVisitor<float>(DeviceParameterEnum.Camera3DDenoiseAverage, x => setting.DeNoiseAverage = x,
               "Initialize DownloadParam 3D DeNoiseAverage");
            TryGetParamValueFromVisitor<float>(DeviceParameterEnum.Camera3DDenoiseVariance, x => setting.DeNoiseVariance = x,
               "Initialize DownloadParam 3D DeNoiseVariance");
            TryGetParamValueFromVisitor<float>(DeviceParameterEnum.Camera3DMaxHeight, x => setting.MaxHeight = x,
               "Initialize DownloadParam 3D MaxHeight");
            TryGetParamValueFromVisitor<float>(DeviceParameterEnum.Camera3DMinHeight, x => setting.MinHeight = x,
                 "Initialize DownloadParam 3D MinHeight");
            TryGetParamValueFromVisitor<int>(DeviceParameterEnum.Camera3DSmoothParam, x => setting.SmoothParam = x,
               "Initialize DownloadParam 3D SmoothParam");
        }
        /// <summary>
        /// Sends the setting's current values to the visitor, in the same key order that
        /// OnInitialize uses.
        /// </summary>
        protected override void UploadParamValueToDevice()
        {
            WonsorSL3DSetting setting = Setting as WonsorSL3DSetting;

            // These labels repeat the "Initialize Set" wording, so a label alone cannot tell an
            // upload from an initialize push.
            TrySetParamValueToVisitor(DeviceParameterEnum.Camera3DGain3D3D1, setting.Gain3D,
                        "Initialize Set 3D Gain");
            TrySetParamValueToVisitor(DeviceParameterEnum.Camera3DExposureNumber, setting.ExposureNumber,
                "Initialize Set 3D Exposure number");
            TrySetParamValueToVisitor(DeviceParameterEnum.Camera3DExposure3D1, setting.Exposure3D_1st,
                "Initialize Set 3D Exposure3D_1st");
            TrySetParamValueToVisitor(DeviceParameterEnum.Camera3DExposure3D2, setting.Exposure3D_2nd,
                "Initialize Set 3D Exposure3D_2nd");
            TrySetParamValueToVisitor(DeviceParameterEnum.Camera3DExposure3D3, setting.Exposure3D_3rd,
                "Initialize Set 3D Exposure3D_3rd");
            TrySetParamValueToVisitor(DeviceParameterEnum.Camera3DMaxGrayThre, setting.MaxGrayThre,
                "Initialize Set 3D MaxGrayThre");
            TrySetParamValueToVisitor(DeviceParameterEnum.Camera3DMinGrayThre, setting.MinGrayThre,
                "Initialize Set 3D MinGrayThre");
            TrySetParamValueToVisitor(DeviceParameterEnum.Camera3DNoiseRadius, setting.NoiseRadius,
                "Initialize Set 3D NoiseRadius");
            TrySetParamValueToVisitor(DeviceParameterEnum.Camera3DDenoisePixel, setting.DeNoisePixel,
                "Initialize Set 3D DeNoisePixel");
            TrySetParamValueToVisitor(DeviceParameterEnum.Camera3DDenoiseAverage, setting.DeNoiseAverage,
                "Initialize Set 3D DeNoiseAverage");
            TrySetParamValueToVisitor(DeviceParameterEnum.Camera3DDenoiseVariance, setting.DeNoiseVariance,
                "Initialize Set 3D DeNoiseVariance");
            TrySetParamValueToVisitor(DeviceParameterEnum.Camera3DMaxHeight, setting.MaxHeight,
                "Initialize Set 3D MaxHeight");
            TrySetParamValueToVisitor(DeviceParameterEnum.Camera3DMinHeight, setting.MinHeight,
                "Initialize Set 3D MinHeight");
            TrySetParamValueToVisitor(DeviceParameterEnum.Camera3DSmoothParam, setting.SmoothParam,
                "Initialize Set 3D SmoothParam");

            // The base upload runs after the fourteen camera-specific writes. This is the reverse
            // of DownloadParamValueFromDevice, where the base call comes first.
            base.UploadParamValueToDevice();
        }
    }
}
