/*
 * A view model for a camera's acquisition controls: trigger selector, trigger mode, frame count,
 * trigger source, encoder inputs, line selector, line debounce and image timeout. Each control is
 * a header view model built with a setter and a getter. The setter writes to the camera with
 * SetParamValue, and its callback reads the value back with GetParamValue, stores it in the shared
 * DalsaCameraSetting and usually calls UpdateControlState. The getters read only from that setting
 * object. The constructor sets value ranges and replays the stored trigger mode of each trigger
 * selector to the camera. OnDeviceStatusChanged reloads the trigger and encoder values once the
 * device is Opened.
 */
using System;
using System.Collections.Generic;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Device;
using DALMELIO.Presentation.ViewModels.Device.Camera;
using static DALMELIO.Dalsa.DalsaEnum;

namespace DALMELIO.Dalsa
{
    using DALMELIO.Models.Base.Specific;
    using DALMELIO.Presentation.ViewModels.Property;
    using static DALMELIO.Dalsa.DalsaEnum;
    using static DALMELIO.Dalsa.DalsaEnum.DalsaEnumTriggerSource;

    /// <summary>
    /// Adds the trigger, encoder and line controls to the camera page; their enabled state is
    /// recomputed as a whole in UpdateControlState.
    /// </summary>
    public class DalsaCameraViewModel : CameraViewModelBase
    {
        /// <summary>
        /// Shared with the device entity and read by every getter; the constructor dereferences it
        /// straight after the `as` cast, so the device's Setting must be a DalsaCameraSetting.
        /// </summary>
        private DalsaCameraSetting _setting;
        /// <summary>
        /// 触发器选择器属性
        /// </summary>
        public EnumSettableChoiceHeaderViewModel DalsaTriggerSelector { get; set; }
        /// <summary>
        /// 触发器模式属性
        /// </summary>
        public EnumSettableChoiceHeaderViewModel DalsaTriggerMode { get; set; }
        /// <summary>
        /// 帧数属性
        /// </summary>
        public IntTextBoxHeaderViewModel DalsaFrameCount { get; set; }

        /// <summary>
        /// 触发源设置
        /// </summary>
        public EnumSettableChoiceHeaderViewModel DalsaTriggerSource { get; set; }

        /// <summary>
        /// 编码器A
        /// </summary>
        public EnumSettableChoiceHeaderViewModel DalsaEncoderInputA { get; set; }

        /// <summary>
        /// 编码器B
        /// </summary>
        public EnumSettableChoiceHeaderViewModel DalsaEncoderInputB { get; set; }

        /// <summary>
        /// 编码器激活
        /// </summary>
        public EnumSettableChoiceHeaderViewModel DalsaEncoderSourceActivation { get; set; }

        /// <summary>
        /// 触发器选择
        /// </summary>
        public EnumSettableChoiceHeaderViewModel DalsaLineSelector { get; set; }

        /// <summary>
        /// 线路去抖时间
        /// </summary>
        public IntTextBoxHeaderViewModel DalsaLineDebouncingPeriod { get; set; }

        /// <summary>
        /// 采集图像超时时间
        /// </summary>
        public DoubleTextBoxHeaderViewModel DalsaImageTimeout { get; set; }

