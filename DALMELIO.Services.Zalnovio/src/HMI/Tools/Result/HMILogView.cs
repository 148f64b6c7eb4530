/*
 * Describes a log view tool that creates its HMILogViewSetting and its display cell on the first
 * read of each property and then keeps returning the same cached objects. The cell is 500 by 280
 * with border thickness 1 and corner radius 4. The settings hold which log is shown and which
 * parts of the view are visible.
 */
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.HMI.Tools.Result
{
    public class HMILogView : HMIToolBase
    {
        private IHMIInputSetting _inputSetting;
        public override IHMIInputSetting InputSetting
        {
            get
            {
                if (_inputSetting == null)
                {
                    _inputSetting = new HMILogViewSetting();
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
                    _displayCell = new HMIDisplayCell
                    {
                        Width = { Value = 500 },
                        Height = { Value = 280 },
                        Background = { Value = "#FF343434" },
                        BorderThickness = {Value = 1 },
                        CornerRadius = {Value = 4}
                    };
                }
                return _displayCell;
            }
        }


    }
}
