/*
 * Backs the settings panel of a WonsorSL 3D camera. It builds one header view model per parameter,
 * with a setter and getter callback for each, and nests the denoise and point-display entries in
 * two groups under Items. Each setter returns at once while IsLoadingParam is true. Otherwise it
 * writes the value to the device through SetParamValue, mirrors it into _setting, and then has the
 * device save its configuration file through SaveParam. When the device status changes to Opened,
 * LoadDeviceParam rereads device values and ranges inside LockOnLoadingParam and raises each
 * control. The maximum and minimum height bounds depend on each other, so changing one
 * recalculates both ranges.
 */
using System;
using System.IO;
using System.Linq;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Device;
using DALMELIO.Presentation.ViewModels.Device.Camera3D;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio;

namespace DALMELIO.WonsorSL
{
    class WonsorSLCamera3DViewModel : Camera3DViewModelBase
    {
        /// <summary>
        /// SelectedIndex decides how many exposure fields are usable: index 0 enables only the
        /// first, 1 adds the second, and 2 or more adds the third.
        /// </summary>
        public EnumSettableCheckBoxHeaderViewModel ExposureNumber { get; set; }
        public IntTextBoxHeaderViewModel Exposure3D_1st { get; set; }
        public IntTextBoxHeaderViewModel Exposure3D_2nd { get; set; }
        public IntTextBoxHeaderViewModel Exposure3D_3rd { get; set; }
        public DoubleTextBoxHeaderViewModel Gain3D { get; set; }
        public IntTextBoxHeaderViewModel MinGrayThre { get; set; }
        public IntTextBoxHeaderViewModel MaxGrayThre { get; set; }
        public GroupHeaderControlViewModel DenoiseParam { get; set; }
        public IntTextBoxHeaderViewModel NoiseRadius { get; set; }
        public FloatTextBoxHeaderViewModel DenoisePixel { get; set; }
        public FloatTextBoxHeaderViewModel DenoiseAverage { get; set; }
        public FloatTextBoxHeaderViewModel DenoiseVariance { get; set; }

        public GroupHeaderControlViewModel PointShowParam { get; set; }
        public FloatTextBoxHeaderViewModel MaxHeight { get; set; }
        public FloatTextBoxHeaderViewModel MinHeight { get; set; }

        public IntTextBoxHeaderViewModel SmoothParam { get; set; }

        /// <summary>
        /// The setters and most getters write into this object. The constructor reads MinHeight and
        /// MaxHeight from it, so the device's Setting must be a WonsorSL3DSetting.
        /// </summary>
        private WonsorSL3DSetting _setting;
        /// <summary>
        /// Stays true until the first call to OnSetMinHeight that gets past the IsLoadingParam
        /// check. OnSetMaxHeight never clears it. While it is true, neither height setter
        /// recalculates the height ranges.
        /// </summary>
        private bool _isFirstUpdated = true;
        private WonsorSL3DDevice _device;