        /// <summary>
        /// Trigger source choices offered while the selector is FrameStart or FrameBurstStart: four
        /// lines plus Timer1End, five items in all.
        /// </summary>
        private List<Enum> _frameStartList = new List<Enum>();
        /// <summary>
        /// Trigger source choices for LineStart: the same five as the frame list plus
        /// rotaryEncoder1, which is the only source that enables the encoder controls.
        /// </summary>
        private List<Enum> _lineStartList = new List<Enum>();
        public DalsaCameraViewModel(ICamera deviceEntity) : base(deviceEntity)
        {
            // Must precede the control construction below, since the getters handed to each
            // control read from _setting.
            _setting = deviceEntity.Setting as DalsaCameraSetting;
            //初始化Dalsa对应采集控制功能
            DalsaTriggerSelector = new EnumSettableChoiceHeaderViewModel("Camera.TriggerSelector", typeof(DalsaEnumTriggerSelector), OnSetDalsaTriggerSelector, OnGetDalsaTriggerSelector);
            DalsaTriggerMode = new EnumSettableChoiceHeaderViewModel("Camera.TriggerMode", typeof(DalsaEnumTriggerMode), OnSetDalsaTriggerMode, OnGetDalsaTriggerMode);
            DalsaFrameCount = new IntTextBoxHeaderViewModel("Camera.FrameCount", OnSetDalsaFrameCount, OnGetDalsaFrameCount);
            DalsaTriggerSource = new EnumSettableChoiceHeaderViewModel("Camera.TriggerSource", typeof(DalsaEnumTriggerSource), OnSetDalsaTriggerSource, OnGetDalsaTriggerSource);
            DalsaEncoderInputA = new EnumSettableChoiceHeaderViewModel("Camera.EncoderInputA", typeof(DalsaEnumEncoderInputA), OnSetDalsaEncoderInputA, OnGetDalsaEncoderInputA);
            DalsaEncoderInputB = new EnumSettableChoiceHeaderViewModel("Camera.EncoderInputB", typeof(DalsaEnumEncoderInputB), OnSetDalsaEncoderInputB, OnGetDalsaEncoderInputB);
            DalsaEncoderSourceActivation = new EnumSettableChoiceHeaderViewModel("Camera.EncoderSourceActivation", typeof(DalsaEnumEncoderSourceActivation), OnSetDalsaEncoderSourceActivation, OnGetEncoderSourceActivation);
            DalsaLineSelector = new EnumSettableChoiceHeaderViewModel("Camera.LineSelector", typeof(DalsaEnumLineSelector), OnSetDalsaLineSelector, OnGetDalsaLineSelector);
            DalsaLineDebouncingPeriod = new IntTextBoxHeaderViewModel("Camera.LineDebouncingPeriod", OnSetDalsaLineDebouncingPeriod, OnGetDalsaLineDebouncingPeriod);
            // Two decimal digits match the 0.01 step set further down, so every step of the
            // timeout can be typed in.
            DalsaImageTimeout = new DoubleTextBoxHeaderViewModel("Camera.ImageTimeout", OnSetDalsaImageTimeout, OnGetDalsaImageTimeout)
            {
                InputControl = NumbericInputControlEnum.TextBox,
                NumberOfDigits = 2
            };

            //将属性与控件集合关联
            Items.Add(DalsaTriggerSelector);
            Items.Add(DalsaTriggerMode);
            Items.Add(DalsaFrameCount);
            Items.Add(DalsaTriggerSource);
            Items.Add(DalsaEncoderInputA);
            Items.Add(DalsaEncoderInputB);
            Items.Add(DalsaEncoderSourceActivation);

            Items.Add(DalsaLineSelector);
            Items.Add(DalsaLineDebouncingPeriod);
            Items.Add(DalsaImageTimeout);

            // Filled once here and swapped into DalsaTriggerSource by OnSetDalsaTriggerSelector
            // whenever the selector changes.
            _frameStartList.Add(DalsaEnumTriggerSource.Line1);
            _frameStartList.Add(DalsaEnumTriggerSource.Line2);
            _frameStartList.Add(DalsaEnumTriggerSource.Line3);
            _frameStartList.Add(DalsaEnumTriggerSource.Line4);
            _frameStartList.Add(DalsaEnumTriggerSource.Timer1End);

            _lineStartList.Add(DalsaEnumTriggerSource.Line1);
            _lineStartList.Add(DalsaEnumTriggerSource.Line2);
            _lineStartList.Add(DalsaEnumTriggerSource.Line3);
            _lineStartList.Add(DalsaEnumTriggerSource.Line4);
            _lineStartList.Add(DalsaEnumTriggerSource.Timer1End);
            _lineStartList.Add(DalsaEnumTriggerSource.rotaryEncoder1);
            //属性的范围值(默认最大值)
            CropWidth.MinValue = 128;
            // Width moves in steps of 8 from 128 to 8192; SetCropWidth applies the same
            // multiple-of-8 and minimum-128 rule to typed values.
            CropWidth.Increasement = 8;
            CropWidth.MaxValue = 8192;
            CropHeight.MinValue = 2;
            CropHeight.Increasement = 1;
            CropHeight.MaxValue = 15995;
            // Frame count ranges from 1 to 4095 in steps of 1; it is enabled only for
            // FrameBurstStart with a hardware trigger.
            DalsaFrameCount.MinValue = 1;
            DalsaFrameCount.MaxValue = 4095;
            DalsaFrameCount.Increasement = 1;
            DalsaLineDebouncingPeriod.MinValue = 0;
            DalsaLineDebouncingPeriod.Increasement = 1;
            DalsaLineDebouncingPeriod.MaxValue = 65535;
            // Timeout ranges from 0.01 to 4000 seconds in steps of 0.01.
            DalsaImageTimeout.MinValue = 0.01;
            DalsaImageTimeout.MaxValue = 4000;
            DalsaImageTimeout.Increasement = 0.01;
            //加载设备默认参数

            if (_setting.DalsaTriggerSelector != DalsaEnumTriggerSelector.LineStart)
            {
                // Trigger mode is kept per selector, so each selector other than the saved one is
                // selected and given its stored mode. For example, with FrameStart saved,
                // LineStart and FrameBurstStart get their modes here and FrameStart is skipped.
                // The empty callbacks mean nothing is read back and the controls are not
                // refreshed.
                SetParamValue(DeviceParameterEnum.TriggerSelector, DalsaEnumTriggerSelector.LineStart, x =>
                {

                });
                SetParamValue(DeviceParameterEnum.TriggerMode, _setting.DalsaLineStartTriggerMode, x =>
                {

                });
            }
            if (_setting.DalsaTriggerSelector != DalsaEnumTriggerSelector.FrameStart)
            {
                SetParamValue(DeviceParameterEnum.TriggerSelector, DalsaEnumTriggerSelector.FrameStart, x =>
                {

                });
                SetParamValue(DeviceParameterEnum.TriggerMode, _setting.DalsaFrameStartTriggerMode, x =>
                {

                });
            }
            if (_setting.DalsaTriggerSelector != DalsaEnumTriggerSelector.FrameBurstStart)
            {
                SetParamValue(DeviceParameterEnum.TriggerSelector, DalsaEnumTriggerSelector.FrameBurstStart, x =>
                {

                });
                SetParamValue(DeviceParameterEnum.TriggerMode, _setting.DalsaFrameBurstStartTriggerMode, x =>
                {

                });
            }
            // This runs last so the camera ends on the saved selector, with the saved current mode
            // written for it.
            SetParamValue(DeviceParameterEnum.TriggerSelector, _setting.DalsaTriggerSelector, x =>
            {

            });
            SetParamValue(DeviceParameterEnum.TriggerMode, _setting.DalsaTriggerMode, x =>
            {

            });
            //Dalsa触发源设置
            OnSetDalsaLineSelector(_setting.DalsaLineSelector);
            // Unlike the raw trigger writes above, the line selector and timeout go through their
            // handlers, so their callbacks read the camera's accepted value back into _setting.
            // Frame count, trigger source, encoder inputs and debounce are not written to the
            // camera here.
            OnSetDalsaImageTimeout(_setting.DalsaImageTimeout);
        }

