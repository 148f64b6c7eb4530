/*
 * Abstract base that gives pin-status tools a shared display cell. The cell is built once, on
 * first read, with a fixed background, a width of 85, a height of 20 and top vertical alignment.
 * After that the same instance is returned each time, so edits made through it persist on the
 * tool.
 */
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.HMI.Tools.Basic
{
    /// <summary>
    /// PIN显示控件
    /// </summary>
    public abstract class HMIPinStatus : HMIToolBase
    {
        private IDisplayCell _displayCell;
        public override IDisplayCell DisplayCell
        {
            get
            {
                if (_displayCell == null)
                {
                    var displayCell = new HMIDisplayCell();
                    displayCell.Background.Value = "#00000000";
                    displayCell.Width.Value = 85;
                    displayCell.Height.Value = 20;
                    displayCell.VerticalAlignment.Value = VPVerticalAlignment.Top;
                    _displayCell = displayCell;
                }
                return _displayCell;
            }
        }
    }
}
