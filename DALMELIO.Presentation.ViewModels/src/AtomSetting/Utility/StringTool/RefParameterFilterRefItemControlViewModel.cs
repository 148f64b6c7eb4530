using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Infrastructure;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility.StringTool
{
    /// <summary>
    /// Input editor of a string operation whose custom mode lets the user pick an earlier
    /// operation of the same string tool by name, as the collection and logical tools have.
    /// </summary>
    public class RefParameterFilterRefItemControlViewModel : AtomRefItemControlViewModel
    {
        /// <summary>
        /// Set by the string tool while an operation is deleted; the list then changes under the
        /// editors, and a cleared text or selection of a still listed item is ignored.
        /// </summary>
        public static bool isDeleting;

        private string _inputText;
        private StringOperationItemViewModel _selectedOperationItem;

        public RefParameterFilterRefItemControlViewModel(StringOperationItemViewModel parent, IAtom atom, IInputSetting setting, IRefParameterItem refParam)
            : base(atom, setting, refParam.RefItem)
        {
            Parent = parent;
            RefParam = refParam;
            var displayManager = ServiceManager.Instance.GetService<IDisplayManager>();
            ItemsViewContainer = displayManager.CreateCollectionView(parent.Parent.OperationItems.Items);
            ItemsViewContainer.Filter += OnItemsViewContainerFilter;
            ItemsViewContainer.MoveCurrentToPosition(-1);
            CustomValue = refParam.RefItem.CustomValue;
            if (CustomValue != null)
            {
                InputText = CustomValue.ToString();
            }
            ItemsViewContainer.Refresh();
        }

        public ICollectionViewContainer ItemsViewContainer { get; }
        public StringOperationItemViewModel Parent { get; }
        public IRefParameterItem RefParam { get; }

        /// <summary>
        /// In custom mode typed text is also the custom value and the stored parameter value.
        /// </summary>
        public string InputText
        {
            get { return _inputText; }
            set
            {
                if (_inputText != value)
                {
                    if (isDeleting && _selectedOperationItem != null && string.IsNullOrEmpty(value))
                    {
                        return;
                    }
                    _inputText = value;
                    if (!IsReferenceMode)
                    {
                        CustomValue = value;
                        if (RefParam != null)
                        {
                            RefParam.Value = value;
                        }
                    }
                    RaisePropertyChanged(nameof(InputText));
                }
            }
        }

        public StringOperationItemViewModel SelectedOperationItem
        {
            get { return _selectedOperationItem; }
            set
            {
                if (isDeleting && ItemsViewContainer.Contains(_selectedOperationItem) && value == null)
                {
                    return;
                }
                _selectedOperationItem = value;
                RaisePropertyChanged(nameof(SelectedOperationItem));
            }
        }

        private void OnItemsViewContainerFilter(object sender, CollectionFilterEventArgs e)
        {
            var item = e.Item as StringOperationItemViewModel;
            // Only operations placed before the owner are listed.
            e.Accepted = item != null && item.Sequence < Parent.Sequence;
        }

        /// <summary>
        /// Clears a typed name that points at the owner or a later operation, then refilters.
        /// </summary>
        public void UpdateRef()
        {
            if (!IsReferenceMode && !string.IsNullOrEmpty(_inputText))
            {
                var operationItem = ((StringToolAtomSetting)Setting).Items.FirstOrDefault(x => x.Name == _inputText);
                if (operationItem != null && operationItem.Sequence >= Parent.Sequence)
                {
                    SelectedOperationItem = null;
                    InputText = string.Empty;
                }
            }
            ItemsViewContainer.Refresh();
        }

        protected override void OnIsReferenceModeChanged()
        {
            CustomValue = IsReferenceMode ? null : InputText;
        }

        protected override void OnClean()
        {
            ItemsViewContainer.Filter -= OnItemsViewContainerFilter;
            base.OnClean();
        }
    }
}