        #region Property Handler


        /// <summary>
        /// 设置Dalsa触发器选择器类型
        /// </summary>
        /// <param name="enumValue"></param>
        private void OnSetDalsaTriggerSelector(Enum enumValue)
        {
            // The callback re-reads the selector from the camera instead of trusting enumValue;
            // only a real change syncs mode, setting and choice list.
            SetParamValue(DeviceParameterEnum.TriggerSelector, (DalsaEnumTriggerSelector)enumValue, x =>
            {
                var retVal = GetParamValue<DalsaEnumTriggerSelector>(DeviceParameterEnum.TriggerSelector);
                // If the camera kept the previous selector, or the same one was chosen again, only
                // UpdateControlState runs.
                if (retVal != _setting.DalsaTriggerSelector)
                {
                    _setting.DalsaTriggerSelector = retVal;//触发器选择器
                    // After a selector change the camera's TriggerMode reports the mode of the
                    // newly selected trigger, so it is read fresh rather than taken from _setting.
                    var value = GetParamValue<DalsaEnumTriggerMode>(DeviceParameterEnum.TriggerMode);
                    DalsaTriggerMode.SetSelectedItem(value); //触发器模式
                    _setting.DalsaTriggerMode = value;
                    // Storing the mode in the per-selector field lets the constructor's replay
                    // restore each selector's mode on the next start.
                    switch (_setting.DalsaTriggerSelector)
                    {
                        case DalsaEnumTriggerSelector.LineStart:
                            _setting.DalsaLineStartTriggerMode = value;
                            break;
                        case DalsaEnumTriggerSelector.FrameStart:
                            _setting.DalsaFrameStartTriggerMode = value;
                            break;
                        case DalsaEnumTriggerSelector.FrameBurstStart:
                            _setting.DalsaFrameBurstStartTriggerMode = value;
                            break;
                        default:
                            break;
                    }
                    // True when any of the three selectors has its mode On, not only the current
                    // one; UpdateControlState then overwrites IsHardTrigger from the visitor's
                    // device fields.
                    _setting.IsHardTrigger = _setting.DalsaFrameStartTriggerMode == DalsaEnumTriggerMode.On ||
                                            _setting.DalsaFrameBurstStartTriggerMode == DalsaEnumTriggerMode.On ||
                                            _setting.DalsaLineStartTriggerMode == DalsaEnumTriggerMode.On;
                    switch (retVal)
                    {
                        case DalsaEnumTriggerSelector.LineStart:  //线触发模式 
                            // LineStart gets the six-item list. The trigger source is selected
                            // from the camera only when the mode is On; with Off, only the list is
                            // replaced.
                            DalsaTriggerSource.UpdateItems(_lineStartList); //更新 DalsaLineSource, camera.Setting是不能应用的
                            if (value == DalsaEnumTriggerMode.On)
                            {
                                // Only the control is updated here; _setting.DalsaTriggerSource is
                                // not written on this path.
                                DalsaTriggerSource.SetSelectedItem(GetParamValue<DalsaEnumTriggerSource>(DeviceParameterEnum.TriggerSource));
                            }

                            break;
                        case DalsaEnumTriggerSelector.FrameStart:
                        case DalsaEnumTriggerSelector.FrameBurstStart: //帧开始
                            // FrameStart and FrameBurstStart share the five-item list without the
                            // rotary encoder.
                            DalsaTriggerSource.UpdateItems(_frameStartList); //更新DalsaLineSource, camera.Setting是不能应用的
                            if (value == DalsaEnumTriggerMode.On)
                            {
                                DalsaTriggerSource.SetSelectedItem(GetParamValue<DalsaEnumTriggerSource>(DeviceParameterEnum.TriggerSource));
                            }
                            break;
                        default:
                            break;
                    }

                }
                // Runs whether or not the selector changed, so enablement always reflects the
                // latest setting.
                UpdateControlState();//刷新各个控件状态
            });
        }

