/*
 * Creates this tab control tool's input settings and default display cell on first read, then
 * keeps each in a private field so every later read returns the same instance.
 */
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.HMI.Tools.TabControl
{
    public class HMITabControl : HMIToolBase
    {
        private IHMIInputSetting _inputSetting;

        private IDisplayCell _displayCell;
        /// <summary>
        /// The first read creates an HMITabControlInputSetting, and every later read returns that
        /// same object, so edits made through it last as long as this tool does.
        /// </summary>
        public override IHMIInputSetting InputSetting
        {
            get
            {
                if (_inputSetting == null)
                    _inputSetting = new HMITabControlInputSetting();
                return _inputSetting;
            }
        }

        /// <summary>
        /// Default cell built once on first read: 650 by 400 with a border brush; no alignment is
        /// set, unlike the report table.
        /// </summary>
        public override IDisplayCell DisplayCell
        {
            get
            {
                if (_displayCell == null)
                {
                    var cell = new HMIDisplayCell();
                    // Each size and style goes into the property's Value rather than replacing the
                    // property object.
                    cell.Width.Value = 650;
                    cell.Height.Value = 400;
                    cell.Background.Value = "#343434";
                    cell.BorderBrush.Value = "#3D3D3D";
                    cell.CornerRadius.Value = 4;
                    cell.BorderThickness.Value = 1;
                    // The cell is cached only after all six values are set.
                    _displayCell = cell;
                }
                return _displayCell;
            }
        }
    }
}
