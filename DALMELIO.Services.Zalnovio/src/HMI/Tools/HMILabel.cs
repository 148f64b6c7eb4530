/*
 * Supplies a label input setting and a label display cell, creating each lazily on the first get
 * of its property and reusing the cached instance afterwards; the constructors add nothing beyond
 * calling the base.
 */
using DALMELIO.Core.Collections;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.HMI.Tools
{
    /// <summary>
    /// Value label tool; settings and display cell are created on first access.
    /// </summary>
    public class HMILabel : HMIToolBase
    {
        public HMILabel()
            : base()
        {
        }
        /// <summary>
        /// Forwards left and top to the base constructor unchanged.
        /// </summary>
        public HMILabel(double left, double top) 
            :base(left, top)
        {
        }

        private IDisplayCell _displayCell;
        private IHMIInputSetting _inputSetting = null;

        public override IHMIInputSetting InputSetting
        {
            get
            {
                if (_inputSetting == null)
                {
                    _inputSetting = new HMILabelInputSetting();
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
                    // No properties are changed here, so the cached cell keeps its constructor's
                    // values.
                    var newDisplayCell = new HMILabelDisplayCell();
                    _displayCell = newDisplayCell;
                }
                return _displayCell;
            }
        }
    }
}