        private void OnSetDalsaTriggerMode(Enum enumValue)
        {
            // Sets the mode only for the selector currently active on the camera, then reads it
            // back to learn what was accepted.
            SetParamValue(DeviceParameterEnum.TriggerMode, (DalsaEnumTriggerMode)enumValue, x =>
            {
                var value = GetParamValue<DalsaEnumTriggerMode>(DeviceParameterEnum.TriggerMode);
                // An unchanged mode skips all syncing; the controls are still refreshed below.
                if (value != _setting.DalsaTriggerMode)
                {
                    _setting.DalsaTriggerMode = value;
                    // The mode is filed under the active selector so the constructor's replay can
                    // restore it per selector.
                    switch (_setting.DalsaTriggerSelector)
                    {
                        case DalsaEnumTriggerSelector.LineStart:
                            _setting.DalsaLineStartTriggerMode = value;
                            break;
                        case DalsaEnumTriggerSelector.FrameStart:
                            _setting.DalsaFrameStartTriggerMode = value;
                            break;
                        case DalsaEnumTriggerSelector.FrameBurstStart:
                            _setting.DalsaFrameBurstStartTriggerMode = value;
                            break;
                        default:
                            break;
                    }
                    _setting.IsHardTrigger = _setting.DalsaFrameBurstStartTriggerMode == DalsaEnumTriggerMode.On ||
                                            _setting.DalsaFrameStartTriggerMode == DalsaEnumTriggerMode.On ||
                                            _setting.DalsaLineStartTriggerMode == DalsaEnumTriggerMode.On;
                    // Turning a mode On reloads the camera's trigger source into both _setting and
                    // the control. Both branches run the same steps, so the selector does not
                    // change the result. Turning it Off leaves the source untouched.
                    if (value == DalsaEnumTriggerMode.On)
                    {
                        if (_setting.DalsaTriggerSelector == DalsaEnumTriggerSelector.FrameStart)
                        {
                            var source = GetParamValue<DalsaEnumTriggerSource>(DeviceParameterEnum.TriggerSource);
                            _setting.DalsaTriggerSource = source;
                            DalsaTriggerSource.SetSelectedItem(source);
                        }
                        else
                        {
                            var source = GetParamValue<DalsaEnumTriggerSource>(DeviceParameterEnum.TriggerSource);
                            _setting.DalsaTriggerSource = source;
                            DalsaTriggerSource.SetSelectedItem(source);
                        }

                    }
                }
                UpdateControlState();//刷新各个控件状态 
            });
        }

