/*
 * Describes a device status tool that builds its settings object and display cell on the first
 * read of each property and returns the cached instance afterwards. The settings are an
 * HMIDeviceStatusInputSetting, which carries the device list and the display mode. The cell
 * defaults to 80 by 18 and is anchored to the top left.
 */
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.HMI.Tools.Basic
{
    public class HMIDeviceStatus : HMIToolBase
    {
        #region Private Fields

        private IHMIInputSetting _inputSetting;
        public override IHMIInputSetting InputSetting
        {
            get
            {
                if (_inputSetting == null)
                {
                    _inputSetting = new HMIDeviceStatusInputSetting();
                }
                return _inputSetting;
            }
        }

        private IDisplayCell _displayCell;
        public override IDisplayCell DisplayCell
        {
            get
            {
                if (_displayCell == null)
                {
                    // No border or corner radius is set here, so those keep HMIDisplayCell's own
                    // defaults.
                    _displayCell = new HMIDisplayCell
                    {
                        Width = { Value = 80 },
                        Height = { Value = 18 },
                        Background = { Value = "#00000000" },
                        VerticalAlignment = { Value = VPVerticalAlignment.Top },
                        HorizontalAlignment = { Value = VPHorizontalAlignment.Left }
                    };
                }
                return _displayCell;
            }
        }

        #endregion Private Fields
    }
}
