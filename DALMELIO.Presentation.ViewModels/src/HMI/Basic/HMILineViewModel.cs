/*
 * Adds two numeric editors to the line tool's setting list: thickness, written to the input
 * setting and limited to 1–99999, and rotation angle, bound to the Angle property and limited to
 * 0–360.
 */
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.HMI.Tools.HMILine;

namespace DALMELIO.Presentation.ViewModels.HMI.Basic
{
    public class HMILineViewModel : HMIToolThumbnailViewModel
    {
        public HMILineViewModel(IHMITool tool) : base(tool)
        {

        }
        public IntTextBoxHeaderViewModel ThicknessVM { get; set; }
        public IntTextBoxHeaderViewModel RotateAngleVM { get; set; }

        protected override void InitializeSettingItems()
        {
            base.InitializeSettingItems();
            // The editors are built only when the input setting is an HMILineInputSetting;
            // otherwise both properties stay null.
            if (HMITool.InputSetting is HMILineInputSetting setting && setting != null)
            {
                ThicknessVM = new IntTextBoxHeaderViewModel("HMI.Line.Thickness", x => { setting.Thickness = x; }, () => { return setting.Thickness; }) { InputControl = NumbericInputControlEnum.NumbericInput, MinValue = 1, MaxValue = 99999 };
                RotateAngleVM = new IntTextBoxHeaderViewModel("HMI.Line.RotateAngle", x => { Angle = x; }, () => { return Angle; }) { InputControl = NumbericInputControlEnum.NumbericInput, MinValue = 0, MaxValue = 360 };
                Items.Add(ThicknessVM);
                Items.Add(RotateAngleVM);
            }
        }
    }
}
