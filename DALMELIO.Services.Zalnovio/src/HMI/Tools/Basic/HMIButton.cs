/*
 * Defines a button tool whose input setting and display cell are each built on first read and then
 * cached in private fields. Every later read returns the same objects, so edits made through them
 * stay with this tool. The display cell starts with fixed button defaults, and the input setting
 * starts as an HMIButtonInputSetting.
 */
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.HMI.Tools.Basic
{
    /// <summary>
    /// 按钮控件
    /// </summary>
    public class HMIButton : HMIToolBase
    {
        private IHMIInputSetting _inputSetting;
        private IDisplayCell _displayCell;

        public override IHMIInputSetting InputSetting
        {
            get
            {
                // ??= creates the setting only while the field is null, so all of the button's
                // saved configuration lives in one instance.
                return _inputSetting ??= new HMIButtonInputSetting();
            }
        }

        public override IDisplayCell DisplayCell
        {
            get
            {
                if (_displayCell == null)
                {
                    // Default button: 90 by 40, rounded by 4, with a 1-pixel border on a dark
                    // background and centred horizontally.
                    var displayCell = new HMIDisplayCell();
                    displayCell.Width.Value = 90;
                    displayCell.Height.Value = 40;
                    displayCell.Background.Value = "#393939";
                    displayCell.BorderThickness.Value = 1;
                    displayCell.CornerRadius.Value = 4;
                    displayCell.HorizontalAlignment.Value = VPHorizontalAlignment.Center;
                    _displayCell = displayCell;
                }
                return _displayCell;
            }
        }
    }
}
