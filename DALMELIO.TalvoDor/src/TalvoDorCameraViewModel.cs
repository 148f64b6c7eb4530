/*
 * Builds the settings panel for this camera from two groups. The white-balance group has a
 * one-shot auto button and three ratio boxes, and the image-processing group has a demosaic
 * choice. Each box is bound to a setter, which sends the value through SetParamValue, and a
 * getter, which reads it from the device and copies it into the TalvoDorCameraSetting. The auto
 * button asks the camera for a single white-balance run, then polls the ratios so the boxes show
 * the camera's result. UpdateControlState decides which controls are usable from connection,
 * runtime, grabbing and feature support.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Presentation.ViewModels.Device;
using DALMELIO.Presentation.ViewModels.Device.Camera;
using DALMELIO.Presentation.ViewModels.Property;
using SET = DALMELIO.TalvoDor.TalvoDorCameraSetting;
using ENUM = DALMELIO.TalvoDor.TalvoDorEnum;
namespace DALMELIO.TalvoDor
{
    public class TalvoDorCameraViewModel : CameraViewModelBase
    {
        private SET _irSetting;
        public GroupHeaderControlViewModel WhiteBalance { get; }
        public EmptyHeaderButtonViewModel AutoWhiteBalance { get; set; }
        public DoubleTextBoxHeaderViewModel WhiteBalanceRatioR { get; set; }
        public DoubleTextBoxHeaderViewModel WhiteBalanceRatioG { get; set; }
        public DoubleTextBoxHeaderViewModel WhiteBalanceRatioB { get; set; }

        public GroupHeaderControlViewModel ImageProcess { get; }
        public EnumSettableChoiceHeaderViewModel Demosaic { get; }

        public TalvoDorCameraViewModel(ICamera deviceEntity) : base(deviceEntity)
        {
            // Setting must be an TalvoDorCameraSetting; any other type leaves _irSetting null and
            // the getters and setters throw.
            _irSetting = Setting as SET;
            WhiteBalance = new GroupHeaderControlViewModel("Camera.WhiteBalance");
            ImageProcess = new GroupHeaderControlViewModel("Camera.ImageProcess");
            AutoWhiteBalance = new EmptyHeaderButtonViewModel("Camera.AutoWhiteBalance", new Command("AutoWhiteBalance", OnAutoWhiteBalanceCommand));
            AutoWhiteBalance.Tip = null;

            WhiteBalanceRatioR = new DoubleTextBoxHeaderViewModel("Camera.WhiteBalanceRatioR", SetWhiteBalanceRatioR, GetWhiteBalanceRatioR)
            { InputControl = NumbericInputControlEnum.TextBox, NumberOfDigits = 3 };
            WhiteBalanceRatioG = new DoubleTextBoxHeaderViewModel("Camera.WhiteBalanceRatioG", SetWhiteBalanceRatioG, GetWhiteBalanceRatioG)
            { InputControl = NumbericInputControlEnum.TextBox, NumberOfDigits = 3 };
            WhiteBalanceRatioB = new DoubleTextBoxHeaderViewModel("Camera.WhiteBalanceRatioB", SetWhiteBalanceRatioB, GetWhiteBalanceRatioB)
            { InputControl = NumbericInputControlEnum.TextBox, NumberOfDigits = 3 };
            Demosaic = new EnumSettableChoiceHeaderViewModel("Camera.Demosaic", typeof(ENUM.DemosaicEnum), SetDemosaic, GetDemosaic);
            // Each ratio box accepts 0 to 15 in steps of 0.01 and shows three decimals.
            WhiteBalanceRatioR.MaxValue = 15;
            WhiteBalanceRatioR.MinValue = 0;
            WhiteBalanceRatioR.Increasement = 0.01f;
            WhiteBalanceRatioG.MaxValue = 15;
            WhiteBalanceRatioG.MinValue = 0;
            WhiteBalanceRatioG.Increasement = 0.01f;
            WhiteBalanceRatioB.MaxValue = 15;
            WhiteBalanceRatioB.MinValue = 0;
            WhiteBalanceRatioB.Increasement = 0.01f;

            Gain.NumberOfDigits = 3;
            Gamma.NumberOfDigits = 3;


            // Adds the groups to the panel list and the controls to their groups, which sets what
            // the panel lists and in which order.
            Items.Add(WhiteBalance);
            Items.Add(ImageProcess);
            WhiteBalance.Add(AutoWhiteBalance);
            WhiteBalance.Add(WhiteBalanceRatioR);
            WhiteBalance.Add(WhiteBalanceRatioG);
            WhiteBalance.Add(WhiteBalanceRatioB);
            ImageProcess.Add(Demosaic);

        }
        /// <summary>
        /// Blocks a second auto run while one is still polling. The flag is cleared only in the
        /// finally block.
        /// </summary>
        private bool _isAutoWhiteBalanceRunning = false;
        private async void OnAutoWhiteBalanceCommand(object obj)
        {
            if (_isAutoWhiteBalanceRunning)
            {
                return;
            }
            _isAutoWhiteBalanceRunning = true;
            try
            {
                WhiteBalanceRatioR.IsEnabled = false;
                WhiteBalanceRatioG.IsEnabled = false;
                WhiteBalanceRatioB.IsEnabled = false;
                // Sends Once to the camera. The callback leaves the stored mode at Off, so the
                // saved setting and UpdateControlState keep treating the balance as manual.
                SetParamValue(DeviceParameterEnum.AutoWhiteBanlance, ENUM.AutoWhiteBalanceEnum.Once, x =>
                {
                    _irSetting.AutoWhiteBalance = ENUM.AutoWhiteBalanceEnum.Off;//手动白平衡，不做更改
                });

                // Off the UI thread, reads the ratios three times, two seconds apart (about six
                // seconds in all), and pushes each read to the boxes.
                await Task.Run(async () =>
                {
                    for (int i = 0; i < 3; i++)
                    {
                        await Task.Delay(2000);
                        UpdateWhiteBalanceParameter();

                        // RaiseValue goes through the UI dispatcher because this loop runs on a
                        // pool thread.
                        await Application.Current.Dispatcher.InvokeAsync(() =>
                        {
                            WhiteBalanceRatioR.RaiseValue();
                            WhiteBalanceRatioG.RaiseValue();
                            WhiteBalanceRatioB.RaiseValue();
                        });

                    }
                });
            }
            finally
            {
                // Runs even if sending or polling throws. The ratio boxes end up enabled whatever
                // UpdateControlState decided during the polls.
                _isAutoWhiteBalanceRunning = false;
                WhiteBalanceRatioR.IsEnabled = true;
                WhiteBalanceRatioG.IsEnabled = true;
                WhiteBalanceRatioB.IsEnabled = true;
            }


        }

        /// <summary>
        /// Reads each ratio from the device, which also stores it in the setting, then recomputes
        /// which controls are enabled.
        /// </summary>
        private void UpdateWhiteBalanceParameter()
        {
            GetWhiteBalanceRatioR();
            GetWhiteBalanceRatioG();
            GetWhiteBalanceRatioB();
            UpdateControlState();
        }

        /// <summary>
        /// Sends the ratio as a float, and the callback stores its value cut, not rounded, to two
        /// decimals. For example, 1.239 times 100 is about 123.9, which truncates to 123 and is
        /// stored as 1.23. The G and B setters work the same way.
        /// </summary>
        protected virtual void SetWhiteBalanceRatioR(double ratio)
        {
            SetParamValue(DeviceParameterEnum.WhiteBalanceRatioR, (float)ratio, x =>
            {
                _irSetting.WhiteBalanceRatioR = (float)(Math.Truncate(x * 100) / 100);
            });
        }
        /// <summary>
        /// Each read queries the device and overwrites the stored ratio, so the setting follows
        /// what the camera holds.
        /// </summary>
        protected virtual double GetWhiteBalanceRatioR()
        {
            _irSetting.WhiteBalanceRatioR = GetParamValue<float>(DeviceParameterEnum.WhiteBalanceRatioR);
            return _irSetting.WhiteBalanceRatioR;
        }

        protected virtual void SetWhiteBalanceRatioG(double ratio)
        {
            SetParamValue(DeviceParameterEnum.WhiteBalanceRatioG, (float)ratio, x =>
            {
                _irSetting.WhiteBalanceRatioG = (float)(Math.Truncate(x * 100) / 100);
            });
        }
        protected virtual double GetWhiteBalanceRatioG()
        {
            _irSetting.WhiteBalanceRatioG = GetParamValue<float>(DeviceParameterEnum.WhiteBalanceRatioG);
            return _irSetting.WhiteBalanceRatioG;
        }

        protected virtual void SetWhiteBalanceRatioB(double ratio)
        {
            SetParamValue(DeviceParameterEnum.WhiteBalanceRatioB, (float)ratio, x =>
            {
                _irSetting.WhiteBalanceRatioB = (float)(Math.Truncate(x * 100) / 100);
            });
        }
        protected virtual double GetWhiteBalanceRatioB()
        {
            _irSetting.WhiteBalanceRatioB = GetParamValue<float>(DeviceParameterEnum.WhiteBalanceRatioB);
            return _irSetting.WhiteBalanceRatioB;
        }

        /// <summary>
        /// After sending, the callback reads the mode back from the device instead of keeping the
        /// requested one. The setting therefore holds what the camera reports after the change.
        /// </summary>
        protected virtual void SetDemosaic(Enum demosaic)
        {
            SetParamValue(DeviceParameterEnum.DemosaicEnum, (ENUM.DemosaicEnum)demosaic,
                x => { _irSetting.Demosaic = GetParamValue<ENUM.DemosaicEnum>(DeviceParameterEnum.DemosaicEnum); });
        }
        /// <summary>
        /// Returns the stored mode without querying the device, unlike the ratio getters.
        /// </summary>
        protected virtual Enum GetDemosaic()
        {
            return _irSetting.Demosaic;
        }

        /// <summary>
        /// The ratio boxes need everything the auto button needs, plus a stored mode of Off. For
        /// example, a camera that is connected and grabbing but lacks auto white balance support
        /// disables the button and all three boxes. Demosaic depends only on connection, IsRuntime
        /// and IsVideoing.
        /// </summary>
        public override void UpdateControlState()
        {
            base.UpdateControlState();
            var isConnected = Visitor.IsConnected;
            var isAWBOff = _irSetting.AutoWhiteBalance == ENUM.AutoWhiteBalanceEnum.Off;
            var isAwbEnabled = Visitor.CameraFeatures.AutoWhiteBalance.IsSupported && Visitor.IsGrabbing;
            AutoWhiteBalance.IsEnabled = isConnected && !IsRuntime && isAwbEnabled;
            WhiteBalanceRatioR.IsEnabled = isConnected && !IsRuntime && isAWBOff && isAwbEnabled;
            WhiteBalanceRatioG.IsEnabled = isConnected && !IsRuntime && isAWBOff && isAwbEnabled;
            WhiteBalanceRatioB.IsEnabled = isConnected && !IsRuntime && isAWBOff && isAwbEnabled;
            Demosaic.IsEnabled = isConnected && !IsRuntime && !IsVideoing;

        }
    }


}
