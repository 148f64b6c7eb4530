/*
 * Describes a tool whose settings object and display cell are each created on the first read of
 * their properties and then cached, so every later read returns the same instance and edits made
 * through it persist. The settings hold a single translatable text. The cell starts 90 by 40 with
 * border thickness 1 and corner radius 4, and it stretches horizontally.
 */
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.HMI.Tools.Basic
{
    public class HMIAddProduct : HMIToolBase
    {
        #region Private Fields

        private IHMIInputSetting _inputSetting;
        public override IHMIInputSetting InputSetting
        {
            get
            {
                if (_inputSetting == null)
                {
                    _inputSetting = new HMIAddProductInputSetting();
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
                    // Nested object initializers assign Value on the cell's existing Width, Height
                    // and other members rather than replacing those members.
                    _displayCell = new HMIDisplayCell
                    {                        
                        Width = { Value = 90 },
                        Height = { Value =40 }, 
                        Background = { Value = "#393939" },
                        BorderThickness = {Value = 1},
                        CornerRadius = {Value = 4},
                        HorizontalAlignment = { Value = VPHorizontalAlignment.Stretch }
                    };
                }
                return _displayCell;
            }
        }

        #endregion Private Fields
    }
}
