/*
 * Describes a line tool whose input setting and display cell are each created once, on first
 * access, and cached for later reads.
 */
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.HMI.Tools.HMILine;

namespace DALMELIO.Services.Zalnovio.HMI.Tools.Basic
{
    public class HMILine: HMIToolBase
    {
        private IHMIInputSetting _inputSetting;
        private IDisplayCell _displayCell;

        public override IHMIInputSetting InputSetting
        {
            get
            {
                // Repeated reads return the same setting instance, so values set on it are not
                // lost between reads.
                return _inputSetting ??= new HMILineInputSetting();
            }
        }

        public override IDisplayCell DisplayCell
        {
            get
            {
                // The null check applies the defaults only once; later changes to the cell are
                // kept rather than reset.
                if (_displayCell == null)
                {
                    // A line is drawn as a thin 200-by-5 box, with foreground and background both
                    // set to white.
                    var displayCell = new HMIDisplayCell();
                    displayCell.Width.Value = 200;
                    displayCell.Height.Value = 5;
                    displayCell.Foreground.Value = "#FFFFFF";
                    displayCell.Background.Value = "#FFFFFF";
                    _displayCell = displayCell;
                }
                return _displayCell;
            }
        }
    }
}
