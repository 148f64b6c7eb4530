/*
 * Edits one D3DisplaySetting for an HMI tool. DisplayType and ColorTune read and write the setting
 * directly and notify only when the value changes. The two limit view models are built against the
 * tool's input setting and the setting's limit values, within 0 to 65535 in steps of 1.
 */
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.HMI;
using DALMELIO.Services.Zalnovio.HMI.Tools;

namespace DALMELIO.Presentation.ViewModels.HMI.Tools
{
    public class HMI3DDisplaySettingViewModel : ViewModel
    {
        private readonly IHMITool _hmiTool;
        private readonly D3DisplaySetting _setting;

        #region Properties
        public D3DDisplayTypeEnum DisplayType
        {
            // No copy is kept; the value is always read from the shared setting object, so other
            // holders of that setting see the change at once.
            get => _setting.DisplayType;
            set
            {
                if (_setting.DisplayType != value)
                {
                    _setting.DisplayType = value;
                    RaisePropertyChanged(nameof(DisplayType));
                }
            }
        }

        

        public D3DDisplayColorTuneEnum ColorTune
        {
            get => _setting.ColorTune;
            set
            {
                if (_setting.ColorTune != value)
                {
                    _setting.ColorTune = value;
                    RaisePropertyChanged(nameof(ColorTune));
                }
            }
        }


        /// <summary>
        /// 显示最小值
        /// </summary>
        public HMIRefItemControlViewModel LimitMinValue { get; }

        /// <summary>
        /// 显示最大值
        /// </summary>
        public HMIRefItemControlViewModel LimitMaxValue { get; }

        #endregion

        public HMI3DDisplaySettingViewModel(IHMITool hmiTool, D3DisplaySetting setting)
        {
            Description = "HMI.Record.3DDisplaySetting";

            _hmiTool = hmiTool;
            _setting = setting;

            // The minimum and maximum limits share the same range and step, and nothing here
            // checks that the minimum stays below the maximum.
            LimitMinValue = new HMIRefItemControlViewModel(hmiTool.InputSetting, setting.LimitMinValue)
            {
                MinValue = 0,
                MaxValue = 65535,
                NumericStep = 1,
            };

            LimitMaxValue = new HMIRefItemControlViewModel(hmiTool.InputSetting, setting.LimitMaxValue)
            {
                MinValue = 0,
                MaxValue = 65535,
                NumericStep = 1,
            };
        }
    }
}
