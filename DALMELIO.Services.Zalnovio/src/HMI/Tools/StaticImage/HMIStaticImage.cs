/*
 * Describes a static image tool that builds its HMIStaticImageInputSetting and its display cell
 * the first time each property is read, then returns the same cached instance on every later read.
 * The cell is 350 by 280 with border thickness 1 and corner radius 4. The settings hold only the
 * image reference and the stretch mode.
 */
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.HMI.Tools.StaticImage
{
    public class HMIStaticImage : HMIToolBase
    {
        private IHMIInputSetting _inputSetting;
        public override IHMIInputSetting InputSetting
        {
            get
            {
                if (_inputSetting == null)
                {
                    _inputSetting = new HMIStaticImageInputSetting();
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
                        Background = { Value = "#343434" },
                        BorderThickness = { Value = 1 },
                        CornerRadius = { Value = 4 },
                        Width = { Value = 350 },
                        Height = { Value = 280 }
                    };
                }
                return _displayCell;
            }
        }
    }
}