        public WonsorSLCamera3DViewModel(ICamera3D deviceEntity) :base(deviceEntity)
        {
            _device = deviceEntity as WonsorSL3DDevice;
            _setting = deviceEntity.Setting as WonsorSL3DSetting;
            IPRefresh.Description = "Camera3D.WonsorSL.SN";

            #region 图像参数
            // The getter reads the device without touching _setting, while the setter stores the
            // value through its callback.
            Gain3D = new DoubleTextBoxHeaderViewModel("Camera3D.WonsorSL.Gain3D", OnSetGain3D, OnGetGain3D)
            {
                MinValue = 0.0,
                MaxValue = 20,
                Increasement = 1.00
            };

            // The choices come from the WonsorSL3DExposureNumber type. The getter returns the
            // cached _setting value instead of asking the device.
            ExposureNumber = new EnumSettableCheckBoxHeaderViewModel("Camera3D.WonsorSL.ExposureNumber", typeof(WonsorSL3DExposureNumber), OnSetExposureNumber, OnGetExposureNumber);

            // Only a minimum of 100 is set here. UpdataExposureValueRange replaces both bounds
            // with the device's range when one is reported.
            Exposure3D_1st = new IntTextBoxHeaderViewModel("Camera3D.WonsorSL.Exposure3D.1st", OnSetExposure3D_1st, OnGetExposure3D_1st)
            {
                MinValue = 100,
                Increasement = 1,
            };

            Exposure3D_2nd = new IntTextBoxHeaderViewModel("Camera3D.WonsorSL.Exposure3D.2nd", OnSetExposure3D_2nd, OnGetExposure3D_2nd)
            {
                MinValue = 100,
                Increasement = 1,
            };

            Exposure3D_3rd = new IntTextBoxHeaderViewModel("Camera3D.WonsorSL.Exposure3D.3rd", OnSetExposure3D_3rd, OnGetExposure3D_3rd)
            {
                MinValue = 100,
                Increasement = 1,
            };

            // Both gray thresholds are limited to 0..255 on their own. Nothing here keeps the
            // minimum below the maximum.
            MinGrayThre = new IntTextBoxHeaderViewModel("Camera3D.WonsorSL.MinGrayThre", OnSetMinGrayThre, OnGetMinGrayThre)
            {
                MinValue = 0,
                MaxValue = 255,
                Increasement = 1,
            };

            MaxGrayThre = new IntTextBoxHeaderViewModel("Camera3D.WonsorSL.MaxGrayThre", OnSetMaxGrayThre, OnGetMaxGrayThre)
            {
                MinValue = 0,
                MaxValue = 255,
                Increasement = 1,
            };

            DenoiseParam = new GroupHeaderControlViewModel("Camera3D.WonsorSL.DnoiseParam");

            // Only radius 2 or 3 can be entered.
            NoiseRadius = new IntTextBoxHeaderViewModel("Camera3D.WonsorSL.NoiseRadius", OnSetNoiseRadius, OnGetNoiseRadius)
            {
                MinValue = 2,
                MaxValue = 3,
                Increasement = 1,
            };

            DenoisePixel = new FloatTextBoxHeaderViewModel("Camera3D.WonsorSL.DeNoisePixel", OnSetDenoisePixel, OnGetDenoisePixel)
            {
                MinValue = 0,
                MaxValue = 100,
                Increasement = 1,
                NumberOfDigits = 3
            };

            // Average and variance share the same 0.05..50 range, with a step of 0.01 and three
            // decimals.
            DenoiseAverage = new FloatTextBoxHeaderViewModel("Camera3D.WonsorSL.DenoiseAverage", OnSetDenoiseAverage, OnGetDenoiseAverage)
            {
                MinValue = 0.05f,
                MaxValue = 50.0f,
                Increasement = 0.01f,
                NumberOfDigits = 3
            };

            DenoiseVariance = new FloatTextBoxHeaderViewModel("Camera3D.WonsorSL.DenoiseVariance", OnSetDenoiseVariance, OnGetDenoiseVariance)
            {
                MinValue = 0.05f,
                MaxValue = 50.0f,
                Increasement = 0.01f,
                NumberOfDigits = 3
            };
            PointShowParam = new GroupHeaderControlViewModel("Camera3D.WonsorSL.PointShowParam");

            // The initial lower bound sits just above the saved minimum height. For example, a
            // saved MinHeight of -2.00 gives a floor of -1.99. UpdataMaxHeight replaces these
            // bounds once the device reports its range.
            MaxHeight = new FloatTextBoxHeaderViewModel("Camera3D.WonsorSL.MaxHeight", OnSetMaxHeight, OnGetMaxHeight)
            {
                MinValue = _setting.MinHeight + 0.01f,
                MaxValue = 15,
                Increasement = 0.01f,
                NumberOfDigits = 2
            };

            // Mirrors MaxHeight. For example, a saved MaxHeight of 5.00 caps this field at 4.99.
            MinHeight = new FloatTextBoxHeaderViewModel("Camera3D.WonsorSL.MinHeight", OnSetMinHeight, OnGetMinHeight)
            {
                MinValue = -15,
                MaxValue = _setting.MaxHeight - 0.01f,
                Increasement = 0.01f,
                NumberOfDigits = 2
            };

            SmoothParam = new IntTextBoxHeaderViewModel("Camera3D.WonsorSL.SmoothParam", OnSetSmoothParam, OnGetSmoothParam)
            {
                MinValue = 0,
                MaxValue = 20,
                Increasement = 1
            };

            // The denoise and point-display entries are added to their groups here and reach Items
            // only through those groups.
            DenoiseParam.Add(NoiseRadius);
            DenoiseParam.Add(DenoisePixel);
            DenoiseParam.Add(DenoiseAverage);
            DenoiseParam.Add(DenoiseVariance);

            PointShowParam.Add(MinHeight);
            PointShowParam.Add(MaxHeight);
            PointShowParam.Add(SmoothParam);

            #endregion
            // Items receives the top-level entries in this order.
            Items.Add(IPRefresh);
            Items.Add(Gain3D);
            Items.Add(ExposureNumber);
            Items.Add(Exposure3D_1st);
            Items.Add(Exposure3D_2nd);
            Items.Add(Exposure3D_3rd);
            Items.Add(MinGrayThre);
            Items.Add(MaxGrayThre);
            Items.Add(DenoiseParam);
            Items.Add(PointShowParam);
            Items.Add(ReConnectGroup);
            // Reconnect is switched off for this camera, and its description is replaced by
            // translated text.
            ReConnectGroup.IsEnabled = false;
            ReConnectGroup.Description = TranslateHelper.Translate("Camera.ReConnectGroupNotSupport");
        }

