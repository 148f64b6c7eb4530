/*
 * Describes the OK/NG panel tool. It pairs an HMIOKNGPanelInputSetting with a display cell of 245
 * by 138 that has corner radius 4 and border thickness 1 and is centered horizontally. Both are
 * created on first access and cached, so callers share one instance per tool and edits made
 * through them persist.
 */
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.HMI.Tools.HMIOKNGPanel
{
    public class HMIOKNGPanel : HMIToolBase
    {
        #region Private Fields

        private IDisplayCell _displayCell;
        public override IDisplayCell DisplayCell
        {
            get
            {
                if (_displayCell == null)
                {
                    // Nested initializers set Value on the cell's existing property objects; only
                    // the listed ones change from their defaults.
                    _displayCell = new HMIDisplayCell
                        {
                            Width = { Value = 245 },
                            Height = { Value = 138 },
                            CornerRadius = { Value = 4 },
                            BorderThickness = { Value = 1 },
                            Background = { Value = "#343434" },
                            HorizontalAlignment = { Value = VPHorizontalAlignment.Center }
                        };
                }
                return _displayCell;
            }
        }
        private IHMIInputSetting _inputSetting;
        public override IHMIInputSetting InputSetting
        {
            get
            {
                if (_inputSetting == null)
                {
                    _inputSetting = new HMIOKNGPanelInputSetting();
                }
                return _inputSetting;
            }
        }
        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Nothing is built here; the cell and the settings wait until their properties are first
        /// read.
        /// </summary>
        public HMIOKNGPanel()
        {
        }


        #endregion Public Constructors
    }
}
