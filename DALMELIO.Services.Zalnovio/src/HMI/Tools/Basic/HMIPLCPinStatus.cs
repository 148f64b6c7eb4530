/*
 * Pin-status tool whose settings are an HMIPLCPinStatusInputSetting, made on the first read of
 * InputSetting and reused after that; its display cell comes from HMIPinStatus.
 */
using DALMELIO.Models.Base.Specific.HMI;

namespace DALMELIO.Services.Zalnovio.HMI.Tools.Basic
{
    public class HMIPLCPinStatus : HMIPinStatus
    {
        private HMIPLCPinStatusInputSetting _inputSetting;

        public override IHMIInputSetting InputSetting
        {
            get
            {
                if (_inputSetting == null)
                {
                    _inputSetting = new HMIPLCPinStatusInputSetting();
                }
                return _inputSetting;
            }
        }
    }
}
