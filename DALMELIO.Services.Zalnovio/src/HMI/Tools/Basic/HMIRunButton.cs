/*
 * Defines the start button tool, which builds a round default display cell and a run-button input
 * setting on first access. It caches both, so later reads return the same instances.
 */
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.HMI.Tools.Basic
{
    /// <summary>
    /// 开始按钮控件
    /// </summary>
    public class HMIRunButton : HMIToolBase
    {
        #region 成员变量
        private IDisplayCell _displayCell;

        /// <summary>
        /// Typed as the concrete setting class; the InputSetting getter hands it out as
        /// IHMIInputSetting.
        /// </summary>
        private HMIRunRuttonInputSettingBase _setting;
        #endregion

        public override IDisplayCell DisplayCell
        {
            get
            {
                if (_displayCell == null)
                {
                    // Round start button: a corner radius of 35 is half the 70-pixel side, so the
                    // 70-by-70 box renders as a circle.
                    var displayCell = new HMIDisplayCell();
                    displayCell.Width.Value = 70;
                    displayCell.Height.Value = 70;
                    displayCell.Background.Value = "#54baf9";
                    displayCell.BorderThickness.Value = 1;
                    displayCell.CornerRadius.Value = 35;
                    _displayCell = displayCell;
                }
                return _displayCell;
            }
        }

        public override IHMIInputSetting InputSetting
        {
            get
            {
                // The explicit null check gives the same create-once behaviour as ??= in the other
                // tools.
                if (_setting == null)
                {
                    _setting = new HMIRunRuttonInputSettingBase();
                }
                return _setting;
            }
        }
    }
}
