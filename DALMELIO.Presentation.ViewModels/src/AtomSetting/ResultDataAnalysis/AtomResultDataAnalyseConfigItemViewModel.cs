/*
 * Wraps one result-data analysis config item for editing. Most setters store the new value
 * locally, write it through to the wrapped ConfigItem and raise PropertyChanged, so bindings and
 * the model stay in step. Name changes are checked against the parent view model, and a name it
 * reports as taken is refused. The four reference view models for the measured, standard and
 * tolerance values are assigned from outside. OnClean releases them together with the parent link.
 */
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.ResultDataAnalysis;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.ResultDataAnalysis
{
    public class AtomResultDataAnalyseConfigItemViewModel : ViewModel
    {
        /// <summary>
        /// Owning editor, used here only for the duplicate-name check and cleared on cleanup.
        /// </summary>
        private AtomSettingResultDataAnalyseViewModel _parent;

        private RefItemControlViewModel _measuredValueViewModel;

        private RefItemControlViewModel _standardValueViewModel;

        private RefItemControlViewModel _upperToleranceValueViewModel;

        private RefItemControlViewModel _downToleranceValueViewModel;

        /// <summary>
        /// These backing values start at their defaults, because the constructor does not read them
        /// from ConfigItem. They only match the model once a caller sets the properties.
        /// </summary>
        private bool isNumber;

        private string name;

        private bool enableJudgement;

        private string judgement;


        private bool isReadOnly;

        /// <summary>
        /// Drops the parent link and cleans all four reference view models. They are cleaned
        /// unconditionally, so they are expected to be assigned before cleanup runs.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            _parent = null;
            MeasuredValueViewModel.Clean();
            StandardValueViewModel.Clean();
            UpperToleranceValueViewModel.Clean();
            DownToleranceValueViewModel.Clean();
        }

        public AtomResultDataAnalyseConfigItem ConfigItem { get; set; }

        /// <summary>
        /// The name goes straight into the field, bypassing the Name setter. The initial name is
        /// therefore neither checked for duplicates nor written to ConfigItem.
        /// </summary>
        public AtomResultDataAnalyseConfigItemViewModel(string _name, AtomResultDataAnalyseConfigItem Item, AtomSettingResultDataAnalyseViewModel parent)
        {
            this.ConfigItem = Item;

            this._parent = parent;

            this.name = _name;
        }

        /// <summary>
        /// Each reference view model property raises PropertyChanged only when a different instance
        /// is assigned, and the reference is not copied into ConfigItem.
        /// </summary>
        public RefItemControlViewModel MeasuredValueViewModel
        {
            set
            {
                if (this._measuredValueViewModel != value)
                {
                    this._measuredValueViewModel = value;
                    RaisePropertyChanged(nameof(this.MeasuredValueViewModel));
                }
            }
            get { return this._measuredValueViewModel; }
        }

        public RefItemControlViewModel StandardValueViewModel
        {
            set
            {
                if (this._standardValueViewModel != value)
                {
                    this._standardValueViewModel = value;
                    RaisePropertyChanged(nameof(this.StandardValueViewModel));
                }
            }
            get { return this._standardValueViewModel; }
        }

        public RefItemControlViewModel UpperToleranceValueViewModel
        {
            set
            {
                if (this._upperToleranceValueViewModel != value)
                {
                    this._upperToleranceValueViewModel = value;
                    RaisePropertyChanged(nameof(this.UpperToleranceValueViewModel));
                }
            }
            get { return this._upperToleranceValueViewModel; }
        }

        public RefItemControlViewModel DownToleranceValueViewModel
        {
            set
            {
                if (this._downToleranceValueViewModel != value)
                {
                    this._downToleranceValueViewModel = value;
                    RaisePropertyChanged(nameof(this.DownToleranceValueViewModel));
                }
            }
            get { return this._downToleranceValueViewModel; }
        }

        public bool IsNumber
        {
            get
            {
                return this.isNumber;
            }
            set
            {
                this.isNumber = value;
                this.ConfigItem.IsNumber = this.isNumber;
                this.RaisePropertyChanged(nameof(this.IsNumber));
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                // A name the parent reports as taken is silently ignored. The field, ConfigItem
                // and bindings stay unchanged, and no notification is raised.
                if (!_parent.NameExistsCheck(value))
                {
                    this.name = value;
                    this.ConfigItem.Name = this.name;
                    this.RaisePropertyChanged(nameof(this.Name));
                }
            }
        }

        public bool EnableJudgement
        {
            get
            {
                return this.enableJudgement;
            }
            set
            {
                this.enableJudgement = value;
                this.ConfigItem.EnabledForJudgement = this.enableJudgement;
                this.RaisePropertyChanged(nameof(this.EnableJudgement));
            }
        }

        public string Judgement
        {
            get
            {
                return this.judgement;
            }
            set
            {
                this.judgement = value;
                this.ConfigItem.JudgementResultStr = this.judgement;
                // The boolean result is true only for the exact, case-sensitive text "OK"; "ok",
                // "NG" or null all give false.
                this.ConfigItem.JudgementResult = (this.judgement == "OK" ? true : false);
                this.RaisePropertyChanged(nameof(this.Judgement));
            }
        }

        /// <summary>
        /// Unlike the other flags, IsReadOnly is view-only state and is not written to ConfigItem.
        /// </summary>
        public bool IsReadOnly
        {
            get { return this.isReadOnly; }
            set
            {               
                this.isReadOnly = value;
                this.RaisePropertyChanged(nameof(this.IsReadOnly));
            }
        }
    }
}
