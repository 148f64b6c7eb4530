/*
 * Pin-status tool whose settings are an HMIIOCardPinStatusInputSetting, created on the first read
 * of InputSetting and returned unchanged on every later read; its display cell comes from
 * HMIPinStatus.
 */
using DALMELIO.Models.Base.Specific.HMI;

namespace DALMELIO.Services.Zalnovio.HMI.Tools.Basic
{
    public class HMIIOCardPinStatus : HMIPinStatus
    {
        private HMIIOCardPinStatusInputSetting _inputSetting;

        public override IHMIInputSetting InputSetting
        {
            get
            {
                if (_inputSetting == null)
                {
                    _inputSetting = new HMIIOCardPinStatusInputSetting();
                }
                return _inputSetting;
            }
        }
    }
}
