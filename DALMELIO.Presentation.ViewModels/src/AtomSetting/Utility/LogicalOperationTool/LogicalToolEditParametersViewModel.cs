/*
 * Keeps a sortable list of parameter view models in step with an EditParameterBase that owns the
 * parameters. The add and remove commands call the model's Add and Remove. The ParametersChanged
 * handler creates or drops the matching view models. The list is shown through a collection view
 * sorted by Sequence. OnClean releases the event subscription and cleans every item.
 */
using System.ComponentModel;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Presentation.ViewModels.AtomSetting.Utility.StringTool;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.LogicalOperation;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility.LogicalOperationTool
{
    public class LogicalToolEditParametersViewModel : ViewModel
    {
        private EditParameterBase _editParameter;

        LogicalOperationItemViewModel _parent;

        public LogicalToolEditParametersViewModel(LogicalOperationItemViewModel parent,EditParameterBase editParameter)
        {
            _parent = parent;
            _editParameter = editParameter;

            AddParameterCommand = new ButtonCommand("AddParameter", OnAddParameterExecuted)
            {
                Icon = IconEnum.Add,
                Description = "Logical.AddParameter"
            };

            RemoveParameterCommand = new ButtonCommand("RemoveParameter", OnRemoveParameterExecuted)
            {
                Icon = IconEnum.Remove
            };

            Parameters = new CollectionViewModel<IParameterItemViewModel>("Parameters");
            var displayManager = ServiceManager.Instance.GetService<IDisplayManager>();
            ParametersViewContainer = displayManager.CreateCollectionView(Parameters.Items);
            // Display order comes from this ascending sort on Sequence, which each item reads from
            // its model parameter, not from insertion order.
            ParametersViewContainer.AddSortDescription(nameof(IParameterItemViewModel.Sequence), ListSortDirection.Ascending);

            editParameter.ParametersChanged += OnParametersChanged;
            // Runs the handler once with the parameters already in the model, so the list starts
            // filled rather than waiting for the first change.
            OnParametersChanged(null, new CollectionChangedArgs<IParameterItem>(null, editParameter.Parameters));
        }

        /// <summary>
        /// Re-raises Sequence on every item so bindings and the sorted view re-read values that
        /// were changed on the model directly.
        /// </summary>
        public void UpdateAllSequence()
        {
            foreach(var item in Parameters.Items)
            {
                item.RaiseSequence();
            }
        }

        private bool _canEdit = true;
        /// <summary>
        /// Raises change notification only when the value actually changes.
        /// </summary>
        public bool CanEdit
        {
            get { return _canEdit; }
            set
            {
                if (value != _canEdit)
                {
                    _canEdit = value;
                    RaisePropertyChanged(nameof(CanEdit));
                }
            }
        }

        public ButtonCommand AddParameterCommand { get; }
        public ButtonCommand RemoveParameterCommand { get; }
        public CollectionViewModel<IParameterItemViewModel> Parameters { get; }
        public ICollectionViewContainer ParametersViewContainer { get; }

        /// <summary>
        /// Unsubscribes first so later model changes can't reach a list being cleared; every item
        /// must derive from ViewModel or the cast throws.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            _editParameter.ParametersChanged -= OnParametersChanged;

            foreach(var item in Parameters.Items)
            {
                ((ViewModel)item).Clean();
            }
            Parameters.Clear();
        }

        /// <summary>
        /// Additions are handled before removals, and an empty side is skipped.
        /// </summary>
        private void OnParametersChanged(object sender, CollectionChangedArgs<IParameterItem> e)
        {
            if (e.AddedItems.Count > 0)
            {
                foreach (var item in e.AddedItems)
                {
                    AddParameter(item);
                }
            }
            if (e.RemovedItems.Count > 0)
            {
                foreach (var item in e.RemovedItems)
                {
                    RemoveParameter(item);
                }
            }
        }

        /// <summary>
        /// Only ConstStringParameter and ConvertableParameterItem get a view model; any other
        /// parameter type is ignored and never appears in the list.
        /// </summary>
        private void AddParameter(IParameterItem parameterItem)
        {
            if (parameterItem is ConstStringParameter constItem)
            {
                Parameters.Add(new ConstStringChoiceParameterItemViewModel(_parent, constItem, StringCombineParameter.ConstStrings));
            }
            else if (parameterItem is ConvertableParameterItem convertableItem)
            {
                Parameters.Add(new ConvertableRefParameterItemFilterViewModel(_parent,convertableItem));
            }
        }

        /// <summary>
        /// Matches by model instance; a parameter with no view model is ignored.
        /// </summary>
        private void RemoveParameter(IParameterItem parameterItem)
        {
            var itemVM = Parameters.Items.FirstOrDefault(x => x.ParameterItem == parameterItem);
            if (itemVM != null)
            {
                Parameters.Remove(itemVM);
            }
        }

        /// <summary>
        /// A null command argument adds the model's default parameter, and a
        /// ConstStringValueViewModel adds one with its Value; any other argument does nothing. The
        /// new view model is created by the ParametersChanged handler, not here.
        /// </summary>
        private void OnAddParameterExecuted(object obj)
        {
            if (obj == null)
            {
                _editParameter.Add();
            }
            else if (obj is ConstStringValueViewModel cconstItem)
            {
                _editParameter.Add(cconstItem.Value);
            }
        }

        /// <summary>
        /// Removes through the model, leaving the list update to ParametersChanged, then refreshes
        /// Sequence on the remaining items; an argument that isn't an item view model is ignored.
        /// </summary>
        private void OnRemoveParameterExecuted(object obj)
        {
            if (obj is IParameterItemViewModel itemvm)
            {
                _editParameter.Remove(itemvm.ParameterItem);
                UpdateAllSequence();
            }
        }
    }
}
