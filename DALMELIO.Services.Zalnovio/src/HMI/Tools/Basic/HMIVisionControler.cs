/*
 * Vision-control tool whose settings are an HMIVisionControlerSetting, created on the first read
 * of InputSetting. Its display cell is also made once and reused, and defaults to 670 by 350.
 */
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.HMI.Tools.Basic
{
    public class HMIVisionControler : HMIToolBase
    {
        private IHMIInputSetting _inputSetting;
        private IDisplayCell _displayCell;

        public override IHMIInputSetting InputSetting => _inputSetting ??= new HMIVisionControlerSetting();

        public override IDisplayCell DisplayCell
        {
            get
            {
                if (_displayCell == null)
                {
                    var displayCell = new HMIDisplayCell();
                    displayCell.Width.Value = 670;
                    displayCell.Height.Value = 350;
                    _displayCell = displayCell;
                }
                return _displayCell;
            }
        }
    }
}
