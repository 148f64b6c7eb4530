/*
 * A base for explorer panels built on a collection view model. It has two separate text fields:
 * FilterCondition, used for plain filtering, and Condition, whose change calls OnConditionChanged.
 * FilterCount follows the collection's Count through the CountChanged event from construction
 * until OnClean. IsMatchCondition accepts everything unless a subclass overrides it.
 */
using System;
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Presentation.ViewModels.View
{
    public class ViewExplorerViewModelBase<T> : CollectionViewModel<T>
    {
        private int _filterCount = 0;
        private string _filterCondition = string.Empty;
        private string _condition = string.Empty;

        public ViewExplorerViewModelBase(string name) : base(name)
        {
            // This subscription is removed in OnClean; until then every change in Count is copied
            // into FilterCount.
            this.CountChanged += this.SearchViewModel_OnCountChanged;
        }

        #region Property

        /// <summary>
        /// Changing it raises only a notification; subclasses read it in IsMatchCondition.
        /// </summary>
        public string FilterCondition
        {
            get => this._filterCondition;
            set
            {
                if (this._filterCondition != value)
                {
                    this._filterCondition = value;
                    this.RaisePropertyChanged(nameof(this.FilterCondition));
                }
            }
        }

        public string Condition
        {
            get => this._condition;
            set
            {
                if (this._condition != value)
                {
                    this._condition = value;

                    // OnConditionChanged runs before the notification, so an override already sees
                    // the new value, and listeners are told only after the override has run.
                    this.OnConditionChanged();

                    this.RaisePropertyChanged(nameof(this.Condition));
                }
            }
        }

        /// <summary>
        /// Mirrors Count: when 3 rows are added to an empty list, CountChanged sets it to 3 and
        /// raises a notification.
        /// </summary>
        public int FilterCount
        {
            get => this._filterCount;
            set
            {
                if (this._filterCount != value)
                {
                    this._filterCount = value;
                    this.RaisePropertyChanged(nameof(this.FilterCount));
                }
            }
        }


        #endregion Property

        public virtual bool IsMatchCondition(object obj)
        {
            return true;
        }

        /// <summary>
        /// An empty hook that subclasses override to react to a new Condition.
        /// </summary>
        protected virtual void OnConditionChanged()
        {
        }

        protected override void OnClean()
        {
            base.OnClean();

            this.CountChanged -= this.SearchViewModel_OnCountChanged;
        }
        /// <summary>
        /// Copies the collection's current Count into FilterCount.
        /// </summary>
        private void SearchViewModel_OnCountChanged(object sender, EventArgs e)
        {
            this.FilterCount = this.Count;
        }

    }
}
