/*
 * HMI tool for the overview map. Its getters create an HMIOverviewmapSetting and a smaller 350 by
 * 280 display cell on first read and reuse them on every later read, so both objects live as long
 * as the tool.
 */
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.HMI;

namespace DALMELIO.TelerikExt.Models.HMI
{
    public class HMIOverviewmap: HMIToolBase
    {
        private IHMIInputSetting _inputSetting;

        private IDisplayCell _displayCell;

        public override IHMIInputSetting InputSetting
        {
            get => _inputSetting ?? (_inputSetting = new HMIOverviewmapSetting());
        }

        public override IDisplayCell DisplayCell
        {
            get => _displayCell ?? (_displayCell = new HMIDisplayCell()
            {
                Background = { Value = "#343434" },
                BorderThickness = { Value = 1 },
                Width = { Value = 350 },
                Height = { Value = 280 },
                CornerRadius = { Value = 4 },
            });
        }
    }
}
