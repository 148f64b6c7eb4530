/*
 * Supplies a shape input setting and a generic display cell, each built on the first read of its
 * property and reused afterwards; the display cell starts as a 160 by 160 outlined square.
 */
using DALMELIO.Core.Collections;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.HMI.Tools.Shape
{
    /// <summary>
    /// Shape tool; settings and display cell are created on first access.
    /// </summary>
    public class HMIShape : HMIToolBase
    {
        private IHMIInputSetting _inputSetting = null;
        /// <summary>
        /// Holds this tool's one display cell once DisplayCell has been read; null before that.
        /// </summary>
        private IDisplayCell _displayCell;

        public override IHMIInputSetting InputSetting
        {
            get
            {
                if (_inputSetting == null)
                {
                    _inputSetting = new HMIShapeInputSetting();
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
                    // A plain HMIDisplayCell is used rather than a shape-specific cell, and its
                    // size and border are set below.
                    var newDisplayCell = new HMIDisplayCell();

                    newDisplayCell.Width.Value = 160;
                    newDisplayCell.Height.Value = 160;
                    // Alpha 00 makes the fill fully transparent, so only the white border shows.
                    newDisplayCell.Background.Value = "#00FFFFFF";
                    newDisplayCell.BorderThickness.Value = 1;
                    // A thickness of 1 with a white brush draws the outline that is left visible.
                    newDisplayCell.BorderBrush.Value = "#FFFFFF";
                   
                    _displayCell = newDisplayCell;
                }
                return _displayCell;
            }
        }

        public HMIShape()
            : base()
        {
        }
    }
}
