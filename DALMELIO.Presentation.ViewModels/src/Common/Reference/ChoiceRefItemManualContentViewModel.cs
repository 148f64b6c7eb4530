/*
 * Holds a selectable list in Choice and forwards each selection change to the virtual
 * OnChoiceSelectedItemChanged, where subclasses write the picked item into CustomValue. Items are
 * replaced as a whole through UpdateItems, and cleanup detaches the handler before emptying the
 * list.
 */
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Presentation.ViewModels.Common.Reference
{
    public class ChoiceRefItemManualContentViewModel<T> : RefItemManualContentViewModelBase
    {
        private bool _isNeedTranslateItem = true;

        public CollectionViewModel<T> Choice { get; }

        public bool IsNeedTranslateItem
        {
            get => _isNeedTranslateItem;
            set
            {
                if (_isNeedTranslateItem != value)
                {
                    _isNeedTranslateItem = value;
                    RaisePropertyChanged();
                }
            }
        }

        public ChoiceRefItemManualContentViewModel()
        {
            Choice = new CollectionViewModel<T>(nameof(Choice));
            Choice.SelectedItemChanged += Choice_SelectedItemChanged;
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so Choice exists and the handler is
        /// attached before the items are loaded.
        /// </summary>
        public ChoiceRefItemManualContentViewModel(IEnumerable<T> items) : this()
        {
            UpdateItems(items);
        }

        private void Choice_SelectedItemChanged(object sender, System.EventArgs e)
        {
            OnChoiceSelectedItemChanged();
        }

        protected virtual void OnChoiceSelectedItemChanged()
        {
        }

        protected override void OnClean()
        {
            base.OnClean();

            Choice.SelectedItemChanged -= Choice_SelectedItemChanged;
            Choice.Clear();
        }

        public void UpdateItems(IEnumerable<T> items)
        {
            Choice.Clear();
            // ToArray enumerates the source once, so a lazy sequence is evaluated a single time
            // before being added.
            Choice.AddRange(items.ToArray());
        }
    }
}
