/*
 * Status-light tool that builds its display cell and its HMIStatusLightInputSetting lazily, on
 * first access, and returns the same objects afterward.
 */
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.HMI.Tools.Basic
{
    /// <summary>
    /// 状态控件
    /// </summary>
    public class HMIStatusLight : HMIToolBase
    {
        #region 成员变量
        private IDisplayCell _displayCell;
        private HMIStatusLightInputSetting _inputSetting;
        #endregion

        public override IDisplayCell DisplayCell
        {
            get
            {
                // The cell gets a corner radius of 15 and a size of 20 by 20. Width and height are
                // set after the field is assigned, which works because the field and the local
                // refer to the same object.
                if (_displayCell == null)
                {
                    var displayCell = new HMIDisplayCell();
                    displayCell.CornerRadius.Value = 15;
                    _displayCell = displayCell;
                    _displayCell.Width.Value = 20;
                    _displayCell.Height.Value = 20;
                }
                return _displayCell;
            }
        }

        public override IHMIInputSetting InputSetting
        {
            get
            {
                if (_inputSetting == null)
                {
                    _inputSetting = new HMIStatusLightInputSetting();
                }
                return _inputSetting;
            }
        }
    }
}
