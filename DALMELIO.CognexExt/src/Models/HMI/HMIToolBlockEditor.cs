/*
 * Supplies a tool-block editor widget whose input setting is always an HMIToolBlockInputSetting
 * and whose display cell is an HMIDisplayCell with a preset style. Each property keeps its object
 * in a private backing field.
 */
using DALMELIO.CognexExt.Models.Atoms;
using DALMELIO.CognexExt.Models.Devices.Communication;
using DALMELIO.Core;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.HMI;
using DALMELIO.Services.Zalnovio;

namespace DALMELIO.CognexExt.Models.HMI
{
    /// <summary>
    /// Tool-block editor widget; the input setting and display cell are created lazily on first
    /// access and then reused.
    /// </summary>
    public class HMIToolBlockEditor : HMIToolBase
    {
        /// <summary>
        /// Stays null until InputSetting is first read; this class assigns it nowhere else.
        /// </summary>
        private IHMIInputSetting _inputSetting;

        public override IHMIInputSetting InputSetting
        {
            get
            {
                // Nothing here resets the field, so changes callers make to the returned setting
                // persist across reads.
                if (_inputSetting == null)
                {
                    _inputSetting = new HMIToolBlockInputSetting();
                }
                return _inputSetting;
            }
        }

        /// <summary>
        /// Stays null until DisplayCell is first read.
        /// </summary>
        private IDisplayCell _displayCell;
        public override IDisplayCell DisplayCell
        {
            get
            {
                if (_displayCell==null)
                {
                    // Default cell style: dark background, 205 x 30 with 4 px corner radius.
                    _displayCell = new HMIDisplayCell()
                    {
                        Background = { Value = "#343434" },
                        BorderThickness = { Value = 1 },
                        Width = { Value = 205 },
                        Height = { Value = 30 },
                        CornerRadius = { Value = 4 }
                    };
                }
                // The preset style is applied only when the cell is created, so later edits to the
                // returned cell are kept.
                return _displayCell;
            }
        }
    }
}
