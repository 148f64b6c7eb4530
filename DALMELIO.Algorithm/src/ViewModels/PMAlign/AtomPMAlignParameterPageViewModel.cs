/*
 * Exposes the edge-pattern search parameters of a PMAlign atom as bindable properties for the
 * parameter page. Each property reads and writes straight through to the EdgePatternParameter
 * object passed in, which the settings view model takes from its Setting.Parameter, so edits
 * change the setting directly with no copy to save back. Each setter compares against the current
 * value and raises a change only when it differs. No range or ordering checks are made here, so
 * values reach the parameter as given.
 */
using DALMELIO.Algorithm.Wrapper.Tool.EdgePattern;

namespace DALMELIO.Algorithm.ViewModels.PMAlign
{
    public class AtomPMAlignParameterPageViewModel : AtomAlgoSettingPageViewModel
    {
        /// <summary>
        /// The parameter is stored as is; a null one would throw on the first property read.
        /// </summary>
        public AtomPMAlignParameterPageViewModel(AtomAlgoSettingViewModelBase parent, EdgePatternParameter parameter) : base(parent)
        {
            Description = "Atom.Algorithm2D.AlgorithmParameter";
            VMType = AlgoPageViewModelType.AlgoSetting;
            Parameter = parameter;
        }
        public override string DataTemplateKey => "AtomAlgo.PMAlign.ParameterPage.DataTemplate";
        /// <summary>
        /// Set only in the constructor, so every property below always targets the same object.
        /// </summary>
        public EdgePatternParameter Parameter { get; private set; }
        /// <summary>
        /// AngleLow and AngleHigh are written independently; nothing here keeps AngleLow at or
        /// below AngleHigh.
        /// </summary>
        public double AngleLow
        {
            get => Parameter.AngleLow;
            set
            {
                // Exact double equality, so assigning 10.0 twice writes and notifies once, while
                // 10.0 then 10.0000001 notifies twice.
                if(Parameter.AngleLow != value)
                {
                    Parameter.AngleLow = value;
                    RaisePropertyChanged(nameof(AngleLow));
                }
            }
        }
        public double AngleHigh
        {
            get => Parameter.AngleHigh;
            set
            {
                if (Parameter.AngleHigh != value)
                {
                    Parameter.AngleHigh = value;
                    RaisePropertyChanged(nameof(AngleHigh));
                }
            }
        }
        /// <summary>
        /// ScaleLow and ScaleHigh, like the angle pair, are each stored without checking against
        /// the other.
        /// </summary>
        public double ScaleLow
        {
            get => Parameter.ScaleLow;
            set
            {
                if (Parameter.ScaleLow != value)
                {
                    Parameter.ScaleLow = value;
                    RaisePropertyChanged(nameof(ScaleLow));
                }
            }
        }
        public double ScaleHigh
        {
            get => Parameter.ScaleHigh;
            set
            {
                if (Parameter.ScaleHigh != value)
                {
                    Parameter.ScaleHigh = value;
                    RaisePropertyChanged(nameof(ScaleHigh));
                }
            }
        }
        /// <summary>
        /// Stored without clamping, so zero or negative counts reach the parameter unchanged.
        /// </summary>
        public int MaxSearchNumber
        {
            get => Parameter.MaxSearchNumber;
            set
            {
                if (Parameter.MaxSearchNumber != value)
                {
                    Parameter.MaxSearchNumber = value;
                    RaisePropertyChanged(nameof(MaxSearchNumber));
                }
            }
        }
        /// <summary>
        /// No bounds are applied to the threshold before it is stored.
        /// </summary>
        public double ScoreThreshold
        {
            get => Parameter.ScoreThreshold;
            set
            {
                if (Parameter.ScoreThreshold != value)
                {
                    Parameter.ScoreThreshold = value;
                    RaisePropertyChanged(nameof(ScoreThreshold));
                }
            }
        }
        public bool UsePolarity
        {
            get => Parameter.UsePolarity;
            set
            {
                if (Parameter.UsePolarity != value)
                {
                    Parameter.UsePolarity = value;
                    RaisePropertyChanged(nameof(UsePolarity));
                }
            }
        }
        /// <summary>
        /// Written through as given, with no range check.
        /// </summary>
        public double OverlapRatio
        {
            get => Parameter.OverlapRatio;
            set
            {
                if (Parameter.OverlapRatio != value)
                {
                    Parameter.OverlapRatio = value;
                    RaisePropertyChanged(nameof(OverlapRatio));
                }
            }
        }
        /// <summary>
        /// Kept independently of NeedTimeout, so the time value is retained while NeedTimeout is
        /// false.
        /// </summary>
        public int MaxSearchTime
        {
            get => Parameter.MaxSearchTime;
            set
            {
                if (Parameter.MaxSearchTime != value)
                {
                    Parameter.MaxSearchTime = value;
                    RaisePropertyChanged(nameof(MaxSearchTime));
                }
            }
        }
        public bool NeedTimeout
        {
            get => Parameter.NeedTimeout;
            set
            {
                if (Parameter.NeedTimeout != value)
                {
                    Parameter.NeedTimeout = value;
                    RaisePropertyChanged(nameof(NeedTimeout));
                }
            }
        }

        /// <summary>
        /// Only delegates to the base; the parameter is not released here, since it belongs to the
        /// setting.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
        }
    }
}
