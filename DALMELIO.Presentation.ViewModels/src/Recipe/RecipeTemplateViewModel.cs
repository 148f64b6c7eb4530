/*
 * Wraps one recipe template for the UI, mirroring its items and instances as observable view-model
 * collections and exposing button commands that edit it. Edits go to the template itself. The
 * collections change only when the template raises DataItemChanged or RecipeInstanceChanged, so
 * they stay in step with the template through those two handlers rather than through direct edits.
 * Each public edit that reaches the template writes an operation-log entry through the logger
 * service. Status events from the Zalnovio and HMI services re-raise IsRuntime and IsProductionUI,
 * and OnClean detaches every subscription and cleans each child view model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using DALMELIO.Core;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Recipe;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Connector;

namespace DALMELIO.Presentation.ViewModels.Recipe
{
	public class RecipeTemplateViewModel : ViewModel
	{
		/// <summary>
		/// Base keys for generated names; they pass through Translate, so the real prefix is the
		/// localized text stored under "Recipe.Instance" and "Recipe.Item".
		/// </summary>
		private const string DefaultInstanceName = "Instance";
		private const string DefaultItemName = "Item";
		private IRecipeTemplate _recipeTemplate;
		private ObservableCollection<RecipeItemViewModel> _items;
		private ObservableCollection<RecipeInstanceViewModel> _instances;
		private RecipeInstanceViewModel _selectedInstance;
		private RecipeItemViewModel _selectedItem;
		private bool _isSelected;

		public ICommand AddItemCommand { get; }

		public ICommand ClearItemCommand { get; }

		public ICommand ForewardItemCommand { get; }

		public ICommand BackwardItemCommand { get; }

		public ICommand CopyRecipeItemCommand { get; }

		public ICommand RemoveRecipeItemCommand { get; }

		public ICommand EditCommand { get; }

		public ICommand ChangeTypeCommand { get; }

		public ICommand RenameCommand { get; }

		public string Id => _recipeTemplate.Id;

		public string Name
		{
			get => _recipeTemplate.Name;
			// Writes through to the template and raises the change only when the name differs;
			// callers use Rename so the change is also logged.
			private set
			{
				if (_recipeTemplate.Name != value)
				{
					_recipeTemplate.Rename(value);
					RaisePropertyChanged(() => Name);
				}
			}
		}

		public ObservableCollection<RecipeItemViewModel> Items
		{
			get => _items;
			private set
			{
				_items = value;
				RaisePropertyChanged(() => Items);
			}
		}

		public ObservableCollection<RecipeInstanceViewModel> Instances
		{
			get => _instances;
			private set
			{
				_instances = value;
				RaisePropertyChanged(() => Instances);
			}
		}

		public RecipeInstanceViewModel SelectedInstance
		{
			get => _selectedInstance;
			set
			{
				// Only the newly selected instance has its IsSelected flag set here; assigning
				// null clears the selection without touching any flag.
				_selectedInstance = value;
				if (_selectedInstance != null)
					_selectedInstance.IsSelected = true;
				RaisePropertyChanged(() => SelectedInstance);
			}
		}

		public RecipeItemViewModel SelectedItem
		{
			get => _selectedItem;
			set
			{
				_selectedItem = value;
				RaisePropertyChanged(() => SelectedItem);
			}
		}

		public bool IsSelected
		{
			get => _isSelected;
			set
			{
				if (_isSelected != value)
				{
					_isSelected = value;
					RaisePropertyChanged(() => IsSelected);
				}
			}
		}

		/// <summary>
		/// Rebuilt on every read, keyed by the translation of each enum member's name under
		/// "Recipe.", so the translations must be distinct or ToDictionary throws.
		/// </summary>
		public Dictionary<string, DataItemEditMode> DataItemEditModeDic =>
			Enum.GetValues(typeof(DataItemEditMode)).Cast<DataItemEditMode>().ToDictionary(x => Translate(x.ToString()), x => x);

		public IRecipeTemplate RecipeTemplate => _recipeTemplate;

		public bool IsRuntime
		{
			get
			{
				// A missing Zalnovio service reads as not running; otherwise any status other than
				// Stop counts as runtime.
				var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
				return zalnovioService != null && (zalnovioService.Status != RunningStatus.Stop);
			}
		}

		/// <summary>
		/// Reads the HMI service's IsRuntime live, so it is current each time a binding re-reads it
		/// after RuntimeStatusChanged.
		/// </summary>
		public bool IsProductionUI => ServiceManager.Instance.GetService<IHMIService>().IsRuntime;

		public ObservableCollection<TypeInfo> TypeInfos
		{
			get
			{
				// A new collection on every read: built-in types use their untranslated names, the
				// others use translated labels, and the last entry, "...", has a null Type.
				return new ObservableCollection<TypeInfo>
				{
					new TypeInfo(nameof(Boolean), typeof(bool)),
					new TypeInfo(nameof(Double), typeof(double)),
					new TypeInfo(nameof(Int32), typeof(int)),
					new TypeInfo(nameof(String), typeof(string)),
					new TypeInfo(nameof(Object), typeof(object)),
					new TypeInfo(Translate("ConnectorData"), typeof(ConnectorData)),
					new TypeInfo(Translate("ModulePath"), typeof(DALMELIO.Services.Zalnovio.ModulePath)),
					new TypeInfo(Translate("ImageParameter"), typeof(DALMELIO.Services.Zalnovio.MPA.MPAAdjustImageData)),
					new TypeInfo("...", null),
				};
			}
		}

		public RecipeTemplateViewModel(IRecipeTemplate recipeTemplate)
		{
			_recipeTemplate = recipeTemplate;
			AddItemCommand = new ButtonCommand("AddItem", OnAddItemCommandExecuted) { Icon = IconEnum.Add, IsShowText = true, Description = Translate("Add") };
			ClearItemCommand = new ButtonCommand("ClearItem", OnClearItemCommandExecuted) { Icon = IconEnum.Clear, IsShowText = true, Description = Translate("Clear") };
			ForewardItemCommand = new ButtonCommand("Foreward", OnForewardItemCommandExecuted) { IsShowText = false, Icon = IconEnum.ChevronDoubleRightMedium, Description = Translate("Foreward") };
			BackwardItemCommand = new ButtonCommand("Backward", OnBackwardItemCommandExecuted) { IsShowText = false, Icon = IconEnum.ChevronDoubleLeftMedium, Description = Translate("Backward") };
			CopyRecipeItemCommand = new ButtonCommand("CopyRecipeItem", OnCopyRecipeItemCommandExecuted) { IsShowText = false, Icon = IconEnum.Copy, Description = Translate("Copy") };
			RemoveRecipeItemCommand = new ButtonCommand("RemoveRecipeItem", OnRemoveRecipeItemCommandExecuted) { IsShowText = false, Icon = IconEnum.Close, Description = Translate("Remove") };
			// The Edit button's visibility is taken once from IsProductionUI at construction and
			// is not refreshed when that value changes later.
			EditCommand = new ButtonCommand("Edit", OnEditCommandExecuted) { Description = Translate("Edit"), IsShowText = true, Icon = IconEnum.Exbit, IsVisible = !IsProductionUI };
			ChangeTypeCommand = new ButtonCommand("ChangeType", OnChangeTypeExecuted) { Description = "ChangeType" };
			RenameCommand = new ButtonCommand("Rename", OnRenameCommandExecuted) { Description = Translate("Rename") };

			var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
			// Removing before adding keeps this instance's handler from being attached twice.
			zalnovioService.StatusChanged -= ZalnovioService_StatusChanged;
			zalnovioService.StatusChanged += ZalnovioService_StatusChanged;

			var hmiService = ServiceManager.Instance.GetService<IHMIService>();
			hmiService.RuntimeStatusChanged -= HmiService_RuntimeStatusChanged;
			hmiService.RuntimeStatusChanged += HmiService_RuntimeStatusChanged;

			// Must run after the commands exist; it subscribes to the template's change events and
			// builds both collections from the template's current contents.
			Initialize();
		}

		/// <summary>
		/// The old name is captured before the setter overwrites it, so the log gets the new name
		/// as target plus old and new values; uniqueness is checked by the rename dialog's
		/// validator, not here.
		/// </summary>
		public void Rename(string newName)
		{
			var oldName = Name;
			Name = newName;
			WriteUserOperationLog(
				TranslateHelper.Translate("Recipe"),
				TranslateHelper.Translate("Recipe.RenameRecipeTemplate"),
				Name,
				oldName, newName);
		}

		/// <summary>
		/// Fails if any instance already has the name, including this one when the name is
		/// unchanged, or if the id is not found; this path writes no log entry.
		/// </summary>
		public bool RenameInstance(string id, string newName)
		{
			if (Instances.Any(x => x.Name == newName)) return false;
			var vm = Instances.FirstOrDefault(x => x.Id == id);
			if (vm == null) return false;
			vm.Rename(newName);
			return true;
		}

		public bool RenameItem(string id, string newName)
		{
			// Blank names and names already used by an item are rejected, e.g. renaming to "Item1"
			// while "Item1" exists returns false.
			if (Items.Any(x => x.Name == newName) || string.IsNullOrWhiteSpace(newName)) return false;
			var vm = Items.FirstOrDefault(x => x.Id == id);
			var oldName = vm.Name;
			_recipeTemplate.RenameItem(id, newName);
			WriteUserOperationLog(
				TranslateHelper.Translate("Recipe"),
				TranslateHelper.Translate("Recipe.RenameRecipeItem"),
				vm.Name,
				oldName, newName);
			return true;
		}

		/// <summary>
		/// The new instance view model is created and selected by the Add branch of
		/// RecipeInstanceChanged, not here.
		/// </summary>
		public IRecipeInstance AddInstance()
		{
			var instance = _recipeTemplate.AddInstance(GetNewInstanceName());
			WriteUserOperationLog(
				TranslateHelper.Translate("Recipe"),
				TranslateHelper.Translate("Recipe.AddRecipeInstance"),
				Name + "." + instance.Name
				, null, null);
			return instance;
		}

		public void RemoveInstance(string id)
		{
			// An unknown id returns without touching the template or the log; the name is read
			// before the template removes the instance.
			var vm = Instances.FirstOrDefault(x => x.Id == id);
			if (vm == null) return;
			var name = vm.Name;
			_recipeTemplate.RemoveInstance(id);
			WriteUserOperationLog(
				TranslateHelper.Translate("Recipe"),
				TranslateHelper.Translate("Recipe.RemoveRecipeInstance"),
				Name + "." + name
				, null, null);
		}

		public IRecipeItem AddItem()
		{
			// New items always start as string; the Added handler wraps, appends and selects them.
			var item = _recipeTemplate.AddItem(GetNewItemName(), typeof(string));
			WriteUserOperationLog(
				TranslateHelper.Translate("Recipe"),
				TranslateHelper.Translate("Recipe.AddRecipeItem"),
				Name + "." + item.Name,
				null, null);
			return item;
		}

		public void RemoveItem(string id)
		{
			var vm = Items.FirstOrDefault(x => x.Id == id);
			if (vm == null) return;
			var name = vm.Name;
			_recipeTemplate.RemoveItem(id);
			WriteUserOperationLog(
				TranslateHelper.Translate("Recipe"),
				TranslateHelper.Translate("Recipe.RemoveRecipeItem"),
				Name + "." + name
				, null, null);
		}

		public void ClearItem()
		{
			// The ids are copied to a list first because each RemoveItem changes the template's
			// Items while the loop runs; each removal raises its own Removed event, but only one
			// log entry is written, even for an empty template.
			foreach (var id in _recipeTemplate.Items.Select(x => x.Id).ToList())
			{
				_recipeTemplate.RemoveItem(id);
			}
			WriteUserOperationLog(
				TranslateHelper.Translate("Recipe"),
				TranslateHelper.Translate("Recipe.ClearRecipeItem"),
				Name,
				null, null);
		}

		public void ChangeType(string id, Type newType)
		{
			var vm = Items.FirstOrDefault(x => x.Id == id);
			var name = vm.Name;
			// The old type is read from the view model before the template changes it, so the log
			// can record both types.
			var oldType = vm.Type;
			_recipeTemplate.ChangeType(id, newType);
			WriteUserOperationLog(
				TranslateHelper.Translate("Recipe"),
				TranslateHelper.Translate("Recipe.ChangeRecipeItemType"),
				Name + "." + name,
				oldType, newType);
		}

		public void SetActivatedInstance(IRecipeInstance instance)
		{
			// The Activated flags on the instance view models are updated by the SetActivated
			// handler when the template raises its event.
			_recipeTemplate.SetActivatedInstance(instance.Id);
			WriteUserOperationLog(
				TranslateHelper.Translate("Recipe"),
				TranslateHelper.Translate("Recipe.SetActivatedInstance"),
				Name,
				_recipeTemplate.ActivatedInstance?.Name,
				instance.Name);
		}

		public void ForewardInstance(string id)
		{
			// Only the template reorders; the instance list follows through the template's move
			// event.
			_recipeTemplate.ForewardInstance(id);
		}

		public void BackwardInstance(string id)
		{
			_recipeTemplate.BackwardInstance(id);
		}

		/// <summary>
		/// The same edit mode is pushed to every instance view model under the same item id, so
		/// each instance's copy of the item follows the template's item.
		/// </summary>
		public void ChangeItemEditMode(string id, DataItemEditMode editMode)
		{
			var vm = Items.FirstOrDefault(x => x.Id == id);
			vm.EditMode = editMode;
			foreach (var instanceVM in _instances)
			{
				instanceVM.ChangeItemEditMode(id, editMode);
			}
		}

		public void ChangeConnectorPinDataCount(string id, int count)
		{
			var vm = Items.FirstOrDefault(x => x.Id == id);
			// An unknown id returns before anything changes; otherwise the template item and every
			// instance get the same count.
			if (vm == null) return;
			vm.ChangeConnectorPinDataCount(count);

			foreach (var instanceVM in Instances)
			{
				instanceVM.ChangeConnectorPinDataCount(vm.Id, count);
			}
		}

		protected override void OnClean()
		{
			// Service and template handlers are detached before the children are cleaned, so no
			// event can reach this view model while it is being torn down.
			ServiceManager.Instance.GetService<IZalnovioService>().StatusChanged -= ZalnovioService_StatusChanged;
			ServiceManager.Instance.GetService<IHMIService>().RuntimeStatusChanged -= HmiService_RuntimeStatusChanged;

			base.OnClean();
			_recipeTemplate.RecipeInstanceChanged -= RecipeTemplate_InstanceChanged;
			_recipeTemplate.DataItemChanged -= RecipeTemplate_RecipeItemChanged;

			foreach (var instanceVM in Instances)
			{
				instanceVM.Clean();
			}

			foreach (var itemVM in Items)
			{
				itemVM.Clean();
			}
		}

		private void OnAddItemCommandExecuted(object obj)
		{
			AddItem();
		}

		private void OnClearItemCommandExecuted(object obj)
		{
			// Only an explicit Yes clears; any other answer leaves the template untouched.
			var result = ServiceManager.Instance.GetService<IMessageBoxService>()
				.ShowMessageBox(Translate("Confirm"), Translate("AreYouSureToClearThisRecipeTemplate?"), MessageBoxButtonEnum.YesNo);
			if (result == MessageBoxResultExtend.Yes)
			{
				ClearItem();
			}
		}

		private void OnForewardItemCommandExecuted(object obj)
		{
			// Without a selected item, nothing moves; when a move happens, the Moved handler
			// repositions the view model and reselects it.
			if (SelectedItem != null)
			{
				_recipeTemplate.ForewardItem(SelectedItem.RecipeItem.Id);
			}
		}

		private void OnBackwardItemCommandExecuted(object obj)
		{
			if (SelectedItem != null)
			{
				_recipeTemplate.BackwardItem(SelectedItem.RecipeItem.Id);
			}
		}

		private void OnCopyRecipeItemCommandExecuted(object obj)
		{
			// The command parameter must be the item view model to copy; any other parameter is
			// ignored, and the clone arrives in Items through the Added event.
			if (obj is RecipeItemViewModel vm)
			{
				var item = _recipeTemplate.CloneItem(vm.RecipeItem);
				WriteUserOperationLog(
					TranslateHelper.Translate("Recipe"),
					TranslateHelper.Translate("Recipe.CloneRecipeItem"),
					Name + "." + item.Name,
					null, null);
			}
		}

		private void OnRemoveRecipeItemCommandExecuted(object obj)
		{
			if (obj is RecipeItemViewModel vm)
			{
				var result = ServiceManager.Instance.GetService<IMessageBoxService>()
					.ShowMessageBox(Translate("Confirm"), Translate("AreYouSureToRemoveThisRecipeItem?"), MessageBoxButtonEnum.YesNo);

				if (result == MessageBoxResultExtend.Yes)
				{
					RemoveItem(vm.Id);
				}
			}
		}

		private void OnEditCommandExecuted(object obj)
		{
			// This view model is handed to the interop service first so the edit window can pick
			// it up when it opens.
			ServiceManager.Instance.GetService<IRealTimeInteropService>().RecipeViewModel = this;
			ServiceManager.Instance.GetService<IWindowPopupService>().ShowWindow(WindowType.RecipeEditWindow);
		}

		private void OnChangeTypeExecuted(object obj)
		{
			// Expects the type selector's change arguments and applies the new type to the
			// currently selected item.
			if (obj is ValueChangedEventArgs<Type> e)
			{
				var vm = SelectedItem;
				var newType = e.NewValue;
				ChangeType(vm.Id, newType);
			}
		}

		private void OnRenameCommandExecuted(object obj)
		{
			// Renaming is blocked in the production UI and while the Zalnovio service runs.
			if (IsProductionUI || IsRuntime) return;
			RenameWindowViewModel viewModel = new RenameWindowViewModel(
				Name,
				(newName) => !ServiceManager.Instance.GetService<IRecipeService>().Templates.Where(x => x.Id != RecipeTemplate.Id).Any(x => x.Name == newName) && !string.IsNullOrWhiteSpace(newName),
				(newName) => Rename(newName));
			var realTimeInteropService = ServiceManager.Instance.GetService<IRealTimeInteropService>();
			realTimeInteropService.RenameWindowViewModel = viewModel;
			ServiceManager.Instance.GetService<IWindowPopupService>().ShowDialogWindow(WindowType.RenameWindow);
			// The dialog view model is cleared once ShowDialogWindow returns.
			realTimeInteropService.RenameWindowViewModel = null;
		}

		private void Initialize()
		{
			// Each -= before += keeps a handler from being attached twice.
			_recipeTemplate.RecipeInstanceChanged -= RecipeTemplate_InstanceChanged;
			_recipeTemplate.RecipeInstanceChanged += RecipeTemplate_InstanceChanged;
			_recipeTemplate.DataItemChanged -= RecipeTemplate_RecipeItemChanged;
			_recipeTemplate.DataItemChanged += RecipeTemplate_RecipeItemChanged;

			// Item view models are flagged IsTemplate; instance view models get this view model as
			// Parent.
			Items = new ObservableCollection<RecipeItemViewModel>(
				_recipeTemplate.Items.Select(x => new RecipeItemViewModel(x)
				{
					IsTemplate = true
				})
			);
			Instances = new ObservableCollection<RecipeInstanceViewModel>(
					_recipeTemplate.Instances.Select(x => new RecipeInstanceViewModel(x)
					{
						Parent = this
					})
				);
		}

		private void RecipeTemplate_RecipeItemChanged(object sender, DataItemEventArgs e)
		{
			// Events not raised by a recipe template are ignored.
			if (!(sender is IRecipeTemplate)) return;
			switch (e.ChangeMode)
			{
				case DataItemChangeMode.Added:
					{
						var vm = new RecipeItemViewModel(e.NewValue as IRecipeItem)
						{
							IsTemplate = true
						};
						Items.Add(vm);
						SelectedItem = vm;
						break;
					}

				case DataItemChangeMode.Removed:
					{
						var item = e.OldValue as IRecipeItem;
						var vm = Items.FirstOrDefault(x => x.Id == item.Id);
						if (vm != null)
						{
							// The index is taken before removal so the selection can stay in
							// place: with three items, removing index 2 leaves two, so the index
							// clamps to 1 and the new last item is selected.
							var index = Items.IndexOf(vm);
							Items.Remove(vm);
							vm.Clean();
							if (Items.Count > 0)
							{
								if (index >= Items.Count) index = Items.Count - 1;
								SelectedItem = Items[index];
							}
						}
						break;
					}

				// The template reports every reorder, forward or backward, as Moved with the
				// target index in NewValue.
				case DataItemChangeMode.Moved:
					{
						var vm = Items.FirstOrDefault(x => x.Id == e.Source.Id);
						var newIndex = (int)e.NewValue;

						// Skips the remove and insert when the item already sits at the target
						// index.
						if (Items.IndexOf(vm) == newIndex) break;
						Items.Remove(vm);
						Items.Insert(newIndex, vm);
						SelectedItem = vm;

						break;
					}
			}
		}

		private void RecipeTemplate_InstanceChanged(object sender, RecipeInstanceEventArgs e)
		{
			switch (e.ChangeMode)
			{
				case RecipeInstanceChangeMode.Add:
					{
						var instanceVM = new RecipeInstanceViewModel(e.NewValue as IRecipeInstance)
						{
							Parent = this
						};
						Instances.Add(instanceVM);
						SelectedInstance = instanceVM;
						break;
					}

				case RecipeInstanceChangeMode.Remove:
					{
						var instance = e.OldValue as IRecipeInstance;
						var vm = Instances.FirstOrDefault(x => x.Id == instance.Id);
						// The index is read before removal for the same reselection rule as items:
						// removing the only instance leaves the list empty and the selection
						// unchanged.
						var oldIndex = Instances.IndexOf(vm);

						// The collection is changed on the main thread, since event callbacks may
						// arrive on another thread and UI-bound collections must change on the UI
						// thread; Clean and reselection run on the calling thread.
						if (ServiceManager.MainThreadId == Thread.CurrentThread.ManagedThreadId)
						{
							Instances.Remove(vm);
						}
						else
						{
							ServiceManager.MainDispatcher.Invoke(() =>
							{
								Instances.Remove(vm);
							});
						}
						vm.Clean();

						if (Instances.Count > 0)
						{
							if (oldIndex >= Instances.Count) oldIndex = Instances.Count - 1;
							SelectedInstance = Instances[oldIndex];
						}
						break;
					}

				case RecipeInstanceChangeMode.SetEditMode:
					break;

				case RecipeInstanceChangeMode.Foreward:
					break;

				// The template reports moves either way as Move.
				case RecipeInstanceChangeMode.Move:
				case RecipeInstanceChangeMode.Backward:
					{
						var instanceVM = Instances.FirstOrDefault(x => x.Id == e.Source.Id);
						var newIndex = (int)e.NewValue;

						// The same no-op check and remove-then-insert as for items, then the moved
						// instance is selected.
						if (Instances.IndexOf(instanceVM) == newIndex) break;
						Instances.Remove(instanceVM);
						Instances.Insert(newIndex, instanceVM);
						SelectedInstance = instanceVM;
						break;
					}
				case RecipeInstanceChangeMode.SetActivated:
					{
						var oldInstance = e.OldValue as IRecipeInstance;
						var newInstance = e.NewValue as IRecipeInstance;

						// Either side may be null or absent from Instances; each is handled on its
						// own, so activating with no previous instance only sets the new flag.
						if (oldInstance != null)
						{
							var vm = Instances.FirstOrDefault(x => x.Id == oldInstance.Id);
							if (vm != null)
							{
								vm.Activated = false;
							}
						}

						if (newInstance != null)
						{
							var vm = Instances.FirstOrDefault(x => x.Id == newInstance.Id);
							if (vm != null)
							{
								vm.Activated = true;
							}
						}
						break;
					}
			}
		}

		private string Translate(string key)
		{
			// Every key used in this class is looked up under the "Recipe." prefix.
			return TranslateHelper.Translate($"Recipe.{key}");
		}

		private string GetNewInstanceName()
		{
			// Picks the smallest unused suffix from 1: with "Instance1" and "Instance3" present
			// (localized prefix), the result is "Instance2"; only instance names are checked.
			var defaultName = Translate(DefaultInstanceName);
			var index = 1;
			while (Instances.Any(x => x.Name == $"{defaultName}{index}")) index++;
			return $"{defaultName}{index}";
		}

		private string GetNewItemName()
		{
			// Uses the same smallest-free-suffix rule as GetNewInstanceName, checked against item
			// names only.
			var defaultName = Translate(DefaultItemName);
			var index = 1;
			while (Items.Any(x => x.Name == $"{defaultName}{index}")) index++;
			return $"{defaultName}{index}";
		}

		protected void WriteUserOperationLog(string module, string mode, string targetName, object oldValue, object newValue)
		{
			// Every user operation in this class goes through here to the logger service's
			// operation log.
			ServiceManager.Instance.GetService<ILoggerService>().OperationLog.WriteLog(module, mode, targetName, oldValue, newValue);
		}

		#region event handler

		private void ZalnovioService_StatusChanged(object sender, EventArgs e)
		{
			// The value is read live, so raising the change is enough for bindings to re-read it.
			RaisePropertyChanged(() => IsRuntime);
		}

		private void HmiService_RuntimeStatusChanged(object sender, bool e)
		{
			RaisePropertyChanged(() => IsProductionUI);
		}

		#endregion event handler
	}
}
