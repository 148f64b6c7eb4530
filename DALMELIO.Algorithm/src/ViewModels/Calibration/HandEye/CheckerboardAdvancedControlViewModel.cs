/*
 * Presents a hand-eye checkerboard result: a list of image/board point pairs, the RMS, and figures
 * read from the image-to-calibrated transform. The figures and RecordVM read CheckerboardData on
 * each access. PointVMs keeps only the points that existed when the constructor ran.
 */
using System.Collections.Generic;
using DALMELIO.Algorithm.Models.Calibration;
using DALMELIO.Algorithm.Models.Calibration.HandEye;
using DALMELIO.Algorithm.ViewModels.Calibration.NPoint;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Algorithm.Wrapper.Tool.Calibration;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Record;

namespace DALMELIO.Algorithm.ViewModels.Calibration.HandEye
{
    /// <summary>
    /// 棋盘标定高级控制VM
    /// </summary>
    internal class CheckerboardAdvancedControlViewModel : ViewModel
    {
        public List<PointPairViewModel> PointVMs { get; } = new();
        public CheckerboardAdvancedControlViewModel(IAtom atom, CheckerboardData checkerboardData)
        {
            Atom = atom;

            CheckerboardData = checkerboardData;

            // With no result the point list stays empty.
            if (checkerboardData.Result == null)
            {
                return;
            }

            for (int i = 0; i < checkerboardData.Result.ImgPoints.Count; i++)
            {
                // Pairs by index, so BoardPoints needs at least as many entries as ImgPoints; the
                // index passed is zero-based.
                PointVMs.Add(new PointPairViewModel(i, checkerboardData.Result.ImgPoints[i], checkerboardData.Result.BoardPoints[i]));
            }
        }

        public IAtom Atom { get; }
        public CheckerboardData CheckerboardData { get; set; }

        public VPRecordViewModel RecordVM
        {
            get
            {
                // Builds a new record view model on every read.
                return new VPRecordViewModel(Atom, CheckerboardData.CreateRecord() as VPRecord, true);
            }
        }

        public double RMS => CheckerboardData.Result.RMS;
        public double OffsetX => CheckerboardData.Result.Transform_Img2Calibed.OffsetX;
        public double OffsetY => CheckerboardData.Result.Transform_Img2Calibed.OffsetY;

        public double Scale => CheckerboardData.Result.Transform_Img2Calibed.ScaleX;
        /// <summary>
        /// Y scale divided by X scale: ScaleX 0.02 and ScaleY 0.021 give 1.05. A ScaleX of zero
        /// gives infinity or NaN, since these are doubles.
        /// </summary>
        public double Aspect => CheckerboardData.Result.Transform_Img2Calibed.ScaleY / CheckerboardData.Result.Transform_Img2Calibed.ScaleX;

        public double Rotation => CheckerboardData.Result.Transform_Img2Calibed.Rotation;

        /// <summary>
        /// Difference of the axis rotations: RotationX 0.10 and RotationY 0.12 give 0.02, in the
        /// transform's own unit.
        /// </summary>
        public double Skew => CheckerboardData.Result.Transform_Img2Calibed.RotationY - CheckerboardData.Result.Transform_Img2Calibed.RotationX;
    }
}
