/*
 * Shows the result of an N-point calibration run: UpdateResult pulls the atom's current result,
 * and RMS exposes its RMS value for binding, falling back to 0 when there is no result.
 */
using DALMELIO.Algorithm.Wrapper.Tool.NPoint;
using DALMELIO.Presentation.ViewModels.Record;

namespace DALMELIO.Algorithm.ViewModels.Calibration.NPoint
{
    public class AtomNPointResultPageViewModel : AtomAlgoSettingResultPageViewModel
    {
        public AtomNPointResultPageViewModel(AtomAlgoSettingViewModelBase parent, VPRecordViewModel resultRecordVM) : base(parent, resultRecordVM)
        {
            Description = "Atom.Algorithm2D.ResultData";
            VMType = AlgoPageViewModelType.ResultData;
        }

        public override string DataTemplateKey => "AtomAlgo.NPoint.ResultPage.DataTemplate";

        public NPointResult Result { get; private set; }

        public double RMS
        {
            get
            {
                if (Result is not null)
                {
                    return Result.RMS;
                }
                return 0;
            }
        }

        protected override void UpdateResult()
        {
            // The as cast yields null when the result is not an NPointResult, which RMS then
            // reports as 0; RMS has no storage of its own, so both notifications are raised
            // together.
            Result = (Parent.Atom as Models.AtomAlgoBase).Result as NPointResult;
            RaisePropertyChanged(nameof(Result));
            RaisePropertyChanged(nameof(RMS));
        }
    }
}