        private double OnGetGain3D()
        {
            return GetParamValue<double>(DeviceParameterEnum.Camera3DGain3D3D1);
        }

        private void OnSetGain3D(double value)
        {
            if (IsLoadingParam)
                return;

            // The callback stores the written value in _setting. SaveParam is called whatever
            // SetParamValue reports.
            SetParamValue<double>(DeviceParameterEnum.Camera3DGain3D3D1, value, x => { _setting.Gain3D = x; });
            SaveParam();
        }


        private Enum OnGetExposureNumber()
        {
            return _setting.ExposureNumber;
        }

        private void OnSetExposureNumber(Enum @enum)
        {
            if (IsLoadingParam)
                return;
            // The callback ignores x and rereads the count from the device, so _setting holds
            // whatever the device reports after the write.
            SetParamValue(DeviceParameterEnum.Camera3DExposureNumber, (WonsorSL3DExposureNumber)@enum, (x) =>
            {
                _setting.ExposureNumber = GetParamValue<WonsorSL3DExposureNumber>(DeviceParameterEnum.Camera3DExposureNumber);
            });

            // Resyncs the selection with the device and turns the second and third exposure fields
            // on or off to match the new count.
            UpdataExposureNumber();

            SaveParam();
        }

        /// <summary>
        /// Each exposure getter reads the device and caches the result in _setting, so every
        /// refresh of the field also updates the setting.
        /// </summary>
        private int OnGetExposure3D_1st()
        {
            _setting.Exposure3D_1st = GetParamValue<int>(DeviceParameterEnum.Camera3DExposure3D1);
            return _setting.Exposure3D_1st;
        }

        private void OnSetExposure3D_1st(int value)
        {
            if (IsLoadingParam)
                return;

            // Unlike the denoise setters, this stores the written value directly instead of
            // rereading it from the device.
            SetParamValue<int>(DeviceParameterEnum.Camera3DExposure3D1, value, x =>
            {
                _setting.Exposure3D_1st = x;
            });
            SaveParam();
        }

