/*
 * HMI tool that shows a Halcon record view. The input setting and display cell are created on
 * first access and then cached, so every later read returns the same instance. The record control
 * service is looked up once at construction, and Dispose asks it to remove the display host
 * registered under this tool's Id.
 */
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.HMI;

namespace DALMELIO.HalconTools.Models.HMI.Record
{
    /// <summary>
    /// 显示HalconRecordRender控件
    /// </summary>
    internal class HMIHalconRecord : HMIToolBase
    {
        private IHMIInputSetting _inputSetting;
        private IDisplayCell _displayCell;
        IHalconRecordControlService _halconRecordControlService;
        public HMIHalconRecord()
        {
            _halconRecordControlService = DALMELIO.Core.ServiceManager.Instance.GetService<IHalconRecordControlService>();
        }
        public override IHMIInputSetting InputSetting
        {
            get
            {
                if (_inputSetting == null)
                {
                    _inputSetting = new HMIHalconRecordInputSetting();
                }
                return _inputSetting;
            }
        }

        public override IDisplayCell DisplayCell
        {
            get
            {
                if (_displayCell == null)
                {
                    HMIDisplayCell displayCell = new HMIDisplayCell();
                    // Starting values for a new cell only; the cached cell is returned as is
                    // afterwards, so later changes to it persist.
                    displayCell.Background.Value = "#343434";
                    displayCell.BorderThickness.Value = 1;
                    displayCell.Width.Value = 350.0;
                    displayCell.Height.Value = 280.0;
                    displayCell.CornerRadius.Value = 4;
                    _displayCell = displayCell;
                }
                return _displayCell;

            }
        }
        public override void Dispose()
        {
            base.Dispose();
            // Runs after base.Dispose, so Id must still be readable once the base cleanup is done.
            _halconRecordControlService.RemoveHalconRecordDisplayHost(this.Id);
        }
    }
}
