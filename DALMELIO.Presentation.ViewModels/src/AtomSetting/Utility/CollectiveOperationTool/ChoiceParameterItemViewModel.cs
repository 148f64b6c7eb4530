/*
 * Shows one collection-operation parameter as a pick-from-list choice. Choices holds the candidate
 * elements, and choosing one writes that element's Name into the underlying parameter item's
 * Value, so the stored parameter follows the selection. IsEditable is a flag that notifies
 * bindings when it changes, and cleanup empties Choices after the base cleanup has run.
 */
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Presentation.ViewModels.AtomSetting.Utility.StringTool;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility.CollectiveOperationTool
{
    public class ChoiceParameterItemViewModel : ParameterItemViewModelBase
    {
        #region fields
        private bool _isEditable;
        public ElementViewModelBase _selectedItem;
        #endregion
        #region properties
        public CollectionViewModel<ElementViewModelBase> Choices { get; }

        public bool IsEditable
        {
            get { return _isEditable; }
            set
            {
                if (_isEditable != value)
                {
                    _isEditable = value;
                    RaisePropertyChanged("IsEditable");
                }
            }
        }
        public ElementViewModelBase SelectedItem
        {
            get
            {
                return _selectedItem;
            }
            set
            {
                // Assigning the same instance again raises no notification and leaves the
                // parameter value alone.
                if (value != _selectedItem)
                {
                    _selectedItem = value;
                    // Clearing the selection with null keeps ParameterItem.Value at the last
                    // chosen name.
                    if (value != null)
                    {
                        ParameterItem.Value = value.Name;
                    }
                    RaisePropertyChanged("SelectedItem");
                }
            }
        }
        #endregion
        #region constructor
        public ChoiceParameterItemViewModel(CollectiveOperationItemViewModel parent, IParameterItem parameterItem) : base(parent,parameterItem)
        {
            Choices = new CollectionViewModel<ElementViewModelBase>("Choice");
        }
        #endregion

        #region override method
        protected override void OnClean()
        {
            base.OnClean();
            // Runs after the base cleanup so no old choices remain in the list.
            Choices.Clear();
        }
        #endregion
    }
}
