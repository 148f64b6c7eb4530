/*
 * Groups the checkerboard and N-point parts of one hand-eye calibration into two child view
 * models, both built from the same atom and CalibData.
 */
using DALMELIO.Algorithm.Models.Calibration.HandEye;
using DALMELIO.Algorithm.ViewModels.Calibration.NPoint;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Algorithm.ViewModels.Calibration.HandEye
{
    /// <summary>
    /// 标定结果高级控制VM
    /// </summary>
    internal class CalibrationResultAdvancedControlViewModel : ViewModel
    {
        public CalibrationResultAdvancedControlViewModel(IAtom atom, CalibData calibrationData)
        {
            Atom = atom;

            CalibrationData = calibrationData;

            // The children are built once here, so assigning CalibrationData later does not
            // rebuild CheckerboardVM or NPointVM. The as casts give null when the stored object is
            // of another type.
            CheckerboardVM = new CheckerboardAdvancedControlViewModel(atom, calibrationData.Checkerboard as CheckerboardData);
            NPointVM = new NPointAdvancedControlViewModel(atom, calibrationData.NPoint as NPointData);
        }

        public IAtom Atom { get; }
        public CalibData CalibrationData { get; set; }

        public CheckerboardAdvancedControlViewModel CheckerboardVM { get; set; }

        public NPointAdvancedControlViewModel NPointVM { get; set; }
    }
}
