/*
 * Variable-enum tool that pairs an HMIVariableEnumInputSetting with a 140 by 30 display cell, each
 * created on first access and kept after that.
 */
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.HMI.Tools.Basic
{
    /// <summary>
    /// 变量枚举控件
    /// </summary>
    public class HMIVariableEnum : HMIToolBase
    {
        private IHMIInputSetting _inputSetting;
        private IDisplayCell _displayCell;

        public override IHMIInputSetting InputSetting
        {
            get
            {
                // Creates the settings only while the field is null and returns the stored
                // instance on every read.
                return _inputSetting ??= new HMIVariableEnumInputSetting();
            }
        }

        public override IDisplayCell DisplayCell
        {
            get
            {
                // The default look, besides its size, is a corner radius of 4, a border thickness
                // of 1 and a background of #343434.
                if (_displayCell == null)
                {
                    var displayCell = new HMIDisplayCell();
                    displayCell.Width.Value = 140;
                    displayCell.Height.Value = 30;
                    displayCell.CornerRadius.Value = 4;
                    displayCell.BorderThickness.Value = 1;
                    displayCell.Background.Value = "#343434";
                    _displayCell = displayCell;
                }

                return _displayCell;
            }
        }
    }
}