        private int OnGetExposure3D_2nd()
        {
            _setting.Exposure3D_2nd = GetParamValue<int>(DeviceParameterEnum.Camera3DExposure3D2);
            return _setting.Exposure3D_2nd;
        }
        private void OnSetExposure3D_2nd(int value)
        {
            if (IsLoadingParam)
                return;

            SetParamValue<int>(DeviceParameterEnum.Camera3DExposure3D2, value, x =>
            {
                _setting.Exposure3D_2nd = x;
            });
            SaveParam();
        }

        private int OnGetExposure3D_3rd()
        {
            _setting.Exposure3D_3rd = GetParamValue<int>(DeviceParameterEnum.Camera3DExposure3D3);
            return _setting.Exposure3D_3rd;
        }
        private void OnSetExposure3D_3rd(int value)
        {
            if (IsLoadingParam)
                return;

            SetParamValue<int>(DeviceParameterEnum.Camera3DExposure3D3, value, x =>
            {
                _setting.Exposure3D_3rd = x;
            });

            SaveParam();
            
        }

        private int OnGetNoiseRadius()
        {
            _setting.NoiseRadius = GetParamValue<int>(DeviceParameterEnum.Camera3DNoiseRadius);
            return _setting.NoiseRadius;
        }
        private void OnSetNoiseRadius(int value)
        {
            if(IsLoadingParam)
                return;

            // After writing, the callback reads the radius back from the device, so _setting holds
            // the device's value rather than the requested one.
            SetParamValue<int>(DeviceParameterEnum.Camera3DNoiseRadius, value, x =>
            {
                _setting.NoiseRadius = GetParamValue<int>(DeviceParameterEnum.Camera3DNoiseRadius);
            });

            SaveParam();
        }

        private float OnGetDenoisePixel()
        {
            _setting.DeNoisePixel = GetParamValue<float>(DeviceParameterEnum.Camera3DDenoisePixel);
            return _setting.DeNoisePixel;
        }
        private void OnSetDenoisePixel(float value)
        {
            if (IsLoadingParam)
                return;

            // The denoise setters below, and the smoothing setter, follow the same pattern: write
            // the value, then reread it into _setting from the device.
            SetParamValue<float>(DeviceParameterEnum.Camera3DDenoisePixel, value, x =>
            {
                _setting.DeNoisePixel = GetParamValue<float>(DeviceParameterEnum.Camera3DDenoisePixel);
            });
            SaveParam();
        }

        private float OnGetDenoiseAverage()
        {
            _setting.DeNoiseAverage = GetParamValue<float>(DeviceParameterEnum.Camera3DDenoiseAverage);
            return _setting.DeNoiseAverage;
        }

        private void OnSetDenoiseAverage(float value)
        {
            if (IsLoadingParam)
                return;

            SetParamValue<float>(DeviceParameterEnum.Camera3DDenoiseAverage, value, x =>
            {
                _setting.DeNoiseAverage = GetParamValue<float>(DeviceParameterEnum.Camera3DDenoiseAverage);
            });
            SaveParam();
        }
        private float OnGetDenoiseVariance()
        {
            _setting.DeNoiseVariance = GetParamValue<float>(DeviceParameterEnum.Camera3DDenoiseVariance);
            return _setting.DeNoiseVariance;
        }
        private void OnSetDenoiseVariance(float value)
        {
            if (IsLoadingParam)
                return;

            SetParamValue<float>(DeviceParameterEnum.Camera3DDenoiseVariance, value, x =>
            {
                _setting.DeNoiseVariance = GetParamValue<float>(DeviceParameterEnum.Camera3DDenoiseVariance);
            });
            SaveParam();
        }

        private int OnGetSmoothParam()
        {
            _setting.SmoothParam = GetParamValue<int>(DeviceParameterEnum.Camera3DSmoothParam);
            return _setting.SmoothParam;
        }
        private void OnSetSmoothParam(int value)
        {
            if (IsLoadingParam)
                return;

            SetParamValue<int>(DeviceParameterEnum.Camera3DSmoothParam, value, x =>
            {
                _setting.SmoothParam = GetParamValue<int>(DeviceParameterEnum.Camera3DSmoothParam);
            });
            SaveParam();
        }

