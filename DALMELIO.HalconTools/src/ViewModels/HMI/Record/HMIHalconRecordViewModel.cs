/*
 * Drives an HMI tool that shows a Halcon record chosen from the tool's referenced inputs.
 * InitializeSettingItems has to run first: it gets the display host for this tool id, casts the
 * tool's input setting, builds the reference-input control view model and fills the dropdown. Each
 * time the dropdown opens, the list is rebuilt as an "All" entry plus one entry per key in the
 * setting's RefSources. Each entry is labelled by resolving its source id through the flow page
 * atoms, variable, recipe or system-variable services. Choosing an entry stores its id in the
 * setting and shows that input's referenced data. Value changes raised by the reference-input
 * control also redraw the display or clear it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.HalconTools.Models.HMI.Record;
using DALMELIO.HalconTools.UserControls;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.HMI.Tools;

namespace DALMELIO.HalconTools.ViewModels.HMI.Record
{
    public class HMIHalconRecordViewModel: DALMELIO.Presentation.ViewModels.HMI.Tools.HMIRecordViewModelBase
    {
        /// <summary>
        /// Filled by InitHalconRecord with the single type IHalconRecord, then handed to the
        /// reference-input control as the types it accepts.
        /// </summary>
        private IList<Type> _compatibleTypes;
        private IHalconRecordControlService _cogRecordControlService;
        private HMIHalconRecordInputSetting _setting;
        public ICommand DropDownOpenedCommand { get; }

        /// <summary>
        /// Sentinel entry rebuilt on every dropdown open; its Id and Description are both the "All"
        /// constant, and selecting it shows the first RefInputCogImages entry.
        /// </summary>
        private SelectedInfo _all;
        private const string SelectedInfo_All = "All";

        public HMIHalconRecordViewModel(IHMITool tool):base(tool)
        {
            // Fires when the dropdown opens, so the list and its labels are rebuilt from the
            // current RefSources each time.
            DropDownOpenedCommand = new Command("DropDownOpened", OnDropDownOpenedCommand);
        }
        /// <summary>
        /// Set in InitHalconRecord from the record-control service for this tool id, so it is null
        /// until InitializeSettingItems has run.
        /// </summary>
        public HalconRecordDisplayHost HalconDisplayHost { get; set; }

        public HMIRefInputItemWithButtonCollectionControlViewModel RefInputItemCollectionControlVM { get; set; }

        private ObservableCollection<SelectedInfo> _refItemCollection = new ObservableCollection<SelectedInfo>();

        /// <summary>
        /// Backing list for the dropdown; OnDropDownOpenedCommand changes it in place instead of
        /// replacing it.
        /// </summary>
        public ObservableCollection<SelectedInfo> RefItemCollection
        {
            get { return _refItemCollection; }
            set
            {
                if (_refItemCollection != value)
                {
                    _refItemCollection = value;
                    RaisePropertyChanged(nameof(RefItemCollection));
                }
            }
        }
        private SelectedInfo _selectedRefItem;
        public SelectedInfo SelectedRefItem
        {
            get { return _selectedRefItem; }
            set
            {
                if (_selectedRefItem != value)
                {
                    _selectedRefItem = value;
                    RaisePropertyChanged(nameof(SelectedRefItem));
                    // Saving the id in the setting lets OnDropDownOpenedCommand restore the same
                    // entry after the list is rebuilt; a null selection leaves the saved id
                    // unchanged.
                    if (value != null)
                        _setting.SelectedRefInput = value.Id;
                    object newValue = null;
                    IAtomHalcon atomHalcon = null;
                    if (SelectedRefItem != null)
                    {
                        RefInputItem item = null;
                        // A specific entry is looked up by id in RefInputCogImages; if nothing
                        // matches, newValue stays null.
                        if (SelectedRefItem.Id != SelectedInfo_All)
                        {
                            item = _setting.RefInputCogImages.FirstOrDefault(p => p.Id == SelectedRefItem.Id);
                            if (item != null)
                                newValue = _setting.GetReferencedData(item);
                        }
                        else if (_setting.RefInputCogImages.Count > 0)
                        {
                            // With "All" selected the first input is shown; if the list is empty,
                            // item and newValue stay null.
                            item = _setting.RefInputCogImages[0];
                            newValue = _setting.GetReferencedData(item);
                        }
                        // RefSources is keyed by input item id, and its SourceId is what
                        // GetRefAtom resolves to an atom.
                        if (item != null && _setting.RefSources.ContainsKey(item.Id))
                        {
                            atomHalcon = GetRefAtom(_setting.RefSources[item.Id].SourceId);
                        }
                    }
                    // A null or non-record value draws nothing and does not clear what is already
                    // shown.
                    UpdateImage(newValue, atomHalcon);
                }
            }
        }
        /// <summary>
        /// Read again on each access from the main flow page, so lookups see the atoms as they are
        /// at that moment.
        /// </summary>
        private IReadableList<IAtom> Atoms
        {
            get
            {
                return ServiceManager.Instance.GetService<IFlowPageService>().FlowPageSet.MainPage.Atoms;
            }
        }
        protected override void InitializeSettingItems()
        {
            // InitHalconRecord runs before the cast because it sets _compatibleTypes and
            // HalconDisplayHost, which the next steps and the selection setter use.
            base.InitializeSettingItems();
            InitHalconRecord();
            _setting = HMITool.InputSetting as HMIHalconRecordInputSetting;
            // If the tool's input setting is not an HMIHalconRecordInputSetting, no control view
            // model is created and the dropdown is not filled.
            if (_setting != null)
            {
                RefInputItemCollectionControlVM = new HMIRefInputItemWithButtonCollectionControlViewModel(_setting, _setting.RefInputCogImages, null);
                RefInputItemCollectionControlVM.CompatibleTypes = _compatibleTypes;
                RefInputItemCollectionControlVM.ShowSelectType = false;
                RefInputItemCollectionControlVM.ShowHeader = false;
                RefInputItemCollectionControlVM.DefaultType = typeof(object);
                RefInputItemCollectionControlVM.RefInputItemChanged += RefInputItemCollectionControlVM_RefInputItemChanged;
                // Fills the dropdown once at start-up and restores the saved selection, which also
                // draws its image.
                OnDropDownOpenedCommand(null);
            }
        }

        /// <summary>
        /// Reacts only to value changes. If a specific entry is selected, only changes from that
        /// input count; with "All" or nothing selected, a change from any input counts. Example:
        /// "A" selected and input "B" changes, so the method returns at the first check; input "A"
        /// changes to a record, so the record is displayed.
        /// </summary>
        private void RefInputItemCollectionControlVM_RefInputItemChanged(object sender, RefChangeMode mode, DALMELIO.Core.CustomEventArgs.ExtendedValueChangedEventArgs<object> e)
        {
            if (mode == RefChangeMode.Value)
            {
                HMIRefInputItemControlViewModel control= sender as HMIRefInputItemControlViewModel;
                if (SelectedRefItem != null && SelectedRefItem.Id != SelectedInfo_All && control.RefInputItem.Id != SelectedRefItem.Id)
                    return;
                if(e.NewValue != null)
                {
                    if (SelectedRefItem != null && SelectedRefItem.Id != SelectedInfo_All)
                    {
                        if (SelectedRefItem.Id == control.RefInputItem.Id)
                        {
                            UpdateImage(e.NewValue);
                            return;
                        }
                    }
                    else
                    {
                        UpdateImage(e.NewValue);
                        return;
                    }
                }
                else
                {
                    // A null new value from a relevant input clears the display host.
                    HalconDisplayHost.Clear();
                    
                }
            }
        }

        private void OnDropDownOpenedCommand(object obj)
        {
            // The list is cleared and then refilled, so entries from an earlier open do not pile
            // up.
            _refItemCollection.Clear();
            _all = new SelectedInfo() { Id = HMIHalconRecordViewModel.SelectedInfo_All, Description = HMIHalconRecordViewModel.SelectedInfo_All };
            _refItemCollection.Add(_all);
            foreach (var pair in _setting.RefSources)
            {
                string sourceId = pair.Value.SourceId;               
                this.RefItemCollection.Add(GetRefInfo(pair.Key, sourceId));
            }
            // If no entry matches the saved id, FirstOrDefault gives null and the selection is
            // cleared without touching the display.
            if(!String.IsNullOrEmpty(_setting.SelectedRefInput))
            {
                SelectedRefItem = _refItemCollection.FirstOrDefault(p => p.Id == _setting.SelectedRefInput);
            }       
        }
        /// <summary>
        /// Builds a dropdown entry whose Id is the input item id and whose Description comes from
        /// the referenced source. Only the Atom and Variable cases set info.IdType. Any other id
        /// type gets no Description.
        /// </summary>
        private SelectedInfo GetRefInfo(string inputItemId, string sourceId)
        {
            SelectedInfo info = new SelectedInfo() { Id = inputItemId };
            IdType refItemIdType = IDHelper.GetIdType(sourceId);
            switch (refItemIdType)
            {
                case IdType.Atom:
                    info.IdType = IdType.Atom;
                    string atomId;
                    // The atom id is the parent part of the source id. The item is looked for
                    // first in the atom's output items and then in its common result items.
                    // Example: atom "Blob1" with item "Area" gives the label "Blob1.Area".
                    if (IDHelper.ExtractParentId(sourceId, out atomId))
                    {
                        var atom = Atoms.FirstOrDefault(x => x.Id == atomId);
                        if (atom != null)
                        {
                            IDataItem item = atom.OutputItems.GetItemById(sourceId);
                            if (item == null)
                                item = atom.CommonResultItems.GetItemById(sourceId);
                            if (item != null)
                            {
                                info.Description = atom.DisplayName + "." + item.Name;
                            }
                        }
                    }
                    break;
                case IdType.Variable:
                    info.IdType = IdType.Variable;
                    // The first variable group that contains the source id supplies the item; if
                    // no group has it, variableItem is null and the Description stays unset.
                    DALMELIO.Models.Base.Specific.Variable.IVariableItem variableItem = ServiceManager.Instance.GetService<IVariableService>().Groups.FirstOrDefault(x => x.ContainsById(sourceId))?.GetItemById(sourceId);
                    if (variableItem != null)
                    {
                        info.Description = variableItem.Name;
                    }
                    break;
                case IdType.Recipe:
                    string recipeId;
                    // For a recipe source, the parent id selects the recipe template, and the
                    // template's name becomes the label.
                    if (IDHelper.ExtractParentId(sourceId, out recipeId))
                    {
                        var template = ServiceManager.Instance.GetService<IRecipeService>().Templates.FirstOrDefault(x => x.Id == recipeId);
                        if (template != null)
                        {
                            info.Description = template.Name;
                        }
                    }
                    break;
                case IdType.SystemVariable:
                    DALMELIO.Models.Base.Specific.Variable.ISystemVariableItem systemVariableItem = ServiceManager.Instance.GetService<ISystemVariableService>().GetItemById(sourceId);
                    if(systemVariableItem!= null)
                    {
                        info.Description = systemVariableItem.Name;
                    }
                    break;
            }
            return info;
        }
        private void InitHalconRecord()
        {
            _compatibleTypes = new List<Type>
            {
                typeof(IHalconRecord),
            };
            _cogRecordControlService = ServiceManager.Instance.GetService<IHalconRecordControlService>();
            HalconDisplayHost = _cogRecordControlService.GetHalconRecordDisplayHost(HMITool.Id);
        }
        /// <summary>
        /// 得到参考元素 目前仅支持得到手动输入模式下的Atom元素
        /// </summary>
        private IAtomHalcon GetRefAtom(string sourceId)
        {
            string atomId;
            IAtomHalcon atom = null;
            IdType refItemIdType = IDHelper.GetIdType(sourceId);
            if (refItemIdType == IdType.Atom)
            {
                if (IDHelper.ExtractParentId(sourceId, out atomId))
                {
                    atom = Atoms.FirstOrDefault(x => x.Id == atomId) as IAtomHalcon;
                }
            }
            return atom;
        }
        /// <summary>
        /// 更新显示图像
        /// </summary>
        /// <param name="atomHalcon">参考集合或元素,仅支持得到手动输入模式下的Atom元素</param>
        private void UpdateImage(object value,IAtomHalcon atomHalcon=null)
        {
            if (!(value is IVPImage))
            {
                if (value is IHalconRecord imageBase)
                {
                    HalconDisplayHost.DisplayRecord(imageBase);
                }
            }
        }
    }
}