        /// <summary>
        /// 设置Dalsa帧数
        /// </summary>
        /// <param name="value"></param>
        private void OnSetDalsaFrameCount(int value)
        {
            // The value stored is whatever the camera reports after the write, which may differ
            // from the value typed in.
            SetParamValue(DeviceParameterEnum.FrameCount, value, x =>
            {
                _setting.DalsaFrameCount = GetParamValue<int>(DeviceParameterEnum.FrameCount);
                UpdateControlState();//刷新各个控件状态 
            });
        }

        /// <summary>
        /// 设置Dalsa触发源
        /// </summary>
        /// <param name="enumValue"></param>
        private void OnSetDalsaTriggerSource(Enum enumValue)
        {
            // Read back rather than copied from enumValue; the cast requires the control to hand
            // over a DalsaEnumTriggerSource member.
            SetParamValue(DeviceParameterEnum.TriggerSource, (DalsaEnumTriggerSource)enumValue, x =>
            {
                _setting.DalsaTriggerSource = GetParamValue<DalsaEnumTriggerSource>(DeviceParameterEnum.TriggerSource);
                UpdateControlState();//刷新各个控件状态 
            });
        }


        /// <summary>
        /// 设置Dalsa编码器 路口A
        /// </summary>
        /// <param name="enumValue"></param>
        private void OnSetDalsaEncoderInputA(Enum enumValue)
        {
            // The encoder input A, input B and source-activation handlers share one pattern:
            // write, read back into _setting, refresh enablement.
            SetParamValue(DeviceParameterEnum.EncoderInputA, (DalsaEnumEncoderInputA)enumValue, x =>
            {
                _setting.DalsaEncoderInputA = GetParamValue<DalsaEnumEncoderInputA>(DeviceParameterEnum.EncoderInputA);
                UpdateControlState();//刷新各个控件状态
            });
        }

        /// <summary>
        /// 设置Dalsa编码器 路口B
        /// </summary>
        /// <param name="enumValue"></param>
        private void OnSetDalsaEncoderInputB(Enum enumValue)
        {
            SetParamValue(DeviceParameterEnum.EncoderInputB, (DalsaEnumEncoderInputB)enumValue, x =>
            {
                _setting.DalsaEncoderInputB = GetParamValue<DalsaEnumEncoderInputB>(DeviceParameterEnum.EncoderInputB);
                UpdateControlState();//刷新各个控件状态
            });
        }