        private float OnGetMaxHeight()
        {
            _setting.MaxHeight = GetParamValue<float>(DeviceParameterEnum.Camera3DMaxHeight);
            return _setting.MaxHeight;
        }
        private void OnSetMaxHeight(float value)
        {
            if (IsLoadingParam)
                return;

            // The new maximum is cached through the callback before the ranges are recalculated,
            // because UpdataMinHeight reads _setting.MaxHeight.
            SetParamValue<float>(DeviceParameterEnum.Camera3DMaxHeight, value, x => { _setting.MaxHeight = x; });

            // The maximum's range is recalculated first and the minimum's second, so the minimum's
            // upper bound uses the new value. For example, setting 5.00 caps MinHeight at the
            // smaller of the device maximum and 4.99.
            if(!_isFirstUpdated)
            {
                UpdataMaxHeight();
                UpdataMinHeight();
            }
            
            SaveParam();
        }

        private float OnGetMinHeight()
        {
            _setting.MinHeight = GetParamValue<float>(DeviceParameterEnum.Camera3DMinHeight);
            return _setting.MinHeight;
        }
        private void OnSetMinHeight(float value)
        {
            if (IsLoadingParam)
                return;

            SetParamValue<float>(DeviceParameterEnum.Camera3DMinHeight, value, x => { _setting.MinHeight = x; });

            // The minimum's range is recalculated first, because UpdataMinHeight may clamp
            // _setting.MinHeight and UpdataMaxHeight then derives its lower bound from that
            // clamped value.
            if (!_isFirstUpdated)
            {
                UpdataMinHeight();
                UpdataMaxHeight();
            }
            // Cleared after the range check, so the first such call skips the recalculation and
            // later calls to either height setter perform it.
            _isFirstUpdated = false;
            SaveParam();
        }

        private int OnGetMinGrayThre()
        {
            // The gray-threshold getters return the device value without caching it, while their
            // setters cache it through the callback.
            return GetParamValue<int>(DeviceParameterEnum.Camera3DMinGrayThre);
        }
        private void OnSetMinGrayThre(int value)
        {
            if (IsLoadingParam)
                return;

            SetParamValue<int>(DeviceParameterEnum.Camera3DMinGrayThre, value, x => { _setting.MinGrayThre = x; });
            SaveParam();
        }

        private int OnGetMaxGrayThre()
        {
            return GetParamValue<int>(DeviceParameterEnum.Camera3DMaxGrayThre);
        }
        private void OnSetMaxGrayThre(int value)
        {
            if (IsLoadingParam)
                return;

            SetParamValue<int>(DeviceParameterEnum.Camera3DMaxGrayThre, value, x => { _setting.MaxGrayThre = x; });
            SaveParam();
        }

        protected override void OnDeviceStatusChanged()
        {
            // The base handling runs first. LoadDeviceParam then does nothing unless the new
            // status is Opened.
            base.OnDeviceStatusChanged();
            LoadDeviceParam();
        }

