/*
 * Drives an HMI record display: it chooses which referenced image or record input is shown and
 * pushes it into a display host fetched by the HMI tool id. InitializeSettingItems sets up the
 * compatible types and host, then builds the reference-input list, the window position and size
 * editors, and the selection list. Images arrive either when a reference input's value changes or
 * when the user picks an entry in SelectedRefItem. The "All" entry lets every input update the
 * display, and when it is chosen the first input is shown. Per-input 3D display settings are
 * cached and refreshed before each image.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Cognex.VisionPro;
using Cognex.VisionPro.ImageFile;
using Cognex.VisionPro.Display;
using DALMELIO.CognexExt.Models.HMI;
using DALMELIO.CognexExt.UserControls;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Variable;
using DALMELIO.Models.Base.ViewModels;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.HMI.Tools;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.HMI;

namespace DALMELIO.CognexExt.ViewModels.HMI
{
    public class RecordViewModel : HMIRecordViewModelBase
    {
        #region Fields

        /// <summary>
        /// Supplies the display host in InitCogRecord.
        /// </summary>
        private ICogRecordControlService _cogRecordControlService;

        /// <summary>
        /// Filled in InitCogRecord and handed to the reference list, which limits inputs to images
        /// and records.
        /// </summary>
        private IList<Type> _compatibleTypes;

        /// <summary>
        /// The current choice: either the "All" entry or one reference input, matched by Id.
        /// </summary>
        private SelectedInfo _selectedRefItem;

        /// <summary>
        /// Recreated each time the selection list is rebuilt.
        /// </summary>
        private SelectedInfo _all;

        private ObservableCollection<SelectedInfo> _refItemCollection = new ObservableCollection<SelectedInfo>();

        private HMIRecordInputSetting _setting;

        /// <summary>
        /// Id of the "All" entry; it is compared with SelectedRefItem.Id and stored in
        /// SelectedRefInput like any input id.
        /// </summary>
        private const string SelectedInfo_All = "All";

        /// <summary>
        /// Keyed by reference input id, so each input keeps one CogImageSetting object; access is
        /// guarded by a lock on the dictionary.
        /// </summary>
        private readonly Dictionary<string, CogImageSetting> _cacheImageSetting = new Dictionary<string, CogImageSetting>();

        private IPerformanceService _performanceService;
        /// <summary>
        /// Performance key, built on first use by SubName.
        /// </summary>
        private string _subName;

        #endregion

        #region Methods

        protected override void OnClean()
        {
            base.OnClean();
            // The reference list exists only when the tool's input setting was an
            // HMIRecordInputSetting.
            if (RefInputItemCollectionControlVM != null)
            {
                RefInputItemCollectionControlVM.RefInputItemChanged -= RefInputItemCollectionControlVM_RefInputItemChanged;
                RefInputItemCollectionControlVM.Clean();
            }
            // Null means there is nothing extra to detach.
            CleanEventHandle?.Invoke();

            // Only the entries are cleared; SelectedRefItem keeps its last value.
            _refItemCollection.Clear();
        }



        /// <summary>
        /// Any failure is logged with its code and rethrown, so initialization errors still reach
        /// the caller.
        /// </summary>
        protected override void InitializeSettingItems()
        {
            try
            {
                base.InitializeSettingItems();
                // Must run before the reference list is created, because it fills
                // _compatibleTypes, which the list receives, and DisplayHost.
                InitCogRecord();
                // If the setting is some other type, the list, the window editors and the
                // selection list are left unset.
                _setting = HMITool.InputSetting as HMIRecordInputSetting;
                ShowExtSettingCommand = new ButtonCommand("ShowExtSetting", OnShowExtSettingExecuted)
                    { Icon = IconEnum.ImageTable };
                if (_setting != null)
                {
                    // Users do not pick a type, and each item's extra button runs
                    // ShowExtSettingCommand, which expects that item's view model as its
                    // parameter.
                    RefInputItemCollectionControlVM =
                        new HMIRefInputItemWithButtonCollectionControlViewModel(_setting, _setting.RefInputCogImages)
                        {
                            CompatibleTypes = _compatibleTypes,
                            ShowSelectType = false,
                            ShowHeader = false,
                            DefaultType = typeof(object),
                            ItemExtCommand = ShowExtSettingCommand
                        };
                    // Reference value changes drive the display, and additions and removals keep
                    // the 3D settings in step.
                    RefInputItemCollectionControlVM.RefInputItemChanged +=
                        RefInputItemCollectionControlVM_RefInputItemChanged;

                    // Each editor reads and writes the setting through these lambdas, with values
                    // kept between 0 and 99999.
                    WindowLeftVM = new IntTextBoxHeaderViewModel("Left", v => { _setting.WindowLeft = v; },
                        () => _setting.WindowLeft)
                        { InputControl = NumbericInputControlEnum.DragonDrop, MinValue = 0, MaxValue = 99999 };

                    WindowTopVM = new IntTextBoxHeaderViewModel("Top", v => { _setting.WindowTop = v; },
                        () => _setting.WindowTop)
                        { InputControl = NumbericInputControlEnum.DragonDrop, MinValue = 0, MaxValue = 99999 };
                    WindowWidthVM = new IntTextBoxHeaderViewModel("Width", v => { _setting.WindowWidth = v; },
                        () => _setting.WindowWidth)
                        { InputControl = NumbericInputControlEnum.DragonDrop, MinValue = 0, MaxValue = 99999 };

                    WindowHeightVM = new IntTextBoxHeaderViewModel("Height", v => { _setting.WindowHeight = v; },
                        () => _setting.WindowHeight)
                        { InputControl = NumbericInputControlEnum.DragonDrop, MinValue = 0, MaxValue = 99999 };

                    // Fills the selection list at startup and restores the stored selection;
                    // DropDownOpenedCommand repeats this each time the drop-down opens, so newly
                    // added inputs appear.
                    OnDropDownOpenedCommand(null);
                }
            }
            catch (Exception e)
            {
                RunningLog.WriteError(VPModule.HMI, "HMIRecord", "0x00820004", e.ToString());
                throw e;
            }
        }

        private void OnShowExtSettingExecuted(object obj)
        {
            if (obj is HMIRefInputItemControlViewModel viewModel)
            {
                // 3D settings are looked up by reference input id, the same key that the Added and
                // Removed branches below maintain.
                D3DisplaySetting setting = _setting.HMID3DisplaySettingCollection.Get(viewModel.RefInputItem.Id);
                ServiceManager.Instance.GetService<IWindowPopupService>().ShowDialogWindow(WindowType.HMI3DDisplaySetting,
                new HMI3DDisplaySettingViewModel(HMITool, setting));
            }
        }

        private void RefInputItemCollectionControlVM_RefInputItemChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            // Only Value changes touch the display; other modes only maintain the 3D settings
            // collection.
            if (mode == RefChangeMode.Value)
            {
                try
                {
                    if (InstanceLogBase.IsDebugEnable)
                        RunningLog.WriteDebug(VPModule.HMI, "Record", "Set Image Start");
                    var refInputItemVM = sender as HMIRefInputItemControlViewModel;
                    // When one input is selected, changes from the others are ignored; with no
                    // selection or "All", every input redraws, so the last one to change is shown.
                    // For example, with "in2" selected, a change on "in1" returns here.
                    if (SelectedRefItem != null && SelectedRefItem.Id != SelectedInfo_All && refInputItemVM.RefInputItem.Id != SelectedRefItem.Id)
                        return;

                    // Fetched on every change, so edited limits and color maps apply to the next
                    // image.
                    var imageSetting = GetCogImageSetting(refInputItemVM.RefInputItem.Id);
                    if (e.NewValue != null)
                    {
                        // Start and End are submitted under SubName around the update, so only the
                        // image update is timed.
                        _performanceService.Submit(SubName, StartEndType.Start);
                        UpdateImage(e.NewValue, cogImageSetting: imageSetting);
                        _performanceService.Submit(SubName, StartEndType.End);
                    }
                    else
                    {
                        // A null value clears the display instead of leaving the previous image.
                        DisplayHost.Clear();
                    }
                }
                catch (Exception ex)
                {
                    // The error is logged and not rethrown, so one failed image does not break
                    // later updates, and the end debug message is still written.
                    RunningLog.WriteError(VPModule.HMI, "Record", "0x00820005", ex.ToString());
                }
                if (InstanceLogBase.IsDebugEnable)
                    RunningLog.WriteDebug(VPModule.HMI, "Record", "Set Image End");
            }
            else if (mode == RefChangeMode.Added)
            {
                if (e.Source is RefInputItem item)
                {
                    _setting.HMID3DisplaySettingCollection.Add(item.Id);
                }
            }
            else if (mode == RefChangeMode.Removed)
            {
                if (e.Source is RefInputItem item)
                {
                    _setting.HMID3DisplaySettingCollection.Remove(item.Id);
                }
            }
        }

        private string SubName
        {
            get
            {
                // Built from DisplayName and the tool id on first use, then reused; an empty
                // result is rebuilt on the next read.
                if (string.IsNullOrEmpty(_subName))
                    _subName = $"{DisplayName}_{HMITool.Id}";
                return _subName;
            }
        }

        private void UpdateImage(object value, IAtomCog atomCog = null, CogImageSetting cogImageSetting = null)
        {
            // Images go through CloneImage and records through CloneRecord before reaching the
            // host; any other value, including null, is sent as a null record.
            if (value is ICogImage image)
            {
                DisplayHost.SetImage(CogImageHelper.CloneImage(image, true), atomCog, cogImageSetting);
            }
            else if (value is ICogRecord record)
            {
                DisplayHost.SetRecord(CogImageHelper.CloneRecord(record, true), atomCog, cogImageSetting);
            }
            else
            {
                DisplayHost.SetRecord(null, atomCog, cogImageSetting);
            }
        }

        /// <summary>
        /// Rebuilds the list from scratch: "All" first, then one entry per reference input in
        /// setting order.
        /// </summary>
        private void OnDropDownOpenedCommand(object obj)
        {
            _refItemCollection.Clear();
            _all = new SelectedInfo() { Id = SelectedInfo_All, Description = SelectedInfo_All };
            _refItemCollection.Add(_all);
            foreach (var item in _setting.RefInputCogImages)
            {
                string sourceId = _setting.GetReference(item.Item);
                RefItemCollection.Add(GetRefInfo(item.Id, sourceId));
            }
            // If the stored id no longer matches any entry, FirstOrDefault gives null and the
            // selection becomes null.
            if (!string.IsNullOrEmpty(_setting.SelectedRefInput))
            {
                SelectedRefItem = _refItemCollection.FirstOrDefault(p => p.Id == _setting.SelectedRefInput);
            }
        }

        #endregion

        #region Constructors

        public RecordViewModel(IHMITool tool)
            : base(tool)
        {
            // DropDownOpenedCommand reuses the same method that fills the list during
            // initialization.
            _performanceService = ServiceManager.Instance.GetService<IPerformanceService>();
            DropDownOpenedCommand = new Command("DropDownOpened", OnDropDownOpenedCommand);
        }

        #endregion
        #region Properties
        public RecordDisplayHost DisplayHost { get; private set; }
        public Action CleanEventHandle { get; set; }
        public ObservableCollection<SelectedInfo> RefItemCollection
        {
            get => _refItemCollection;
            set
            {
                if (_refItemCollection != value)
                {
                    _refItemCollection = value;
                    RaisePropertyChanged("RefItemCollection");
                }
            }
        }

        /// <summary>
        /// Selecting an entry stores its id and then shows that input's referenced data. "All"
        /// shows the first input, or nothing when there are no inputs. For example, with inputs [a,
        /// b] and "All" chosen, the data of a is displayed.
        /// </summary>
        public SelectedInfo SelectedRefItem
        {
            get => _selectedRefItem;
            set
            {
                if (_selectedRefItem != value)
                {
                    _selectedRefItem = value;
                    RaisePropertyChanged("SelectedRefItem");
                    // A null selection is not stored, so SelectedRefInput keeps the previous id.
                    if (value != null)
                        _setting.SelectedRefInput = value.Id;
                    object result = null;
                    IAtomCog atom = null;
                    if (SelectedRefItem != null)
                    {
                        RefInputItem sourceItem = null;
                        if (SelectedRefItem.Id != SelectedInfo_All)
                        {
                            sourceItem = _setting.RefInputCogImages.FirstOrDefault(p => p.Id == SelectedRefItem.Id);
                            if (sourceItem != null)
                            {
                                result = _setting.GetReferencedData(sourceItem);
                            }
                        }
                        else
                        {
                            if (_setting.RefInputCogImages.Count > 0)
                            {
                                sourceItem = _setting.RefInputCogImages[0];
                                result = _setting.GetReferencedData(sourceItem);
                            }
                        }
                        // The atom is passed to the display only when RefSources has an entry for
                        // the input and that source is an atom.
                        if (sourceItem != null && _setting.RefSources.ContainsKey(sourceItem.Id))
                        {
                            atom = GetRefAtom(_setting.RefSources[sourceItem.Id].SourceId);
                        }
                    }
                    // This runs even when result is null, sending a null record; unlike the
                    // value-change path, no per-input image setting is passed.
                    UpdateImage(result, atomCog: atom);
                }
            }
        }

        public IntTextBoxHeaderViewModel WindowLeftVM { get; private set; }
        public IntTextBoxHeaderViewModel WindowTopVM { get; private set; }
        public IntTextBoxHeaderViewModel WindowWidthVM { get; private set; }
        public IntTextBoxHeaderViewModel WindowHeightVM { get; private set; }

        public ICommand DropDownOpenedCommand { get; }

        public ButtonCommand ShowExtSettingCommand { get; private set; }

        public HMIRefInputItemWithButtonCollectionControlViewModel RefInputItemCollectionControlVM { get; set; }

        #endregion

        #region Private Methods
        private void InitCogRecord()
        {
            // Only image and record references are offered in the reference list.
            _compatibleTypes = new List<Type>
            {
                typeof(ICogImage),
                typeof(ICogRecord)

            };
            _cogRecordControlService = ServiceManager.Instance.GetService<ICogRecordControlService>();
            // The host is fetched by the HMI tool id.
            DisplayHost = _cogRecordControlService.GetRecordDisplayHost(HMITool.Id);
        }

        /// <summary>
        /// Returns the cached setting for the id, creating it on first request. When a 3D setting
        /// exists for the id, its limits, tune mode and color map are copied in on every call;
        /// otherwise the cached object is returned unchanged.
        /// </summary>
        private CogImageSetting GetCogImageSetting(string id)
        {
            lock (_cacheImageSetting)
            {
                if (!_cacheImageSetting.TryGetValue(id, out CogImageSetting imageSetting))
                {
                    imageSetting = new CogImageSetting(id);
                    _cacheImageSetting[id] = imageSetting;
                }
                
                var setting = _setting.HMID3DisplaySettingCollection.Get(id);
                if (setting != null)
                {
                    // Limits are resolved through the setting's references and read as int values.
                    imageSetting.UpperLimit = _setting.GetReferencedData<int>(setting.LimitMaxValue);
                    imageSetting.LowerLimit = _setting.GetReferencedData<int>(setting.LimitMinValue);
                    imageSetting.TuneMode = setting.ColorTune;
                    // Any display type other than these three leaves DisplayMode as it was.
                    switch (setting.DisplayType)
                    {
                        case D3DDisplayTypeEnum.Grey:
                            imageSetting.DisplayMode = CogDisplayColorMapPredefinedConstants.Grayscale; break;
                        case D3DDisplayTypeEnum.Height:
                            imageSetting.DisplayMode = CogDisplayColorMapPredefinedConstants.Height; break;
                        case D3DDisplayTypeEnum.Thermal:
                            imageSetting.DisplayMode = CogDisplayColorMapPredefinedConstants.Thermal; break;
                    }
                }
                return imageSetting;
            }
        }

        /// <summary>
        /// Builds a list entry whose Id is the input item id and whose Description is the name of
        /// the referenced source, chosen by the source id type. A null or unresolved source leaves
        /// Description unset.
        /// </summary>
        private SelectedInfo GetRefInfo(string inputItemId, string sourceId)
        {
            var item = new SelectedInfo() { Id = inputItemId };
            if (sourceId != null)
            {
                var idType = IDHelper.GetIdType(sourceId);
                switch (idType)
                {
                    case IdType.Atom:
                        item.IdType = IdType.Atom;
                        // The parent id names the atom; the item is searched in its outputs first,
                        // then in its common results. For example, atom "Blob1" with output
                        // "Image" gives "Blob1.Image".
                        if (IDHelper.ExtractParentId(sourceId, out string atomId))
                        {
                            var atom = Atoms.FirstOrDefault(x => x.Id == atomId);
                            if (atom != null)
                            {
                                IDataItem dataItem = atom.OutputItems.GetItemById(sourceId);
                                if (dataItem == null)
                                {
                                    dataItem = atom.CommonResultItems.GetItemById(sourceId);
                                }

                                if (dataItem != null)
                                {
                                    item.Description = atom.DisplayName + "." + dataItem.Name;
                                }
                            }
                        }
                        break;
                    case IdType.Variable:
                        item.IdType = IdType.Variable;
                        // The first variable group that contains the id is used.
                        var groupItem = ServiceManager.Instance.GetService<IVariableService>().Groups
                            .FirstOrDefault(x => x.ContainsById(sourceId));
                        if (groupItem != null)
                        {
                            var variableItem = groupItem.GetItemById(sourceId);
                            if (variableItem != null)
                            {
                                item.Description = variableItem.Name;
                            }
                        }
                        break;
                    case IdType.Recipe:
                        // The description comes from the recipe template whose id is the source's
                        // parent id.
                        if (IDHelper.ExtractParentId(sourceId, out string recipeId))
                        {
                            var recipeItem = ServiceManager.Instance.GetService<IRecipeService>().Templates
                            .FirstOrDefault(x => x.Id == recipeId);
                            if (recipeItem != null)
                            {
                                item.Description = recipeItem.Name;
                            }
                        }
                        break;
                    case IdType.SystemVariable:
                        var sysItem = ServiceManager.Instance.GetService<ISystemVariableService>().GetItemById(sourceId);
                        if (sysItem != null)
                        {
                            item.Description = sysItem.Name;
                        }
                        break;
                }
            }
            return item;
        }

        /// <summary>
        /// Returns the main-page atom for atom-type source ids when it implements IAtomCog;
        /// otherwise null.
        /// </summary>
        private IAtomCog GetRefAtom(string sourceId)
        {
            IAtomCog result = null;
            var idType = IDHelper.GetIdType(sourceId);
            if (idType == IdType.Atom)
            {
                if (IDHelper.ExtractParentId(sourceId, out string atomId))
                {
                    result = Atoms.FirstOrDefault(x => x.Id == atomId) as IAtomCog;
                }
            }
            return result;
        }

        /// <summary>
        /// Resolved on every access and limited to the main page, so atoms on other pages are never
        /// found.
        /// </summary>
        private IReadableList<IAtom> Atoms => ServiceManager.Instance.GetService<IFlowPageService>().FlowPageSet.MainPage.Atoms;
        #endregion
    }


}