        /// <summary>
        /// 设置编码器激活方式
        /// </summary>
        /// <param name="enumValue"></param>
        private void OnSetDalsaEncoderSourceActivation(Enum enumValue)
        {
            SetParamValue(DeviceParameterEnum.EncoderSourceActivation, (DalsaEnumEncoderSourceActivation)enumValue, x =>
            {
                _setting.DalsaEncoderSourceActivation = GetParamValue<DalsaEnumEncoderSourceActivation>(DeviceParameterEnum.EncoderSourceActivation);
                UpdateControlState();//刷新各个控件状态
            });
        }

        /// <summary>
        /// 触发器选择
        /// </summary>
        /// <param name="enumValue"></param>
        private void OnSetDalsaLineSelector(Enum enumValue)
        {
            // The constructor also calls this at start-up, so this callback is where
            // UpdateControlState first runs from this class.
            SetParamValue(DeviceParameterEnum.LineSelector, (DalsaEnumLineSelector)enumValue, x =>
            {
                _setting.DalsaLineSelector = GetParamValue<DalsaEnumLineSelector>(DeviceParameterEnum.LineSelector);
                UpdateControlState();//刷新各个控件的状态
            });
        }

        /// <summary>
        /// 设置线路去抖范围
        /// </summary>
        /// <param name="value"></param>
        private void OnSetDalsaLineDebouncingPeriod(int value)
        {
            // Debounce is stored as the camera reports it, within the 0 to 65535 range set on the
            // control.
            SetParamValue(DeviceParameterEnum.LineDebouncingPeriod, value, x =>
            {
                _setting.DalsaLineDebouncingPeriod = GetParamValue<int>(DeviceParameterEnum.LineDebouncingPeriod);
                UpdateControlState();//刷新各个控件状态 
            });
        }

        /// <summary>
        /// 设置采集图像超时时间(单位:秒)
        /// </summary>
        /// <param name="value"></param>
        private void OnSetDalsaImageTimeout(double value)
        {
            // Unlike the other handlers, this callback does not call UpdateControlState; only the
            // stored timeout changes.
            SetParamValue(DeviceParameterEnum.ImageTimeout, value, x =>
            {
                _setting.DalsaImageTimeout = GetParamValue<double>(DeviceParameterEnum.ImageTimeout);
            });
        }


        #endregion

        #region Property  Getter


        /// <summary>
        /// 获取dalsa触发器器选择器
        /// </summary>
        /// <returns></returns>
        private Enum OnGetDalsaTriggerSelector()
        {
            // The getters never query the camera; they return the last value stored in _setting by
            // a handler callback, the constructor or LoadDeviceParam.
            return _setting.DalsaTriggerSelector;
        }

        private Enum OnGetDalsaTriggerMode()
        {
            return _setting.DalsaTriggerMode;
        }


        /// <summary>
        /// 获取Dalsa帧数
        /// </summary>
        /// <returns></returns>
        private int OnGetDalsaFrameCount()
        {
            return _setting.DalsaFrameCount;
        }

        /// <summary>
        /// 获取Dalsa触发源
        /// </summary>
        /// <returns></returns>
        private Enum OnGetDalsaTriggerSource()
        {
            // Returns the stored source, which the trigger-selector handler does not update when
            // it selects a source in the control.
            return _setting.DalsaTriggerSource;
        }

        /// <summary>
        /// 获取Dalsa编码器_路线A
        /// </summary>
        /// <returns></returns>
        private Enum OnGetDalsaEncoderInputA()
        {
            return _setting.DalsaEncoderInputA;
        }

        /// <summary>
        /// 获取Dalsa编码器_路线B
        /// </summary>
        /// <returns></returns>
        private Enum OnGetDalsaEncoderInputB()
        {
            return _setting.DalsaEncoderInputB;
        }

        private Enum OnGetEncoderSourceActivation() => _setting.DalsaEncoderSourceActivation;
        /// <summary>
        /// 获取Dalsa触发选择器
        /// </summary>
        /// <returns></returns>
        private Enum OnGetDalsaLineSelector()
        {
            return _setting.DalsaLineSelector;
        }

