/*
 * Holds the base view model for one step in a collection tool's list of operations, the operation
 * subclasses that have no file of their own, and the control that picks an operation's input.
 * CollectiveOperationItemViewModel wraps an ICollectiveOperationItem model, forwards Sequence,
 * Name, IsOutput and the result to it, and holds a Parameters list that subclasses fill in their
 * constructors. Its input is created lazily as a RefParameterItemFilterViewModel. That input's
 * control lists the parent tool's other operations, skipping the remove methods and keeping only
 * those with a lower Sequence. UpdateRef cascades to the input and to each parameter, and OnClean
 * cleans and clears the parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.AtomSetting.Utility.StringTool;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CollectiveTool;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility.CollectiveOperationTool
{
	public class CollectiveOperationItemViewModel : SelectableViewModel
	{
		private RefParameterItemFilterViewModel _inputVm;

		public RefParameterItemFilterViewModel InputVm
		{
			get
			{
				// Built on first access and reused afterwards. Subclass constructors such as the
				// get-property one read it, so it already exists while they run.
				if (_inputVm == null)
				{
					var inputParameter = CollectiveOperationItem.OperationParameter as ICollectiveOperationInputParameter;
					_inputVm = new RefParameterItemFilterViewModel(this, inputParameter.Input, CollectiveOperationItem.InputCompatibleTypes);
				}
				return _inputVm;
			}
		}

		public int Sequence
		{
			get { return CollectiveOperationItem.Sequence; }
			set
			{
				// Writes through to the model and notifies only when the value differs.
				if (value != CollectiveOperationItem.Sequence)
				{
					CollectiveOperationItem.Sequence = value;
					RaisePropertyChanged(nameof(Sequence));
				}
			}
		}

		public string Name
		{
			get { return CollectiveOperationItem.Name; }
			set
			{
				if (value != CollectiveOperationItem.Name)
				{
					string oldName = CollectiveOperationItem.Name;
					// The tool's setting validates the name. Any result other than Ok shows a
					// translated message box and leaves the model name unchanged.
					var result = Parent.AtomCollectionToolSetting.CheckOperationItemNameValid(value);
					if (result != NameValidResultEnum.Ok)
					{
						Core.ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox("Tips", EnumDescriptionHelper.GetTranslaterDescription(result), Core.Enums.MessageBoxButtonEnum.OK, true, null);
					}
					else
					{
						CollectiveOperationItem.Name = value;
					}
					// UpdateInputNames runs only when the rename was accepted. Listeners are
					// notified either way, so the view rereads the model
					// name.
					if (value != null && result == NameValidResultEnum.Ok)
					{
						Parent.UpdateInputNames(value, oldName);
					}
					RaisePropertyChanged(nameof(Name));
				}
			}
		}

		/// <summary>
		/// Reads the model output directly. The view learns of a new value only through the
		/// notification that TryExecute raises.
		/// </summary>
		public object ResultValue
		{
			get { return CollectiveOperationItem.OutputValue; }
		}

		public bool IsOutput
		{
			get { return CollectiveOperationItem.IsOutput; }
			set
			{
				if (value != CollectiveOperationItem.IsOutput)
				{
					CollectiveOperationItem.IsOutput = value;
					RaisePropertyChanged(nameof(IsOutput));
				}
			}
		}

		public AtomSettingCollectionToolViewModel Parent { get; set; }

		public ICollectiveOperationItem CollectiveOperationItem { get; set; }

		public CollectiveOperationMethodEnums Method
		{
			get { return CollectiveOperationItem.Method; }
		}

		public CollectionViewModel<IParameterItemViewModel> Parameters { get; }

		public CollectiveOperationItemViewModel(AtomSettingCollectionToolViewModel parent, ICollectiveOperationItem operationItem)
		{
			Parent = parent;
			CollectiveOperationItem = operationItem;
			Parameters = new CollectionViewModel<IParameterItemViewModel>("CollectiveOperationParameters");
		}

		/// <summary>
		/// Refreshes the input reference first, then each parameter in list order.
		/// </summary>
		public virtual void UpdateRef()
		{
			InputVm.UpdateRef();
			foreach (var parameter in Parameters.Items)
			{
				parameter.UpdateRef();
			}
		}

		public void RaiseSequence()
		{
			RaisePropertyChanged(nameof(Sequence));
		}

		public void TryExecute()
		{
			try
			{
				CollectiveOperationItem.Execute();
			}
			finally
			{
				// Raised in finally, so the view rereads the output even when Execute throws. The
				// exception still reaches the caller.
				RaisePropertyChanged(nameof(ResultValue));
			}
		}

		/// <summary>
		/// Called after an operation is renamed. If this input's typed text still equals the old
		/// name, it is replaced, so a by-name reference follows the rename. Controls of another
		/// type, and text that differs, are left alone.
		/// </summary>
		public virtual void UpdateInputName(string newName, string oldName)
		{
			var control = InputVm.RefInputItemControlViewModel as RefParameterFilterRefItemControlViewModel;
			if (control != null && control.InputText == oldName)
			{
				control.InputText = newName;
			}
		}

		protected override void OnClean()
		{
			// Each entry is cast to ViewModel to clean it, so every parameter must derive from
			// ViewModel. The list is then emptied before the base cleanup.
			foreach (var parameter in Parameters.Items)
			{
				((ViewModel)parameter).Clean();
			}
			Parameters.Clear();
			base.OnClean();
		}
	}

	/// <summary>
	/// Holds an index and a value, and notifies on each change.
	/// </summary>
	public class ItemResultViewModel : ViewModel

	{
		private int _index;
		public object _value;
		/// <summary>
		/// 索引值
		/// </summary>
		public int Index
		{
			get { return _index; }
			set
			{
				if (value != _index)
				{
					_index = value;
					RaisePropertyChanged(nameof(Index));
				}
			}
		}

		/// <summary>
		/// 最终结果
		/// </summary>
		public object Value
		{
			get { return _value; }
			set
			{
				// For object, != compares references, so two separately boxed equal numbers count
				// as a change and raise the notification.
				if (value != _value)
				{
					_value = value;
					RaisePropertyChanged(nameof(Value));
				}
			}
		}
	}

	public class CollectiveOperationRemoveByIndexViewModel : CollectiveOperationItemViewModel

	{
		public RefParameterItemViewModel RefStartIndex { get; }
		public RefParameterItemViewModel RefEndIndex { get; }

		public CollectiveOperationRemoveByIndexViewModel(AtomSettingCollectionToolViewModel parent, CollectiveOperationRemoveByIndexItem operationItem)
			: base(parent, operationItem)
		{
			var t = operationItem.OperationParameter;
			RefStartIndex = new RefParameterItemViewModel(this, t.RefStartIndex, RefParameterCompatibleTypes) { Description = "CollectionTool.RemoveByIndex.StartIndex" };
			Parameters.Add(RefStartIndex);
			// RefEndIndex is bound to the model's RefCount, so it carries the number of items
			// removed rather than an index.
			RefEndIndex = new RefParameterItemViewModel(this, t.RefCount, RefParameterCompatibleTypes) { Description = "CollectionTool.RemoveByIndex.RemovedCount" };
			Parameters.Add(RefEndIndex);
		}
		private IList<Type> RefParameterCompatibleTypes
		{
			get
			{
				return new List<Type> { typeof(object) };
			}
		}
	}
	public class CollectiveOperationRemoveByValueViewModel : CollectiveOperationItemViewModel

	{
		public RefParameterItemViewModel RefItem { get; }

		public CollectiveOperationRemoveByValueViewModel(AtomSettingCollectionToolViewModel parent, CollectiveOperationRemoveByValueItem operationItem)
			: base(parent, operationItem)
		{
			var t = operationItem.OperationParameter;
			RefItem = new RefParameterItemViewModel(this, t.RefRemoveByValue, RefParameterCompatibleTypes) { Description = "CollectionTool.RemoveByValue.RemovedValue" };
			Parameters.Add(RefItem);
		}
		private IList<Type> RefParameterCompatibleTypes
		{
			get
			{
				return new List<Type> { typeof(object) };
			}
		}
	}
	/// <summary>
	/// Has no parameters beyond the input from the base class.
	/// </summary>
	public class CollectiveOperationRemoveEndViewModel : CollectiveOperationItemViewModel

	{
		public CollectiveOperationRemoveEndViewModel(AtomSettingCollectionToolViewModel parent, CollectiveOperationRemoveEndItem operationItem)
			: base(parent, operationItem)
		{
		}
	}
	public class CollectiveOperationTakeCollectionViewModel : CollectiveOperationItemViewModel

	{
		public RefParameterItemViewModel RefStartIndex { get; }
		public RefParameterItemViewModel RefEndIndex { get; }

		public CollectiveOperationTakeCollectionViewModel(AtomSettingCollectionToolViewModel parent, CollectiveOperationTakeCollectionItem operationItem)
			: base(parent, operationItem)
		{
			var t = operationItem.OperationParameter;
			RefStartIndex = new RefParameterItemViewModel(this, t.RefStartIndex, RefParameterCompatibleTypes) { Description = "CollectionTool.TakeCollection.StartIndex" };
			Parameters.Add(RefStartIndex);
			RefEndIndex = new RefParameterItemViewModel(this, t.RefEndIndex, RefParameterCompatibleTypes) { Description = "CollectionTool.TakeCollection.EndIndex" };
			Parameters.Add(RefEndIndex);
		}
		private IList<Type> RefParameterCompatibleTypes
		{
			get
			{
				return new List<Type> { typeof(object) };
			}
		}
	}
	public class RefParameterFilterRefItemControlViewModel : Presentation.ViewModels.Common.Reference.AtomRefItemControlViewModel
	{
		private bool _editValid = true;

		/// <summary>
		/// Operations using these methods are never offered as inputs, because the view is built
		/// only from the other methods.
		/// </summary>
		private IList<CollectiveOperationMethodEnums> _ignoreMethodList = new List<CollectiveOperationMethodEnums>
		{
			 CollectiveOperationMethodEnums.RemoveByIndex,
			 CollectiveOperationMethodEnums.RemoveByValue,
		};
		private string _inputText;

		private CollectiveOperationItemViewModel _selectedOperationItem;
		public RefParameterFilterRefItemControlViewModel(CollectiveOperationItemViewModel parent, DALMELIO.Models.Base.Specific.Procedure.IAtom atom, DALMELIO.Models.Base.Specific.IInputSetting setting, DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool.IRefParameterItem refParam)
		: base(atom, setting, refParam.RefItem)
		{
			Parent = parent;
			RefParam= refParam;
			RefItemBase refItem = refParam.RefItem;
			var refName = setting.GetReference(refItem);
			var displayManager = Core.ServiceManager.Instance.GetService<Infrastructure.IDisplayManager>();

			// Built once at construction from the parent tool's operation items minus the ignored
			// methods. Filter then narrows the view by sequence on each Refresh.
			ItemsViewContainer = displayManager.CreateCollectionView(parent.Parent.OperationItems.Items.Where(p => !_ignoreMethodList.Contains(p.Method)));
			ItemsViewContainer.Filter += OnItemsViewContainerFilter;

			// Position -1 leaves no current item, so nothing is preselected.
			ItemsViewContainer.MoveCurrentToPosition(-1);

			// A stored custom value is shown as the input text. Outside reference mode, the
			// InputText setter also writes it back to CustomValue and RefParam.
			CustomValue = refItem.CustomValue;
			if (CustomValue != null)
			{
				InputText = CustomValue.ToString();
			}
			ItemsViewContainer.Refresh();
		}

		public Core.Collections.ICollectionViewContainer ItemsViewContainer { get; }
		public CollectiveOperationItemViewModel Parent { get; }
		/// <summary>
		/// 操作值
		/// </summary>
		public DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool.IRefParameterItem RefParam { get; }

		public string InputText
		{
			get
			{
				return _inputText;
			}
			set
			{
				if (_inputText != value)
				{
					// While the tool is running an operation and an item is selected, an attempt
					// to clear the text is ignored.
					if (Parent.Parent.IsItemInOperation && _selectedOperationItem != null && string.IsNullOrEmpty(value))
					{
						return;
					}
					_inputText = value;
					// In reference mode only the text changes. Otherwise the text becomes the
					// custom value and is pushed to the model parameter.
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

		public bool EditValid
		{
			get
			{
				return _editValid;
			}
			set
			{
				if (_editValid != value)
				{
					_editValid = value;
					RaisePropertyChanged(nameof(EditValid));
				}
			}
		}

		public CollectiveOperationItemViewModel SelectedOperationItem
		{
			get { return _selectedOperationItem; }
			set
			{
				// Guards the selection the same way: during an operation, setting null is refused
				// while the current selection is still in the view.
				if (Parent.Parent.IsItemInOperation && ItemsViewContainer.Contains(_selectedOperationItem)
					&& value == null)
				{
					return;
				}
				_selectedOperationItem = value;
				RaisePropertyChanged(nameof(SelectedOperationItem));
			}
		}

		private void OnItemsViewContainerFilter(object sender, Core.Collections.CollectionFilterEventArgs e)
		{
			e.Accepted = OnFilterOperationItem(e.Item as CollectiveOperationItemViewModel);
		}

		protected virtual bool OnFilterOperationItem(CollectiveOperationItemViewModel item)
		{
			if (item == null)
			{
				return false;
			}
			// An operation can take input only from steps ordered before it. For example, when
			// Parent.Sequence is 3, items with Sequence 1 and 2 pass and items with 3 or higher
			// fail. Null items, and items that are not operation view models, are rejected.
			return item.Sequence < Parent.Sequence;
		}

		public void UpdateRef()
		{
			// Clears a typed name that now points at an operation at or after this one. For
			// example, if this step is 3 and the named step moved from 2 to 4, the name is
			// dropped. The refresh then reapplies the sequence filter.
			if (!IsReferenceMode && !string.IsNullOrEmpty(_inputText))
			{
				// Setting is cast to AtomCollectionToolSetting, so the atom passed in must carry
				// that setting type.
				var operationItem = ((AtomCollectionToolSetting)Setting).Items.FirstOrDefault(x => x.Name == _inputText);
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
			// Entering reference mode drops the custom value, and leaving it restores the custom
			// value from the typed text.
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
			ItemsViewContainer.Filter -= OnItemsViewContainerFilter;
			base.OnClean();
		}
	}
}
