/*
 * Reference control that lets an operand either use a normal reference or name another operation
 * item of the same logical operation. It shows the operation items through a filtered view that
 * admits only items placed before this operand's owner. In custom mode it mirrors the typed name
 * into the model. UpdateRef drops a name that points at an item that is no longer earlier.
 * Switching IsReferenceMode moves the custom value between null and the typed text.
 */
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Infrastructure;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.LogicalOperation;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility.LogicalOperationTool
{
    public class RefParameterFilterRefItemControlViewModel : AtomRefItemControlViewModel
    {
        private IRealTimeInteropService _realTimeInteropService;
        public RefParameterFilterRefItemControlViewModel(LogicalOperationItemViewModel parent,IAtom atom, IInputSetting setting, IRefParameterItem refParam)
                : base(atom, setting, refParam.RefItem)
        {
            _realTimeInteropService = ServiceManager.Instance.GetService<IRealTimeInteropService>();
            Parent = parent;
            RefParam = refParam;
            var refItem = refParam.RefItem;

            var displayManager = ServiceManager.Instance.GetService<IDisplayManager>();
            // The view wraps the OperationItems of the owner's own parent, so the filter below and
            // Refresh decide which of them can be picked.
            ItemsViewContainer = displayManager.CreateCollectionView(parent.Parent.OperationItems.Items);
            ItemsViewContainer.Filter += OnItemsViewContainerFilter;
            // Starts with no current item, so nothing appears selected at first.
            ItemsViewContainer.MoveCurrentToPosition(-1);
            CustomValue = refItem.CustomValue;
            if(CustomValue != null)
            {
                // Going through the setter also writes the text back to CustomValue and
                // RefParam.Value when not in reference mode.
                InputText = CustomValue.ToString();
            }
            ItemsViewContainer.Refresh();
        }

        private void OnItemsViewContainerFilter(object sender, CollectionFilterEventArgs e)
        {
            e.Accepted = OnFilterOperationItem(e.Item as LogicalOperationItemViewModel);
        }

        /// <summary>
        /// Only items with a lower Sequence pass: for an owner at sequence 3, items at 1 and 2 are
        /// shown while the owner and later items are not. An entry that isn't an operation item is
        /// rejected.
        /// </summary>
        protected virtual bool OnFilterOperationItem(LogicalOperationItemViewModel item)
        {
            if (item == null) return false;
            return item.Sequence < Parent.Sequence;
        }

        public ICollectionViewContainer ItemsViewContainer { get; }
        public LogicalOperationItemViewModel Parent { get; }
        public IRefParameterItem RefParam { get; }

        private string _inputText;
        public string InputText
        {
            get { return _inputText; }
            set
            {
                if(_inputText != value)
                {
                    _inputText = value;
                    // In reference mode the text is only kept locally; in custom mode it also
                    // becomes the custom value and the model parameter's value.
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

        private bool _editValid = true;
        public bool EditValid
        {
            get { return _editValid; }
            set
            {
                if(_editValid != value)
                {
                    _editValid = value;
                    RaisePropertyChanged(nameof(EditValid));
                }
            }
        }

        private LogicalOperationItemViewModel _selectedOperationItem;
        public LogicalOperationItemViewModel SelectedOperationItem
        {
            get { return _selectedOperationItem; }
            set
            {
                if(_selectedOperationItem != value)
                {
                    _selectedOperationItem = value;
                    RaisePropertyChanged(nameof(SelectedOperationItem));
                }
            }
        }

        /// <summary>
        /// In custom mode, looks up the typed name among the setting's items, where the first match
        /// wins. It clears the selection and text if that item now sits at or after the owner; for
        /// example, an owner at 2 naming an item at 4 is cleared. Setting must be an
        /// AtomLogicalOperationToolSetting or the cast throws.
        /// </summary>
        public void UpdateRef()
        {
            if (!IsReferenceMode)
            {
                if(!string.IsNullOrEmpty(_inputText))
                {
                    var operationItem = ((AtomLogicalOperationToolSetting)Setting).Items.FirstOrDefault(x => x.Name == _inputText);
                    if(operationItem != null && operationItem.Sequence >= Parent.Sequence)
                    {
                        SelectedOperationItem = null;
                        // Cleared through the setter, which also empties CustomValue and
                        // RefParam.Value.
                        InputText = string.Empty;
                    }
                }
            }
            // Refreshed in every case, since a change of sequences can change which items the
            // filter admits.
            ItemsViewContainer.Refresh();
        }

        /// <summary>
        /// Entering reference mode drops the custom value; leaving it restores the custom value
        /// from the typed text.
        /// </summary>
        protected override void OnIsReferenceModeChanged()
        {
            if (IsReferenceMode)
            {
                CustomValue = null;
            }
            else
            {
                CustomValue = InputText;
            }
        }

        protected override void OnClean()
        {
            // Detaches the filter before base cleanup so the view stops calling back into this
            // object.
            ItemsViewContainer.Filter -= OnItemsViewContainerFilter;
            base.OnClean();
        }
    }
}