        /// <summary>
        /// 获取Dalsa线路去抖时间范围
        /// </summary>
        /// <returns></returns>
        private int OnGetDalsaLineDebouncingPeriod()
        {
            return _setting.DalsaLineDebouncingPeriod;
        }

        /// <summary>
        /// 获取Dalsa采集图像超时时间
        /// </summary>
        /// <returns></returns>
        private double OnGetDalsaImageTimeout()
        {
            return _setting.DalsaImageTimeout;
        }
        /// <summary>
        /// 设置采集宽度
        /// </summary>
        /// <param name="cropWidth"></param>
        protected override void SetCropWidth(int cropWidth)
        {
            // Rounds down to a multiple of 8, then raises the result to at least 128. Example:
            // 1003 becomes 1000 and 100 becomes 96, then 128. For a negative input such as -5,
            // C#'s remainder is -5, so the value becomes 0 and then 128. No upper bound is applied
            // here.
            if (cropWidth % 8 != 0)
            {
                cropWidth = (cropWidth - cropWidth % 8); //“此值需要为 8 的倍数”
            }
            if (cropWidth < 128)
            {
                cropWidth = 128;
            }
            SetParamValue(DeviceParameterEnum.CropWidth, cropWidth, x =>
             {
                 // The callback's argument is passed on as the width, while X, Y and height are
                 // re-read from the camera so the crop values stay consistent.
                 var cropX = GetParamValue<int>(DeviceParameterEnum.CropX);
                 var cropY = GetParamValue<int>(DeviceParameterEnum.CropY);
                 var cropHeight = GetParamValue<int>(DeviceParameterEnum.CropHeight);
                 UpdateCropValues(cropX, cropY, x, cropHeight);
             });
        }
        #endregion
        /// <summary>
        /// 相机控件状态更新
        /// </summary>
        public override void UpdateControlState()
        {
            // Controls that talk to the camera are enabled only when the device status is Opened.
            var isAlive = Device.Status == DeviceStatus.Opened;
            // Exposure, gain and grab interval depend only on the device being open.
            Exposure.IsEnabled = isAlive;
            Gain.IsEnabled = isAlive;
            GrabberInterval.IsEnabled = isAlive;
            // Pixel format and the base trigger selector are hidden on every refresh.
            this.PixelFormat.IsVisible = false;
            TriggerSelector.IsVisible = false;
            // Selector and mode are locked during grabbing as well as when the device is not open.
            DalsaTriggerSelector.IsEnabled = isAlive && !Visitor.IsGrabbing;
            DalsaTriggerMode.IsEnabled = isAlive && !Visitor.IsGrabbing;

            // Despite its name, this flag is true for LineStart; it gates the encoder controls
            // below.
            var isForFrameStart = _setting.DalsaTriggerSelector == DalsaEnumTriggerSelector.LineStart;
            var isForFrameBurstStart = _setting.DalsaTriggerSelector == DalsaEnumTriggerSelector.FrameBurstStart;
            // The `as` cast is dereferenced directly, so Visitor must be a DalsaCameraVisitor; a
            // null device only makes isHardTrigger false.
            var dalsaCamera = (this.Visitor as DalsaCameraVisitor).device;
            // Hardware triggering is judged from the visitor's device fields, not from the
            // per-selector modes in _setting.
            var isHardTrigger = (dalsaCamera != null && dalsaCamera._dalsaLineStartTriggerMode == DalsaEnumTriggerMode.On) ||
                                (dalsaCamera != null && dalsaCamera._dalsaFrameStartTriggerMode == DalsaEnumTriggerMode.On) ||
                                (dalsaCamera != null && dalsaCamera._dalsaFrameBurstStartTriggerMode == DalsaEnumTriggerMode.On);

            // Encoder controls depend on the stored trigger source being rotaryEncoder1, which
            // only the LineStart list offers.
            var isHardwareEncoderSource = (_setting.DalsaTriggerSource == DalsaEnumTriggerSource.rotaryEncoder1);  //Dalsa线源必须为编码器
            // Both flags get the same value, replacing the IsHardTrigger computed in the trigger
            // handlers.
            _setting.IsHardTrigger = isHardTrigger;
            _setting.IsLineStart = isHardTrigger;
            //网络控制控件
            var isConnTry = DALMELIO.Core.ServiceManager.Instance.GetService<IZalnovioService>().Status == RunningStatus.FREE;
            ReConnectGroup.IsEnabled = isConnTry;
            ReConnectTimes.IsEnabled = isConnTry;
            ReConnectInterval.IsEnabled = isConnTry;
            CropGroup.IsEnabled = isConnTry;
            CropX.IsEnabled = isConnTry;
            CropY.IsEnabled = isConnTry;
            CropWidth.IsEnabled = isConnTry;
            CropHeight.IsEnabled = isConnTry;
            //相机参数控件
            DalsaFrameCount.IsEnabled = isAlive && isHardTrigger && isForFrameBurstStart;
            DalsaTriggerSource.IsEnabled = isAlive && isHardTrigger;
            DalsaEncoderInputA.IsEnabled = isAlive && isHardTrigger && isForFrameStart && isHardwareEncoderSource;
            DalsaEncoderInputB.IsEnabled = isAlive && isHardTrigger && isForFrameStart && isHardwareEncoderSource;
            DalsaEncoderSourceActivation.IsEnabled = isAlive && isHardTrigger && isForFrameStart && isHardwareEncoderSource;
            DalsaLineSelector.IsEnabled = isAlive;
            DalsaLineDebouncingPeriod.IsEnabled = isAlive;
            DalsaImageTimeout.IsEnabled = isAlive;
            // Base runs after the enable and visibility flags set above.
            base.UpdateControlState();
        }

