/*
 * Backs the variable configuration window by mirroring the variable service's groups as
 * VariableGroupViewModel items, tracking the selected group and the last-group flag, and routing
 * add, remove, move, import and export commands to the service. Adding and removing groups goes
 * through the service, and the GroupChanged handler, run on the main dispatcher, is what inserts
 * or drops entries in Groups; moves instead patch both group view models directly. Add and remove
 * are skipped while IsRuntime is true, import while IsProductionUI is true. OnClean undoes the
 * subscriptions made in the constructor and Initialize and cleans every group view model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Variable;
using ValueChangedEventArgs = DALMELIO.Core.CustomEventArgs.ValueChangedEventArgs<DALMELIO.Models.Base.Specific.Variable.IVariableGroup>;

namespace DALMELIO.Presentation.ViewModels.Variable
{
    /// <summary>
    /// 变量配置的ViewModel
    /// </summary>
    public class VariableServiceViewModel : TitleViewModel
    {
        /// <summary>
        /// Resolved once in the constructor; every group lookup, edit, import and export goes
        /// through this instance.
        /// </summary>
        private IVariableService _variableService;
        /// <summary>
        /// One view model per service group, in service order when built by Initialize; groups
        /// added later are appended at the end.
        /// </summary>
        private ObservableCollection<VariableGroupViewModel> _groups;
        private VariableGroupViewModel _selectedGroup;
        private string _filter = string.Empty;
        
        public VariableServiceViewModel() :
            base("VariableWindowTitle")
        {
            // Must precede Initialize, which subscribes to this service's GroupChanged and builds
            // Groups from its Groups.
            _variableService = ServiceManager.Instance.GetService<IVariableService>();
            Initialize();

            // Button captions use Translate, so "Add" is looked up as "Variable.Add".
            AddItemCommand = new ButtonCommand("AddItem", OnAddItemCommandExecuted)
            { Description = Translate("Add"), IsShowText = true };

            RemoveItemCommand = new ButtonCommand("RemoveItem", OnRemoveItemCommandExecuted)
            { Description = Translate("Remove"), IsShowText = true };
            
            ParentGroupChangedCommand = new ButtonCommand("ParentGroupChanged", OnParentGroupChangedCommandExecuted)
            { Description = "ParentGroupChanged" };

            // Visibility is computed once here from IsProductionUI; the handler checks it again on
            // execute.
            ImportVariableCommand = new ButtonCommand("ImportVariable", OnImportVariableCommandExecuted)
            { Icon = IconEnum.Import, Description = Translate("Import"), IsShowText = true, IsVisible = !IsProductionUI};

            ExportVariableCommand = new ButtonCommand("ExportVariable", OnExportVariableCommandExecuted)
            { Icon = IconEnum.Export, Description = Translate("Export"), IsShowText = true };

            var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            // Removing before adding leaves at most one subscription of this handler for this
            // instance; OnClean removes it.
            zalnovioService.StatusChanged -= ZalnovioService_StatusChanged;
            zalnovioService.StatusChanged += ZalnovioService_StatusChanged;
        }

        public ICommand AddItemCommand { get; }
        public ICommand RemoveItemCommand { get; }
        public ICommand ParentGroupChangedCommand { get; }
        public ICommand ImportVariableCommand { get; }
        public ICommand ExportVariableCommand { get; }

        public ObservableCollection<VariableGroupViewModel> Groups
        {
            get { return _groups; }
            set
            {
                // Assigning the same collection instance raises no notification.
                if(_groups == value)
                {
                    return;
                }
                _groups = value;
                RaisePropertyChanged(nameof(Groups));
            }
        }

        public string Filter
        {
            get { return _filter; }
            set
            {
                if(_filter == value)
                {
                    return;
                }

                _filter = value;
                RaisePropertyChanged(nameof(Filter));

                // After notifying, the text is forwarded to every existing group view model, each
                // of which applies the filter itself.
                UpdateFilter(_filter);
            }
        }

        /// <summary>
        /// 选择的组
        /// </summary>
        public VariableGroupViewModel SelectedGroup
        {
            get { return _selectedGroup; }
            set
            {
                if(_selectedGroup == value)
                {
                    return;
                }

                _selectedGroup = value;
                RaisePropertyChanged(nameof(SelectedGroup));
            }
        }

        /// <summary>
        /// 变量配置服务
        /// </summary>
        public IVariableService VariableService
        {
            get { return _variableService; }
        }

        /// <summary>
        /// 数据项编辑模式的字典
        /// </summary>
        public Dictionary<string, DataItemEditMode> DataItemEditModeDic
        {
            get
            {
                // Rebuilt on every get: each DataItemEditMode value is keyed by the translation of
                // "Variable." plus its name, e.g. a value named X maps from Translate("X");
                // ToDictionary throws if two values translate to the same text.
                return (Enum.GetValues(typeof(DataItemEditMode)) as DataItemEditMode[]).ToDictionary(x => Translate(x.ToString()), x => x);
            }
        }

        public bool IsRuntime
        {
            get
            {
                // Read fresh on each get: false when no service is registered, otherwise true for
                // any status except None; ZalnovioService_StatusChanged re-announces it.
                var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
                if(zalnovioService == null)
                {
                    return false;
                }
                return zalnovioService.Status != RunningStatus.None;
            }
        }

        public bool IsProductionUI
        {
            get
            {
                // Read from the HMI service's IsRuntime on each get, separate from this class's
                // own IsRuntime.
                return ServiceManager.Instance.GetService<IHMIService>().IsRuntime;
            }
        }

        /// <summary>
        /// 添加一个组
        /// </summary>
        public void AddGroup()
        {
            // The service picks the name; Groups gains the new entry only through
            // VariableService_GroupChanged. The log records the new group's name with no old or
            // new value.
            var group = _variableService.AddGroup(_variableService.GetNewGroupName());
            WriteUserOperationLog(TranslateHelper.Translate("Variable")
                                , TranslateHelper.Translate("Variable.AddGroup")
                                , group.Name
                                , null
                                , null);
        }

        /// <summary>
        /// 删除一个组
        /// </summary>
        /// <param name="group"></param>
        public void RemoveGroup(IVariableGroup group)
        {
            // Removes by Id only; the matching view model is cleaned and dropped in
            // VariableService_GroupChanged.
            _variableService.RemoveGroup(group.Id);
        }

        /// <summary>
        /// 更新过滤词
        /// </summary>
        /// <param name="filter"></param>
        public void UpdateFilter(string filter)
        {
            // Needs Groups built by Initialize; every group view model receives the same filter
            // text.
            foreach(var groupViewModel in _groups)
            {
                groupViewModel.Filter = filter;
            }
        }

        /// <summary>
        /// 设置一个变量的值（同时只修改GroupViewModel里面的对相应变量的缓存）
        /// 如果ViewModel没有缓存Variable，那么就不设置
        /// </summary>
        /// <param name="variable">需要设置值的变量，注意：这个变量不是VariableViewModel里面的变量，是具体那个变量</param>
        /// <param name="value"></param>
        public bool SetValue(IVariableItem variable, object value)
        {
            // Two lookups: the service group containing the variable's Id, then the view model
            // wrapping that group's Id. Returns false if either is missing, otherwise the group
            // view model's own SetValue result.
            var group = _variableService.Groups.FirstOrDefault(x => x.ContainsById(variable.Id));
            var groupViewModel = group == null ? null : Groups.FirstOrDefault(x => x.Group.Id == group.Id);
            return groupViewModel != null && groupViewModel.SetValue(variable, value);
        }

        /// <summary>
        /// 设置一个变量的默认值（同时只修改GroupViewModel里面的对相应变量的缓存）
        /// 如果ViewModel没有缓存Variable，那么就不设置
        /// </summary>
        /// <param name="variable">需要设置值的变量，注意：这个变量不是VariableViewModel里面的变量，是具体那个变量</param>
        /// <param name="value"></param>
        public bool SetDefaultValue(IVariableItem variable, object value)
        {
            // Same lookup as SetValue, ending in the group view model's SetDefaultValue.
            var group = _variableService.Groups.FirstOrDefault(x => x.ContainsById(variable.Id));
            var groupViewModel = group == null ? null : Groups.FirstOrDefault(x => x.Group.Id == group.Id);
            return groupViewModel != null && groupViewModel.SetDefaultValue(variable, value);
        }

        protected override void OnClean()
        {
            // Detaches from the run-status event first, then runs base cleanup, then detaches
            // GroupChanged, and finally calls Clean on each group view model.
            ServiceManager.Instance.GetService<IZalnovioService>().StatusChanged -= ZalnovioService_StatusChanged;

            base.OnClean();

            _variableService.GroupChanged -= VariableService_GroupChanged;

            foreach(var viewModel in _groups)
            {
                viewModel.Clean();
            }
        }

        private void OnAddItemCommandExecuted(object obj)
        {
            // No group edits while the run status is anything but None.
            if (IsRuntime)
            {
                return;
            }

            AddGroup();
        }

        private void OnRemoveItemCommandExecuted(object obj)
        {
            if (IsRuntime)
            {
                return;
            }

            var messageBoxService = ServiceManager.Instance.GetService<IMessageBoxService>();
            // At least one group must remain: with one group or none left a warning is shown and
            // nothing is removed, before any confirmation.
            if (Groups.Count <= 1)
            {
                messageBoxService.ShowMessageBox(Translate("Warning")
                                               , Translate("AtLeastOneGroup")
                                               , MessageBoxButtonEnum.OK);
                return;
            }
            if (MessageBoxResultExtend.Yes == messageBoxService.ShowMessageBox(Translate("Confirm")
                                                                             , Translate("AreYouSureToRemoveThisGroup?")
                                                                             , MessageBoxButtonEnum.YesNo))
            {
                // The command parameter must be the group view model; any other parameter does
                // nothing after the Yes.
                if (obj is VariableGroupViewModel group)
                {
                    // Index taken before the removal call, so the selection can move to whatever
                    // sits at that position afterwards.
                    var index = _groups.IndexOf(group);
                    RemoveGroup(group.Group);
                    WriteUserOperationLog(TranslateHelper.Translate("Variable")
                                        , TranslateHelper.Translate("Variable.RemoveGroup")
                                        , group.Group.Name
                                        , null
                                        , null);

                    // Reselects only when the removed group was the selected one: the entry now at
                    // index, else the one before it, else the first or null; e.g. index 3 with
                    // three groups left selects index 2.
                    if (_selectedGroup != null && _selectedGroup.Group.Id == group.Group.Id)
                    {
                        if (index < _groups.Count)
                        {
                            SelectedGroup = _groups[index];
                        }
                        else if (index > 0)
                        {
                            SelectedGroup = _groups[index - 1];
                        }
                        else
                        {
                            SelectedGroup = _groups.FirstOrDefault();
                        }
                    }

                }
            }
        }

        private void OnParentGroupChangedCommandExecuted(object obj)
        {
            // Expects a VariableItemViewModel whose Parent identifies the target group by Id; the
            // source is whichever group view model contains the variable's Id.
            if (obj is VariableItemViewModel vm)
            {
                if (vm.Parent is null)
                {
                    return;
                }

                var srcGp = _groups.FirstOrDefault(x => x.Group.ContainsById(vm.Variable.Id));
                var packageVM = _groups.FirstOrDefault(x => x.Group.Id == vm.Parent.Id);

                // Stops when either group has no view model or source and target are the same
                // group.
                if (srcGp == null || packageVM == null || srcGp.Group.Id == packageVM.Group.Id)
                {
                    return;
                }
                // The service moves the model first; both cached lists are then updated to match,
                // source removal before target add.
                _variableService.MoveVariable(srcGp.Group.Id, packageVM.Group.Id, vm.Variable);
                srcGp.RemoveVariable(vm.Variable, false);
                packageVM.AddVariable(vm.Variable, false);
            }
        }

        private void OnImportVariableCommandExecuted(object obj)
        {
            // Blocked in the production UI as well as hidden there at construction.
            if (IsProductionUI)
            {
                return;
            }

            var filter = "Variable files (*.variable)|*.variable";
            var dir = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            // Nothing happens unless OpenFile returns true with a path.
            if (DialogUtilities.OpenFile(filter
                                       , dir
                                       , out string path))
            {
                var messageBoxService = ServiceManager.Instance.GetService<IMessageBoxService>();
                // Yes imports with overwrite of existing variables, No imports without it; either
                // way the import runs.
                var isOverwrite = messageBoxService.ShowMessageBox(TranslateHelper.Translate("Variable.Confirm")
                                                                 , TranslateHelper.Translate("Variable.ImportAndOverwriteExistingVariable")
                                                                 , MessageBoxButtonEnum.YesNo)
                                  ==
                                  MessageBoxResultExtend.Yes;

                try
                {
                    // A load or import exception lands in the catch, which reports it through
                    // RunningLog.ShowError and shows no summary.
                    var element = XElement.Load(path);
                    // The service fills four lists, sorting each imported variable as added,
                    // modified, skipped or failed.
                    _variableService.Import(element
                                     , isOverwrite
                                     , out List<IVariableItem> added
                                     , out List<IVariableItem> modified
                                     , out List<IVariableItem> skiped
                                     , out List<IVariableItem> failed);
                    WriteUserOperationLog(TranslateHelper.Translate("Variable")
                                        , TranslateHelper.Translate("Variable.Import")
                                        , TranslateHelper.Translate("Variable")
                                        , null
                                        , null);

                    // Summary starts with the completion line, then sections for failed, added,
                    // modified and skipped, each only when its list is non-empty; e.g. no failures
                    // and two additions give just the Added section after the first line.
                    var msg = TranslateHelper.Translate("Variable.ImportComplete") + "\r\n";
                    if (failed.Count > 0)
                    {
                        msg += "\r\n" + TranslateHelper.Translate("Variable.Failed") + ":\r\n\r\n";
                        msg += GetImportedInfo(failed);
                    }
                    if (added.Count > 0)
                    {
                        msg += "\r\n" + TranslateHelper.Translate("Variable.Added") + ":\r\n\r\n";
                        msg += GetImportedInfo(added);
                    }
                    if (modified.Count > 0)
                    {
                        msg += "\r\n" + TranslateHelper.Translate("Variable.Modified") + ":\r\n\r\n";
                        msg += GetImportedInfo(modified);
                    }
                    if (skiped.Count > 0)
                    {
                        msg += "\r\n" + TranslateHelper.Translate("Variable.Skiped") + ":\r\n\r\n";
                        msg += GetImportedInfo(skiped);
                    }

                    // The same text is shown to the user and written to the running log.
                    messageBoxService.ShowMessageBox(TranslateHelper.Translate("Variable.Info")
                                                   , msg
                                                   , MessageBoxButtonEnum.OK);

                    RunningLog.WriteInfo(VPModule.Variable, "Import", msg);
                }
                catch(Exception ex)
                {
                    RunningLog.ShowError("0x0050000C", "VariableService", ex.ToString());
                }
            }
        }

        /// <summary>
        /// Groups names under the service group that currently holds each variable, with an Other
        /// section for any found in no group; each name gets ", " and the last two characters are
        /// trimmed per section. E.g. a and b in G plus c in none give G, then "a, b", then Other
        /// with "c", then the dashed line.
        /// </summary>
        private string GetImportedInfo(List<IVariableItem> variables)
        {
            var dic = new Dictionary<string, string>();
            var groupless = string.Empty;
            foreach (var variable in variables)
            {
                var group = _variableService.Groups.FirstOrDefault(x => x.ContainsById(variable.Id));
                if (group != null)
                {
                    // Group names are the keys, so two groups sharing a name are merged into one
                    // section.
                    if (!dic.ContainsKey(group.Name))
                    {
                        dic.Add(group.Name, string.Empty);
                    }
                    dic[group.Name] += variable.Name + ", ";
                }
                else
                {
                    groupless += variable.Name + ", ";
                }
            }

            var res = string.Empty;
            foreach (var kv in dic)
            {
                // Each value holds at least one name followed by ", ", so dropping the last two
                // characters leaves just the names.
                res += kv.Key + ":\r\n" + kv.Value.Substring(0, kv.Value.Length - 2) + "\r\n\r\n";
            }
            if (!string.IsNullOrWhiteSpace(groupless))
            {
                res += "Other:\r\n" + groupless.Substring(0, groupless.Length - 2) + "\r\n\r\n";
            }
            // The separator is appended even for an empty list, which then yields only the dashed
            // line.
            res += "-----------------------------\r\n";
            return res;
        }

        /// <summary>
        /// 导出
        /// </summary>
        /// <param name="obj"></param>
        private void OnExportVariableCommandExecuted(object obj)
        {
            // Export is not gated by IsRuntime or IsProductionUI; the default path is
            // Variable.variable on the desktop, and SaveFile may replace it through ref.
            var filter = "Variable files (*.variable)|*.variable";
            var path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), "Variable.variable");
            if (DialogUtilities.SaveFile( ref path
                                        , filter
                                        , null))
            {
                // Writes the service's whole serialized content, then logs and confirms; when
                // SaveFile returns false nothing is written.
                XmlHelper.SaveToDiskDirectly(_variableService.Serialize(), path);
                WriteUserOperationLog(TranslateHelper.Translate("Variable")
                                    , TranslateHelper.Translate("Variable.Export")
                                    , TranslateHelper.Translate("Variable")
                                    , null
                                    , null);
                ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(TranslateHelper.Translate("Variable.Info")
                                                                                      , TranslateHelper.Translate("Variable.ExportCompleted")
                                                                                      , MessageBoxButtonEnum.OK);
            }
        }

        /// <summary>
        /// 更新组状态
        /// </summary>
        private void UpdateGroupStatus()
        {
            // ToList is needed because ForEach is a List method; every flag is cleared so exactly
            // one group, the last, ends up flagged unless Groups is empty.
            _groups.ToList().ForEach(x => x.IsLastGroup = false);

            var group = _groups.LastOrDefault();
            if(group != null)
            {
                group.IsLastGroup = true;
            }
        }

        private string Translate(string key)
        {
            // Prefixes the key with "Variable.", so Translate("Remove") looks up
            // "Variable.Remove".
            return TranslateHelper.Translate("Variable." + key);
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void Initialize()
        {
            // Same unsubscribe-then-subscribe pattern as the status event, keeping one
            // subscription even if called again.
            _variableService.GroupChanged -= VariableService_GroupChanged;
            _variableService.GroupChanged += VariableService_GroupChanged;

            // One view model per current service group, in the service's order.
            Groups = new ObservableCollection<VariableGroupViewModel>(_variableService.Groups.Select(group => new VariableGroupViewModel(group)));
            SelectedGroup = _groups.FirstOrDefault();
            if(SelectedGroup != null)
            {
                // IsSelected is set only for this initial pick; later SelectedGroup changes don't
                // touch it.
                SelectedGroup.IsSelected = true;
            }

            UpdateGroupStatus();
        }

        private void VariableService_GroupChanged(object sender, ValueChangedEventArgs e)
        {
            // Invoke runs the update on the main dispatcher and waits, so changes to the bound
            // Groups collection happen on that thread.
            ServiceManager.MainDispatcher.Invoke(() =>
            {
                // Old value set and new null means a removal; any event with both values set or
                // both null is ignored by this handler.
                if(e.OldValue != null && e.NewValue == null)
                {
                    var removedGroup = Groups.FirstOrDefault(x => x.Group.Id == e.OldValue.Id);
                    if(removedGroup != null)
                    {
                        // Cleaned before removal; the index is read first so the selection can
                        // stay at the same position.
                        removedGroup.Clean();
                        var index = Groups.IndexOf(removedGroup);
                        Groups.Remove(removedGroup);

                        if(Groups.Count > 0)
                        {
                            // Clamp for the end of the list: removing index 2 of 3 leaves two
                            // groups, so index 1 is selected.
                            if(index >= Groups.Count)
                            {
                                index = Groups.Count - 1;
                            }

                            SelectedGroup = Groups[index];
                        }

                        UpdateGroupStatus();
                    }
                }
                else if(e.OldValue == null && e.NewValue != null)
                {
                    // Old null and new set means an addition; a group already present by Id is not
                    // added twice. The new entry is appended, selected, and becomes the last
                    // group.
                    if(!Groups.Any(x => x.Group.Id == e.NewValue.Id))
                    {
                        var addedGroup = new VariableGroupViewModel(e.NewValue);
                        Groups.Add(addedGroup);
                        SelectedGroup = addedGroup;

                        UpdateGroupStatus();
                    }
                }
            });
        }

        protected void WriteUserOperationLog(string module, string mode, string targetName, object oldValue, object newValue)
        {
            // Forwards to the logger service's operation log unchanged.
            ServiceManager.Instance.GetService<ILoggerService>().OperationLog.WriteLog(module, mode, targetName, oldValue, newValue);
        }

        private void ZalnovioService_StatusChanged(object sender, EventArgs e)
        {
            // Only re-announces IsRuntime; bindings then re-read it from the service.
            RaisePropertyChanged(nameof(IsRuntime));
        }
    }
}