        private void LoadDeviceParam()
        {
            if (Device.Status == DeviceStatus.Opened)
            {
                // Every RaiseValue below happens inside this scope, and the setters return early
                // while IsLoadingParam is true.
                using (LockOnLoadingParam())
                {
                    OnGetGain3D();
                    Gain3D.RaiseValue();
                    UpdateToolTips(Gain3D);

                    // This also applies the exposure ranges and refreshes the exposure count and
                    // the enabled exposure values.
                    UpdataExposureNumber();

                    // Both heights are read into _setting before either range is calculated,
                    // because each range depends on the other height's cached value.
                    OnGetMaxHeight();
                    OnGetMinHeight();
                    // The bounds are set before the two height values are raised.
                    UpdataMaxHeight();
                    UpdataMinHeight();
                    MaxHeight.RaiseValue();
                    MinHeight.RaiseValue();
                    UpdateToolTips(MaxHeight);
                    UpdateToolTips(MinHeight);

                    UpdataExposureValueRange();

                    Gain3D.RaiseValue();
                    UpdateToolTips(Gain3D);
                    MinGrayThre.RaiseValue();
                    UpdateToolTips(MinGrayThre);
                    MaxGrayThre.RaiseValue();
                    UpdateToolTips(MaxGrayThre);

                    // These entries are only raised here. Their getters, when invoked, store the
                    // device values into _setting.
                    NoiseRadius.RaiseValue();
                    UpdateToolTips(NoiseRadius);
                    DenoisePixel.RaiseValue();
                    UpdateToolTips(DenoisePixel);
                    DenoiseAverage.RaiseValue();
                    UpdateToolTips(DenoiseAverage);
                    DenoiseVariance.RaiseValue();
                    UpdateToolTips(DenoiseVariance);

                    SmoothParam.RaiseValue();
                    UpdateToolTips(SmoothParam);
                }
            }
        }

        public override void UpdateControlState()
        {
            // isOffline is true exactly when the device is Opened. In that case the IP field is
            // disabled and the parameter fields are enabled.
            var isOffline = Device.Status == DeviceStatus.Opened;
            IP.IsEnabled = !isOffline;
            Gain3D.IsEnabled = isOffline;
            ExposureNumber.IsEnabled = isOffline;
            Exposure3D_1st.IsEnabled = isOffline;
            // For example, with SelectedIndex 1 the first and second exposures are enabled and the
            // third is not.
            Exposure3D_2nd.IsEnabled = isOffline && ExposureNumber.SelectedIndex > 0;
            Exposure3D_3rd.IsEnabled = isOffline && ExposureNumber.SelectedIndex > 1;

            NoiseRadius.IsEnabled = isOffline;
            DenoisePixel.IsEnabled = isOffline;
            DenoiseAverage.IsEnabled = isOffline;
            DenoiseVariance.IsEnabled = isOffline;
            SmoothParam.IsEnabled = isOffline;

            MaxHeight.IsEnabled = isOffline;
            MinHeight.IsEnabled = isOffline;

            // The base update runs after this class has set its own flags.
            base.UpdateControlState();
        }

        private void UpdataExposureNumber()
        {
            // The ranges are applied before any exposure value is raised.
            UpdataExposureValueRange();

            _setting.ExposureNumber = GetParamValue<WonsorSL3DExposureNumber>(DeviceParameterEnum.Camera3DExposureNumber);

            // The enum's numeric value is used directly as the list index.
            ExposureNumber.SelectedIndex = (int)_setting.ExposureNumber;
            ExposureNumber.RaiseValue();

            OnGetExposure3D_1st();
            Exposure3D_1st.RaiseValue();
            UpdateToolTips(Exposure3D_1st);

            // Set without checking the device status. A disabled second or third exposure is not
            // reread from the device.
            Exposure3D_2nd.IsEnabled = ExposureNumber.SelectedIndex > 0;
            Exposure3D_3rd.IsEnabled = ExposureNumber.SelectedIndex > 1;

            if (Exposure3D_2nd.IsEnabled)
            {
                OnGetExposure3D_2nd();
                Exposure3D_2nd.RaiseValue();
                UpdateToolTips(Exposure3D_2nd);
            }

            if (Exposure3D_3rd.IsEnabled)
            {
                OnGetExposure3D_3rd();
                Exposure3D_3rd.RaiseValue();
                UpdateToolTips(Exposure3D_3rd);
            }
        }

