/*
 * Presents a hand-eye N-point result: source/destination point pairs listed once at construction,
 * the RMS, and figures taken from the fitted transform on each read.
 */
using System.Collections.Generic;
using System.Windows.Media;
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
    /// N点标定高级控制VM
    /// </summary>
    internal class NPointAdvancedControlViewModel : ViewModel
    {
        public List<PointPairViewModel> PointVMs { get; } = new();
        public NPointAdvancedControlViewModel(IAtom atom, NPointData nPointData)
        {
            Atom = atom;

            NPointData = nPointData;

            // No result leaves PointVMs empty.
            if (nPointData.Result == null)
            {
                return;
            }
            for (int i = 0; i < nPointData.Result.SrcPoints.Count; i++)
            {
                // SrcPoints[i] is paired with DstPoints[i], so DstPoints needs at least as many
                // entries as SrcPoints.
                PointVMs.Add(new PointPairViewModel(i, nPointData.Result.SrcPoints[i], nPointData.Result.DstPoints[i]));
            }


        }

        public IAtom Atom { get; }
        public NPointData NPointData { get; set; }

        public VPRecordViewModel RecordVM
        {
            get
            {
                // Each read builds a new record view model from the current NPointData.
                return new VPRecordViewModel(Atom, NPointData.CreateRecord() as VPRecord, true);
            }
        }

        public double RMS => NPointData.Result.RMS;
        public double OffsetX => NPointData.Result.Transform.OffsetX;
        public double OffsetY => NPointData.Result.Transform.OffsetY;

        public double Scale => NPointData.Result.Transform.ScaleX;
        /// <summary>
        /// Y scale over X scale; equal scales give 1.
        /// </summary>
        public double Aspect => NPointData.Result.Transform.ScaleY / NPointData.Result.Transform.ScaleX;

        public double Rotation => NPointData.Result.Transform.Rotation;

        /// <summary>
        /// Zero when RotationX equals RotationY; otherwise the signed difference, Y minus X.
        /// </summary>
        public double Skew => NPointData.Result.Transform.RotationY - NPointData.Result.Transform.RotationX;
    }
}
