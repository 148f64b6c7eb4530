/*
 * Adds an IsSelected flag to a view model. The virtual hook runs only when the flag actually
 * changes, and it runs before the property notification.
 */
namespace DALMELIO.Infrastructure.ViewModels
{
    /// <summary>
    /// A ViewModel that can be selected
    /// </summary>
    public class SelectableViewModel : ViewModel, ISelectable
    {
        private bool _isSelected;

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    // Overrides of the hook already see the new value in IsSelected, and they run
                    // before bound views are notified.
                    OnIsSelectedChanged();
                    RaisePropertyChanged("IsSelected");
                }
            }
        }

        protected virtual void OnIsSelectedChanged()
        {
        }
    }
}