        private void UpdataMaxHeight()
        {
            ParameterRange range;
            // Does nothing unless the range query succeeds and returns a range.
            if (Visitor.GetParamRange(DeviceParameterEnum.Camera3DMaxHeight, out range) == ParamResultEnum.Success && range != null)
            {
                MaxHeight.MaxValue = (float)range.Max;
                // The lower bound is the greater of the device minimum and the cached minimum
                // height plus 0.01. For example, a device range of -15..15 with MinHeight 3.00
                // gives bounds of 3.01..15.
                MaxHeight.MinValue = Math.Max((float)range.Min, _setting.MinHeight + 0.01f);

                // Only _setting is clamped here, and the control's value is left unchanged. The
                // lower check compares against the MinHeight control's value, not _setting. A
                // cached maximum at or below that value becomes that value plus 0.01.
                if (_setting.MaxHeight > range.Max)
                {
                    _setting.MaxHeight = (float)range.Max;
                }
                else if (_setting.MaxHeight <= MinHeight.Value)
                {
                    _setting.MaxHeight = MinHeight.Value + 0.01f;
                }
                UpdateToolTips(MaxHeight);
            }
        }

        public void UpdataMinHeight()
        {
            ParameterRange range;
            if (Visitor.GetParamRange(DeviceParameterEnum.Camera3DMinHeight, out range) == ParamResultEnum.Success && range != null)
            {
                // The upper bound is the smaller of the device maximum and the cached maximum
                // height minus 0.01. For example, MaxHeight 5.00 with a device maximum of 15 gives
                // 4.99.
                MinHeight.MaxValue = Math.Min((float)range.Max, _setting.MaxHeight - 0.01f);
                MinHeight.MinValue = (float)range.Min;

                // A cached minimum below the device range is raised to range.Min. One above the
                // MaxHeight control's upper bound is set to that bound minus 0.01. For example, a
                // bound of 15 and a cached 15.5 give 14.99.
                if (_setting.MinHeight < range.Min)
                {
                    _setting.MinHeight = (float)range.Min;
                }
                else if(_setting.MinHeight > MaxHeight.MaxValue)
                {
                    _setting.MinHeight = MaxHeight.MaxValue - 0.01f;
                }
                UpdateToolTips(MinHeight);
            }
        }

        public void UpdataExposureValueRange()
        {
            ParameterRange range;
            // The range reported for the first exposure is applied to all three fields, with both
            // ends cast to int. If the query fails, the constructor's bounds stay in place.
            if (Visitor.GetParamRange(DeviceParameterEnum.Camera3DExposure3D1, out range) == ParamResultEnum.Success && range != null)
            {
                Exposure3D_1st.MinValue = (int)range.Min;
                Exposure3D_1st.MaxValue = (int)range.Max;

                Exposure3D_2nd.MinValue = (int)range.Min;
                Exposure3D_2nd.MaxValue = (int)range.Max;

                Exposure3D_3rd.MinValue = (int)range.Min;
                Exposure3D_3rd.MaxValue = (int)range.Max;
            }

        }

        /// <summary>
        /// Called by every setter that gets past the IsLoadingParam check, so each edit has the
        /// device write its configuration file.
        /// </summary>
        private void SaveParam()
        {
            string filepath1 = System.AppDomain.CurrentDomain.BaseDirectory;
            // BaseDirectory normally ends with a separator, so GetDirectoryName only strips it.
            // For example, "C:\App\" becomes "C:\App".
            string projectPath = Path.GetDirectoryName(filepath1);
            string inirefpath = Path.Combine(projectPath, @"WonsorSL\config.ini");
            // This takes the folder of inirefpath and appends config.ini again, which gives the
            // same path as inirefpath.
            String inidstPath = Path.Combine(Path.GetDirectoryName(inirefpath), "config.ini");

            // Handle 0 is passed to the save call when there is no visitor. Otherwise the handle
            // comes from the WonsorSL visitor.
            var hd= 0;
            if (Visitor != null)
            {
                hd = (this.Visitor as WonsorSL3DVisitor).GetDeviceHandler();
            }
            WSWrapper.SL_SET_SaveCamConfig(hd, inidstPath);

        }
    }
}
