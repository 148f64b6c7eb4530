/*
 * HMI tool for the bar chart. It lazily creates an HMIDBBarChartInputSetting and a 520 by 340
 * display cell with background #343434, then reuses them. It matches the line chart tools except
 * for the setting type.
 */
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.HMI;

namespace DALMELIO.TelerikExt.Models.HMI
{
    public class HMIDBBarChart : HMIToolBase
    {
        private IHMIInputSetting _inputSetting;

        private IDisplayCell _displayCell;

        public override IHMIInputSetting InputSetting
        {
            get => _inputSetting ?? (_inputSetting = new HMIDBBarChartInputSetting());
        }

        public override IDisplayCell DisplayCell
        {
            get => _displayCell ?? (_displayCell = new HMIDisplayCell()
            {
                Background = { Value = "#343434" },
                BorderThickness = { Value = 1 },
                Width = { Value = 520 },
                Height = { Value = 340 },
                CornerRadius = { Value = 4 },
            });
        }
    }
}
