/*
 * Describes a numeric up-down tool that creates its settings object and its display cell on first
 * access and caches them. The cell starts 140 by 30 with corner radius 4 and border thickness 1.
 */
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.HMI.Tools.Basic
{
    public class HMINumericUpDown : HMIToolBase
    {
        #region Private Fields

        private IHMIInputSetting _inputSetting;
        public override IHMIInputSetting InputSetting
        {
            get
            {
                if (_inputSetting == null)
                {
                    _inputSetting = new HMINumericUpDownInputSetting();
                }
                return _inputSetting;
            }
        }

        /// <summary>
        /// Typed as the concrete HMIDisplayCell so the setup below can set each property's Value
        /// after construction instead of through an initializer.
        /// </summary>
        private HMIDisplayCell _displayCell;
        public override IDisplayCell DisplayCell
        {
            get
            {
                if (_displayCell == null)
                {
                    _displayCell = new HMIDisplayCell();
                    _displayCell.Width.Value = 140;
                    _displayCell.Height.Value = 30;
                    _displayCell.CornerRadius.Value = 4;
                    _displayCell.BorderThickness.Value = 1;
                    _displayCell.Background.Value = "#343434";
                }
                return _displayCell;
            }
        }

        #endregion Private Fields
    }
}
