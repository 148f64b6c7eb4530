/*
 * Describes an online-status tool whose settings object and display cell are each created once, on
 * the first read of their properties, and then returned from the cached field. The settings carry
 * no data. The cell starts 110 by 55 with corner radius 8 and border thickness 1, and it sets a
 * border brush, which the other tools here leave unset.
 */
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.HMI.Tools.Basic
{
    public class HMIOnline : HMIToolBase
    {
        #region Private Fields

        private IHMIInputSetting _inputSetting;
        public override IHMIInputSetting InputSetting
        {
            get
            {
                if (_inputSetting == null)
                {
                    _inputSetting = new HMIOnlineInputSetting();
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
                        Width = { Value = 110 },
                        Height = { Value = 55 },
                        CornerRadius = { Value = 8 },
                        Background = {Value =  "#3D3D3D"},
                        BorderBrush = {Value = "#FF3E3E3E"},
                        BorderThickness = { Value = 1 }
                    };
                }
                return _displayCell;
            }
        }

        #endregion Private Fields
    }
}
