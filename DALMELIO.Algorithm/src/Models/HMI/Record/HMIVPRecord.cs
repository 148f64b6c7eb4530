/*
 * Supplies an HMI tool whose input setting and display cell are each built on first property
 * access and then cached, so every later read returns the same instance and edits made to it
 * persist.
 */
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Procedure;
using HMIDisplayCell = DALMELIO.Services.Zalnovio.HMI.HMIDisplayCell;
namespace DALMELIO.Algorithm.Models.HMI.Record
{
    public class HMIVPRecord : DALMELIO.Services.Zalnovio.HMIToolBase
    {
        private IHMIInputSetting _inputSetting;
        public override IHMIInputSetting InputSetting
        {
            get
            {
                if (_inputSetting == null)
                {
                    _inputSetting = new HMIVPRecordInputSetting();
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
                    // Built only once; because the cached cell is returned by reference, later
                    // changes callers make to its size or background are kept rather than reset to
                    // these starting values.
                    var displayCell = new HMIDisplayCell
                    {
                        Background = { Value = "#343434" },
                        BorderThickness = { Value = 1 },
                        Width = { Value = 350 },
                        Height = { Value = 280 },
                        CornerRadius = { Value = 4 }
                    };
                    _displayCell = displayCell;
                }
                return _displayCell;
            }
        }
    }
}
