/*
 * Wraps one compensation config item for editing, with reference view models for the measured
 * value, scale and offset, plus the compensated value for display. The Name setter consults a
 * duplicate-name delegate supplied by the owner. The Name and EnableJudgement setters write
 * through to ConfigItem. CompensatedValue is pushed in from outside and is not stored in the
 * model.
 */
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.ResultDataAnalysis;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.ResultDataAnalysis
{
    public class AtomResultDataCompensationConfigItemViewModel : ViewModel
    {
        private RefItemControlViewModel _measuredValueViewModel;

        private RefItemControlViewModel _scaleValueViewModel;

        private RefItemControlViewModel _offsetValueViewModel;

        private string name;


        private object _compensatedValue;

        private bool enableJudgement;

        /// <summary>
        /// Supplied by the owning editor; it returns true when a name is already used by any config
        /// item, including this one.
        /// </summary>
        private System.Func<string, bool> NameExistsCheck { get; set; }

        /// <summary>
        /// Nulling the delegate releases the reference it holds to the owner's method target. Name
        /// must not be set after cleanup, since the setter calls the delegate.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            NameExistsCheck = null;
        }
        public AtomResultDataCompensationConfigItem ConfigItem { get; set; }

        /// <summary>
        /// The name goes straight into the field, so it is neither checked against the delegate nor
        /// written to ConfigItem.
        /// </summary>
        public AtomResultDataCompensationConfigItemViewModel(string _name, AtomResultDataCompensationConfigItem Item, System.Func<string, bool> nameExistsCheck)
        {
            this.ConfigItem = Item;

            this.NameExistsCheck = nameExistsCheck;

            this.name = _name;
        }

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

        public RefItemControlViewModel ScaleValueViewModel
        {
            set
            {
                if (this._scaleValueViewModel != value)
                {
                    this._scaleValueViewModel = value;
                    RaisePropertyChanged(nameof(this.ScaleValueViewModel));
                }
            }
            get { return this._scaleValueViewModel; }
        }

        public RefItemControlViewModel OffsetValueViewModel
        {
            set
            {
                if (this._offsetValueViewModel != value)
                {
                    this._offsetValueViewModel = value;
                    RaisePropertyChanged(nameof(this.OffsetValueViewModel));
                }
            }
            get { return this._offsetValueViewModel; }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                // Duplicates are dropped without notification. Setting the current name again also
                // counts as taken, since this item's own ConfigItem already carries it, so nothing
                // changes.
                if (!NameExistsCheck(value))
                {
                    this.name = value;
                    this.ConfigItem.Name = this.name;
                    this.RaisePropertyChanged(nameof(this.Name));
                }
            }
        }

        /// <summary>
        /// Display-only result. The setter raises PropertyChanged on every assignment, even for an
        /// equal value, and writes nothing to ConfigItem.
        /// </summary>
        public object CompensatedValue
        {
            get { return this._compensatedValue; }
            set { this._compensatedValue = value; this.RaisePropertyChanged(nameof(this.CompensatedValue)); }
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
    }
}
