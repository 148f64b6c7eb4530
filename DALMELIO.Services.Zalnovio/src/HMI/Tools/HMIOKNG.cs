/*
 * Supplies an input setting and a styled display cell, each created on the first read of its
 * property and cached so later reads return the same object; only a parameterless constructor is
 * declared.
 */
using DALMELIO.Core.Collections;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.HMI.Tools.HMIOKNGTool;

namespace DALMELIO.Services.Zalnovio.HMI.Tools
{
    /// <summary>
    /// Pass/fail indicator tool; settings and display cell are created on first access.
    /// </summary>
    public class HMIOKNG : HMIToolBase
    {
        private IDisplayCell _displayCell;
        private IHMIInputSetting _inputSetting = null;

        public override IHMIInputSetting InputSetting
        {
            get
            {
                // Created once; the null check makes every later read return this same setting
                // object.
                if (_inputSetting == null)
                {
                    _inputSetting = new HMIOKNGInputSetting();
                }
                return _inputSetting;
            }
        }

        public override IDisplayCell DisplayCell
        {
            get
            {
                if (_displayCell == null)
                {
                    // These values replace the 190x250 size set by the cell's constructor, giving
                    // 180x230.
                    var newDisplayCell = new HMIOKNGDisplayCell();
                    // The remaining values give a dark, rounded cell with font size 80 in SimHei.
                    // All of this is applied before the field is set, so no caller ever sees the
                    // unstyled cell.
                    newDisplayCell.Background.Value = "#343434";
                    newDisplayCell.CornerRadius.Value = 4;
                    newDisplayCell.BorderThickness.Value = 1;
                    newDisplayCell.FontSize.Value = 80;
                    newDisplayCell.Width.Value = 180;
                    newDisplayCell.Height.Value = 230;
                    newDisplayCell.FontFamily.Value = "SimHei";
                   
                    _displayCell = newDisplayCell;
                }
                return _displayCell;
            }
        }

        public HMIOKNG()
            : base()
        {
        
        }

    }
}
