/*
 * Presents one variable group to the UI by wrapping an IVariableGroup and mirroring its items as
 * VariableItemViewModel rows, with button commands for add, clear, import, export, reorder, copy,
 * remove, reference search and rename. Commands and public methods change the underlying group.
 * The row list changes outside the constructor only when the group raises DataItemChanged, and
 * that handler updates the rows, the selection and the 1-based Index numbers. Checks that a name
 * is unique look across every group through IVariableService. The constructor subscribes to two
 * service status events and the group's change event, and OnClean detaches them and cleans every
 * row.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime;
using System.Windows.Input;
using System.Xml.Linq;

using DALMELIO.Algorithm.Wrapper;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Variable;
using DALMELIO.Presentation.ViewModels.View;

namespace DALMELIO.Presentation.ViewModels.Variable
{
    public class VariableGroupViewModel : ViewModel
    {
        /// <summary>
        /// The model that owns the variables; every add, remove, move and rename goes through it
        /// rather than through the row list.
        /// </summary>
        private IVariableGroup _group;
        /// <summary>
        /// Unfiltered rows in the same order as the group; Items hands out a filtered copy of this
        /// when Filter is set.
        /// </summary>
        private ObservableCollection<VariableItemViewModel> _totalItems;
        private VariableItemViewModel _selectedItem;
        private bool _isSelected;
        /// <summary>
        /// Starts empty so that Items initially returns _totalItems itself rather than a copy.
        /// </summary>
        private string _filter = string.Empty;
        /// <summary>
        /// Defaults to true and is only changed from outside through IsLastGroup.
        /// </summary>
        private bool _isLastGroup = true;
        /// <summary>
        /// Prefix for generated names, giving var1, var2 and so on in GetNewVariableName.
        /// </summary>
        private const string VariableDefaultName = "var";

        public VariableGroupViewModel(IVariableGroup group)
        {
            // Every command's Description comes from the private Translate, which prefixes the key
            // with "Variable.", so "Add" is looked up as "Variable.Add".
            this.AddVariableCommand = new ButtonCommand("AddVariable", this.OnAddVariableCommandExecuted, default, default, default)
            {
                Icon = IconEnum.Add,
                IsShowText = true,
                Description = this.Translate("Add"),
            };

            this.ClearVariableCommand = new ButtonCommand("ClearVariable", this.OnClearVariableCommandExecuted, default, default, default) 
            { 
                Icon = IconEnum.Clear,
                IsShowText = true,
                Description = this.Translate("Clear"),
            };

            this.ImportVariableGroupCommand = new ButtonCommand("ImportVariableGroup", this.OnImportVariableGroupCommandExecuted, default, default, default)
            {
                Icon = IconEnum.Import2,
                IsShowText = true,
                Description = this.Translate("Import"),
            };

            this.ExportVariableGroupCommand = new ButtonCommand("ImportVariableGroup", this.OnExportVariableGroupCommandExecuted, default, default, default)
            {
                Icon = IconEnum.Export,
                IsShowText = true,
                Description = this.Translate("Export"),
            };

            this.ForewardCommand = new ButtonCommand("Foreward", this.OnForewardCommandExecuted, default, default, default)
            {
                IsShowText = false,
                Icon = IconEnum.PNG_Resource_ConstructionVariableUp,
                Description = this.Translate("Foreward"),
            };

            this.BackwardCommand = new ButtonCommand("Backward", this.OnBackwardCommandExecuted, default, default, default)
            {
                IsShowText = false,
                Icon = IconEnum.PNG_Resource_ConstructionVariableDown,
                Description = this.Translate("Backward"),
            };

            this.CopyVariableCommand = new ButtonCommand("CopyVariable", this.OnCopyVariableCommandExecuted, default, default, default)
            {
                IsShowText = false,
                Icon = IconEnum.Copy,
                Description = this.Translate("Copy"),
            };

            this.RemoveVariableCommand = new ButtonCommand("RemoveVariable", this.OnRemoveVariableCommandExecuted, default, default, default)
            {
                IsShowText = false,
                Icon = IconEnum.Delete,
                Description = this.Translate("Remove"),
            };

            this.SearchReferenceCommand = new ButtonCommand("SearchReferenceCommand", this.OnSearchReferenceCommandExecuted, default, default, default)
            {
                IsShowText = false,
                Icon = IconEnum.Search,
                Description = this.Translate("SearchReference"),
            };

            this.RenameCommand = new ButtonCommand("Rename", this.OnRenameCommandExecuted, default, default, default)
            {
                Icon = IconEnum.Rename,
                Description = this.Translate("Rename"),
            };

            // Rows are built in group order, and each gets the group as Parent so it can reach its
            // owner.
            this._group = group;
            this._totalItems = new ObservableCollection<VariableItemViewModel>(
                this._group.Items.Select(item =>
                {
                    return new VariableItemViewModel(item)
                    {
                        Parent = this._group,
                    };
                }));
            // Numbers the rows 1, 2, 3 before the first display; every later add, remove or move
            // renumbers them again.
            this.UpdateIndex();
            // Selects the first row, or leaves the selection null when the group is empty.
            this._selectedItem = this._totalItems.FirstOrDefault();

            // This subscription keeps _totalItems in step with the group; OnClean removes it.
            this._group.DataItemChanged += this.Group_VariableChanged;

            var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            // Removing before adding means this instance holds at most one subscription to the
            // event.
            zalnovioService.StatusChanged -= this.ZalnovioService_StatusChanged;
            zalnovioService.StatusChanged += this.ZalnovioService_StatusChanged;

            IHMIService hmiService = ServiceManager.Instance.GetService<IHMIService>();
            hmiService.RuntimeStatusChanged -= this.HmiService_RuntimeStatusChanged;
            hmiService.RuntimeStatusChanged += this.HmiService_RuntimeStatusChanged;
        }

        public ICommand AddVariableCommand { get; }

        public ICommand ClearVariableCommand { get; }

        public ICommand ImportVariableGroupCommand { get; }

        public ICommand ExportVariableGroupCommand { get; }

        public ICommand ForewardCommand { get; }

        public ICommand BackwardCommand { get; }

        public ICommand CopyVariableCommand { get; }

        public ICommand RemoveVariableCommand { get; }

        public ICommand RenameCommand { get; }

        public ICommand SearchReferenceCommand { get; }

        public string Name
        {
            get { return this._group.Name; }
            // An equal name returns early, so no rename, row notification or property change
            // happens.
            set
            {
                if (this._group.Name == value)
                {
                    return;
                }

                this._group.Rename(value);
                // Items is the filtered list when a filter is set, so only matching rows get
                // NotifyParent in that case.
                foreach (var item in this.Items)
                {
                    item.NotifyParent();
                }
                this.RaisePropertyChanged(nameof(Name));
            }
        }

        public ObservableCollection<VariableItemViewModel> Items
        {
            get
            {
                // Matching lowercases both sides, so filter "VAR" keeps "myVar2" because "myvar2"
                // contains "var". A whitespace-only filter counts as no filter. Each call builds a
                // new collection, so adding to the returned list does not change _totalItems.
                if (this._filter != null && !string.IsNullOrWhiteSpace(this._filter))
                {
                    return new ObservableCollection<VariableItemViewModel>(this._totalItems.Where(x => x.Name.ToLower().Contains(this._filter.ToLower())));
                }
                return this._totalItems;
            }
        }

        public string Filter
        {
            get { return this._filter; }
            set
            {
                if (this._filter == value)
                {
                    return;
                }
                this._filter = value;
                this.RaisePropertyChanged(nameof(Filter));
                // Items depends on the filter, so the view must be told to read it again.
                this.RaisePropertyChanged(nameof(Items));
            }
        }

        public VariableItemViewModel SelectedItem
        {
            get { return this._selectedItem; }
            set
            {
                if (this._selectedItem == value)
                {
                    return;
                }
                // Captured before the overwrite so the log entry can record both the previous and
                // the new selection.
                string oldName = this._selectedItem?.Name;
                this._selectedItem = value;
                this.RaisePropertyChanged(nameof(SelectedItem));

                // The selection is already stored and announced at this point; any exception from
                // logging is swallowed so it does not leave the setter.
                try
                {
                    this.WriteUserOperationLog(TranslateHelper.Translate("Variable"), TranslateHelper.Translate("Variable.SelectVariable"), this._selectedItem?.Name, oldName, this._selectedItem?.Name);
                }
                catch
                {
                }
            }
        }

        public bool IsSelected
        {
            get { return this._isSelected; }
            set
            {
                if (this._isSelected == value)
                {
                    return;
                }
                this._isSelected = value;
                this.RaisePropertyChanged(nameof(IsSelected));
            }
        }

        public IVariableGroup Group => this._group;

        public bool IsLastGroup
        {
            get { return this._isLastGroup; }
            set
            {
                if (this._isLastGroup == value)
                {
                    return;
                }
                this._isLastGroup = value;
                this.RaisePropertyChanged(nameof(IsLastGroup));
            }
        }

        public bool IsRuntime
        {
            get
            {
                var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
                // True for any status other than Stopped; false when the service is not
                // registered.
                return zalnovioService == null ? false : zalnovioService.Status != RunningStatus.Stopped;
            }
        }

        /// <summary>
        /// Read from the HMI service on every access; HmiService_RuntimeStatusChanged makes
        /// bindings read it again.
        /// </summary>
        public bool IsProductionUI =>
            ServiceManager.Instance.GetService<IHMIService>().IsRuntime;

        /// <summary>
        /// Creates a string variable with an empty value and a name no group uses yet. The new row
        /// appears and is selected through the Added branch of Group_VariableChanged, not here.
        /// </summary>
        public void AddVariable()
        {
            var id = IDGenerator.Instance.Generator(IdType.Variable);
            var name = GetNewVariableName();
            this._group.Add(id, name, false, typeof(string), string.Empty);
            this.WriteUserOperationLog(TranslateHelper.Translate("Variable"), TranslateHelper.Translate("Variable.AddVariable"), name, null, null);
        }

        /// <summary>
        /// Passing isManual false adds without writing an operation log entry, for adds that do not
        /// come from the user.
        /// </summary>
        public void AddVariable(IVariableItem variable, bool isManual = true)
        {
            this._group.Add(variable);
            if (isManual)
            {
                this.WriteUserOperationLog(TranslateHelper.Translate("Variable"), TranslateHelper.Translate("Variable.AddVariable"), variable.Name, null, null);
            }
        }

        /// <summary>
        /// As with AddVariable, isManual false skips the log; the row is removed and the selection
        /// moved by the Removed branch of Group_VariableChanged.
        /// </summary>
        public void RemoveVariable(IVariableItem variable, bool isManual = true)
        {
            this._group.Remove(variable);
            if (isManual)
            {
                this.WriteUserOperationLog(TranslateHelper.Translate("Variable"), TranslateHelper.Translate("Variable.RemoveVariable"), variable.Name, null, null);
            }
        }

        /// <summary>
        /// Rows change only through whatever DataItemChanged events the group raises while
        /// clearing.
        /// </summary>
        public void ClearVariable()
        {
            this._group.Clear();

            this.WriteUserOperationLog(TranslateHelper.Translate("Variable"), TranslateHelper.Translate("Variable.ClearVariableInGroup"), this.Group.Name, null, null);
        }

        /// <summary>
        /// Unlike the Name setter, this does not compare with the old name or notify rows, and it
        /// always writes a log entry.
        /// </summary>
        public void Rename(string newName)
        {
            string oldName = this._group.Name;
            this._group.Rename(newName);
            this.RaisePropertyChanged(nameof(Name));

            this.WriteUserOperationLog(TranslateHelper.Translate("Variable"), TranslateHelper.Translate("Variable.RenameGroup"), this.Group.Name, oldName, this._group.Name);
        }

        /// <summary>
        /// Looks up the row by Id in the full list, not the filtered one, and lets the row apply
        /// and report the value.
        /// </summary>
        public bool SetValue(IVariableItem variable, object value)
        {
            VariableItemViewModel item = this._totalItems.FirstOrDefault(x => x.Variable.Id == variable.Id);
            return item.SetValue(value);
        }

        /// <summary>
        /// Same lookup as SetValue; the row decides whether the default value is accepted.
        /// </summary>
        public bool SetDefaultValue(IVariableItem variable, object value)
        {
            VariableItemViewModel item = this._totalItems.FirstOrDefault(x => x.Variable.Id == variable.Id);
            object oldDefaultValue = item.DefaultValue;
            return item.SetDefaultValue(value);
        }

        /// <summary>
        /// Does nothing without a selection. The group performs the move, and the Moved branch of
        /// Group_VariableChanged reorders the rows and keeps the moved row selected.
        /// </summary>
        public void Foreward()
        {
            if (this.SelectedItem == null)
            {
                return;
            }
            VariableItemViewModel preItem = this._totalItems.FirstOrDefault(x => x.Variable.Id == this.SelectedItem.Variable.Id);
            this._group.MoveForeward(preItem.Variable.Id);

            this.WriteUserOperationLog(TranslateHelper.Translate("Variable"), TranslateHelper.Translate("Variable.MoveVariableForeward"), preItem.Name, null, null);
        }

        /// <summary>
        /// Mirror of Foreward in the other direction, with the same lookup and event-driven
        /// reordering.
        /// </summary>
        public void Backward()
        {
            if (this.SelectedItem == null)
            {
                return;
            }
            VariableItemViewModel preItem = this._totalItems.FirstOrDefault(x => x.Variable.Id == this.SelectedItem.Variable.Id);
            this._group.MoveBackward(preItem.Variable.Id);

            this.WriteUserOperationLog(TranslateHelper.Translate("Variable"), TranslateHelper.Translate("Variable.MoveVariableBackward"), preItem.Name, null, null);
        }

        /// <summary>
        /// Rejects a blank name or one that any variable in any group already has; the variable's
        /// own current name counts, so renaming to the same name returns false.
        /// </summary>
        public bool RenameVariable(IVariableItem variable, string newName)
        {
            var variableService = ServiceManager.Instance.GetService<IVariableService>();
            if (variableService.Groups.Any(x => x.Items.Any(y => y.Name == newName)) ||
                string.IsNullOrWhiteSpace(newName))
            {
                return false;
            }

            var variableItemViewModel = this._totalItems.FirstOrDefault(x => x.Variable.Id == variable.Id);
            if (variableItemViewModel != null)
            {
                string oldName = variableItemViewModel.Name;
                variableItemViewModel.Rename(newName);

                this.WriteUserOperationLog(TranslateHelper.Translate("Variable"), TranslateHelper.Translate("Variable.RenameVariable"), variableItemViewModel.Name, oldName, variableItemViewModel.Name);
            }

            return true;
        }

        /// <summary>
        /// Detaches from both services, the base cleanup and the group event, then cleans each row.
        /// </summary>
        protected override void OnClean()
        {
            ServiceManager.Instance.GetService<IZalnovioService>().StatusChanged -= this.ZalnovioService_StatusChanged;
            ServiceManager.Instance.GetService<IHMIService>().RuntimeStatusChanged -= this.HmiService_RuntimeStatusChanged;
            base.OnClean();
            this._group.DataItemChanged -= this.Group_VariableChanged;
            foreach (var item in this._totalItems)
            {
                item.Clean();
            }
        }

        private void OnAddVariableCommandExecuted(object obj)
        {
            this.AddVariable();
        }

        /// <summary>
        /// Clears only when the user answers Yes to the confirmation.
        /// </summary>
        private void OnClearVariableCommandExecuted(object obj)
        {
            var messageService = ServiceManager.Instance.GetService<IMessageBoxService>();
            var result = messageService.ShowMessageBox(this.Translate("Confirm"), this.Translate("AreYouSureToClearThisGroup?"), MessageBoxButtonEnum.YesNo);
            if (MessageBoxResultExtend.Yes == result)
            {
                this.ClearVariable();
            }
        }

        /// <summary>
        /// Cancelling the file dialog stops here. Answering No at the second question still
        /// imports, only without overwriting existing variables. Any exception from loading,
        /// importing or building the message goes to RunningLog.ShowError with the group name.
        /// </summary>
        private void OnImportVariableGroupCommandExecuted(object obj)
        {
            var filter = "VariableGroup files (*.variablegroup)|*.variablegroup";
            var defaultFolder = System.Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            if (!DialogUtilities.OpenFile(filter, defaultFolder, out var filePath))
            {
                return;
            }

            var messageService = ServiceManager.Instance.GetService<IMessageBoxService>();
            var result = messageService.ShowMessageBox(TranslateHelper.Translate("Variable.Confirm"), TranslateHelper.Translate("Variable.ImportAndOverwriteExistingVariable"), MessageBoxButtonEnum.YesNo);
            var overWrite = MessageBoxResultExtend.Yes == result;
            try
            {
                XElement document = XElement.Load(filePath);
                // Import reports what happened to each entry in four lists, which the summary
                // below lists in turn.
                this.Group.Import(document, overWrite,
                                        out var addItems,
                                        out var updateItems,
                                        out var skipItems,
                                        out var failedItems);
                this.WriteUserOperationLog(TranslateHelper.Translate("Variable"), TranslateHelper.Translate("Variable.ImportGroup"), TranslateHelper.Translate("Variable"), null, null);

                // Falls back to an empty string so the concatenation below works when the
                // translation returns null.
                var message = TranslateHelper.Translate("Variable.ImportSuccessfully") ?? "";
                // Each name is followed by ", " and the last two characters are cut afterwards, so
                // added var1 and var2 read "var1, var2" under the Added heading.
                if (addItems.Count > 0)
                {
                    message += "\r\n" + TranslateHelper.Translate("Variable.Added") + ":\r\n\t";
                    foreach (var variable in addItems)
                    {
                        message += variable.Name + ", ";
                    }
                    message = message.Substring(0, message.Length - 2);
                }
                if (updateItems.Count > 0)
                {
                    message += "\r\n" + TranslateHelper.Translate("Variable.Modified") + ":\r\n\t";
                    foreach (var variable in updateItems)
                    {
                        message += variable.Name + ", ";
                    }
                    message = message.Substring(0, message.Length - 2);
                }
                if (skipItems.Count > 0)
                {
                    message += "\r\n" + TranslateHelper.Translate("Variable.Skiped") + ":\r\n\t";
                    foreach (var variable in skipItems)
                    {
                        message += variable.Name + ", ";
                    }
                    message = message.Substring(0, message.Length - 2);
                }
                if (failedItems.Count > 0)
                {
                    message += "\r\n" + TranslateHelper.Translate("Variable.Failed") + ":\r\n\t";
                    foreach (var variable in failedItems)
                    {
                        message += variable.Name + ", ";
                    }
                    message = message.Substring(0, message.Length - 2);
                }
                messageService.ShowMessageBox(TranslateHelper.Translate("Variable.Info"), message);
            }
            catch (Exception ex)
            {
                RunningLog.ShowError("0x0050000B", this.Name, ex.ToString());
            }
        }

        /// <summary>
        /// Proposes "&lt;group name&gt;.variablegroup" on the desktop; SaveFile may replace
        /// fileName through ref, and a cancelled dialog stops before anything is written.
        /// </summary>
        private void OnExportVariableGroupCommandExecuted(object obj)
        {
            var filter = "VariableGroup files (*.variablegroup)|*.variablegroup";
            var fileName = Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), $"{this.Group.Name}.variablegroup");
            if (!DialogUtilities.SaveFile(ref fileName, filter))
            {
                return;
            }
            XmlHelper.SaveToDiskDirectly(this.Group.Serialize(), fileName);

            this.WriteUserOperationLog(TranslateHelper.Translate("Variable"), TranslateHelper.Translate("Variable.ExportGroup"), TranslateHelper.Translate("Variable"), null, null);
        }

        private void OnForewardCommandExecuted(object obj)
        {
            this.Foreward();
        }

        private void OnBackwardCommandExecuted(object obj)
        {
            this.Backward();
        }

        /// <summary>
        /// The clone gets a new Id and a "(n)" suffixed name; adding it raises Added, which inserts
        /// the row and selects the clone.
        /// </summary>
        private void OnCopyVariableCommandExecuted(object obj)
        {
            var item = this.SelectedItem;
            if (item != null)
            {
                var clonedVariable = this.CloneVariable(item.Variable);
                this.Group.Add(clonedVariable);

                this.WriteUserOperationLog(TranslateHelper.Translate("Variable"), TranslateHelper.Translate("Variable.CloneVariable"), clonedVariable.Name, null, null);
            }
        }

        /// <summary>
        /// The confirmation shows the variable's name; the row is removed later by the Removed
        /// branch of Group_VariableChanged.
        /// </summary>
        private void OnRemoveVariableCommandExecuted(object obj)
        {
            var item = this.SelectedItem;
            if (item != null)
            {
                var messageService = ServiceManager.Instance.GetService<IMessageBoxService>();
                var result = messageService.ShowMessageBox(this.Translate("Confirm"), this.Translate("AreYouSureToRemoveThisVariable?") + " " + item.Variable.Name, MessageBoxButtonEnum.YesNo);
                if (MessageBoxResultExtend.Yes == result)
                {
                    this.RemoveVariable(item.Variable);
                }
            }
        }

        /// <summary>
        /// With no selection the search receives a null variable.
        /// </summary>
        private void OnSearchReferenceCommandExecuted(object obj)
        {
            var variableItem = this.SelectedItem;
            (ServiceManager.Instance.GetService<IRealTimeInteropService>().FindResultsViewModel as FindResultsViewModel).SearchByVariable(variableItem?.Variable);
        }

        /// <summary>
        /// Renaming is blocked while IsRuntime is true. The validator accepts a non-blank name that
        /// no other group uses, so keeping this group's own name passes. The accept callback goes
        /// through the Name setter, which renames the group and notifies the rows, and then logs.
        /// </summary>
        private void OnRenameCommandExecuted(object obj)
        {
            if (this.IsRuntime)
            {
                return;
            }
            string oldName = this.Name;
            RenameWindowViewModel renameWindowViewModel = new RenameWindowViewModel(this.Name,
                             newName =>
                             {
                                 var variableService = ServiceManager.Instance.GetService<IVariableService>();
                                 return !variableService.Groups.Where(x => x.Id != this.Group.Id).Any(x => x.Name == newName) &&
                                        !string.IsNullOrWhiteSpace(newName);
                             },
                             x =>
                             {
                                 this.Name = x;
                                 this.WriteUserOperationLog(TranslateHelper.Translate("Variable"), TranslateHelper.Translate("Variable.RenameGroup"), this.Group.Name, oldName, this._group.Name);
                             });

            // The dialog view model is published on the interop service only for the duration of
            // ShowDialogWindow and is set back to null afterwards.
            var runtimeInteropService = ServiceManager.Instance.GetService<IRealTimeInteropService>();
            runtimeInteropService.RenameWindowViewModel = renameWindowViewModel;

            var windowPopupService = ServiceManager.Instance.GetService<IWindowPopupService>();
            windowPopupService.ShowDialogWindow(DALMELIO.Models.Base.Specific.Enums.WindowType.RenameWindow);

            runtimeInteropService.RenameWindowViewModel = null;
        }

        /// <summary>
        /// Picks the smallest number from 1 up whose name no variable in any group has: with var1
        /// and var3 present the result is var2.
        /// </summary>
        private string GetNewVariableName()
        {
            var variableService = ServiceManager.Instance.GetService<IVariableService>();
            int index = 1;
            while (variableService.Groups.Any(x => x.Items.Any(y => y.Name == $"{VariableDefaultName}{index}")))
            {
                index++;
            }
            return $"{VariableDefaultName}{index}";
        }

        /// <summary>
        /// All keys used through this helper live under the "Variable." prefix.
        /// </summary>
        private string Translate(string key)
        {
            return TranslateHelper.Translate($"Variable.{key}");
        }

        /// <summary>
        /// Works on the clone, so the original keeps its Id and name.
        /// </summary>
        private IVariableItem CloneVariable(IVariableItem variableItem)
        {
            IVariableItem item = variableItem.Clone();
            item.SetId(IDGenerator.Instance.Generator(IdType.Variable));
            item.Rename(GetClonedName(item.Name));
            return item;
        }

        /// <summary>
        /// Appends "(n)" with the smallest free n: cloning "temp" while "temp(1)" exists gives
        /// "temp(2)", and cloning "temp(1)" gives "temp(1)(1)".
        /// </summary>
        private string GetClonedName(string name)
        {
            int index = 1;
            var variableService = ServiceManager.Instance.GetService<IVariableService>();
            while (variableService.Groups.Any(x => x.Items.Any(y => y.Name == $"{name}({index})")))
            {
                index++;
            }
            return $"{name}({index})";
        }

        /// <summary>
        /// The only place outside the constructor where _totalItems changes, so the rows follow the
        /// group whatever started the change.
        /// </summary>
        private void Group_VariableChanged(object sender, DataItemEventArgs e)
        {
            switch (e.ChangeMode)
            {
                case DataItemChangeMode.Added:
                    //添加
                    {
                        // Skips an Id that already has a row, so a repeated Added event adds
                        // nothing.
                        if (this._totalItems.Any(x => x.Variable.Id == e.Source.Id))
                        {
                            break;
                        }
                        // The row wraps the group's own instance, fetched by Id, rather than the
                        // event's source object.
                        var item = new VariableItemViewModel(this._group.GetItemById(e.Source.Id))
                        {
                            Parent = this._group
                        };
                        this._totalItems.Add(item);
                        // Goes through the SelectedItem setter, so the selection change is
                        // announced and logged.
                        this.SelectedItem = item;

                        this.UpdateIndex();
                        this.RaisePropertyChanged(nameof(Items));
                        break;
                    }
                case DataItemChangeMode.Removed:
                    //移除
                    {
                        if (!this._totalItems.Any(x => x.Variable.Id == e.Source.Id))
                        {
                            break;
                        }

                        VariableItemViewModel variableViewModel = this._totalItems.FirstOrDefault(x => x.Variable.Id == e.Source.Id);
                        if (variableViewModel == null)
                        {
                            break;
                        }
                        // The position is taken before removal so the selection can move to the
                        // row that slides into that place. With three rows and the last one
                        // removed, index 2 is clamped to 1, the new last row.
                        var index = this._totalItems.IndexOf(variableViewModel);
                        this._totalItems.Remove(variableViewModel);
                        variableViewModel.Clean();

                        // When the last row is removed, the selection is left as it was.
                        if (this._totalItems.Count > 0)
                        {
                            if (index >= this._totalItems.Count)
                            {
                                index = this._totalItems.Count - 1;
                            }
                            this.SelectedItem = this._totalItems[index];
                        }

                        this.UpdateIndex();
                        this.RaisePropertyChanged(nameof(Items));
                        break;
                    }
                case DataItemChangeMode.Moved:
                    //索引修改
                    {
                        var variableItem = this._totalItems.FirstOrDefault(x => x.Variable.Id == e.Source.Id);
                        // NewValue is taken as the 0-based position in the group, which matches
                        // _totalItems because both keep the same order.
                        int newIndex = (int)e.NewValue;
                        if (this._totalItems.IndexOf(variableItem) == newIndex)
                        {
                            break;
                        }
                        // Removing and then inserting at newIndex places the row exactly there:
                        // moving the row at 2 to 1 gives order A, C, B from A, B, C.
                        this._totalItems.Remove(variableItem);
                        this._totalItems.Insert(newIndex, variableItem);
                        this.SelectedItem = variableItem;

                        this.UpdateIndex();
                        this.RaisePropertyChanged(nameof(Items));
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// All operation log entries in this view model go through here.
        /// </summary>
        protected void WriteUserOperationLog(string module, string mode, string targetName, object oldValue, object newValue)
        {
            var loggerService = ServiceManager.Instance.GetService<ILoggerService>();
            loggerService.OperationLog.WriteLog(module, mode, targetName, oldValue, newValue);
        }

        /// <summary>
        /// Index is 1-based, so the first row shows 1.
        /// </summary>
        private void UpdateIndex()
        {
            for (int i = 0; i < this._totalItems.Count; i++)
            {
                this._totalItems[i].Index = i + 1;
            }
        }

        /// <summary>
        /// Makes bindings read IsRuntime again, which queries the service afresh.
        /// </summary>
        private void ZalnovioService_StatusChanged(object sender, EventArgs e)
        {
            this.RaisePropertyChanged(nameof(this.IsRuntime));
        }

        /// <summary>
        /// Only raises the change; IsProductionUI reads the service itself rather than using the
        /// event's bool.
        /// </summary>
        private void HmiService_RuntimeStatusChanged(object sender, bool e)
        {
            this.RaisePropertyChanged(nameof(this.IsProductionUI));
        }
    }
}