        protected override void OnDeviceStatusChanged()
        {
            base.OnDeviceStatusChanged();
            // Each status change reloads the parameters from the camera, but only once it reaches
            // Opened. Frame count, line selector, debounce and timeout are not reloaded here.
            LoadDeviceParam();
        }

        /// <summary>
        /// Does nothing unless the device is Opened. The per-selector modes, IsHardTrigger and the
        /// controls' enabled state are not updated here.
        /// </summary>
        private void LoadDeviceParam()
        {
            if (Device.Status == DeviceStatus.Opened)
            {

                // Values are read from the camera first so that the SelectedIndex assignments
                // below reflect the device, not the saved settings.
                _setting.DalsaTriggerSelector = GetParamValue<DalsaEnumTriggerSelector>(DeviceParameterEnum.TriggerSelector);
                _setting.DalsaTriggerMode = GetParamValue<DalsaEnumTriggerMode>(DeviceParameterEnum.TriggerMode);
                _setting.DalsaTriggerSource = GetParamValue<DalsaEnumTriggerSource>(DeviceParameterEnum.TriggerSource);
                _setting.DalsaEncoderInputA = GetParamValue<DalsaEnumEncoderInputA>(DeviceParameterEnum.EncoderInputA);
                _setting.DalsaEncoderInputB = GetParamValue<DalsaEnumEncoderInputB>(DeviceParameterEnum.EncoderInputB);
                _setting.DalsaEncoderSourceActivation = GetParamValue<DalsaEnumEncoderSourceActivation>(DeviceParameterEnum.EncoderSourceActivation);

                // SelectedIndex is set from each enum's numeric value, which treats every
                // control's item order as the enum's numbering starting at zero.
                DalsaTriggerSelector.SelectedIndex = (int)_setting.DalsaTriggerSelector;
                DalsaTriggerMode.SelectedIndex = (int)_setting.DalsaTriggerMode;
                DalsaTriggerSource.SelectedIndex = (int)_setting.DalsaTriggerSource;
                DalsaEncoderInputA.SelectedIndex = (int)_setting.DalsaEncoderInputA;
                DalsaEncoderInputB.SelectedIndex = (int)_setting.DalsaEncoderInputB;
                DalsaEncoderSourceActivation.SelectedIndex = (int)_setting.DalsaEncoderSourceActivation;
            }


        }
    }
}
