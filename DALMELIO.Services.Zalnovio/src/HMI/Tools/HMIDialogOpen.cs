/*
 * Supplies a tool's input setting and display cell. Each is built on the first read of its
 * overriding property and cached in a field, so later reads return that same object; the two
 * constructors only forward to the base class.
 */
using DALMELIO.Core.Collections;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.HMI.Tools
{
    /// <summary>
    /// Tool that opens a local file dialog; its settings and display cell are created on first
    /// access.
    /// </summary>
    public class HMIDialogOpen : HMIToolBase
    {
        public HMIDialogOpen()
            : base()
        {
        }
        /// <summary>
        /// Passes left and top unchanged to the base constructor; the body adds nothing.
        /// </summary>
        public HMIDialogOpen(double left, double top) 
            :base(left, top)
        {
        }

        /// <summary>
        /// Null until DisplayCell is first read, then holds the one cell that every later read
        /// returns.
        /// </summary>
        private IDisplayCell _displayCell;
        private IHMIInputSetting _inputSetting = null;

        public override IHMIInputSetting InputSetting
        {
            get
            {
                if (_inputSetting == null)
                {
                    _inputSetting = new HMIDialogOpenInputSetting();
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
                    // Uses a plain HMIDisplayCell sized 205x30, not HMIDialogOpenDisplayCell.
                    var newDisplayCell = new HMIDisplayCell();
                    newDisplayCell.Width.Value = 205;
                    newDisplayCell.Height.Value = 30;
                    // The border, corner radius and dark background are set before the field is
                    // assigned, so the first caller already gets the styled cell.
                    newDisplayCell.BorderThickness.Value = 1;
                    newDisplayCell.CornerRadius.Value = 4;
                    newDisplayCell.Background.Value = "#343434";
                    _displayCell = newDisplayCell;
                }
                return _displayCell;
            }
        }
    }
}
