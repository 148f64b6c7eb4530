/*
 * Exposes one IDeviationAnalysisData to the view. RMS and maximum deviations are read straight
 * from it, while tolerances, display ratios and axis intervals are written through to it.
 * Translation and rotation each get a record view model built from CreateTranslateRecord or
 * CreateRotateRecord. Changing a tolerance or display ratio builds a fresh record and replaces the
 * matching record view model. Changing an axis interval instead asks the data to update the
 * existing record in place. Cleaning cleans both current record view models.
 */
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Core.HandEye;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Record;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.HandEye
{
    public class DeviationAnalysisDataViewModel : ViewModel
    {
        /// <summary>
        /// Backing fields for the two record view models. Each is replaced, not mutated, when a
        /// tolerance or display ratio changes.
        /// </summary>
        private RecordViewModel _translateRecordVM;
        private RecordViewModel _rotateRecordVM;
        /// <summary>
        /// Both records are created from the data's current settings, so the view has them before
        /// any setting is edited.
        /// </summary>
        public DeviationAnalysisDataViewModel(IAtom atom, IDeviationAnalysisData deviationAnalysisData)
        {
            DeviationAnalysisData = deviationAnalysisData;
            Atom = atom;
            TranslateRecordVM = new VPRecordViewModel(atom, deviationAnalysisData.CreateTranslateRecord() as VPRecord, true);
            RotateRecordVM = new VPRecordViewModel(atom,deviationAnalysisData.CreateRotateRecord() as VPRecord, true);
        }
        public IDeviationAnalysisData DeviationAnalysisData { get; }
        /// <summary>
        /// Atom has no setter and is assigned by the constructor, so the records rebuilt by the
        /// setters get the atom the constructor was given.
        /// </summary>
        public IAtom Atom { get;  }
        public string Name { get; set; }

        public double TranslateRMS => DeviationAnalysisData.TranslateRMS;

        public double MaxTranslateDeviation => DeviationAnalysisData.MaxTranslateDeviation;

        public double TranslateTolerance
        {
            get => DeviationAnalysisData.TranslateTolerance;
            set
            {
                // Equal values return early, so binding the same value again neither raises a
                // change nor rebuilds the record.
                if (DeviationAnalysisData.TranslateTolerance == value) return;
                DeviationAnalysisData.TranslateTolerance = value;
                RaisePropertyChanged();
                // The record is rebuilt after the tolerance is stored, so CreateTranslateRecord
                // sees the new value. Assigning the property raises the change for
                // TranslateRecordVM.
                TranslateRecordVM = new VPRecordViewModel(Atom, DeviationAnalysisData.CreateTranslateRecord() as VPRecord, true);
            }
        }

        public double TranslateDisplayRatio
        {
            get => DeviationAnalysisData.TranslateDisplayRatio;
            set
            {
                if (DeviationAnalysisData.TranslateDisplayRatio == value) return;
                DeviationAnalysisData.TranslateDisplayRatio = value;
                RaisePropertyChanged();
                // This is the same rebuild as for the tolerance: the display ratio only reaches
                // the view through a newly created record.
                TranslateRecordVM = new VPRecordViewModel(Atom, DeviationAnalysisData.CreateTranslateRecord() as VPRecord, true);
            }
        }

        public double RotateRMS => DeviationAnalysisData.RotateRMS;

        public double MaxRotateDeviation => DeviationAnalysisData.MaxRotateDeviation;

        public double RotateTolerance
        {
            get => DeviationAnalysisData.RotateTolerance;
            set
            {
                if (DeviationAnalysisData.RotateTolerance == value) return;

                DeviationAnalysisData.RotateTolerance = value;
                RaisePropertyChanged();
                // Rotation mirrors translation: the rotate record is recreated from the data after
                // the new tolerance is stored.
                RotateRecordVM = new VPRecordViewModel(Atom, DeviationAnalysisData.CreateRotateRecord() as VPRecord, true);
            }
        }

        public double RotateDisplayRatio
        {
            get => DeviationAnalysisData.RotateDisplayRatio;
            set
            {
                if (DeviationAnalysisData.RotateDisplayRatio == value) return;
                DeviationAnalysisData.RotateDisplayRatio = value;
                RaisePropertyChanged();
                RotateRecordVM = new VPRecordViewModel(Atom, DeviationAnalysisData.CreateRotateRecord() as VPRecord, true);
            }
        }

        public double TranslateAxisIntervalX
        {
            get => DeviationAnalysisData.TranslateAxisIntervalX;
            set
            {
                if (DeviationAnalysisData.TranslateAxisIntervalX == value) return;
                DeviationAnalysisData.TranslateAxisIntervalX = value;
                RaisePropertyChanged();
                // Axis intervals do not rebuild the record. The data updates the Record of the
                // current translate view model, and this cast expects the VPRecordViewModel that
                // the constructor and setters build.
                DeviationAnalysisData?.UpdateTranslateIntervals((TranslateRecordVM as VPRecordViewModel).Record);
            }
        }

        public double TranslateAxisIntervalY
        {
            get => DeviationAnalysisData.TranslateAxisIntervalY;
            set
            {
                if (DeviationAnalysisData.TranslateAxisIntervalY == value) return;
                DeviationAnalysisData.TranslateAxisIntervalY = value;
                DeviationAnalysisData?.UpdateTranslateIntervals((TranslateRecordVM as VPRecordViewModel).Record);
            }
        }

        public double RotateAxisIntervalX
        {
            get => DeviationAnalysisData.RotateAxisIntervalX;
            set
            {
                if (DeviationAnalysisData.RotateAxisIntervalX == value) return;
                DeviationAnalysisData.RotateAxisIntervalX = value;
                RaisePropertyChanged();
                // Rotate intervals likewise update the existing rotate record in place.
                DeviationAnalysisData?.UpdateRotateIntervals((RotateRecordVM as VPRecordViewModel).Record);
            }
        }

        public double RotateAxisIntervalY
        {
            get => DeviationAnalysisData.RotateAxisIntervalY;
            set
            {
                if (DeviationAnalysisData.RotateAxisIntervalY == value) return;
                DeviationAnalysisData.RotateAxisIntervalY = value;
                DeviationAnalysisData?.UpdateRotateIntervals((RotateRecordVM as VPRecordViewModel).Record);
            }
        }

        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even for the same instance, so
        /// the view rebinds to each rebuilt record.
        /// </summary>
        public RecordViewModel TranslateRecordVM
        {
            get => _translateRecordVM;
            set
            {
                _translateRecordVM = value;
                RaisePropertyChanged();
            }
        }

        public RecordViewModel RotateRecordVM
        {
            get => _rotateRecordVM;
            set
            {
                _rotateRecordVM = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Only the record view models held at cleaning time are cleaned.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            TranslateRecordVM?.Clean();
            RotateRecordVM?.Clean();
        }
    }
}
