/*
 * Switch-button tool whose settings and display cell are each created on first access and then
 * reused.
 */
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.HMI.Tools.Basic
{
    /// <summary>
    /// 开关按键
    /// </summary>
    public class HMISwitchButton : HMIToolBase
    {
        #region 成员
        private IHMIInputSetting _inputSetting;
        private IDisplayCell _displayCell;
        #endregion

        /// <summary>
        /// The ??= operator creates the HMISwitchButtonInputSetting only while the field is null,
        /// so every read after the first returns that same object.
        /// </summary>
        public override IHMIInputSetting InputSetting { get => _inputSetting ??=new HMISwitchButtonInputSetting(); }

        public override IDisplayCell DisplayCell
        {
            get
            {
                // The default look is 105 by 20 with a corner radius of 10 and a border thickness
                // of 1, plus fixed background and border colour strings.
                if (_displayCell == null)
                {
                    var displayCell = new HMIDisplayCell();
                    displayCell.Width.Value = 105;
                    displayCell.Height.Value = 20;
                    displayCell.CornerRadius.Value = 10;
                    displayCell.Background.Value = "#FF54baf9";
                    displayCell.BorderBrush.Value = "#98FFFFFF";
                    displayCell.BorderThickness.Value = 1;
                    _displayCell = displayCell;
                }
                return _displayCell;
            }
        }
    }
}
